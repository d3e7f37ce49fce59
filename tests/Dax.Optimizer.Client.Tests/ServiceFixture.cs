using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Licensing;
using Dax.Optimizer.Client.Runtime;
using DaxOptimizerService;

namespace Dax.Optimizer.Client.Tests;

/// <summary>
/// Starts the service stand-in on a free loopback port with one account and its access token.
/// </summary>
public sealed class ServiceFixture : IDisposable
{
    public const string Username = "analyst@example.com";
    public const string ClientId = "client:1";
    public const string Secret = "s3cret";

    public ServiceFixture()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Service = new ServiceStandIn(port);
        Service.AddAccount(Username, ClientId, Secret);
        Service.Start();
    }

    public ServiceStandIn Service { get; }

    public DaxOptimizerEnvironment Licensing => new() { ServiceUri = Service.LicensingUri };

    public static DaxOptimizerClientSettings Token(string secret = Secret)
        => DaxOptimizerClientSettings.CreatePersonalAccessTokenSettings(ClientId, secret);

    /// <summary>
    /// Connects as the program does: the licensing API first, then the runtime API at the
    /// environment's ServiceUri.
    /// </summary>
    public async Task<DaxOptimizerRuntimeClient> ConnectRuntimeAsync()
    {
        var licensing = new DaxOptimizerLicensingClient(Token());
        await licensing.ConnectAsync(Licensing);
        var environment = (await licensing.Environment.GetEnvironmentsAsync()).Single();
        var runtime = new DaxOptimizerRuntimeClient(Token());
        await runtime.ConnectAsync(new DaxOptimizerEnvironment { ServiceUri = environment.ServiceUri });
        return runtime;
    }

    /// <summary>A VPAX whose model has table T1 with column C1 and measure M1 = SUM ( T1[C1] ) (obfuscated names).</summary>
    public static byte[] Vpax()
    {
        using var stream = new MemoryStream();
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
        using (var writer = new StreamWriter(zip.CreateEntry("DaxModel.json").Open(), Encoding.UTF8))
        {
            writer.Write("{\"ObfuscatorDictionaryId\":\"d1\",\"Tables\":[{\"TableName\":{\"Name\":\"T1\"},\"Columns\":[{\"ColumnName\":{\"Name\":\"C1\"}}],\"Measures\":[{\"MeasureName\":{\"Name\":\"M1\"},\"MeasureExpression\":{\"Expression\":\"SUM ( T1[C1] )\"}}]}]}");
        }

        return stream.ToArray();
    }

    public void Dispose() => Service.Dispose();
}
