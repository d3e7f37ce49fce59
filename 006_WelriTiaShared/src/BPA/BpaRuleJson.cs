/*
 * Turns BPA rule JSON into BestPracticeRule lists, whether it comes from text, a file, an HTTPS
 * URL or a model annotation, and reads the model's list of external rule entries. Every loader
 * passes its text to Parse, which accepts either a bare array or an object holding a rules array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.BPA;

/// <summary>
/// BPA JSON rule parsing.
/// </summary>
internal static class BpaRuleJson
{
    /// <summary>
    /// One shared client serves every URL load, each limited to 30 seconds.
    /// </summary>
    private static readonly System.Net.Http.HttpClient Http =
        new() { Timeout = TimeSpan.FromSeconds(30) };

    /// <summary>
    /// A bare array is tried first. If that fails or gives the JSON null, the text is read as an
    /// object, and the first property named rules in any casing, such as "Rules", whose value
    /// deserializes is returned. Each failed attempt is reported to onDiagnostic before the final
    /// exception.
    /// </summary>
    public static List<BestPracticeRule> Parse(string json, Action<string> onDiagnostic = null)
    {
        try
        {
            var rules = JsonConvert.DeserializeObject<List<BestPracticeRule>>(json);
            if (rules != null) return rules;
        }
        catch (Exception ex)
        {
            onDiagnostic?.Invoke($"Failed to parse BPA rules as array: {ex.Message}");
        }

        try
        {
            foreach (var property in JObject.Parse(json).Properties())
            {
                if (string.Equals(property.Name, "rules", StringComparison.OrdinalIgnoreCase) &&
                    JsonConvert.DeserializeObject<List<BestPracticeRule>>(property.Value.ToString()) is { } rules)
                {
                    return rules;
                }
            }
        }
        catch (Exception ex)
        {
            onDiagnostic?.Invoke($"Failed to parse BPA rules as object: {ex.Message}");
        }

        throw new InvalidOperationException("Could not parse BPA rules. Expected JSON array or object with 'rules' array.");
    }

    public static List<BestPracticeRule> Load(string pathOrUrl, Action<string> onDiagnostic = null)
    {
        if (BpaRuleSourceResolver.IsRuleUrl(pathOrUrl))
        {
            var uri = new Uri(pathOrUrl, UriKind.Absolute);
            // IsRuleUrl accepts both http and https, so plain http is turned away here; the
            // download is awaited synchronously.
            if (uri.Scheme == Uri.UriSchemeHttp)
                throw new InvalidOperationException("HTTP is not allowed for BPA rule URLs (use HTTPS): " + pathOrUrl);

            return Parse(Http.GetStringAsync(uri).GetAwaiter().GetResult(), onDiagnostic);
        }

        return Parse(File.ReadAllText(pathOrUrl), onDiagnostic);
    }

    public static List<BestPracticeRule> LoadFromModelAnnotation(Model model, Action<string> onDiagnostic = null)
    {
        if (model == null) return new List<BestPracticeRule>();

        // An absent or blank annotation gives an empty list, but a present malformed one makes
        // Parse throw.
        var json = model.GetAnnotation(BestPracticeCollection.BPAAnnotation)
                   ?? model.GetAnnotation("BestPractizeAnalyzer");
        if (string.IsNullOrWhiteSpace(json))
            return new List<BestPracticeRule>();

        return Parse(json, onDiagnostic);
    }

    public static IReadOnlyList<string> GetModelExternalRuleUrls(Model model)
    {
        var urls = new List<string>();
        if (model == null) return urls;

        var json = model.GetAnnotation("BestPracticeAnalyzer_ExternalRuleFiles");
        if (string.IsNullOrWhiteSpace(json))
            return urls;

        try
        {
            // Entries are not checked to be URLs. Blank ones are skipped, and malformed JSON gives
            // an empty list.
            foreach (var token in JArray.Parse(json))
            {
                var url = token.ToObject<string>();
                if (!string.IsNullOrWhiteSpace(url))
                    urls.Add(url);
            }
        }
        catch
        {
            urls.Clear();
        }

        return urls;
    }
}
