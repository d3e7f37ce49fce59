/*
 * Collects VertiPaq Analyzer statistics of a model opened from a server folder, exports them to a
 * .vpax file, clears them and imports the file back, then checks that a file that is not a VPAX is
 * refused. Both services use the driver's dialog for the file path and to record the messages
 * shown.
 */
using System.IO;
using WelriTia;
using WelriTia.Shared.Services.VertiPaqAnalyzer;
using WelriTia.UI.Services;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// VertiPaq Analyzer statistics of the open model (collected from the TOM stand-in server, so the
/// engine's sizes stay empty), written to a VPAX file and read back through the import service.
/// </summary>
public class VertiPaqTests
{
    [Fact]
    public void Statistics_are_exported_to_a_vpax_and_imported_back_and_a_file_that_is_no_vpax_is_refused()
    {
        using var driver = new ModelDriver();
        var server = Path.Combine(driver.Folder, "server");
        Directory.CreateDirectory(server);
        File.WriteAllText(Path.Combine(server, "Sales.bim"), ModelDriver.SalesBim);
        (driver.Dialog.Server, driver.Dialog.Database) = (server, "Sales");
        driver.ModelManager.OpenFromDB();
        var stats = new VertiPaqAnalyzerService(driver.ModelManager, null, driver.Dialog, driver.Dialog, new ProductInfoProvider("GarvoTix", "3.0"));
        var vpax = new VpaxImportService(stats, driver.Dialog, driver.Dialog);

        stats.CollectStats();
        // The Sales model has two tables and four columns in all.
        Assert.Equal((2, 4), (stats.VpaSummary.TableCount, stats.VpaSummary.ColumnCount));
        driver.Dialog.Path = Path.Combine(driver.Folder, "Sales.vpax");
        Assert.True(vpax.ExportStats("Sales", obfuscated: false));

        // Reset empties the statistics, so the values checked after ImportStats can come only from
        // the file.
        stats.Reset();
        Assert.True(vpax.ImportStats());
        Assert.Equal(("Sales", 2), (stats.VpaSummary.ModelName, stats.VpaSummary.TableCount));
        // The cardinality read back from the file is 0, just as it was collected.
        Assert.Equal(0, stats.GetCardinality(driver.ModelManager.ModelHandler.Model.Tables["Sales"]));

        driver.Dialog.Path = driver.WriteBim("notes.vpax");
        // The flag is cleared first, so its False after the failed import shows that the import
        // did not set it.
        vpax.AreStatsImported = false;
        Assert.False(vpax.ImportStats());
        Assert.False(vpax.AreStatsImported);
        Assert.Contains(driver.Dialog.Shown, s => s.StartsWith("VpaxImportErrorTitle"));
        // The refused file leaves the statistics imported before it in place.
        Assert.Equal("Sales", stats.VpaSummary.ModelName);
    }
}
