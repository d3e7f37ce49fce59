using WelriTia.Shared.Models;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;

namespace WelriTia.Shared.Permissions;

/// <summary>
/// Immutable value object naming the effective access mode for each
/// permission resource.
/// </summary>
internal sealed record PermissionGrants(
    PermissionAccess ModelMetadata,
    PermissionAccess ModelData,
    PermissionAccess Bpa,
    PermissionAccess Documents,
    PermissionAccess Macros)
{
    /// <summary>An unrestricted grant set (every resource at its highest possible access).</summary>
    public static PermissionGrants All { get; } = new(
        ModelMetadata: PermissionAccess.Write,
        ModelData: PermissionAccess.Read,
        Bpa: PermissionAccess.Write,
        Documents: PermissionAccess.Write,
        Macros: PermissionAccess.Write);

    /// <summary>Snapshot the service's effective grants into this value object.</summary>
    public static PermissionGrants FromService(IPermissionService permissionService) =>
        FromService(permissionService, PermissionSurface.Chat);

    /// <summary>Snapshot the service's effective grants for one surface.</summary>
    public static PermissionGrants FromService(IPermissionService permissionService, PermissionSurface surface) => new(
        ModelMetadata: permissionService.GetGrant(PermissionResource.ModelMetadata, surface),
        ModelData: permissionService.GetGrant(PermissionResource.ModelData, surface),
        Bpa: permissionService.GetGrant(PermissionResource.Bpa, surface),
        Documents: permissionService.GetGrant(PermissionResource.Documents, surface),
        Macros: permissionService.GetGrant(PermissionResource.Macros, surface));

    /// <summary>
    /// Any resource other than the first four returns the Macros value.
    /// </summary>
    public PermissionAccess Get(PermissionResource resource) => resource switch
    {
        PermissionResource.ModelMetadata => ModelMetadata,
        PermissionResource.ModelData => ModelData,
        PermissionResource.Bpa => Bpa,
        PermissionResource.Documents => Documents,
        _ => Macros,
    };

    /// <summary>
    /// Relies on enum order. A Write grant covers a Read request, and every grant covers Deny.
    /// </summary>
    public bool Covers(PermissionResource resource, PermissionAccess access) => Get(resource) >= access;
}

/// <summary>
/// The permission model: three access modes
/// (Deny &lt; Read &lt; Write) over five resources.
/// </summary>
/// <remarks>
/// Effective grant = min(stored grant, admin ceiling). A request not covered by the
/// machine-wide grant may still be satisfied by a per-model grant or by legacy
/// per-model consent.
/// </remarks>
internal sealed class PermissionService : IPermissionService
{
    private readonly IPreferencesProvider _preferencesProvider;
    private readonly IPreferencesService _preferencesService;
    private readonly IModelManagerService _modelManagerService;
    private readonly IPolicies _policies;

    /// <summary>
    /// Read and set only under _lock. The import runs at most once per service instance.
    /// </summary>
    private bool _legacyImportChecked;
    private readonly object _lock = new();

    public PermissionService(
        IPreferencesProvider preferencesProvider,
        IPreferencesService preferencesService,
        IModelManagerService modelManagerService,
        IPolicies policies)
    {
        _preferencesProvider = preferencesProvider;
        _preferencesService = preferencesService;
        _modelManagerService = modelManagerService;
        _policies = policies;
    }

    /// <summary>
    /// Attaches an empty permissions section to the current preferences on first access, so callers
    /// never see a null section.
    /// </summary>
    private PermissionPreferences Preferences => _preferencesProvider.Current.Permissions ??= new PermissionPreferences();

    /// <summary>
    /// Null when no model is loaded. Every per-model path treats that as "no per-model grant" and
    /// writes nothing.
    /// </summary>
    private UserOptions CurrentUserOptions => _modelManagerService.IsModelLoaded
        ? _modelManagerService.UserOptions
        : null;

    public PermissionAccess GetGrant(PermissionResource resource) => GetGrant(resource, PermissionSurface.Chat);

