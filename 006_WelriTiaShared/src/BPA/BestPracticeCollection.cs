using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace WelriTia.Shared.BPA
{
    /// <summary>
    /// A named set of rules, read from a rule file or built in.
    /// </summary>
    internal class BestPracticeCollection : IRuleCollection
    {
        /// <summary>The model annotation that holds the rules stored in the model.</summary>
        public const string BPAAnnotation = "BestPracticeAnalyzer";

        public string Name { get; set; }
        public bool Internal { get; set; }
        public bool AllowEdit { get; set; } = true;
        public string FilePath { get; set; }
        public List<BestPracticeRule> Rules { get; } = new List<BestPracticeRule>();
        IEnumerable<BestPracticeRule> IRuleCollection.Rules => Rules;

        /// <summary>
        /// A relative file path is taken from basePath. A missing file gives an empty collection
        /// that is saved to that path.
        /// </summary>
        public static BestPracticeCollection GetCollectionFromFile(string basePath, string filePath)
        {
            var fullPath = Path.IsPathRooted(filePath) ? filePath : Path.Combine(basePath, filePath);
            var result = new BestPracticeCollection { Name = filePath, FilePath = fullPath };
            if (File.Exists(fullPath))
                result.Rules.AddRange(BpaRuleJson.Load(fullPath));
            return result;
        }

        public void SaveToFile(string filePath = null)
        {
            var path = filePath ?? FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(Rules, Formatting.Indented));
        }
    }
}
