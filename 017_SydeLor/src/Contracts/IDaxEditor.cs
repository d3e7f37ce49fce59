namespace SydeLor.Contracts;

/// <summary>
/// A text editor that holds DAX: the text work of ITextEditor and the tokens, parse and model of
/// IDaxProvider.
/// </summary>
public interface IDaxEditor : ITextEditor, IDaxProvider
{
    new string Text { get; }
}

/// <summary>
/// A DAX editor whose tokens and parse the code-assist features keep in step with its text.
/// </summary>
public interface ISynchronizableDaxEditor : IDaxEditor, IAutoBraceCapableTextEditor
{
}