    public PermissionAccess GetGrant(PermissionResource resource, PermissionSurface surface)
    {
        lock (_lock)
        {
            // Must run before the stored grant is read, or consents imported from legacy state
            // would not yet count.
            EnsureLegacyImport();
            // Example: stored Write under a Read ceiling yields Read. The stored value is not
            // changed, so raising the ceiling later restores Write.
            return Min(StoredGrant(resource), GetCeiling(resource, surface));
        }
    }

    public PermissionAccess GetCeiling(PermissionResource resource, PermissionSurface surface)
    {
        // Chat keeps the whole-tool ceiling; the headless MCP server layers its own
        // lower ceiling on top. The effective ceiling for a surface is the
        // minimum of the Chat ceiling, the MaxAccess bound, and any Mcp ceiling.
        var ceiling = Min(_policies.GetPermissionCeiling(resource, PermissionSurface.Chat) ?? PermissionAccess.Write,
                          PermissionResourceMetadata.MaxAccess(resource));
        // The Mcp ceiling is consulted only for the Mcp surface, and null means it adds no limit.
        // Example for ModelData: no Chat ceiling gives Write, MaxAccess lowers it to Read, and an
        // Mcp ceiling of Deny makes it Deny.
        if (surface == PermissionSurface.Mcp && _policies.GetPermissionCeiling(resource, PermissionSurface.Mcp) is { } mcpCeiling)
            ceiling = Min(ceiling, mcpCeiling);
        return ceiling;
    }

    public bool IsDeniedByPolicy(PermissionResource resource, PermissionAccess access, PermissionSurface surface) =>
        access > GetCeiling(resource, surface);

    /// <summary>
    /// Depends on enum order Deny &lt; Read &lt; Write.
    /// </summary>
    private static PermissionAccess Min(PermissionAccess a, PermissionAccess b) => a < b ? a : b;

    /// <summary>
    /// A resource with nothing stored reads its factory default rather than Deny.
    /// </summary>
    private PermissionAccess StoredGrant(PermissionResource resource) =>
        Preferences.Grants.TryGetValue(resource, out var grant)
            ? grant
            : PermissionResourceMetadata.DefaultAccess(resource);

    public void SetGrant(PermissionResource resource, PermissionAccess access)
    {
        lock (_lock)
        {
            // Must precede the write. Once any grant is stored the import skips itself, so writing
            // first would drop the legacy consents.
            EnsureLegacyImport();
            // Clamped to the Chat ceiling at write time, so a later higher ceiling does not lift
            // it. Unlike RaiseGrant, this can lower a grant.
            Preferences.Grants[resource] = Min(access, GetCeiling(resource, PermissionSurface.Chat));
            SavePreferences();
        }
    }

    public void RaiseGrant(PermissionResource resource, PermissionAccess access)
    {
        lock (_lock)
        {
            EnsureLegacyImport();
            var current = StoredGrant(resource);
            var target = Min(access, GetCeiling(resource, PermissionSurface.Chat));
            // Equal or lower targets are a no-op and cause no save.
            if (target <= current) return;
            Preferences.Grants[resource] = target;
            SavePreferences();
        }
    }

    public bool HasGrant(PermissionResource resource, PermissionAccess access)
    {
        lock (_lock)
        {
            EnsureLegacyImport();

            // Deny means no access — nothing needs a grant.
            if (access == PermissionAccess.Deny) return true;

            // The admin ceiling overrides consent and grants alike.
            if (IsDeniedByPolicy(resource, access, PermissionSurface.Chat)) return false;

            // The machine-wide grant is checked first. Per-model grants and legacy consent are
            // only consulted when it falls short, and only after the Chat ceiling check above.
            if (StoredGrant(resource) >= access) return true;

            var userOptions = CurrentUserOptions;
            if (userOptions == null) return false;

            // Comparing with true treats a missing section, dictionary or key as not granted.
            if (userOptions.Permissions?.Grants?.TryGetValue(resource, out var modelGrant) == true
                && modelGrant >= access)
                return true;

            var state = userOptions.AIConsent;
            if (state == null) return false;

            // Legacy per-model consent decisions still satisfy the request when
            // the granted consent maps to the resource at an access mode that
            // covers what we're asking for.
            foreach (var consentType in Enum.GetValues<ConsentType>())
            {
                // FromConsentType throws for any ConsentType it has no case for, so every enum
                // member needs a mapping or this loop throws.
                var (mappedResource, mappedAccess) = PermissionResourceMetadata.FromConsentType(consentType);
                // A consent counts only for its own resource and only when its mapped access
                // reaches the request. DocumentWrite satisfies a Documents Read request;
                // DocumentRead does not satisfy Write.
                if (mappedResource != resource || mappedAccess < access) continue;
                if (state.HasConsent(consentType)) return true;
            }

            return false;
        }
    }

