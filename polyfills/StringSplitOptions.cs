// Polyfill: StringSplitOptions.TrimEntries (.NET 5), which net48 lacks (not in the Polyfill package).
// The enum can't grow, so the flag is a static extension member with the .NET value (2); net48's own
// string.Split rejects that value, so the string/char-separator Split overloads here honour it. They
// sit in the global namespace so that they are found before the Polyfill package's same-shaped ones.
using System;
using System.Collections.Generic;
using System.Linq;

[Microsoft.CodeAnalysis.Embedded]
internal static class StringSplitOptionsPolyfill
{
    const StringSplitOptions TrimFlag = (StringSplitOptions)2;

    extension(StringSplitOptions)
    {
        public static StringSplitOptions TrimEntries => TrimFlag;
    }

    public static string[] Split(this string target, string separator, StringSplitOptions options = StringSplitOptions.None) =>
        Apply(target.Split(new[] { separator }, StringSplitOptions.None), options);

    public static string[] Split(this string target, char separator, StringSplitOptions options = StringSplitOptions.None) =>
        Apply(target.Split(new[] { separator }, StringSplitOptions.None), options);

    static string[] Apply(string[] parts, StringSplitOptions options)
    {
        IEnumerable<string> result = parts;
        if ((options & TrimFlag) != 0) result = result.Select(p => p.Trim());
        if ((options & StringSplitOptions.RemoveEmptyEntries) != 0) result = result.Where(p => p.Length > 0);
        return result.ToArray();
    }
}
