// Polyfill: SearchValues (.NET 8) and span IndexOfAny over it, which net48 lacks (not in the Polyfill
// package). Only built where System.Memory (spans) is referenced.
#if FeatureMemory
namespace System.Buffers;

#if PolyUseEmbeddedAttribute
[global::Microsoft.CodeAnalysis.EmbeddedAttribute]
#endif
internal static class SearchValues
{
    public static SearchValues<char> Create(ReadOnlySpan<char> values) => new(values.ToArray());
    public static SearchValues<byte> Create(ReadOnlySpan<byte> values) => new(values.ToArray());
}

#if PolyUseEmbeddedAttribute
[global::Microsoft.CodeAnalysis.EmbeddedAttribute]
#endif
internal sealed class SearchValues<T> where T : IEquatable<T>
{
    internal readonly T[] Values;
    internal SearchValues(T[] values) => Values = values;
    public bool Contains(T value) => Array.IndexOf(Values, value) >= 0;
}

#if PolyUseEmbeddedAttribute
[global::Microsoft.CodeAnalysis.EmbeddedAttribute]
#endif
internal static class SearchValuesPolyfill
{
    public static int IndexOfAny<T>(this ReadOnlySpan<T> span, SearchValues<T> values) where T : IEquatable<T> =>
        System.MemoryExtensions.IndexOfAny<T>(span, values.Values);

    public static int IndexOfAny<T>(this Span<T> span, SearchValues<T> values) where T : IEquatable<T> =>
        System.MemoryExtensions.IndexOfAny<T>((ReadOnlySpan<T>)span, values.Values);
}
#endif
