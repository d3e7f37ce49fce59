/*
 * Names three define cases; NA is first, so it's the default.
 */
namespace SydeLor.Features.Refactoring
{
    public enum DefineInfo
    {
        NA,
        Measure,
        Udf,
    }
}
