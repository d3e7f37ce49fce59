using System;
using System.ComponentModel;
using WelriTia.Shared.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WelriTia.Shared.Services.AI
{
    /// <summary>
    /// User preferences for AI chat.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AIPreferences
    {
        /// <summary>
        /// The AI provider to use.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public AIProvider Provider { get; set; } = AIProvider.None;

        /// <summary>
        /// The Anthropic or OpenAI API key. For Anthropic, can be obtained from https://console.anthropic.com/settings/keys.
        /// </summary>
        [JsonConverter(typeof(EncryptedStringSerializer))]
        public string ApiKey { get; set; } = string.Empty;

        /// <summary>
        /// The API endpoint URL. Required for AzureOpenAI, optional for other providers.
        /// </summary>
        public string Endpoint { get; set; }
        /// <summary>
        /// Newtonsoft.Json calls ShouldSerialize&lt;Property&gt; by convention, so a null or empty
        /// Endpoint is left out of the saved settings.
        /// </summary>
        public bool ShouldSerializeEndpoint() => !string.IsNullOrEmpty(Endpoint);

        /// <summary>
        /// None is never configured. Only OpenAI and Anthropic need a key, and only AzureOpenAI and
        /// Custom need an endpoint. `is ... or ...` binds tighter than `&amp;&amp;`, so each check
        /// reads as (provider matches) and (value missing).
        /// </summary>
        public bool IsConfigured()
        {
            if (Provider == AIProvider.None)
                return false;

            // Providers that require an API key:
            if (Provider is AIProvider.OpenAI or AIProvider.Anthropic && string.IsNullOrEmpty(ApiKey))
                return false;

            // Providers that require an endpoint:
            if (Provider is AIProvider.AzureOpenAI or AIProvider.Custom && string.IsNullOrEmpty(Endpoint))
                return false;

            return true;
        }

        /// <summary>
        /// A null or whitespace Model makes EffectiveModel fall back to the provider's default
        /// model.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Maximum number of output tokens to request for each chat completion.
        /// Set to 0 (default) to let WelriTia choose a value.
        /// </summary>
        public int MaxOutputTokens { get; set; }

        /// <summary>
        /// The last-resort limit, used when there is no user value, no catalog value and no
        /// recognised model prefix.
        /// </summary>
        internal const int DefaultMaxOutputTokens = 4000;
        /// <summary>
        /// Passes no catalog limits, so only the user value and the built-in table apply.
        /// </summary>
        public int GetMaxOutputTokens() => GetMaxOutputTokens(null);

        /// <summary>
        /// The tiers are checked in order: user value, then catalog, then model prefix. For
        /// example, with MaxOutputTokens 0 and a catalog max of 32000 the result is 32000. With no
        /// catalog and model "claude-3-5-x" it is 8000. A zero or negative user value counts as
        /// unset.
        /// </summary>
        internal int GetMaxOutputTokens(ModelLimits? catalogLimits)
        {
            // Tier 1: user override. A value the user typed is always honored.
            if (MaxOutputTokens > 0)
                return MaxOutputTokens;

            // Tier 2: what the provider's catalog says this model supports.
            if (catalogLimits?.MaxOutputTokens is { } catalogMax && catalogMax > 0)
                return catalogMax;

            // Tier 3: built-in fallback.
            var model = EffectiveModel;
            // Empty when Model is blank and the provider has no default model: None, AzureOpenAI
            // or Custom.
            if (string.IsNullOrEmpty(model))
                return DefaultMaxOutputTokens;

            // Prefixes are matched case-insensitively, so any model name beginning with one of
            // these gets 64000.
            if (model.StartsWith("claude-opus",   StringComparison.OrdinalIgnoreCase) ||
                model.StartsWith("claude-sonnet", StringComparison.OrdinalIgnoreCase) ||
                model.StartsWith("claude-haiku",  StringComparison.OrdinalIgnoreCase) ||
                model.StartsWith("claude-3-7",    StringComparison.OrdinalIgnoreCase))
            {
                return 64000;
            }
            if (model.StartsWith("claude-3-5", StringComparison.OrdinalIgnoreCase))
            {
                return 8000;
            }

            return DefaultMaxOutputTokens;
        }

        /// <summary>
        /// Whether to show the selection context (location + selected object) above the input bar.
        /// </summary>
        public bool ShowSelectionContext { get; set; }

        /// <summary>
        /// Whether to show the Custom Instructions panel in the AI chat UI.
        /// </summary>
        public bool ShowCustomInstructions { get; set; } = false;

        /// <summary>
        /// Whether to show the Knowledge Base search panel in the AI chat UI.
        /// </summary>
        public bool ShowKnowledgeBaseSearch { get; set; } = false;

        /// <summary>
        /// Automatically compact conversation when context usage exceeds <see cref="AutoCompactThreshold"/>.
        /// Defaults to true.
        /// </summary>
        public bool AutoCompact { get; set; } = true;

        /// <summary>
        /// Context usage percentage (0-100) at which auto-compaction should trigger.
        /// Defaults to 80.
        /// </summary>
        public int AutoCompactThreshold { get; set; } = 80;

        /// <summary>
        /// Whether the Script Preview panel is visible in the AI Chat side panel.
        /// Defaults to true.
        /// </summary>
        public bool ShowScriptPreview { get; set; } = true;

        /// <summary>
        /// Whether to check for AI Knowledge Base updates on startup.
        /// </summary>
        public bool CheckForKbUpdatesOnStartup { get; set; } = true;

        /// <summary>
        /// The configured model, or the provider's default model when none is configured.
        /// </summary>
        [JsonIgnore]
        public string EffectiveModel =>
            !string.IsNullOrWhiteSpace(Model) ? Model : Provider.GetDefaultModel() ?? string.Empty;

        /// <summary>
        /// Whether to allow the AI to execute macro scripts.
        /// Defaults to false.
        /// </summary>
        public bool AllowScriptExecution { get; set; } = false;

        /// <summary>
        /// OpenAI Organization ID. Optional—used for organization-specific billing and settings.
        /// </summary>
        public string OrganizationId { get; set; }
        /// <summary>
        /// Same serialization convention as Endpoint: a null or empty value is not written.
        /// </summary>
        public bool ShouldSerializeOrganizationId() => !string.IsNullOrEmpty(OrganizationId);

        /// <summary>
        /// OpenAI Project ID. Optional—used for project-specific billing and settings.
        /// </summary>
        public string ProjectId { get; set; }
        /// <summary>
        /// Same serialization convention as Endpoint: a null or empty value is not written.
        /// </summary>
        public bool ShouldSerializeProjectId() => !string.IsNullOrEmpty(ProjectId);
    }

    internal static class AIProviderExtensions
    {
        /// <summary>
        /// Throws for any value outside the five named providers, such as an integer cast to
        /// AIProvider.
        /// </summary>
        public static string GetDisplayName(this AIProvider provider) => provider switch
        {
            AIProvider.None        => Localization.Strings.AiProviderNone,
            AIProvider.OpenAI      => Localization.Strings.AiProviderOpenAI,
            AIProvider.Anthropic   => Localization.Strings.AiProviderAnthropic,
            AIProvider.AzureOpenAI => Localization.Strings.AiProviderAzureOpenAI,
            AIProvider.Custom      => Localization.Strings.AiProviderCustom,
            _ => throw new ArgumentOutOfRangeException(nameof(provider), provider, null)
        };

        /// <summary>
        /// Model ids are not translated. AzureOpenAI and Custom have no default, so EffectiveModel
        /// is empty for them unless Model is set.
        /// </summary>
        [System.ComponentModel.Localizable(false)]
        public static string GetDefaultModel(this AIProvider provider) => provider switch
        {
            AIProvider.OpenAI      => "gpt-5.6-terra",
            AIProvider.Anthropic   => "claude-sonnet-5-5",
            AIProvider.AzureOpenAI => null,
            AIProvider.Custom      => null,
            _                      => null
        };
    }
}
