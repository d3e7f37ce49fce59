using System;
using System.Collections.Generic;
using DaxLib.Packaging;

namespace DaxLib.Client.Models
{
    /// <summary>
    /// What the registry tells about one version of a package.
    /// </summary>
    public class PackageMetadata
    {
        public PackageId PackageId { get; set; } = null!;

        public PackageVersion Version { get; set; } = null!;

        public string Description { get; set; } = string.Empty;

        public IReadOnlyList<string> Authors { get; set; } = Array.Empty<string>();

        /// <summary>
        /// The registry accounts that may publish the package.
        /// </summary>
        public IReadOnlyList<string> Owners { get; set; } = Array.Empty<string>();

        public IReadOnlyList<string> Tags { get; set; } = Array.Empty<string>();

        public string ReleaseNotes { get; set; } = string.Empty;

        public Uri? ProjectUrl { get; set; }

        public Uri? RepositoryUrl { get; set; }

        /// <summary>
        /// Downloads of the package, all versions together.
        /// </summary>
        public long Downloads { get; set; }

        public DateTimeOffset Published { get; set; }
    }
}
