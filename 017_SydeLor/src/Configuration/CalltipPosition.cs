/*
 * Calltip placement choices; FunctionName and Cursor alias the first two values.
 */
namespace SydeLor.Configuration;

public enum CalltipPosition
{
    AboveFunction,
    AboveCursor,
    BelowCursor,
    FunctionName = AboveFunction,
    Cursor = AboveCursor,
}
