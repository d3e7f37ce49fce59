namespace WelriTia.SemanticBridge.AbstractModel.Builder;

/// <summary>
/// Common part of every fragment; the builder assigns itself when the fragment is added.
/// </summary>
public abstract class BaseFragment : IModelFragment, IBuilderSettable
{
    private IAbstractModelBuilder? _builder;

    public required string Key { get; init; }
    public string Name { get; set; } = string.Empty;
    public string? TechnicalName { get; set; }
    public string? Description { get; set; }

    protected IAbstractModelBuilder Builder => _builder ?? throw new InvalidOperationException($"Fragment '{Key}' has not been added to a builder.");

    IAbstractModelBuilder IBuilderSettable.Builder { set => _builder = value; }

    public abstract IEnumerable<BuildError> Resolve();
    public abstract BuildResultKind Build(out IModelObject? modelObject, out IEnumerable<BuildError> errors);
}