    /// <summary>
    /// True when a model is loaded.
    /// </summary>
    public bool CanGrantForModel => CurrentUserOptions != null;

    public void GrantForModel(PermissionResource resource, PermissionAccess access)
    {
        lock (_lock)
        {
            var userOptions = CurrentUserOptions;
            if (userOptions == null) return;

            // Per-model grants are clamped to the Chat ceiling, like machine-wide ones.
            var target = Min(access, GetCeiling(resource, PermissionSurface.Chat));
            userOptions.Permissions ??= new ModelPermissionState();
            var perModel = userOptions.Permissions;

            // Never downgrade an existing higher per-model grant from the UI path.
            if (perModel.Grants.TryGetValue(resource, out var current) && current >= target) return;

            perModel.Grants[resource] = target;
            // Stamped in UTC, and only when the stored per-model grant actually rises.
            perModel.LastGrantedAt = DateTime.UtcNow;
            _modelManagerService.SaveUserOptions();
        }
    }

    public void ClearModelGrants()
    {
        lock (_lock)
        {
            var userOptions = CurrentUserOptions;
            // Nothing is saved when there are no per-model grants, which avoids a needless write.
            if (userOptions?.Permissions == null || !userOptions.Permissions.HasAny) return;

            // Replaces the whole section, so LastGrantedAt is cleared along with the grants.
            userOptions.Permissions = new ModelPermissionState();
            _modelManagerService.SaveUserOptions();
        }
    }

    /// <summary>
    /// Imports the machine-wide always-granted AI consents into the grant set, once,
    /// when no grants have been stored yet. Ensures nothing that was allowed before
    /// the permission layer reports <c>Deny</c> after the upgrade.
    /// </summary>
    private void EnsureLegacyImport()
    {
        if (_legacyImportChecked) return;
        // Set before any work, so a throw from an unmapped consent is not retried on every later
        // call. Callers already hold _lock.
        _legacyImportChecked = true;

        var preferences = Preferences;
        // Any stored grant, even one equal to its default, means grant state already exists, so
        // legacy consents are never merged over it.
        if (preferences.Grants.Count > 0) return;

        var alwaysGranted = _preferencesProvider.Current.AIConsent?.AlwaysGrantedConsents;
        if (alwaysGranted == null || alwaysGranted.Count == 0) return;

        var imported = false;
        foreach (var consentType in alwaysGranted)
        {
            var (resource, access) = PermissionResourceMetadata.FromConsentType(consentType);
            // Starting from the default means a consent at or below it stores nothing.
            // ModelMetadata maps to Read, which is already the default. QueryData maps ModelData
            // to Read, above its Deny default, so it is stored.
            var current = preferences.Grants.TryGetValue(resource, out var existing) ? existing : PermissionResourceMetadata.DefaultAccess(resource);
            // When several consents map to one resource, the highest access wins.
            if (access > current)
            {
                preferences.Grants[resource] = access;
                imported = true;
            }
        }

        // If nothing was imported, Grants stays empty, and a later service instance checks again.
        if (imported)
            SavePreferences();
    }

    /// <summary>
    /// Saves the entire current preferences object, not just the permissions section.
    /// </summary>
    private void SavePreferences() =>
        _preferencesService.Save("Preferences.json", _preferencesProvider.Current);
}
