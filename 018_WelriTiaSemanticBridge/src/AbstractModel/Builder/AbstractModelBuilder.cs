using WelriTia.SemanticBridge.AbstractModel.Core;

namespace WelriTia.SemanticBridge.AbstractModel.Builder;

/// <summary>
/// Holds fragments by key in the order they were added (a fragment added under a key already held
/// replaces it in place), resolves them all, then builds dimensions, facts, relationships,
/// dimension references and last the model itself into a Root.
/// </summary>
public class AbstractModelBuilder : IAbstractModelBuilder
{
    private readonly List<string> _order = [];
    private readonly Dictionary<string, IModelFragment> _fragments = new();

    public AbstractModelBuilder(string platform)
    {
        Platform = platform;
    }

    public IDictionary<string, IModelObject> BuiltObjects { get; } = new Dictionary<string, IModelObject>();
    public string Platform { get; }

    public void AddFragment(IModelFragment fragment)
    {
        if (fragment is IBuilderSettable settable)
        {
            settable.Builder = this;
        }
        if (!_fragments.ContainsKey(fragment.Key))
        {
            _order.Add(fragment.Key);
        }
        _fragments[fragment.Key] = fragment;
    }

    public void AddFragments(IEnumerable<IModelFragment> fragments)
    {
        foreach (var fragment in fragments)
        {
            AddFragment(fragment);
        }
    }

    public void RemoveFragment(string key)
    {
        if (_fragments.Remove(key))
        {
            _order.Remove(key);
        }
    }

    public void RemoveFragments(IEnumerable<string> keys)
    {
        foreach (var key in keys.ToList())
        {
            RemoveFragment(key);
        }
    }

    public IEnumerable<T> Fragments<T>() where T : IModelFragment => _order.Select(k => _fragments[k]).OfType<T>();

    public T GetFragment<T>(string key) where T : IModelFragment =>
        TryGetFragment<T>(key, out var fragment) ? fragment : throw new KeyNotFoundException($"No {typeof(T).Name} with key '{key}'.");

    public bool TryGetFragment<T>(string key, out T fragment) where T : IModelFragment
    {
        if (key is not null && _fragments.TryGetValue(key, out var found) && found is T typed)
        {
            fragment = typed;
            return true;
        }
        fragment = default!;
        return false;
    }

    /// <summary>
    /// Resolve errors do not stop the build; they make the result at least
    /// PartialModelWithErrors. Without a model fragment, or when it fails, only errors come back.
    /// </summary>
    public BuildResultKind TryBuild(out Root model, out IReadOnlyList<BuildError> errors)
    {
        var errorList = new List<BuildError>();
        var result = BuildResultKind.Success;
        BuiltObjects.Clear();

        // Resolving may add fragments (facts add dimension references), so new ones are resolved
        // in a further pass.
        var resolved = new HashSet<string>();
        List<IModelFragment> pending;
        while ((pending = _order.Where(k => !resolved.Contains(k)).Select(k => _fragments[k]).ToList()).Count > 0)
        {
            foreach (var fragment in pending)
            {
                resolved.Add(fragment.Key);
                errorList.AddRange(fragment.Resolve());
            }
        }
        if (errorList.Count > 0)
        {
            result = BuildResultKind.PartialModelWithErrors;
        }

        void BuildAll<T>() where T : IModelFragment
        {
            foreach (var fragment in Fragments<T>().ToList())
            {
                var kind = fragment.Build(out var built, out var buildErrors);
                errorList.AddRange(buildErrors);
                if (built is not null)
                {
                    BuiltObjects[fragment.Key] = built;
                }
                // A table or link that fails leaves the rest of the model standing.
                var partial = kind == BuildResultKind.Success ? kind : BuildResultKind.PartialModelWithErrors;
                result = partial > result ? partial : result;
            }
        }

        BuildAll<DimensionFragment>();
        BuildAll<FactFragment>();
        BuildAll<RelationshipFragment>();
        BuildAll<DimensionReferenceFragment>();

        var modelFragment = Fragments<AbstractModelFragment>().FirstOrDefault();
        if (modelFragment is null || modelFragment.Build(out var builtModel, out var modelErrors) == BuildResultKind.ErrorsOnly || builtModel is not Root root)
        {
            errorList.Add(new BuildError(modelFragment?.Key ?? "", modelFragment, "The model could not be built."));
            model = null!;
            errors = errorList;
            return BuildResultKind.ErrorsOnly;
        }

        errorList.AddRange(modelErrors);
        model = root;
        errors = errorList;
        return result;
    }
}
