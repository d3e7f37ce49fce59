// Stand-in for the Power BI REST service: answers the workspace and dataflow calls on 127.0.0.1
// from a store folder laid out as <store>/<workspace id>/group.json (the workspace) and
// <store>/<workspace id>/dataflows/<dataflow id>.json (each dataflow's model.json definition).
// Sign-in is not rebuilt: any bearer token is accepted, a request without one is refused.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PowerBI.Server
{
    internal static class Program
    {
        private static string store;

        private static int Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5078;
            store = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "store"));
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"Power BI REST stand-in listening on http://127.0.0.1:{port} (store: {store})");
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            if (!(request.Headers["Authorization"] ?? "").StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                Error(response, 401, "Unauthorized");
                return;
            }
            // Any method other than GET gets 405 here, while the real service also takes DELETE on
            // a workspace and PATCH and DELETE on a dataflow.
            if (request.HttpMethod != "GET")
            {
                Error(response, 405, "MethodNotAllowed");
                return;
            }

            var match = Regex.Match(request.Url.AbsolutePath, @"^/v1\.0/myorg/groups/(?<group>[0-9a-fA-F-]{36})(/dataflows(/(?<dataflow>[0-9a-fA-F-]{36}))?)?/?$");
            if (!match.Success)
            {
                Error(response, 404, "NotFound");
                return;
            }
            var groupFolder = Path.Combine(store, Guid.Parse(match.Groups["group"].Value).ToString("D"));
            var groupFile = Path.Combine(groupFolder, "group.json");
            if (!File.Exists(groupFile))
            {
                Error(response, 404, "WorkspaceNotFound");
                return;
            }
            var dataflowsFolder = Path.Combine(groupFolder, "dataflows");

            if (match.Groups["dataflow"].Success)
            {
                var file = Path.Combine(dataflowsFolder, Guid.Parse(match.Groups["dataflow"].Value).ToString("D") + ".json");
                if (!File.Exists(file)) Error(response, 404, "DataflowNotFound");
                else Send(response, File.ReadAllText(file));
            }
            else if (request.Url.AbsolutePath.TrimEnd('/').EndsWith("/dataflows"))
            {
                var dataflows = Directory.Exists(dataflowsFolder)
                    ? Directory.GetFiles(dataflowsFolder, "*.json").OrderBy(f => f).Select(file =>
                    {
                        var definition = JObject.Parse(File.ReadAllText(file));
                        // Each list entry has only objectId, name and description, while the real
                        // service's entries also carry fields such as modelUrl and configuredBy,
                        // and its list comes with an @odata.context.
                        return new JObject
                        {
                            ["objectId"] = Path.GetFileNameWithoutExtension(file),
                            ["name"] = definition["name"],
                            ["description"] = definition["description"],
                        };
                    })
                    : Enumerable.Empty<JObject>();
                Send(response, new JObject { ["value"] = new JArray(dataflows) }.ToString(Formatting.None));
            }
            else
            {
                var group = JObject.Parse(File.ReadAllText(groupFile));
                group["id"] = Path.GetFileName(groupFolder);
                Send(response, group.ToString(Formatting.None));
            }
        }

        private static void Send(HttpListenerResponse response, string json)
        {
            var bytes = Encoding.UTF8.GetBytes(json);
            response.ContentType = "application/json; charset=utf-8";
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private static void Error(HttpListenerResponse response, int status, string code)
        {
            response.StatusCode = status;
            Send(response, new JObject { ["error"] = new JObject { ["code"] = code } }.ToString(Formatting.None));
        }
    }
}
