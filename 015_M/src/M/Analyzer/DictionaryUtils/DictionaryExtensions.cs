namespace M.Analyzer.DictionaryUtils;

using System.Collections.Generic;

/// <summary>
/// Provides extension methods for General Dictionaries.
/// </summary>
internal static class DictionaryExtensions
{
    /// <summary>
    /// Overwrites any existing value for the key and returns the same dictionary, so calls can be
    /// chained.
    /// </summary>
    public static Dictionary<string, object> Set(
        this Dictionary<string, object> dictionary,
        string key,
        object value
    )
    {
        dictionary[key] = value;
        return dictionary;
    }
}
