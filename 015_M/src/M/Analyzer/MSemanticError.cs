/*
 * An M error record extended with an optional character range running from FromChar to ToChar.
 */
namespace M.Analyzer;

public record MSemanticError(
    string? OffendingSymbol,
    int? Line,
    int? CharPositionInLine,
    string? Message,
    bool ErrorHandled,
    int? FromChar,
    int? ToChar)
    : MError(OffendingSymbol, Line, CharPositionInLine, Message, ErrorHandled)
{
    /// <summary>
    /// A shared placeholder in which every value is null and ErrorHandled is false.
    /// </summary>
    internal static MSemanticError Empty = new(null, null, null, null, false, null, null);
}
