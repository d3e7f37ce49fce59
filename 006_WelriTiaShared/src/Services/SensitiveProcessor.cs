using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Metadata;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using WelriTia.TOMWrapper;
using WelriTia.Utils;

namespace WelriTia.Shared.Services;

/// <summary>
/// Telemetry processor that masks model and personal names in exception messages and custom
/// property values, then hands the item to the next processor. Every path calls next exactly once.
/// </summary>
internal class SensitiveProcessor(ITelemetryProcessor next) : ITelemetryProcessor
{
    // We are using a Trie data structure to make finding and replacing sensitive strings efficient;
    // until words are added it holds none, so nothing is masked but user profile folders
    static TrieNode trie = Trie.Create([], false);

    // We want to mask sensitive strings from model object names, database info, etc. But we don't want to mask common DAX
    // function names and other such keywords. So we keep a WhiteList of known words that are safe to keep. This whitelist
    // is built on first use from the known DAX function names, the object type names and a list of common words.
    static HashSet<string> WhiteList;
    /// <summary>
    /// Whitelisted, so generic words are never masked even when an object has that name; a column
    /// called "Status" stays readable.
    /// </summary>
    static readonly string[] commonWords = ["class", "code", "connection", "control", "data", "description", "delete", "deleted",
        "dynamic", "event", "instance", "interface", "manager", "message", "messages", "object", "reference", "service", "source", "state",
        "status", "query", "version"];

    static readonly TrieReplaceOptions trieReplaceOptions = new()
    {
        Automask = true,
    };

    /// <summary>
    /// Grows across calls and is never cleared. ModelSensitive, in contrast, is replaced on each
    /// model load. The trie is built from the union of both.
    /// </summary>
    static HashSet<string> GlobalSensitive { get; } = [];
    static HashSet<string> ModelSensitive { get; set; } = [];
    static IEnumerable<string> Sensitive => GlobalSensitive.Concat(ModelSensitive);

    public void Process(Microsoft.ApplicationInsights.Channel.ITelemetry item)
    {
        // If the event is an error report, we don't want to mask the exception (we've explicitly pre-selected safe items):
        if (item is EventTelemetry evt && (evt.Name == "ErrorReport" || evt.Name.StartsWith("UserAction")))
        {
            next.Process(item);
            return;
        }

        // If the telemetry item is an exception, and the exception itself is sensitive, don't even attempt to mask,
        // but just use the public message:
        if (item is ExceptionTelemetry exception)
        {
            // Only the detail messages are replaced here, with the public message.
            // exception.Message is left as it is in this branch.
            if (exception.Exception is SensitiveException sensitiveEx)
                foreach (var detail in exception.ExceptionDetailsInfoList)
                    detail.Message = sensitiveEx.PublicMessage;
            else
            {
                foreach (var detail in exception.ExceptionDetailsInfoList)
                    detail.Message = StripSensitive(detail.Message);
                exception.Message = StripSensitive(exception.Message);
            }
        }

        // Mask all custom properties, but not the ones that have the "Safe constant" values:
        if (item is ISupportProperties withProps)
        {
            foreach (var prop in withProps.Properties)
            {
                // Values whose key is a safe constant pass through unmasked.
                if (!Telemetry.SafeConsts.IsSafeConst(prop.Key))
                    withProps.Properties[prop.Key] = StripSensitive(prop.Value);
            }
        }

        next.Process(item);
    }

    static void InitWhiteList()
    {
        // Built once, on first use. The comparison ignores case, so "Table" and "table" are both
        // kept. Object type names are also added in their split camel-case form.
        if (WhiteList == null)
            WhiteList = new HashSet<string>(
                Dax.Analyzer.Util.DaxMetadata.FunctionNames.Keys
                    .Concat(Enum.GetNames(typeof(ObjectType)))
                    .Concat(Enum.GetNames(typeof(ObjectType)).Select(n => StringHelper.SplitCamelCase(n)))
                    .Concat(commonWords),
                StringComparer.OrdinalIgnoreCase);
    }

    public static void AddSensitiveWords(params string[] words)
    {
        InitWhiteList();

        foreach (var word in words)
        {
            // Blank, whitelisted and short words are dropped. "Sales" (5 chars) is added; any
            // 4-char word is not.
            if (!string.IsNullOrWhiteSpace(word) && !WhiteList.Contains(word) && word.Length > 4)
                GlobalSensitive.Add(word);
        }
        // Rebuilt from the full union, so words from the current model stay masked too.
        trie = Trie.Create(Sensitive, false);
    }

