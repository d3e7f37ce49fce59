// Stand-in for Dax.Vpax.Obfuscator.Common.ObfuscationDictionary (VertiPaq obfuscator library): the
// map from obfuscated names back to the original ones, kept beside an obfuscated VPAX as a JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Dax.Vpax.Obfuscator.Common
{
    public sealed class ObfuscationDictionary
    {
        // Keyed by obfuscated text; WelriTia reads this field by name (ObfuscationDictionaryExtensions).
        private readonly Dictionary<string, ObfuscationText> _obfuscated;

        [JsonConstructor]
        public ObfuscationDictionary(string id, IEnumerable<ObfuscationText> texts)
        {
            Id = id ?? throw new ArgumentNullException(nameof(id));
            Texts = (texts ?? throw new ArgumentNullException(nameof(texts))).ToArray();
            _obfuscated = Texts.ToDictionary(t => t.Obfuscated, StringComparer.Ordinal);
        }

        /// <summary>The id that the obfuscated model carries (its ObfuscatorDictionaryId).</summary>
        public string Id { get; }

        public IReadOnlyList<ObfuscationText> Texts { get; }

        /// <summary>Finds the original text of an obfuscated one.</summary>
        public bool TryGetValue(string obfuscated, out string value)
        {
            if (_obfuscated.TryGetValue(obfuscated, out var text))
            {
                value = text.Value;
                return true;
            }

            value = null;
            return false;
        }

        public static ObfuscationDictionary ReadFrom(string path)
        {
            return JsonConvert.DeserializeObject<ObfuscationDictionary>(File.ReadAllText(path))
                ?? throw new InvalidDataException($"'{path}' holds no obfuscation dictionary");
        }

        public void WriteTo(string path, bool overwrite = false, bool indented = false)
        {
            if (!overwrite && File.Exists(path))
            {
                throw new IOException($"The file '{path}' already exists.");
            }

            File.WriteAllText(path, JsonConvert.SerializeObject(this, indented ? Formatting.Indented : Formatting.None));
        }
    }
}
