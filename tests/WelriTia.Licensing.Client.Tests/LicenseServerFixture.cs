using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace WelriTia.Licensing.Client.Tests;

/// <summary>
/// Starts the licence server stand-in (stubs/LicenseServer) on a free 127.0.0.1 port and points the
/// client at it through TE3_LicensingApiUrl, before LicenseService reads its base address.
/// </summary>
public sealed class LicenseServerFixture : IDisposable
{
    readonly Process server;
    public string BaseUrl { get; }

    public LicenseServerFixture()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        BaseUrl = $"http://127.0.0.1:{port}";
        Environment.SetEnvironmentVariable("TE3_LicensingApiUrl", BaseUrl);

        var bin = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
        var configuration = bin.Parent!.Name;
        var root = bin;
        while (!Directory.Exists(Path.Combine(root.FullName, "stubs"))) root = root.Parent!;
        var dll = Path.Combine(root.FullName, "stubs", "LicenseServer", "bin", configuration, "net10.0", "LicenseServer.dll");
        server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" {BaseUrl}/") { UseShellExecute = false, RedirectStandardOutput = true })!;
        server.StandardOutput.ReadLine(); // "listening on ..."
    }

    public void Dispose()
    {
        try { server.Kill(); } catch { }
        server.Dispose();
    }
}
