using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using WelriTia.TOMWrapper.Serialization;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// How models are saved (the options also offered for import from WelriTia 2), and whether that
    /// import has been offered.
    /// </summary>
    internal partial class Preferences
    {
        public bool IgnoreInferredObjects { get; set; } = true;
        public bool IgnoreInferredProperties { get; set; } = true;
        public bool IgnoreTimestamps { get; set; } = true;
        public bool IgnoreLineageTags { get; set; }
        public bool IgnorePrivacySettings { get; set; }
        public bool SplitMultilineStrings { get; set; } = true;
        public bool IncludeSensitive { get; set; }
        public bool IgnoreIncrementalRefreshPartitions { get; set; }
        public bool UsePbixFileNameWhenSavingToDisk { get; set; }

        public bool SaveToFolder_UseTmdl { get; set; }
        public bool SaveToFolder_LocalRelationships { get; set; }
        public bool SaveToFolder_LocalPerspectives { get; set; }
        public bool SaveToFolder_LocalTranslations { get; set; }
        public bool SaveToFolder_PrefixFiles { get; set; }
        /// <summary>The object levels a model saved to a folder is split into (see SerializeOptions.AllLevels).</summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public HashSet<string> SaveToFolder_Levels { get; set; } = new(SerializeOptions.Default.Levels);
        public TmdlSerializeOptions TmdlOptions { get; set; } = new();

        /// <summary>Whether settings from WelriTia 2 are still to be offered (see WelriTia2SettingsImport).</summary>
        public WelriTia2ImportState WelriTia2Import { get; set; }
    }
}
