// Stand-in for the DAX Optimizer service: starts the local server (see ServiceStandIn) and waits.
using System;
using System.Threading;

namespace DaxOptimizerService
{
    public static class Program
    {
        /// <summary>
        /// Usage: DaxOptimizerService.exe [--port N] [--user NAME] [--token CLIENTID:SECRET]
        /// </summary>
        public static int Main(string[] args)
        {
            var port = 5080;
            var user = "user@example.com";
            var token = "local:secret";
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--user": user = args[i + 1]; break;
                    case "--token": token = args[i + 1]; break;
                    default: Console.Error.WriteLine($"Unknown option {args[i]}"); return 2;
                }
            }

            var separator = token.IndexOf(':');
            if (separator <= 0)
            {
                Console.Error.WriteLine("--token must be CLIENTID:SECRET");
                return 2;
            }

            using var service = new ServiceStandIn(port);
            service.AddAccount(user, token.Substring(0, separator), token.Substring(separator + 1));
            service.Start();
            Console.WriteLine($"DAX Optimizer service stand-in for {user} on {service.BaseUri}");
            Console.WriteLine($"  licensing API: {service.LicensingUri}   (set DAX_OPTIMIZER_SERVICE_URI to this)");
            Console.WriteLine($"  runtime API:   {service.RuntimeUri}");
            Console.WriteLine("The account has no contract. Press Ctrl+C to stop.");
            using var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
            stop.Wait();
            return 0;
        }
    }
}
