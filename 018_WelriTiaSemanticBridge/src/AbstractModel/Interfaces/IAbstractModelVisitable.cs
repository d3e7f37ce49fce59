namespace WelriTia.SemanticBridge.AbstractModel.Interfaces;

/// <summary>
/// A model object that dispatches itself to a visitor.
/// </summary>
public interface IAbstractModelVisitable
{
    TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor);
}
