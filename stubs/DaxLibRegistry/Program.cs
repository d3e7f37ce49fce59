// Stand-in for the DAX package registry: command line. Usage: DaxLibRegistry.exe <package folder> [port]
using System;
using System.IO;
using System.Threading;

namespace DaxLibRegistry;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1 || !Directory.Exists(args[0]))
        {
            Console.Error.WriteLine("Usage: DaxLibRegistry <package folder> [port, default 5080]");
            return 2;
        }

        using var server = new RegistryServer(args[0], args.Length > 1 ? int.Parse(args[1]) : 5080);
        server.Start();
        Console.WriteLine($"Serving packages from {Path.GetFullPath(args[0])} at {server.BaseAddress}");
        using var stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
        stop.Wait();
        return 0;
    }
}
