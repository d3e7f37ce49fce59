/*
 * Casing styles for keywords and function names; Default is the zero value.
 */
namespace SydeLor.Configuration;

public enum CasingStyle
{
    Default,
    Upper,
    Lower,
    Pascal,
}
