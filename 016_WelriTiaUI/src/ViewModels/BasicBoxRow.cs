using WelriTia.TOMWrapper;

namespace WelriTia.UI.ViewModels
{
    /// <summary>
    /// One box of a box list in the basic form: its name (the label above the box; none for a lone box),
    /// the expression excerpt, its language (for the language tag) and whether it changed in this
    /// session. A box may instead say what shows while it is empty, leave out the tag, hold another
    /// number of lines, and name its action and tooltip itself.
    /// </summary>
    internal sealed record BasicBoxRow(string Name, string Excerpt, ExpressionPropertyType Language, bool IsChanged)
    {
        public string Placeholder { get; init; }
        public bool Tagged { get; init; } = true;
        public int MaxLines { get; init; } = BasicFormModel.ExcerptLines;
        public string ActionText { get; init; }
        public string ToolTip { get; init; }
    }
}
