using System;
using System.Collections.Generic;

namespace WelriTia.Shared.Services.AI
{
    /// <summary>
    /// The snapshot an <see cref="IAIChatUI"/> needs to decide whether its Send button is
    /// usable and what it is allowed to display.
    /// </summary>
    internal sealed record AiChatProviderStatus(
        bool ProviderConfigured,
        string Model,
        IReadOnlyList<string> AvailableModels,
        string PolicyBlockedReason)
    {
        /// <summary>
        /// Resolved from settings without a network call. Locked models are not offered back:
        /// the picker could not select them.
        /// </summary>
        public static AiChatProviderStatus From(EffectiveAIPreferences effective, Func<AIProvider, IReadOnlyList<string>> modelsForProvider)
        {
            // When not configured, the model is empty and no models are listed. BlockedReason is
            // still passed through so the UI can say why.
            var configured = effective.Value.IsConfigured();
            // modelsForProvider is only called when the provider is configured and the policy has
            // not locked the model.
            var models = configured && !effective.IsModelLocked
                ? modelsForProvider(effective.Value.Provider)
                : Array.Empty<string>();
            return new(configured,
                       configured ? effective.Value.EffectiveModel : string.Empty,
                       models,
                       effective.BlockedReason);
        }
    }
}
