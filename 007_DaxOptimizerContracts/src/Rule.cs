/*
 * Rule catalogue entries: each Rule has a doc id, a URL and localizations carrying a locale's
 * title and description. All members are required, so a null in any of them throws
 * ArgumentNullException on construction.
 */
using Newtonsoft.Json;
using System;
using System.Diagnostics;

namespace Dax.Optimizer.Contracts
{
    [DebuggerDisplay("{DocId,nq}")]
    public sealed class Rule
    {
        [JsonConstructor]
        public Rule(string docId, string url, RuleLocalization[] localizations)
        {
            DocId = docId ?? throw new ArgumentNullException(nameof(docId));
            Url = url ?? throw new ArgumentNullException(nameof(url));
            Localizations = localizations ?? throw new ArgumentNullException(nameof(localizations));
        }

        [JsonProperty("docId")]
        public string DocId { get; }

        [JsonProperty("url")]
        public string Url { get; }

        [JsonProperty("localizations")]
        public RuleLocalization[] Localizations { get; }
    }

    /// <summary>
    /// Title and description of a rule in one locale, identified by LocaleId; all three strings are
    /// required.
    /// </summary>
    [DebuggerDisplay("{LocaleId,nq}")]
    public sealed class RuleLocalization
    {
        [JsonConstructor]
        public RuleLocalization(string localeId, string title, string description)
        {
            LocaleId = localeId ?? throw new ArgumentNullException(nameof(localeId));
            Title = title ?? throw new ArgumentNullException(nameof(title));
            Description = description ?? throw new ArgumentNullException(nameof(description));
        }

        [JsonProperty("localeId")]
        public string LocaleId { get; }

        [JsonProperty("title")]
        public string Title { get; }

        [JsonProperty("description")]
        public string Description { get; }
    }
}
