/*
 * Names three inline cases; NA, being first, is the zero default.
 */
namespace SydeLor.Features.Refactoring
{
    public enum InlineInfo
    {
        NA,
        Measure,
        Udf,
    }
}
