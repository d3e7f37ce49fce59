/*
 * Builds and shows a localized yes/no prompt for a settings offer, and reloads the analyzer's
 * local rules afterwards when appropriate. Run passes the current preferences and Ask, as a
 * callback, to the import object. Ask shows a two-button custom prompt whose text comes from
 * BuildMessage. BuildMessage lists one bulleted label per offered setting, resolved through
 * GetLabel, and adds a BPA rules line when the offer includes rules.
 */
namespace WelriTia.UI.Services;

using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelriTia.Shared.BPA;
using WelriTia.Shared.Services;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Resources;
using Strings = WelriTia.UI.Resources.Strings;

/// <summary>
/// UI wrapper around <see cref="WelriTia2SettingsImport"/> — asks the user via a localized
/// message box whether to apply a settings offer and, if accepted, reloads the
/// local BPA rules.
/// </summary>
internal sealed class WelriTia2SettingsPrompt
{
    private readonly WelriTia2SettingsImport import;
    private readonly IPreferencesProvider preferencesProvider;
    private readonly IMessageDialogService messageDialogService;
    private readonly Analyzer analyzer;

    public WelriTia2SettingsPrompt(
        WelriTia2SettingsImport import,
        IPreferencesProvider preferencesProvider,
        IMessageDialogService messageDialogService,
        Analyzer analyzer)
    {
        this.import = import;
        this.preferencesProvider = preferencesProvider;
        this.messageDialogService = messageDialogService;
        this.analyzer = analyzer;
    }

    public void Run()
    {
        // Local user rules are reloaded only when the import call returns true, so a false result
        // leaves the analyzer untouched.
        if (import.Run(preferencesProvider.Current, Ask))
            analyzer.ReloadLocalUserRules();
    }

    private bool Ask(WelriTia2SettingsOffer offer)
    {
        // Only a Yes result counts as acceptance, so the Keep button or any other dialog result
        // makes Ask return false.
        return messageDialogService.ShowCustomPrompt(
            Strings.WelriTia2ImportTitle,
            BuildMessage(offer),
            [DialogResult.No, DialogResult.Yes],
            [
                new CustomButton(Strings.WelriTia2ImportKeepButton, DialogResult.No),
                new CustomButton(Strings.WelriTia2ImportButton, DialogResult.Yes)
            ],
            SystemIcons.Question) == DialogResult.Yes;
    }

    internal static string BuildMessage(WelriTia2SettingsOffer offer)
    {
        // Labels keep the order of offer.Settings, and the BPA rules item, if present, is always
        // appended last.
        var items = offer.Settings.Select(s => GetLabel(s.Name));
        if (offer.BpaRules)
            items = items.Append(Strings.WelriTia2ImportBpaRulesItem);

        // The settings question is used whenever at least one setting is offered, even if rules
        // are offered too; an offer with rules but zero settings gets the rules question instead.
        var question = offer.Settings.Count > 0
            ? Strings.WelriTia2ImportSettingsQuestion
            : Strings.WelriTia2ImportRulesQuestion;

        // Each item gets a "• " prefix and sits on its own line; this list and Strings.FileFormats
        // then fill the placeholders of the WelriTia2ImportDetails format string.
        var details = string.Join(Environment.NewLine, items.Select(i => "• " + i));
        return question + Environment.NewLine + Environment.NewLine
            + string.Format(Strings.WelriTia2ImportDetails, details, Strings.FileFormats);
    }

    /// <summary>
    /// Unknown names fall back to the raw setting name, and SaveToFolder_Levels is shown as two
    /// localized strings joined by ": ".
    /// </summary>
    internal static string GetLabel(string setting) => setting switch
    {
        "IgnoreInferredObjects" => Strings.IgnoreInferredObjects,
        "IgnoreInferredProperties" => Strings.IgnoreInferredProperties,
        "IgnoreTimestamps" => Strings.IgnoreTimestamps,
        "IgnoreLineageTags" => Strings.IgnoreLineageTags,
        "IgnorePrivacySettings" => Strings.IgnorePrivacySettings,
        "SplitMultilineStrings" => Strings.SplitMultilineStrings,
        "IncludeSensitive" => Strings.IncludeSensitive,
        "IgnoreIncrementalRefreshPartitions" => Strings.IgnoreIncrementalRefreshPartitions,
        "UsePbixFileNameWhenSavingToDisk" => Strings.UsePbixFileNameWhenSavingToDisk,
        "SaveToFolder_UseTmdl" => Strings.SaveToFolderFormat,
        "SaveToFolder_LocalRelationships" => Strings.SerializeRelationships,
        "SaveToFolder_LocalPerspectives" => Strings.SerializePerspectives,
        "SaveToFolder_LocalTranslations" => Strings.SerializeTranslations,
        "SaveToFolder_PrefixFiles" => Strings.PrefixFileNames,
        "SaveToFolder_Levels" => Strings.DatabaseJsonSettings + ": " + Strings.SerializationDepth,
        "TmdlOptions" => Strings.TmdlSettings,
        _ => setting,
    };
}
