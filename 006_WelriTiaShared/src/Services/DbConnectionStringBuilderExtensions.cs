using System;
using System.Data.Common;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Reads keywords of any connection string builder.
    /// </summary>
    internal static class DbConnectionStringBuilderExtensions
    {
        /// <summary>The value of the keyword as text; null when the keyword is not set.</summary>
        public static string Get(this DbConnectionStringBuilder builder, string keyword) =>
            builder.TryGetValue(keyword, out var value) ? Convert.ToString(value) : null;

        /// <summary>
        /// True when the connection signs in with the Windows account: "Integrated Security" (or
        /// "Trusted_Connection") set to true, yes or SSPI.
        /// </summary>
        public static bool UsesIntegratedSecurity(this DbConnectionStringBuilder builder)
        {
            var value = builder.Get("Integrated Security") ?? builder.Get("Trusted_Connection");
            return value != null && (value.Equals("true", StringComparison.OrdinalIgnoreCase)
                || value.Equals("yes", StringComparison.OrdinalIgnoreCase)
                || value.Equals("sspi", StringComparison.OrdinalIgnoreCase));
        }
    }
}
