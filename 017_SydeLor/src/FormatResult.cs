/*
 * Holds a formatting outcome; Fail is one shared instance with Success false and no text.
 */
namespace SydeLor;

public class FormatResult
{
    public bool Success { get; init; }
    public string FormattedText { get; init; }
    public Dax.Analyzer.Util.Range SelectionRange { get; init; }

    public static FormatResult Fail { get; } = new() { Success = false };
}
