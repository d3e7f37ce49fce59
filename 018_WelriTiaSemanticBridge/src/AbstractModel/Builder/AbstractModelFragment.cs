
namespace WelriTia.SemanticBridge.AbstractModel.Builder;

/// <summary>
/// The model itself: built last, it gathers the facts, dimensions, relationships and dimension
/// references already built into a Root.
/// </summary>
public class AbstractModelFragment : BaseFragment
{
    public override IEnumerable<BuildError> Resolve() => [];

    public override BuildResultKind Build(out IModelObject? modelObject, out IEnumerable<BuildError> errors)
    {
        var built = Builder.BuiltObjects.Values;
        modelObject = new Root(Name, TechnicalName ?? Name, Description ?? "", Builder.Platform,
            built.OfType<Fact>().Distinct(),
            built.OfType<Dimension>().Distinct(),
            built.OfType<IRelationship>().Distinct(),
            built.OfType<DimensionReference>().Distinct());
        errors = [];
        return BuildResultKind.Success;
    }
}
