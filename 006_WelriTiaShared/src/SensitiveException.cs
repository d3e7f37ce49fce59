/*
 * Exception whose Message holds the full text while PublicMessage holds a masked copy: either each
 * sensitive word replaced by "*****", or the unformatted format string.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace WelriTia.Shared
{
    internal class SensitiveException : Exception
    {
        public string PublicMessage { get; set; }
        public SensitiveException(string message, IEnumerable<string> sensitiveWords) : base(message)
        {
            var sb = new StringBuilder(message);
            foreach (var w in sensitiveWords)
                sb.Replace(w, "*****");
            PublicMessage = sb.ToString();
        }

        /// <summary>
        /// With no parameters, PublicMessage is just "*****".
        /// </summary>
        public SensitiveException(string format, params object[] sensitiveParameters) : base(sensitiveParameters.Length == 0 ? format : string.Format(format, sensitiveParameters))
        {
            PublicMessage = sensitiveParameters.Length == 0 ? "*****" : format;
        }
    }
}
