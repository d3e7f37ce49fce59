using SydeLor;
using SydeLor.Contracts;
using SydeLor.Features.AutoComplete;
using SydeLor.Features.Calltips;
using WelriTia.UI.Views;

namespace WelriTia.UI.Controls
{
    /// <summary>
    /// The Scintilla of the M and SQL editors: the text with the editor theme and, for SQL, the SQL
    /// lexer's styles; it offers no auto-complete or calltips.
    /// </summary>
    public class ExpressionScintilla : ScintillaBase
    {
        protected override IAutoCompleteManager CreateAutoCompleteManager() => new NullAutoCompleteManager();
        protected override ICalltipManager CreateCalltipManager() => new NullCalltipManager();
    }

    public class SqlScintilla : ExpressionScintilla
    {
        public SqlScintilla()
        {
            LexerName = "sql";
        }
    }

    /// <summary>The quick editor's editor for Power Query M expressions (partitions, shared expressions).</summary>
    internal class MExpressionEditor : SkinnedScintillaEditor<ExpressionScintilla>, ICodeEditor
    {
        protected override void ApplySkin(bool isDarkSkin) =>
            scintilla.ApplyStyle(isDarkSkin ? ScintillaTheme.DefaultDark : ScintillaTheme.DefaultLight);
    }

    /// <summary>The quick editor's editor for SQL expressions (partition queries).</summary>
    internal class SqlExpressionEditor : SkinnedScintillaEditor<SqlScintilla>, ICodeEditor
    {
        protected override void ApplySkin(bool isDarkSkin) =>
            scintilla.ApplyStyle(isDarkSkin ? ScintillaTheme.DefaultDark : ScintillaTheme.DefaultLight);
    }
}
