namespace WelriTia.Shared.BPA
{
    internal partial class Analyzer
    {
        private BestPracticeCollection localUserRules;

        /// <summary>
        /// The local user's rules as last read from the provider (null until read, or without a provider).
        /// </summary>
        public BestPracticeCollection LocalUserRules => localUserRules ??= ruleProvider?.GetLocalUserCollection();

        /// <summary>
        /// Reads the local user's rules again, after something (a settings import) rewrote the user's rule file.
        /// <see cref="Collections"/> asks the provider on every enumeration; this refreshes the copy kept here.
        /// </summary>
        public void ReloadLocalUserRules() => localUserRules = ruleProvider?.GetLocalUserCollection();
    }
}
