namespace SydeLor.Contracts;

/// <summary>
/// Encapsulates common logic between Daxscilla and Scintilla control.
/// </summary>
public interface IDaxscillaTextEditor
{
    /// <summary>
    /// Indentation and text editing shared by editor controls.
    /// </summary>
    int  GetIndent(int line);
    void SetIndent(int line, int indent);

    ILine GetLine(int line);

    void InsertText(int position, string text);
    /// <summary>
    /// Removes length characters from the position.
    /// </summary>
    void DeleteRange(int poistion, int length);

    int CurrentLine { get; }
}
