/*
 * A keyed unit of model input: Resolve links it to other fragments and reports problems, and Build
 * produces its model object.
 */
namespace WelriTia.SemanticBridge.AbstractModel.Builder;

public interface IModelFragment
{
    string Key { get; init; }
    string Name { get; set; }
    string? TechnicalName { get; set; }
    string? Description { get; set; }
    IEnumerable<BuildError> Resolve();
    BuildResultKind Build(out IModelObject? modelObject, out IEnumerable<BuildError> errors);
}
