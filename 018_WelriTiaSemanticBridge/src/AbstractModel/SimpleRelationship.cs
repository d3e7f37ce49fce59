/*
 * Joins a Left and a Right JoinSide with a JoinKind and a FilterDirection. Record equality covers
 * every positional value, and Accept dispatches to the visitor's overload for this type.
 */
using WelriTia.SemanticBridge.AbstractModel.Interfaces;

namespace WelriTia.SemanticBridge.AbstractModel;

public record SimpleRelationship(
    string Name,
    string? TechnicalName,
    string? Description,
    JoinSide Left,
    JoinSide Right,
    JoinKind Kind,
    FilterDirection FilterDirection)
    : BaseModelObject(Name, TechnicalName, Description), IRelationship
{
    public TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor)
    {
        return visitor.Visit(this);
    }
}
