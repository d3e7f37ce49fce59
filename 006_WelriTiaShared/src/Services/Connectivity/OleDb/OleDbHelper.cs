/*
 * Queries the OLE DB root enumerator for installed sources, skipping entries whose name ends in
 * "Enumerator". A provider counts as available when its name matches a listed source
 * case-insensitively. Otherwise, when the name resolves as a COM ProgID to a CLSID, it counts if
 * some listed source has that CLSID. The provider list is read once and kept in a static field for
 * the life of the process.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace WelriTia.Shared.Services.Connectivity.OleDb
{
    internal static class OleDbHelper
    {
        /// <summary>
        /// Filled on first use by GetCachedProviders and never refreshed, so providers installed
        /// later are not seen.
        /// </summary>
        private static IReadOnlyList<OleDbProviderInfo> cachedProviders;
        public static IEnumerable<string> GetAvailableOleDbSources()
        {
            using var reader = OleDbEnumerator.GetRootEnumerator();
            const string colName = "SOURCES_NAME";
            int ordinal = reader.GetOrdinal(colName);
            while (reader.Read())
            {
                var o = reader.GetString(ordinal);
                if(!o.EndsWith("Enumerator")) yield return o;
            }
        }

        /// <summary>
        /// Substring match, so any source name containing "OraOLEDB" in any letter case counts.
        /// </summary>
        public static bool IsOraOledbAvailable() => GetAvailableOleDbSources().Any(o => o.Contains("OraOLEDB", StringComparison.OrdinalIgnoreCase));
        public static bool IsOleDbProviderAvailable(string provider)
            => IsOleDbProviderAvailable(provider, GetCachedProviders, ResolveProgIdClsid);

        /// <summary>
        /// The provider list and the ProgID resolver are passed in, so the lookup can run without
        /// the OLE DB enumerator or COM.
        /// </summary>
        internal static bool IsOleDbProviderAvailable(
            string provider,
            Func<IEnumerable<OleDbProviderInfo>> providerSource,
            Func<string, Guid?> progIdResolver)
        {
            if (string.IsNullOrWhiteSpace(provider)) return false;

            // Materialized once because the list is scanned up to twice. A null source counts as
            // no providers.
            var providers = (providerSource.Invoke() ?? Array.Empty<OleDbProviderInfo>()).ToList();
            if (providers.Any(p => string.Equals(p.Name, provider, StringComparison.OrdinalIgnoreCase)))
                return true;

            // Used only when no name matches. "X.Y.1" resolves to its GUID, which is compared with
            // each provider's CLSID. Null or unparsable CLSID strings never match.
            var clsid = TryResolveProgId(progIdResolver, provider);
            if (clsid == null) return false;

            return providers.Any(p => Guid.TryParse(p.Clsid, out var parsed) && parsed == clsid.Value);
        }

        /// <summary>
        /// Any exception from the resolver means "not resolvable", so a lookup failure gives false
        /// instead of propagating.
        /// </summary>
        private static Guid? TryResolveProgId(Func<string, Guid?> progIdResolver, string provider)
        {
            try
            {
                return progIdResolver(provider);
            }
            catch (Exception)
            {
                // Unable to resolve ProgId
                return null;
            }
        }

        private static Guid? ResolveProgIdClsid(string progId)
        {
            try
            {
                // With throwOnError false, an unknown ProgID gives a null type and so a null GUID.
                // Non-Windows platforms throw PlatformNotSupportedException, which also maps to
                // null.
                var comType = Type.GetTypeFromProgID(progId, false);
                return comType?.GUID;
            }
            catch (PlatformNotSupportedException)
            {
                return null;
            }
        }

        private static IEnumerable<OleDbProviderInfo> GetCachedProviders()
        {
            cachedProviders ??= EnumerateProviders().ToList();
            return cachedProviders;
        }

        private static IEnumerable<OleDbProviderInfo> EnumerateProviders()
        {
            using var reader = OleDbEnumerator.GetRootEnumerator();
            const string sourceName = "SOURCES_NAME";
            const string sourceClsid = "SOURCES_CLSID";
            int nameOrdinal = reader.GetOrdinal(sourceName);
            int clsidOrdinal = reader.GetOrdinal(sourceClsid);
            while (reader.Read())
            {
                var name = reader.GetString(nameOrdinal);
                if (name.EndsWith("Enumerator")) continue;
                // A provider without a CLSID is kept with a null Clsid, so it can match by name
                // only.
                var clsid = reader.IsDBNull(clsidOrdinal) ? null : reader.GetString(clsidOrdinal);
                yield return new OleDbProviderInfo(name, clsid);
            }
        }
    }
}
