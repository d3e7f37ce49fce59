using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WelriTia.Shared.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

#nullable enable

namespace WelriTia.Shared.Services.AI
{
    /// <summary>
    /// Static metadata about each consent type the AI chat asks before performing an
    /// authorisation-consequential local action, so the consent surfaces share the same
    /// wording and the same set of consent types.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class ConsentTypeMetadata
    {
        /// <summary>
        /// Built from the enum itself, so a newly declared ConsentType is included without editing
        /// this list.
        /// </summary>
        public static IReadOnlyList<ConsentType> All { get; } = ((ConsentType[])Enum.GetValues(typeof(ConsentType))).ToList();

        /// <summary>
        /// An unlisted type falls back to a generic description, the label to the enum name and the
        /// tooltip to an empty string. A new type therefore displays without throwing.
        /// </summary>
        public static string GetDescription(this ConsentType consentType) => consentType switch
        {
            ConsentType.QueryData      => Strings.AiConsentQueryDataDescription,
            ConsentType.DocumentRead   => Strings.AiConsentDocumentReadDescription,
            ConsentType.DocumentWrite     => Strings.AiConsentDocumentWriteDescription,
            ConsentType.ModelMetadata     => Strings.AiConsentModelMetadataDescription,
            ConsentType.EditBpaRules      => Strings.AiConsentEditBpaRulesDescription,
            ConsentType.MacroRead         => Strings.AiConsentMacroReadDescription,
            _                          => Strings.AiConsentGenericDescription
        };

        public static string GetPreferencesLabel(this ConsentType consentType) => consentType switch
        {
            ConsentType.QueryData      => Strings.AiConsentQueryData,
            ConsentType.DocumentRead   => Strings.AiConsentDocumentRead,
            ConsentType.DocumentWrite     => Strings.AiConsentDocumentWrite,
            ConsentType.ModelMetadata     => Strings.AiConsentModelMetadata,
            ConsentType.EditBpaRules      => Strings.AiConsentEditBpaRules,
            ConsentType.MacroRead         => Strings.AiConsentMacroRead,
            _                          => consentType.ToString()
        };

        public static string GetPreferencesTooltip(this ConsentType consentType) => consentType switch
        {
            ConsentType.QueryData      => Strings.AiConsentQueryDataTooltip,
            ConsentType.DocumentRead   => Strings.AiConsentDocumentReadTooltip,
            ConsentType.DocumentWrite     => Strings.AiConsentDocumentWriteTooltip,
            ConsentType.ModelMetadata     => Strings.AiConsentModelMetadataTooltip,
            ConsentType.EditBpaRules      => Strings.AiConsentEditBpaRulesTooltip,
            ConsentType.MacroRead         => Strings.AiConsentMacroReadTooltip,
            _                          => ""
        };

        /// <summary>
        /// Whether a per-model consent panel should offer a toggle for this consent type.
        /// </summary>
        public static bool SupportsPerModelConsent(this ConsentType consentType)
            => consentType == ConsentType.QueryData || consentType == ConsentType.ModelMetadata;
    }

    /// <summary>
    /// Per-model consent state.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ModelAIConsentState
    {
        /// <summary>
        /// Consent types the user has explicitly consented to on this specific model. Empty by
        /// default. Once a type is in this set, no further prompts fire for that type on this
        /// model until the consent is revoked.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public HashSet<ConsentType> GrantedConsents { get; set; } = new();

        /// <summary>
        /// UTC timestamp of the last consent grant on this model.
        /// </summary>
        public DateTime? ConsentGrantedAt { get; set; }

        /// <summary>
        /// Checks only this model's grants. User-wide grants live in AIConsentPreferences.
        /// </summary>
        public bool HasConsent(ConsentType type) => GrantedConsents.Contains(type);

        /// <summary>
        /// A repeat grant leaves the set unchanged but still refreshes ConsentGrantedAt.
        /// </summary>
        public void GrantConsent(ConsentType type)
        {
            GrantedConsents.Add(type);
            // Stored in UTC. It holds the most recent grant of any type, not one time per type.
            ConsentGrantedAt = DateTime.UtcNow;
        }

        /// <summary>
        /// True if any consent has been recorded on this model.
        /// </summary>
        [JsonIgnore]
        public bool HasAnyConsent => GrantedConsents.Count > 0;
    }

    /// <summary>
    /// User-global AI consent state — applies across every model accessed by this user, on
    /// this machine. Auto-approves the named consent type without prompting.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AIConsentPreferences
    {
        /// <summary>
        /// Saved as enum names, not numbers, so reordering ConsentType does not change what stored
        /// grants mean.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public HashSet<ConsentType> AlwaysGrantedConsents { get; set; } = new();

        public bool HasAlwaysConsent(ConsentType type) => AlwaysGrantedConsents.Contains(type);

        /// <summary>
        /// Granting a type already present has no effect.
        /// </summary>
        public void GrantAlwaysConsent(ConsentType type)
        {
            AlwaysGrantedConsents.Add(type);
        }

        /// <summary>
        /// Revoking a type that was never granted has no effect.
        /// </summary>
        public void RevokeAlwaysConsent(ConsentType type)
        {
            AlwaysGrantedConsents.Remove(type);
        }
    }
}
