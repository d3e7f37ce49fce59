using M.Analyzer.Visitors;

namespace M.Analyzer;

internal static class TypeHelper
{
    /// <summary>
    /// Maps a type keyword token to MType; ANYNONNULL and any unlisted token both fall back to Any.
    /// </summary>
    public static MType GetMTypeFromToken(int tokenType)
    {
        switch (tokenType)
        {
            case MCodeParser.ANY:
            case MCodeParser.ANYNONNULL:
                return MType.Any;
            case MCodeParser.BINARY:
                return MType.Binary;
            case MCodeParser.DATE:
                return MType.Date;
            case MCodeParser.DATETIME:
                return MType.DateTime;
            case MCodeParser.DATETIMEZONE:
                return MType.DateTimeZone;
            case MCodeParser.DURATION:
                return MType.Duration;
            case MCodeParser.FUNCTION:
                return MType.Function;
            case MCodeParser.LIST:
                return MType.List;
            case MCodeParser.LOGICAL:
                return MType.Logical;
            case MCodeParser.NONE:
                return MType.None;
            case MCodeParser.NULL:
                return MType.Null;
            case MCodeParser.NUMBER:
                return MType.Number;
            case MCodeParser.RECORD:
                return MType.Record;
            case MCodeParser.TABLE:
                return MType.Table;
            case MCodeParser.TEXT:
                return MType.Text;
            case MCodeParser.TYPE:
                return MType.Type;

            default:
                return MType.Any;
        }
    }

    /// <summary>
    /// Passes when expected is Any, actual is Any, or actual is null; otherwise the result types
    /// must be equal.
    /// </summary>
    public static bool IsOfType(this MResult actual, MTypeResult expected)
    {
        if (expected == MTypes.Any)
        {
            return true;
        }

        if (actual.IsAny)
        {
            return true;
        }

        if (actual.Type == MTypes.Null)
        {
            return true;
        }

        return actual.Type == expected;
    }

    /// <summary>
    /// Compares primitive types only, so facets are ignored. Null always passes and DateTimeZone is
    /// accepted where DateTime is expected. Unlike the overload above, actual.IsAny is not
    /// consulted.
    /// </summary>
    public static bool IsOfType(this MResult actual, MType expected)
    {
        if (expected == MType.Any)
        {
            return true;
        }

        if (actual.Type == MTypes.Null)
        {
            return true;
        }

        if (expected == MType.DateTime && actual.Type.PrimitiveType == MType.DateTimeZone)
        {
            return true;
        }

        return actual.Type.PrimitiveType == expected;
    }
}
