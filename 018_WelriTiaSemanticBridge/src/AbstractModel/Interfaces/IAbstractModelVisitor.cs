/*
 * Lets a caller get a result per concrete model type: a visitable object's Accept calls the
 * overload for its own type, as Dimension and the sources do.
 */
namespace WelriTia.SemanticBridge.AbstractModel.Interfaces;

/// <summary>
/// One Visit per kind of abstract model object.
/// </summary>
public interface IAbstractModelVisitor<TResult>
{
    TResult Visit(Field field);
    /// <summary>
    /// DerivedField lives in the Model namespace, hence the qualified name.
    /// </summary>
    TResult Visit(Model.DerivedField field);
    TResult Visit(DimensionAttribute attribute);
    TResult Visit(Fact fact);
    TResult Visit(Dimension dimension);
    TResult Visit(DimensionReference dimensionReference);
    TResult Visit(SimpleRelationship relationship);
    TResult Visit(SimpleMeasure measure);
    TResult Visit(CalculatedMeasure measure);
    TResult Visit(Hierarchy hierarchy);
    TResult Visit(Perspective perspective);
    TResult Visit(Role role);
    TResult Visit(SecurityModel securityModel);
    TResult Visit(QueryableSource source);
    TResult Visit(QuerySource source);
}
