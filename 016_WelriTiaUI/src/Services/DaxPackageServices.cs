/*
 * Package archives are fetched through a disk cache keyed by Te3PackageKey, and registry calls go
 * through a DaxLibClient that is created on first use against the Provider address. Installing
 * takes the package from the cache, builds a TOM model from its documents, and copies that model's
 * functions into the wrapper model within one BeginUpdate/EndUpdate pair. Each copied function is
 * tagged with package id and version annotations. GetInstalledPackages and RemoveFunctions later
 * find packages again by reading those annotations.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DaxLib.Client;
using DaxLib.Packaging;
using WelriTia.Shared.Models;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.Utils;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Packages downloaded from the DAX package registry, kept on disk (one file per package key
    /// under the app data folder) so a version is downloaded once.
    /// </summary>
    internal interface IDaxPackageCacheService
    {
        /// <summary>
        /// Downloads the archive only when its file is absent, then opens the package from that
        /// file. The caller disposes the result; InstallAsync does this right after reading the
        /// documents.
        /// </summary>
        Task<Package> GetPackageAsync(DaxLibClient client, Te3PackageKey key, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// The DAX package manager's work: search the registry, list a package's versions, and install
    /// a package's functions into the model or remove them (each one undo step). An installed
    /// function carries the package's id and version as annotations.
    /// </summary>
    internal interface IDaxPackageManagerService
    {
        /// <summary>The registry: DaxLibClient.DaxLibApiUrl, or the DAXLIB_URL environment variable.</summary>
        Uri Provider { get; }
        Task<IReadOnlyList<Te3PackageMetadata>> SearchAsync(string search, bool prerelease, CancellationToken cancellationToken = default);
        Task<IReadOnlyList<PackageVersion>> GetVersionsAsync(PackageId packageId, CancellationToken cancellationToken = default);
        Task<Te3PackageMetadata> GetMetadataAsync(PackageId packageId, PackageVersion version, CancellationToken cancellationToken = default);
        /// <summary>The packages installed in the model, by their functions' annotations.</summary>
        IReadOnlyList<Te3PackageKey> GetInstalledPackages(Model model);
        /// <summary>Adds (or replaces) the package's functions; returns the functions installed.</summary>
        Task<IReadOnlyList<Function>> InstallAsync(ITabularModelHandler handler, Te3PackageKey key, CancellationToken cancellationToken = default);
        /// <summary>Deletes the functions of the package; returns how many were deleted.</summary>
        int Remove(ITabularModelHandler handler, PackageId packageId);
    }

    internal class DaxPackageCacheService : IDaxPackageCacheService
    {
        private readonly string folder;

        /// <summary>
        /// The default folder is DaxPackages under the application data path; the internal
        /// constructor accepts any other folder.
        /// </summary>
        public DaxPackageCacheService() : this(Path.Combine(PreferencesService.TE3AppDataPath, "DaxPackages")) { }
        internal DaxPackageCacheService(string folder) => this.folder = folder;

        public async Task<Package> GetPackageAsync(DaxLibClient client, Te3PackageKey key, CancellationToken cancellationToken = default)
        {
            var path = Path.Combine(folder, key.ToFilename(".zip"));
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(folder);
                // File.Create truncates any .part file left behind by an earlier interrupted
                // attempt.
                var temp = path + ".part";
                using (var download = await client.DownloadPackageAsync(key.PackageId, key.Version, cancellationToken).ConfigureAwait(false))
                using (var file = File.Create(temp))
                    await download.CopyToAsync(file).ConfigureAwait(false);
                // Moved into place only once complete, so a broken download is never read as cached.
                File.Move(temp, path);
            }
            return Package.Open(path);
        }
    }

    internal class DaxPackageManagerService : IDaxPackageManagerService
    {
        [System.ComponentModel.Localizable(false)]
        internal const string RegistryUrlVariable = "DAXLIB_URL";
        /// <summary>
        /// The number of search results requested in one call.
        /// </summary>
        private const int SearchPageSize = 50;

        private readonly IDaxPackageCacheService cache;
        /// <summary>
        /// Created on first use, not at construction, against the Provider fixed in the
        /// constructor.
        /// </summary>
        private readonly Lazy<DaxLibClient> client;

        public DaxPackageManagerService(IDaxPackageCacheService cache)
        {
            this.cache = cache;
            var url = Environment.GetEnvironmentVariable(RegistryUrlVariable);
            // A missing or empty variable falls back to the default registry. A non-empty value is
            // passed to new Uri, which throws UriFormatException if it is not a valid absolute
            // URI.
            Provider = string.IsNullOrEmpty(url) ? DaxLibClient.DaxLibApiUrl : new Uri(url);
            var product = typeof(DaxPackageManagerService).Assembly.GetName();
            // The client identifies itself with this assembly's name and version.
            client = new Lazy<DaxLibClient>(() => new DaxLibClient(new ProductInformation(product.Name, product.Version.ToString()), Provider));
        }

        public Uri Provider { get; }

        /// <summary>
        /// Fetches only the first page (offset 0, up to 50 results). A null search is sent as an
        /// empty string.
        /// </summary>
        public async Task<IReadOnlyList<Te3PackageMetadata>> SearchAsync(string search, bool prerelease, CancellationToken cancellationToken = default)
            => (await client.Value.SearchAsync(search ?? "", 0, SearchPageSize, prerelease, cancellationToken).ConfigureAwait(false))
                .Select(m => new Te3PackageMetadata(Provider, m)).ToList();

        public Task<IReadOnlyList<PackageVersion>> GetVersionsAsync(PackageId packageId, CancellationToken cancellationToken = default)
            => client.Value.GetPackageVersionsAsync(packageId, cancellationToken);

        public async Task<Te3PackageMetadata> GetMetadataAsync(PackageId packageId, PackageVersion version, CancellationToken cancellationToken = default)
            => new Te3PackageMetadata(Provider, await client.Value.GetPackageMetadataAsync(packageId, version, cancellationToken).ConfigureAwait(false));

        /// <summary>
        /// Functions lacking either annotation are ignored. Distinct on (id, version) reduces many
        /// functions of one package to a single key. If functions of one id carry two versions, two
        /// keys result.
        /// </summary>
        public IReadOnlyList<Te3PackageKey> GetInstalledPackages(Model model)
            => model.Functions
                .Where(f => !string.IsNullOrEmpty(f.PackageId) && !string.IsNullOrEmpty(f.PackageVersion))
                .Select(f => (f.PackageId, f.PackageVersion)).Distinct()
                .Select(p => new Te3PackageKey(Provider, PackageId.Parse(p.PackageId), PackageVersion.Parse(p.PackageVersion)))
                .ToList();

        public async Task<IReadOnlyList<Function>> InstallAsync(ITabularModelHandler handler, Te3PackageKey key, CancellationToken cancellationToken = default)
        {
            Microsoft.AnalysisServices.Tabular.Model packageModel;
            // Resumes on the caller's (UI) thread: the model is edited there.
            using (var package = await cache.GetPackageAsync(client.Value, key, cancellationToken))
                packageModel = DaxPackageUtils.CreateModelFromDocuments(package.GetDocuments());

            var model = handler.Model;
            var installed = new List<Function>();
            // The undo step is named after the package id.
            handler.BeginUpdate(string.Format(Resources.Strings.DaxPackageManager_InstallPackage, key.PackageId));
            try
            {
                // An update replaces the functions of the version installed before.
                RemoveFunctions(model, key.PackageId);
                foreach (var source in packageModel.Functions)
                {
                    // The package's earlier functions were deleted just before, so a name still
                    // found here belongs to a function outside this package. That function is
                    // overwritten in place and re-annotated as part of this package.
                    var function = model.Functions.FirstOrDefault(f => f.Name == source.Name) ?? Function.CreateNew(model, source.Name);
                    function.Expression = source.Expression;
                    function.Description = source.Description;
                    function.SetAnnotation(Function.DaxLibPackageIdAnnotation, key.PackageId.ToString());
                    // The normalized version text is what GetInstalledPackages later parses back.
                    function.SetAnnotation(Function.DaxLibPackageVersionAnnotation, key.Version.ToNormalizedString());
                    installed.Add(function);
                }
            }
            catch
            {
                // Any failure, including one during the removal, undoes the whole step before the
                // exception is rethrown unchanged.
                handler.EndUpdate(rollback: true);
                throw;
            }
            handler.EndUpdate();
            return installed;
        }

        public int Remove(ITabularModelHandler handler, PackageId packageId)
        {
            handler.BeginUpdate(string.Format(Resources.Strings.DaxPackageManager_RemovePackage, packageId));
            var count = RemoveFunctions(handler.Model, packageId);
            handler.EndUpdate();
            return count;
        }

        private static int RemoveFunctions(Model model, PackageId packageId)
        {
            // Matches the package id case-insensitively. The list is materialized with ToList
            // before deleting, so the model's function collection is not enumerated while it
            // changes.
            var functions = model.Functions.Where(f => string.Equals(f.PackageId, packageId.ToString(), StringComparison.OrdinalIgnoreCase)).ToList();
            foreach (var f in functions) f.Delete();
            return functions.Count;
        }
    }
}
