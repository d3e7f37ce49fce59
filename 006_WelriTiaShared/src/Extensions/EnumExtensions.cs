/*
 * Lists each defined value of an enum whose bits are all set in a given value.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace WelriTia.Shared.Extensions;

internal static class EnumExtensions
{
    public static IEnumerable<T> GetFlags<T>(this T e) where T : Enum
    {
        // HasFlag on a zero-valued member is always true, so such a member is always included.
        return Enum.GetValues(e.GetType()).Cast<T>().Where(v => e.HasFlag(v));
    }
}
