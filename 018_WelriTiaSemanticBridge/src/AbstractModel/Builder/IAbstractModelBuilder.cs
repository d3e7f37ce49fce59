/*
 * Contract for a builder that stores fragments by key, exposes the model objects built so far and
 * a target platform, and tries to assemble a Root, returning a result kind and errors.
 */
namespace WelriTia.SemanticBridge.AbstractModel.Builder;

public interface IAbstractModelBuilder
{
    /// <summary>
    /// Fragments read earlier results from here, for example fields that must already be built
    /// before a relationship.
    /// </summary>
    IDictionary<string, IModelObject> BuiltObjects { get; }
    string Platform { get; }

    void AddFragment(IModelFragment fragment);
    void AddFragments(IEnumerable<IModelFragment> fragments);

    void RemoveFragment(string key);
    void RemoveFragments(IEnumerable<string> keys);

    BuildResultKind TryBuild(out Root model, out IReadOnlyList<BuildError> errors);

    // Fragment helpers
    IEnumerable<T> Fragments<T>() where T : IModelFragment;
    T GetFragment<T>(string key) where T : IModelFragment;
    bool TryGetFragment<T>(string key, out T fragment) where T : IModelFragment;
}
