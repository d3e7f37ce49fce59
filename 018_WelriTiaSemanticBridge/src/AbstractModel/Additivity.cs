/*
 * Declares the three additivity levels a measure can carry: full, semi, or none.
 */
namespace WelriTia.SemanticBridge.AbstractModel;

public enum Additivity
{
    Full,
    Semi,
    None
}
