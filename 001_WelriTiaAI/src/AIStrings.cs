/*
 * Reads the consent-prompt strings of the AI module from embedded resources. The resource manager
 * is built on first use, and each property looks up a string by its own name in the culture set in
 * Culture.
 */
using System.Globalization;
using System.Resources;

namespace WelriTia.AI;

/// <summary>
/// The AI module's strings (AIStrings.resx): the consent prompts its tools show.
/// </summary>
internal static class AIStrings
{
    private static ResourceManager s_resourceManager;

    /// <summary>
    /// The base name must match the name of the embedded resources; if it does not, a lookup throws
    /// MissingManifestResourceException.
    /// </summary>
    internal static ResourceManager ResourceManager =>
        s_resourceManager ??= new ResourceManager("WelriTia.AI.AIStrings", typeof(AIStrings).Assembly);

    /// <summary>
    /// When this is null, lookups use the current UI culture.
    /// </summary>
    internal static CultureInfo Culture { get; set; }

    /// <summary>
    /// nameof makes the property name the resource key, so renaming a property changes the key it
    /// reads. A key missing from the resources returns null.
    /// </summary>
    internal static string ConsentContext_AccessFullModelMetadata => ResourceManager.GetString(nameof(ConsentContext_AccessFullModelMetadata), Culture);
    internal static string ConsentContext_AccessModelMetadata => ResourceManager.GetString(nameof(ConsentContext_AccessModelMetadata), Culture);
    internal static string ConsentContext_ExecuteDaxQuery => ResourceManager.GetString(nameof(ConsentContext_ExecuteDaxQuery), Culture);
    internal static string ConsentContext_ExecuteDaxQueryWithDescription => ResourceManager.GetString(nameof(ConsentContext_ExecuteDaxQueryWithDescription), Culture);
    internal static string ConsentContext_ReadDocument => ResourceManager.GetString(nameof(ConsentContext_ReadDocument), Culture);
    internal static string ConsentContext_ReadOpenDocuments => ResourceManager.GetString(nameof(ConsentContext_ReadOpenDocuments), Culture);
    internal static string ConsentContext_RunBpa => ResourceManager.GetString(nameof(ConsentContext_RunBpa), Culture);
    internal static string ConsentContext_UpdateDocument => ResourceManager.GetString(nameof(ConsentContext_UpdateDocument), Culture);
}
