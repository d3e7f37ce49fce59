/*
 * Pairs a join field with its cardinality for one relationship end.
 */
namespace WelriTia.SemanticBridge.AbstractModel;

public readonly record struct JoinSide(IField Field, Cardinality Cardinality);
