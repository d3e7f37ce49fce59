/*
 * Exposes the dictionary type's private text map, keyed by string, so callers can look up each
 * stored text directly.
 */
using System.Collections.Generic;
using System.Reflection;
using Dax.Vpax.Obfuscator.Common;

namespace WelriTia.Shared.Services.DaxOptimizer;

internal static class ObfuscationDictionaryExtensions
{
    public static Dictionary<string, ObfuscationText> GetTextDictionary(this ObfuscationDictionary obfuscationDictionary)
    {
        // The as cast yields null if the private field holds a dictionary of some other type.
        return typeof(ObfuscationDictionary)
            .GetField("_obfuscated", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(obfuscationDictionary) as Dictionary<string, ObfuscationText>;
    }
}
