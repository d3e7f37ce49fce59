
namespace SydeLor.Configuration;
public class DaxscillaFormattingOptions : IDaxFormattingOptions
{
    private readonly Daxscilla daxscilla;

    public int LongFormatMaxChars { get; set; } = 60;
    public bool NewLineBeforeOperator { get; set; } = true;
    public int ShortFormatMaxChars { get; set; } = 30;
    public bool SpaceAfterFunction { get; set; } = true;

    internal DaxscillaFormattingOptions(Daxscilla daxscilla)
    {
        this.daxscilla = daxscilla;
    }

    public bool AlwaysPrefixExtensionColumns { get; set; } = false;

    public bool AlwaysQuoteTables { get; set; } = false;

    /// <summary>
    /// Writing this changes the editor's TabWidth at once, and reading it returns whatever the
    /// editor currently uses.
    /// </summary>
    public int IndentWidth
    {
        get => daxscilla.TabWidth;
        set => daxscilla.TabWidth = value;
    }

    public bool NewLineAfterFunction { get; set; } = false;

    public bool ParenthesisSpacing { get; set; } = false;

    public bool RemoveExtraLineBreaks { get; set; } = false;

    public bool UseTabs
    {
        get => daxscilla.UseTabs;
        set => daxscilla.UseTabs = value;
    }
}
