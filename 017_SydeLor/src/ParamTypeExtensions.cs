/*
 * Bit-flag tests on ParamType values, each offered for a single flag value and for an array that
 * Combine first ORs into one mask.
 */
using System.Linq;

namespace SydeLor;

public static class ParamTypeExtensions
{
    public static bool HasAnyFlagX(this ParamType paramType, params ParamType[] flags)
    {
        var affected = Combine(flags);

        // True only when every set bit of paramType lies inside the mask and at least one does;
        // with mask A|B, A passes but A|C fails.
        return (((long)paramType & (~(long)(affected))) == 0) && (paramType & affected) != 0;
    }

    public static bool HasAnyFlag(this ParamType paramType, params ParamType[] flags)
    {
        return (paramType & Combine(flags)) != 0;
    }

    public static bool HasAllFlags(this ParamType paramType, params ParamType[] flags)
    {
        var all = Combine(flags);

        return (paramType & all) == all;
    }

    public static bool HasAnyFlagX(this ParamType paramType, ParamType flags)
    {
        return (((long)paramType & (~(long)(flags))) == 0) && (paramType & flags) != 0;
    }

    public static bool HasAnyFlag(this ParamType paramType, ParamType flags)
    {
        return (paramType & flags) != 0;
    }

    public static bool HasAllFlags(this ParamType paramType, ParamType flags)
    {
        return (paramType & flags) == flags;
    }

    public static ParamType Combine(params ParamType[] flags)
    {
        // Aggregate has no seed, so an empty array throws InvalidOperationException; the array
        // overloads therefore need at least one flag.
        return flags.Aggregate((v1, v2) => v1 | v2);
    }
}
