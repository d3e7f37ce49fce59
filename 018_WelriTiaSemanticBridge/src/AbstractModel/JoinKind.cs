/*
 * Join kinds for relationships; only the equi-join is defined.
 */
namespace WelriTia.SemanticBridge.AbstractModel;

public enum JoinKind
{
    EquiJoin
}
