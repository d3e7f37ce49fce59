using Newtonsoft.Json;
using WelriTia.Shared.Services.AI;

namespace WelriTia.Shared.Permissions;

/// <summary>
/// The per-resource grants recorded for one model in UserOptions.json.
/// </summary>
/// <remarks>
/// Serialized member names stay unchanged so UserOptions.json round-trips.
/// </remarks>
internal class ModelPermissionState
{
    /// <summary>
    /// Null-safe: when Grants is null the lifted comparison yields false, so HasAny is false.
    /// Ignored by JSON because it is derived from Grants.
    /// </summary>
    [JsonIgnore] public bool HasAny => Grants?.Count > 0;

    /// <summary>
    /// Newtonsoft's ShouldSerialize convention: Grants is left out of UserOptions.json when it is
    /// null or empty. On load the initializer's empty dictionary then stands in for it.
    /// </summary>
    public bool ShouldSerializeGrants() => Grants?.Count > 0;

    /// <summary>
    /// When a grant was last recorded for this model.
    /// </summary>
    public DateTime? LastGrantedAt { get; set; }

    /// <summary>
    /// Values are written as enum names rather than integers, so reordering PermissionAccess
    /// members does not change what a saved file means.
    /// </summary>
    [JsonProperty(ItemConverterType = typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public Dictionary<PermissionResource, PermissionAccess> Grants { get; set; } = new();
}

/// <summary>
/// The machine-wide default grants recorded in Preferences.json.
/// </summary>
internal class PermissionPreferences
{
    /// <summary>
    /// Same null-safe rule as the per-model state: false when Grants is null or empty.
    /// </summary>
    [JsonIgnore] public bool HasAny => Grants?.Count > 0;

    /// <summary>
    /// An empty grant set is omitted from Preferences.json. The legacy import treats an empty set
    /// as "nothing stored yet".
    /// </summary>
    public bool ShouldSerializeGrants() => Grants?.Count > 0;

    /// <summary>
    /// Values are stored as names, so the Deny &lt; Read &lt; Write ordering used in comparisons is
    /// not tied to the file.
    /// </summary>
    [JsonProperty(ItemConverterType = typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public Dictionary<PermissionResource, PermissionAccess> Grants { get; set; } = new();
}

/// <summary>
/// Static knowledge about each <see cref="PermissionResource"/> — the per-resource
/// policy facts that have to agree between the permission state, the grant router,
/// and the words used in messages.
/// </summary>
internal static class PermissionResourceMetadata
{
    /// <summary>The resources in display order, mirroring the Settings page layout.</summary>
    public static readonly PermissionResource[] DisplayOrder =
    [
        PermissionResource.ModelMetadata,
        PermissionResource.ModelData,
        PermissionResource.Bpa,
        PermissionResource.Documents,
        PermissionResource.Macros,
    ];

    /// <summary>
    /// Factory default for each resource. Model metadata and BPA default to Read,
    /// model data to Deny, documents and macros to Write.
    /// </summary>
    public static PermissionAccess DefaultAccess(PermissionResource resource) => resource switch
    {
        PermissionResource.ModelMetadata => PermissionAccess.Read,
        PermissionResource.ModelData => PermissionAccess.Deny,
        PermissionResource.Bpa => PermissionAccess.Read,
        PermissionResource.Documents => PermissionAccess.Write,
        PermissionResource.Macros => PermissionAccess.Write,
        _ => throw new ArgumentOutOfRangeException(nameof(resource), resource, null),
    };

    /// <summary>The furthest up the ladder a resource can ever be granted.</summary>
    public static PermissionAccess MaxAccess(PermissionResource resource) => resource switch
    {
        // Reading model data is the ceiling.
        PermissionResource.ModelData => PermissionAccess.Read,
        _ => PermissionAccess.Write,
    };

    /// <summary>
    /// Whether the resource can be pinned to this model specifically. UI chrome
    /// like BPA and macros is app scoped, so per-model overrides would be
    /// misleading.
    /// </summary>
    public static bool SupportsPerModelGrant(PermissionResource resource) => resource switch
    {
        PermissionResource.ModelMetadata => true,
        PermissionResource.ModelData => true,
        _ => false,
    };

    /// <summary>Maps the legacy consent taxonomy onto permission resources and access modes.</summary>
    public static (PermissionResource Resource, PermissionAccess Access) FromConsentType(ConsentType consentType) =>
        consentType switch
        {
            ConsentType.QueryData => (PermissionResource.ModelData, PermissionAccess.Read),
            ConsentType.ModelMetadata => (PermissionResource.ModelMetadata, PermissionAccess.Read),
            ConsentType.DocumentRead => (PermissionResource.Documents, PermissionAccess.Read),
            ConsentType.DocumentWrite => (PermissionResource.Documents, PermissionAccess.Write),
            ConsentType.MacroRead => (PermissionResource.Macros, PermissionAccess.Read),
            ConsentType.EditBpaRules => (PermissionResource.Bpa, PermissionAccess.Write),
            _ => throw new ArgumentOutOfRangeException(nameof(consentType), consentType, null),
        };
}
