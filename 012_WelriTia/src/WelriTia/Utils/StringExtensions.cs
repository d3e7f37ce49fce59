namespace WelriTia
{
    /// <summary>
    /// The string comparison the parts call as an extension from anywhere under the WelriTia
    /// namespace (name.EqualsI(other)).
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>Ordinal comparison that ignores case; two nulls are equal.</summary>
        public static bool EqualsI(this string a, string b) => Utils.StringHelper.EqualsI(a, b);
    }
}
