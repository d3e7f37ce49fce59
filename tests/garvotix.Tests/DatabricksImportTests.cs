using System;
using System.Threading;
using System.Threading.Tasks;
using M.Analyzer;
using Microsoft.Extensions.DependencyInjection;
using WelriTia;
using WelriTia.Shared.Services;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// A Databricks source in the table import: the program's provider looks for the Databricks ODBC
/// driver among the installed ODBC drivers (unixODBC's installer library under Mono) before it
/// connects, so on a machine without it the connection fails with that reason.
/// </summary>
public class DatabricksImportTests
{
    [Fact]
    public async Task Connection_without_the_databricks_odbc_driver_fails_with_its_reason()
    {
        var collection = new ServiceCollection();
        WelriTiaModule.ConfigureServices(collection);
        using var services = collection.BuildServiceProvider();
        var settings = new TableImportSettings { ServerType = ServerType.Databricks, Host = "adb-1234567890123456.7.azuredatabricks.net", HttpPath = "/sql/1.0/warehouses/abc" };

        var failure = await Assert.ThrowsAsync<InvalidOperationException>(() =>
            services.GetRequiredService<ITableImportService>().GetCatalogsAsync(settings, CancellationToken.None));

        Assert.Contains("ODBC Driver is not installed", failure.Message);
    }
}
