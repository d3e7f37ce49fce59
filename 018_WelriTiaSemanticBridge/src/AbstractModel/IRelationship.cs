/*
 * Contract for a built relationship: two join sides, the join kind, which side filters the other,
 * and visitor support.
 */
using WelriTia.SemanticBridge.AbstractModel.Interfaces;

namespace WelriTia.SemanticBridge.AbstractModel;

public interface IRelationship : IRelationshipType, IAbstractModelVisitable
{
    JoinSide Left { get; }
    JoinSide Right { get; }
    JoinKind Kind { get; }
    FilterDirection FilterDirection { get; }
}
