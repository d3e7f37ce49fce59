using System.Reflection;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;

namespace WelriTia.Shared.Scripting;

/// <summary>
/// Compiler settings shared by scripts and macro modules.
/// </summary>
internal static class ScriptConstants
{
    /// <summary>Symbols defined for <c>#if</c> in scripts and macros (none is named by the code or its scripts).</summary>
    internal static string[] GetPreprocessorSymbols() => [];

    private static readonly MethodInfo WithParseOptionsMethod = typeof(ScriptOptions)
        .GetMethod("WithParseOptions", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, [typeof(ParseOptions)], null);

    /// <summary>
    /// Script options that parse with <paramref name="parseOptions"/> (language version and
    /// preprocessor symbols).
    /// </summary>
    internal static ScriptOptions WithParseOptions(ScriptOptions options, CSharpParseOptions parseOptions)
    {
        // ScriptOptions only exposes the language version; the full parse options are set through
        // its non-public setter when the Roslyn build has one.
        return WithParseOptionsMethod?.Invoke(options, [parseOptions]) as ScriptOptions
            ?? options.WithLanguageVersion(parseOptions.LanguageVersion);
    }
}
