// Polyfill: string.Concat over spans and string.Replace with a StringComparison, which net48's
// System.String lacks (not in the Polyfill package). Kept in 006: the span overloads need System.Memory, which not every part references.
namespace System;

[Microsoft.CodeAnalysis.Embedded]
internal static class StringSpanPolyfill
{
    extension(string)
    {
        public static string Concat(ReadOnlySpan<char> str0, ReadOnlySpan<char> str1, ReadOnlySpan<char> str2) =>
            str0.ToString() + str1.ToString() + str2.ToString();

        public static string Concat(ReadOnlySpan<char> str0, ReadOnlySpan<char> str1, ReadOnlySpan<char> str2, ReadOnlySpan<char> str3) =>
            str0.ToString() + str1.ToString() + str2.ToString() + str3.ToString();
    }

    extension(string text)
    {
        /// <summary>Replaces every occurrence of oldValue found under the given comparison.</summary>
        public string Replace(string oldValue, string newValue, StringComparison comparisonType)
        {
            if (oldValue is null) throw new ArgumentNullException(nameof(oldValue));
            if (oldValue.Length == 0) throw new ArgumentException("The old value cannot be empty.", nameof(oldValue));
            var sb = new Text.StringBuilder();
            int start = 0, index;
            while ((index = text.IndexOf(oldValue, start, comparisonType)) >= 0)
            {
                sb.Append(text, start, index - start).Append(newValue);
                start = index + oldValue.Length;
            }
            return sb.Append(text, start, text.Length - start).ToString();
        }
    }
}
