/*
 * Supplies best-practice rule collections. BpaRuleProvider derives one rules-file path from a user
 * folder and another from a machine folder, loads a collection from each, gives it a localized
 * name and flags it internal. EffectiveRulesCollection presents an analyzer's effective rules as
 * an internal collection, and RuleCategory pairs a name with a rule list.
 */
using System;
using System.Collections.Generic;

namespace WelriTia.Shared.BPA
{
    /// <summary>
    /// Concrete <see cref="IBpaRuleProvider"/> that resolves BPA rule files from the local user and
    /// local machine roots via <see cref="BpaRuleSourceResolver"/>.
    /// </summary>
    internal class BpaRuleProvider : IBpaRuleProvider
    {
        private readonly string localUserFolder;
        private readonly string localMachineFolder;

        private string _localMachineRulesFile;

        /// <summary>
        /// Uses the current user's local application data folder and the all-users common
        /// application data folder as the two roots.
        /// </summary>
        public BpaRuleProvider()
            : this(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                  Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData))
        {
        }

        internal BpaRuleProvider(string localUserFolder, string localMachineFolder)
        {
            this.localUserFolder = localUserFolder;
            this.localMachineFolder = localMachineFolder;
        }

        /// <summary>
        /// Resolved again on every access, unlike the machine path below.
        /// </summary>
        internal string LocalUserRulesFile => BpaRuleSourceResolver.GetGarvoTixRulesFile(localUserFolder);

        /// <summary>
        /// The resolver runs on first access and its non-null result is cached, so later reads
        /// reuse the same path.
        /// </summary>
        internal string LocalMachineRulesFile =>
            _localMachineRulesFile ??=
                BpaRuleSourceResolver.DetermineDesktopRulesFile(localMachineFolder);

        public BestPracticeCollection GetLocalUserCollection()
        {
            var rules = BestPracticeCollection.GetCollectionFromFile(Environment.CurrentDirectory, LocalUserRulesFile);
            rules.Name = Localization.Strings.BpaRulesForLocalUser;
            rules.Internal = true;
            return rules;
        }

        public BestPracticeCollection GetLocalMachineCollection()
        {
            var rules = BestPracticeCollection.GetCollectionFromFile(Environment.CurrentDirectory, LocalMachineRulesFile);
            rules.Name = Localization.Strings.BpaRulesOnLocalMachine;
            rules.Internal = true;
            return rules;
        }
    }
    internal sealed class EffectiveRulesCollection : IRuleCollection
    {
        private readonly Analyzer analyzer;

        public EffectiveRulesCollection(Analyzer analyzer)
        {
            this.analyzer = analyzer;
        }

        public string Name => "(Effective rules)";
        /// <summary>
        /// Reads analyzer.EffectiveRules on each access rather than keeping a snapshot.
        /// </summary>
        public IEnumerable<BestPracticeRule> Rules => analyzer.EffectiveRules;
        public bool Internal => true;
    }

    internal class RuleCategory
    {
        public string Name { get; set; }
        public List<BestPracticeRule> Rules { get; set; }
    }
}