    /// <summary>
    /// Replaces the previous model's words but keeps everything added through AddSensitiveWords.
    /// </summary>
    public static void SetSensitiveFromModel(Microsoft.AnalysisServices.Tabular.Model model, params string[] additionalSensitiveStrings)
    {
        InitWhiteList();

        var sensitives = new List<string>();

        foreach (var t in model.Tables)
        {
            sensitives.Add(t.Name);
            sensitives.AddRange(model.Functions.Select(i => i.Name));
            sensitives.AddRange(t.Measures.Select(i => i.Name));
            sensitives.AddRange(t.Columns.Select(i => i.Name));
            sensitives.AddRange(t.Hierarchies.Select(i => i.Name));
            sensitives.AddRange(t.Hierarchies.SelectMany(h => h.Levels).Select(l => l.Name));
            sensitives.AddRange(t.Partitions.Select(i => i.Name));
            if (model.Database.CompatibilityLevel >= 1470 && t.CalculationGroup != null)
            {
                sensitives.AddRange(t.CalculationGroup.CalculationItems.Select(i => i.Name));
            }
        }
        sensitives.AddRange(model.DataSources.Select(i => i.Name));
        sensitives.AddRange(model.Relationships.Select(i => i.Name));
        sensitives.AddRange(model.Perspectives.Select(i => i.Name));
        if (model.Database.CompatibilityLevel >= 1470)
        {
            sensitives.AddRange(model.Expressions.Select(i => i.Name));
        }
        sensitives.AddRange(model.Roles.Select(i => i.Name));

        sensitives.Add(model.Name);
        sensitives.Add(model.Database.Name);
        sensitives.Add(model.Database.ID);
        // The server name is added only when the model has a server.
        if (model.Server != null) sensitives.Add(model.Server.Name);

        sensitives.AddRange(additionalSensitiveStrings);

        // The same filter as AddSensitiveWords. The HashSet collapses duplicates, such as function
        // names added once per table.
        ModelSensitive = new HashSet<string>(sensitives.Where(i => !string.IsNullOrEmpty(i) && !WhiteList.Contains(i) && i.Length > 4));

        trie = Trie.Create(Sensitive, false);
    }

    // Separator -- a run of one or more '/' or '\' characters, or their URL-encoded forms %2F and %5C
    const string Separator = @"(?:[\\/]|%5[Cc]|%2[Ff])+";

    // A single word of a name
    const string NameWord = @"(?:[^\s\\/:*?""<>|%']|'(?=[^\s'""\\/]))+";

    // A folder name made up of one or more words separated by single spaces / folder name followed by a separator, end of string, or a delimiter:
    const string FolderName = @"(?:(?:[^\s\\/:*?""<>|%']|'(?=[^\s'""\\/]))+(?: (?:[^\s\\/:*?""<>|%']|'(?=[^\s'""\\/]))+)+(?=(?:[\\/]|%5[Cc]|%2[Ff])+|['""\r\n]|$)|(?:[^\s\\/:*?""<>|%']|'(?=[^\s'""\\/]))+)";

    private static readonly System.Text.RegularExpressions.Regex UserProfileFolder = new(
        @"(?<root>(?:(?<![A-Za-z0-9])[A-Za-z](?::|%3[Aa])|\\{2,}[^\\/\s]+\\+[^\\/\s]+|(?<![^\s'""(\[=,;]))(?:[\\/]|%5[Cc]|%2[Ff])+(?:Users|home)(?:[\\/]|%5[Cc]|%2[Ff])+)" +
        $@"(?<account>{FolderName})" +
        $@"(?:(?<onedrive>(?:[\\/]|%5[Cc]|%2[Ff])+OneDrive - )" +
        $@"(?<organization>{FolderName}))?",
        System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant);

    // Masks the personal <account> segment of user-profile folder paths (<root>\Users\<account>\...),
    // keeping the root and OneDrive markers intact and masking OneDrive organization names. Handles local and network drive roots,
    // drive letters / slashes / UNC roots encoded in a URL — '%3A', '%3a', '%2F', '%5C' — and any number of '/' or '\'
    // separators. Applied before the substring replacement below.
    static string MaskUserProfiles(string text) =>
        UserProfileFolder.Replace(text, m => m.Groups["root"].Value + "*****" + (m.Groups["organization"].Success ? m.Groups["onedrive"].Value + "*****" : ""));

    public static string StripSensitive(string original)
    {
        // Stored words are always longer than 4 chars, so text of 4 chars or fewer cannot contain
        // one.
        if (string.IsNullOrWhiteSpace(original) || original.Length <= 4) return original;
        return Trie.Replace(MaskUserProfiles(original), trie, trieReplaceOptions);
    }
}
