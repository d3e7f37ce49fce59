namespace WelriTia.Utils;

/// <summary>
/// Contains helper methods for localizable strings.
/// </summary>
public static class LocalizableStringHelper
{
    /// <summary>
    /// Concatenates an input strings with a separator.
    /// </summary>
    /// <param name="separator">Separator.</param>
    /// <param name="args">Strings to concatenate.</param>
    /// <returns>Concatenated string.</returns>
    public static string Concat(string separator, params string[] args)
    {
        // Null entries become empty text, a null separator acts as empty, and no arguments give an
        // empty string.
        return string.Join(separator, args);
    }
}
