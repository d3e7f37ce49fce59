using System;
using System.ComponentModel;
using WelriTia.Shared.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

#nullable enable

namespace WelriTia.Shared.Services.AI
{
    /// <summary>
    /// Strongly-typed identifier for the various TE AI chat consent prompts. Adding a new value
    /// here lets the consent prompt service ask the user once per session per (connection, type)
    /// instead of preventing the action outright.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ConsentType
    {
        /// <summary>
        /// Permission to execute DAX queries against the user's connected model. Queries may
        /// return data the active SSAS role wouldn't otherwise permit, and may encounter
        /// runtime errors; both are surfaced for explicit consent before the first run.
        /// </summary>
        QueryData,

        /// <summary>
        /// Action-free identifier of scripted Macro Reads already allowed for this Analyst model.
        /// </summary>
        MacroRead,

        /// <summary>
        /// Permission to read model documents in the Analyst knowledge base attached to the
        /// connected model.
        /// </summary>
        DocumentRead,

        /// <summary>
        /// Permission to create, modify, or delete documents in the model's Analyst knowledge
        /// base. Reads are not governed by this consent — only writes.
        /// </summary>
        DocumentWrite,

        /// <summary>
        /// Permission to read the connected model's structural metadata (table / column / measure
        /// / relationship names, descriptions, etc.). Modelling is the core purpose of the AI
        /// chat tool — this consent is normally granted once and lived with. Revocation exists
        /// for air-gapped users who don't want metadata sent to the AI provider.
        /// </summary>
        ModelMetadata,

        /// <summary>
        /// Permission to write or delete Best Practice Analyzer rules in the connected model.
        /// Reads of BPA rules bundled into macros or queried via metadata don't require this
        /// consent; only persistent edits do.
        /// </summary>
        EditBpaRules
    }
}
