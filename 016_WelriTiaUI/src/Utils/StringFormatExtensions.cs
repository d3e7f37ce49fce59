namespace WelriTia.UI
{
    internal static class StringFormatExtensions
    {
        /// <summary>A resource string used as a composite format: <c>Strings.SearchComplete.Format(count)</c>.</summary>
        public static string Format(this string format, params object[] args) => string.Format(format, args);
    }
}
