using System;
using DaxLib.Packaging;

namespace DaxLib.Client.Infrastructure
{
    /// <summary>
    /// The registry's routes, relative to the client's base address. Ids and versions travel in
    /// their normalized lowercase form.
    /// </summary>
    internal static class RegistryRoutes
    {
        public static string Versions(PackageId id) => $"v1/packages/{Escape(id.ToNormalizedLowerString())}/versions";

        public static string Package(PackageId id, PackageVersion version)
            => $"v1/packages/{Escape(id.ToNormalizedLowerString())}/{Escape(version.ToNormalizedString().ToLowerInvariant())}";

        public static string Search(string query, int skip, int take, bool prerelease)
            => $"v1/search?q={Uri.EscapeDataString(query)}&skip={skip}&take={take}&prerelease={(prerelease ? "true" : "false")}";

        private static string Escape(string value) => Uri.EscapeDataString(value);
    }
}
