/*
 * Runs the statistics file dialogs and hands the chosen path to the analyzer service, which does
 * the reading and writing. Each operation returns true only when the file was saved or loaded; a
 * cancelled dialog returns false silently, and any exception from the analyzer is shown as an
 * error dialog and also returns false.
 */
namespace WelriTia.UI.Services;

using System;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.VertiPaqAnalyzer;
using WelriTia.UI.Resources;

/// <summary>
/// Lets the user pick a VPAX file to load as the model's statistics, or a file to save the current
/// statistics to (plain .vpax, or obfuscated .ovpax with its dictionary written beside it).
/// </summary>
internal class VpaxImportService(IVertiPaqAnalyzerService vertiPaqAnalyzer, IFileDialogService fileDialogs, IMessageDialogService messageDialogs) : IVpaxImportService
{
    public bool CanImportStats => vertiPaqAnalyzer.CanLoadVpax;

    public bool CanExportStats => vertiPaqAnalyzer.DaxModel != null;

    /// <summary>
    /// Set only by a successful import below; nothing here clears it.
    /// </summary>
    public bool AreStatsImported { get; set; }

    public bool ExportStats(string vpaxDefaultName, bool obfuscated)
    {
        var ext = obfuscated ? "ovpax" : "vpax";
        var fileType = obfuscated ? Strings.FileTypeOvpax : Strings.FileTypeVpax;
        var result = fileDialogs.SaveAs(Strings.VpaxExportDialogTitle, vpaxDefaultName, ext, $"{fileType} (*.{ext})|*.{ext}");
        if (result.Cancel) return false;
        try
        {
            vertiPaqAnalyzer.SaveVpax(result.Path, obfuscated);
            return true;
        }
        catch (Exception ex)
        {
            messageDialogs.ShowError(Strings.VpaxExportErrorTitle, ex.Message, ex);
            return false;
        }
    }

    public bool ImportStats()
    {
        // Both kinds are offered, plain first, so either can be loaded.
        var result = fileDialogs.Open(Strings.VpaxImportDialogTitle, "vpax", $"{Strings.FileTypeVpax} (*.vpax)|*.vpax|{Strings.FileTypeOvpax} (*.ovpax)|*.ovpax");
        if (result.Cancel) return false;
        try
        {
            vertiPaqAnalyzer.LoadVpax(result.Path);
            // Set only after LoadVpax returns, so a failed load leaves the flag unchanged.
            AreStatsImported = true;
            return true;
        }
        catch (Exception ex)
        {
            messageDialogs.ShowError(Strings.VpaxImportErrorTitle, ex.Message, ex);
            return false;
        }
    }
}
