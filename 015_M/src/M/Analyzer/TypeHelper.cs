
/*
 * Maps parser type tokens to MType values and checks whether an analyzed result fits an expected
 * type, letting any and null types pass.
 */
namespace M.Analyzer;

internal static class TypeHelper
{
    /// <summary>
    /// ANYNONNULL and any unrecognized token both map to Any, so the non-null distinction is lost
    /// here.
    /// </summary>
    public static MType GetMTypeFromToken(int tokenType)
    {
        switch (tokenType)
        {
            case MParser.ANY:
            case MParser.ANYNONNULL:
                return MType.Any;
            case MParser.BINARY:
                return MType.Binary;
            case MParser.DATE:
                return MType.Date;
            case MParser.DATETIME:
                return MType.DateTime;
            case MParser.DATETIMEZONE:
                return MType.DateTimeZone;
            case MParser.DURATION:
                return MType.Duration;
            case MParser.FUNCTION:
                return MType.Function;
            case MParser.LIST:
                return MType.List;
            case MParser.LOGICAL:
                return MType.Logical;
            case MParser.NONE:
                return MType.None;
            case MParser.NULL:
                return MType.Null;
            case MParser.NUMBER:
                return MType.Number;
            case MParser.RECORD:
                return MType.Record;
            case MParser.TABLE:
                return MType.Table;
            case MParser.TEXT:
                return MType.Text;
            case MParser.TIME:
                return MType.Time;
            case MParser.TYPE:
                return MType.Type;

            default:
                return MType.Any;
        }
    }

    /// <summary>
    /// Matches when the expected type is any, when the actual result is flagged IsAny, or when the
    /// actual type is null; otherwise it needs exact type equality.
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
    /// Compares primitive types and, unlike the MTypeResult overload, does not check IsAny.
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

        // A datetimezone result satisfies an expected DateTime, but a datetime result does not
        // satisfy an expected DateTimeZone.
        if (expected == MType.DateTime && actual.Type.PrimitiveType == MType.DateTimeZone)
        {
            return true;
        }

        return actual.Type.PrimitiveType == expected;
    }
}
