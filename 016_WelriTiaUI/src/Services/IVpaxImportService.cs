namespace WelriTia.UI.Services
{
  /// <summary>
  /// Imports and exports model statistics in VPAX format.
  /// </summary>
  interface IVpaxImportService
  {
    bool CanImportStats { get; }
    bool CanExportStats { get; }
    bool AreStatsImported { get; set; }
    bool ExportStats(string vpaxDefaultName, bool obfuscated);
    bool ImportStats();
  }
}
