// Polyfill: [GeneratedRegex] (.NET 7), which net48 lacks (not in the Polyfill package), and no regex
// source generator runs for net48. The attribute keeps the pattern on the partial method; the
// method's other half (the part the generator would write) returns Create(typeof(ThatClass)), which
// reads the attribute of the calling method once and builds the Regex from it.
namespace System.Text.RegularExpressions;

using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
#if PolyUseEmbeddedAttribute
[global::Microsoft.CodeAnalysis.EmbeddedAttribute]
#endif
internal sealed class GeneratedRegexAttribute : Attribute
{
    static readonly ConcurrentDictionary<(Type, string), Regex> Cache = new();

    public GeneratedRegexAttribute(string pattern) : this(pattern, RegexOptions.None) { }
    public GeneratedRegexAttribute(string pattern, RegexOptions options) : this(pattern, options, Timeout.Infinite) { }
    public GeneratedRegexAttribute(string pattern, RegexOptions options, string cultureName) : this(pattern, options, Timeout.Infinite, cultureName) { }
    public GeneratedRegexAttribute(string pattern, RegexOptions options, int matchTimeoutMilliseconds) : this(pattern, options, matchTimeoutMilliseconds, "") { }
    public GeneratedRegexAttribute(string pattern, RegexOptions options, int matchTimeoutMilliseconds, string cultureName)
    {
        Pattern = pattern;
        Options = options;
        MatchTimeoutMilliseconds = matchTimeoutMilliseconds;
        CultureName = cultureName;
    }

    public string Pattern { get; }
    public RegexOptions Options { get; }
    public int MatchTimeoutMilliseconds { get; }
    public string CultureName { get; }

    /// <summary>The Regex described by the [GeneratedRegex] on <paramref name="member"/> of <paramref name="owner"/>.</summary>
    public static Regex Create(Type owner, [CallerMemberName] string member = "") =>
        Cache.GetOrAdd((owner, member), key =>
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
            var attribute = key.Item1.GetMethod(key.Item2, all, null, Type.EmptyTypes, null)?.GetCustomAttribute<GeneratedRegexAttribute>()
                ?? key.Item1.GetProperty(key.Item2, all)?.GetCustomAttribute<GeneratedRegexAttribute>()
                ?? throw new InvalidOperationException($"No [GeneratedRegex] on {key.Item1}.{key.Item2}");
            var timeout = attribute.MatchTimeoutMilliseconds == Timeout.Infinite ? Regex.InfiniteMatchTimeout : TimeSpan.FromMilliseconds(attribute.MatchTimeoutMilliseconds);
            return new Regex(attribute.Pattern, attribute.Options, timeout);
        });
}
