/*
 * Row-limiting SQL syntax choices such as TOP, FIRST, LIMIT and SAMPLE, each with a fixed value.
 */
namespace WelriTia.Shared.Services;

internal enum RowLimitClause
{
    None = 0,
    Top = 1,
    First = 2,
    LimitOffset = 3,
    Limit = 4,
    Sample = 5,
    ANSI = 6,
    TopWithoutNolock = 7
}
