namespace WelriTia.UI.Views
{
    /// <summary>A document or tool view that edits code in an editor (DAX, M, SQL or C#).</summary>
    interface ICodeEditorView
    {
        ICodeEditor Editor { get; }
        string Caption { get; }
    }
}
