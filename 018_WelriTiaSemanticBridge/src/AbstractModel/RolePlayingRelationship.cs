/*
 * Describes a two-sided relationship with a join kind, a filter direction and a RoleName. It takes
 * part in record equality like any positional record, but Accept always throws.
 */
using System;
using WelriTia.SemanticBridge.AbstractModel.Interfaces;

namespace WelriTia.SemanticBridge.AbstractModel;

public record RolePlayingRelationship(
    string Name,
    string? TechnicalName,
    string? Description,
    JoinSide Left,
    JoinSide Right,
    JoinKind Kind,
    FilterDirection FilterDirection,
    string RoleName)
    : BaseModelObject(Name, TechnicalName, Description), IRelationship
{
    public TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor)
    {
        throw new InvalidOperationException("Relationships should not be visited directly. They are visited through DimensionReference objects.");
    }
}
