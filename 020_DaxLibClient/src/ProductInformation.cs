using System;
using System.Net.Http.Headers;

namespace DaxLib.Client
{
    /// <summary>
    /// The calling product, named first in the User-Agent of every request.
    /// </summary>
    public sealed class ProductInformation
    {
        /// <param name="name">Product name; a header token, so no spaces.</param>
        /// <param name="version">Product version; a header token.</param>
        /// <param name="comment">Optional text shown in parentheses, e.g. the platform.</param>
        public ProductInformation(string name, string version, string? comment = null)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Version = version ?? throw new ArgumentNullException(nameof(version));
            Comment = comment;
        }

        public string Name { get; }

        public string Version { get; }

        public string? Comment { get; }

        /// <summary>
        /// "Name/Version (Comment) Library/LibraryVersion"; the comment part only when there is one.
        /// </summary>
        public string ToUserAgentString(ProductHeaderValue library)
        {
            var product = new ProductHeaderValue(Name, Version);
            return string.IsNullOrEmpty(Comment) ? $"{product} {library}" : $"{product} ({Comment}) {library}";
        }
    }
}
