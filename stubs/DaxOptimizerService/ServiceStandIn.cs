// Stand-in for the DAX Optimizer service (a server that can't be had here): the licensing API under
// /api and the runtime API under /runtime, on 127.0.0.1, in memory. Callers sign in with a personal
// access token (Basic base64(escape(clientId):secret)). It answers unpaid: an account has no
// contract until the host (a test's own call) grants one with GrantContract. Uploaded VPAX files are
// stored; a job's result is a zip holding DaxOptimizer.json that lists the measures of the uploaded
// model, with its DAX's syntax tokens and tree, and no findings (the optimizer's engine itself is not rebuilt).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace DaxOptimizerService
{
    public sealed class ServiceStandIn : IDisposable
    {
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
        };

        private readonly HttpListener _listener = new HttpListener();
        private readonly object _sync = new object();
        private readonly Guid _environmentId = Guid.NewGuid();
        private readonly List<AccountData> _accounts = new List<AccountData>();
        private readonly List<ModelData> _models = new List<ModelData>();
        private Thread? _thread;

        public ServiceStandIn(int port)
        {
            BaseUri = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(BaseUri + "/");
        }

        public string BaseUri { get; }

        /// <summary>The licensing API (the environment's DAX_OPTIMIZER_SERVICE_URI).</summary>
        public string LicensingUri => BaseUri + "/api";

        /// <summary>The runtime API, handed out as the environment's ServiceUri.</summary>
        public string RuntimeUri => BaseUri + "/runtime";

        public Guid EnvironmentId => _environmentId;

        public void AddAccount(string username, string clientId, string secret)
        {
            lock (_sync)
            {
                var account = new AccountData { Id = Guid.NewGuid(), Username = username };
                account.Tokens.Add(new TokenData { Id = Guid.NewGuid().ToString("N"), Name = "default", ClientId = clientId, Secret = secret, CreatedOn = DateTimeOffset.UtcNow });
                account.Workspaces.Add(new WorkspaceData { Id = Guid.NewGuid().ToString("N"), Name = "My workspace", Owner = username, Type = "Personal" });
                _accounts.Add(account);
            }
        }

        /// <summary>
        /// Gives the account a contract; only the host calls this (never a client request).
        /// </summary>
        public string GrantContract(string username, DateTimeOffset? expiresOn)
        {
            lock (_sync)
            {
                var account = _accounts.Single(a => a.Username == username);
                var contract = new ContractData { Id = Guid.NewGuid(), Name = "Individual", ExpiresOn = expiresOn };
                account.Contracts.Add(contract);
                return contract.Id.ToString();
            }
        }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true, Name = "DaxOptimizerService" };
            _thread.Start();
        }

        public void Dispose()
        {
            try
            {
                _listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    return;
                }

                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            Response response;
            try
            {
                var request = new Request(context.Request);
                lock (_sync)
                {
                    response = Route(request);
                }
            }
            catch (Exception e)
            {
                response = Problem(500, "Internal error", e.Message);
            }

            try
            {
                context.Response.StatusCode = response.Status;
                context.Response.ContentType = response.ContentType;
                context.Response.ContentLength64 = response.Body.Length;
                context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        private Response Route(Request request)
        {
            var segments = request.Path.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            if (segments.Length < 2 || segments[1] != "v1")
            {
                return Problem(404, "Not found", request.Path);
            }

            var account = Authenticate(request);
            if (account == null)
            {
                return Problem(401, "Unauthorized", "A valid personal access token is required.");
            }

            var path = segments.Skip(2).ToArray();
            var result = segments[0] switch
            {
                "api" => RouteLicensing(request, account, path),
                "runtime" => RouteRuntime(request, account, path),
                _ => null,
            };
            return result ?? Problem(404, "Not found", $"{request.Method} {request.Path}");
        }

        private AccountData? Authenticate(Request request)
        {
            var header = request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Basic ", StringComparison.Ordinal))
            {
                return null;
            }

            string credentials;
            try
            {
                credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6)));
            }
            catch (FormatException)
            {
                return null;
            }

            var separator = credentials.IndexOf(':');
            if (separator < 0)
            {
                return null;
            }

            var clientId = Uri.UnescapeDataString(credentials.Substring(0, separator));
            var secret = credentials.Substring(separator + 1);
            return _accounts.FirstOrDefault(a => a.Tokens.Any(t => t.ClientId == clientId && t.Secret == secret));
        }

        // Licensing API ---------------------------------------------------------------------------

        private Response? RouteLicensing(Request request, AccountData account, string[] path)
        {
            var route = request.Method + " " + string.Join("/", path);
            switch (route)
            {
                case "GET account":
                case "POST account/register":
                    return Json(new { account.Id, account.Username, Status = "Verified" });
                case "GET account/contract":
                    return Json(account.Contracts.Select(c => new { c.Id, EnvironmentId = _environmentId, c.Name, c.ExpiresOn }));
                case "GET account/environment":
                    return Json(new[] { new { AccountId = account.Id, EnvironmentId = _environmentId } });
                case "GET environment":
                    return Json(new[]
                    {
                        new
                        {
                            Id = _environmentId, DisplayName = "Local stand-in", ClientId = Guid.Empty.ToString(),
                            AuthorityUri = BaseUri + "/identity", ResourceId = BaseUri + "/runtime", ServiceUri = RuntimeUri,
                        },
                    });
            }

            return null;
        }

        // Runtime API -----------------------------------------------------------------------------

        private Response? RouteRuntime(Request request, AccountData account, string[] path)
        {
            var method = request.Method;
            var group = path.FirstOrDefault();
            switch (group)
            {
                case "account" when path.Length == 1 && method == "GET":
                    return Json(new { Id = account.Id.ToString(), account.Username });
                case "account" when path.Length == 2 && path[1] == "membership" && method == "GET":
                    return Page(request, new object[0]);
                case "account" when path.Length == 2 && path[1] == "pat":
                    return PersonalAccessTokens(request, account);
                case "contract" when path.Length == 1 && method == "GET":
                    return Page(request, account.Contracts.Select(ToRuntimeContract));
                case "contract" when path.Length == 2 && method == "GET":
                    var contract = account.Contracts.FirstOrDefault(c => c.Id.ToString() == path[1]);
                    return contract == null ? Problem(404, "Contract not found", path[1]) : Json(ToRuntimeContract(contract));
                case "license" when path.Length == 1 && method == "GET":
                    return Json(new object[0]);
                case "workspace":
                    return Workspaces(request, account, path);
                case "model":
                    return Models(request, account, path);
                case "vpax":
                    return Vpaxes(request, account, path);
                case "job":
                    return Jobs(request, account, path);
                case "recommendation":
                    return Recommendations(request, account, path);
            }

            return null;
        }

        private Response PersonalAccessTokens(Request request, AccountData account)
        {
            switch (request.Method)
            {
                case "GET":
                    return Json(account.Tokens.Select(t => new { t.Id, t.Name, t.ClientId, t.CreatedOn }));
                case "POST":
                    var body = request.ReadJson();
                    var token = new TokenData
                    {
                        Id = Guid.NewGuid().ToString("N"), Name = (string?)body["name"] ?? "token",
                        ClientId = Guid.NewGuid().ToString("N"), Secret = NewSecret(), CreatedOn = DateTimeOffset.UtcNow,
                    };
                    account.Tokens.Add(token);
                    return Json(new { token.Id, token.Name, token.ClientId, ClientSecret = token.Secret, token.CreatedOn });
                case "DELETE":
                    var id = (string?)request.ReadJson()["id"];
                    return account.Tokens.RemoveAll(t => t.Id == id) == 0 ? Problem(404, "Token not found", id) : NoContent();
            }

            return Problem(405, "Method not allowed", request.Method);
        }

        private Response? Workspaces(Request request, AccountData account, string[] path)
        {
            if (path.Length == 1)
            {
                if (request.Method == "GET")
                {
                    return Page(request, account.Workspaces.Select(ToWorkspace));
                }

                if (request.Method == "POST")
                {
                    var body = request.ReadJson();
                    var workspace = new WorkspaceData { Id = Guid.NewGuid().ToString("N"), Name = (string?)body["name"], Description = (string?)body["description"], Owner = account.Username, Type = "Workspace" };
                    account.Workspaces.Add(workspace);
                    return Json(ToWorkspace(workspace));
                }
            }

            var workspaceData = path.Length > 1 ? account.Workspaces.FirstOrDefault(w => w.Id == path[1]) : null;
            if (workspaceData == null)
            {
                return Problem(404, "Workspace not found", path.ElementAtOrDefault(1));
            }

            if (path.Length == 3 && path[2] == "model" && request.Method == "GET")
            {
                return Page(request, ModelsOf(account).Where(m => m.WorkspaceId == workspaceData.Id).Select(ToWorkspaceModel));
            }

            if (path.Length == 4 && path[2] == "model")
            {
                var model = ModelsOf(account).FirstOrDefault(m => m.WorkspaceId == workspaceData.Id && m.Id == path[3]);
                if (model == null)
                {
                    return Problem(404, "Model not found", path[3]);
                }

                if (request.Method == "PATCH")
                {
                    var body = request.ReadJson();
                    if ((string?)body["eTag"] != model.ETag)
                    {
                        return Problem(412, "Precondition failed", "The model was changed by another request.");
                    }

                    var newWorkspaceId = (string?)body["workspaceIdNew"];
                    if (newWorkspaceId != null)
                    {
                        if (account.Workspaces.All(w => w.Id != newWorkspaceId))
                        {
                            return Problem(404, "Workspace not found", newWorkspaceId);
                        }

                        model.WorkspaceId = newWorkspaceId;
                    }

                    model.Name = (string?)body["name"] ?? model.Name;
                    model.Description = (string?)body["description"] ?? model.Description;
                    model.ETag = NewETag();
                }

                return Json(ToWorkspaceModel(model));
            }

            return null;
        }

        private Response? Models(Request request, AccountData account, string[] path)
        {
            if (path.Length < 2)
            {
                return null;
            }

            var contract = account.Contracts.FirstOrDefault(c => c.Id.ToString() == path[1]);
            if (contract == null)
            {
                return Problem(403, "No active contract", "The account holds no contract with this id.");
            }

            if (path.Length == 2 && request.Method == "POST")
            {
                if (!contract.IsActive)
                {
                    return Problem(403, "No active contract", "The contract has expired.");
                }

                var body = request.ReadJson();
                var model = new ModelData
                {
                    Id = Guid.NewGuid().ToString("N"), ContractId = contract.Id.ToString(), AccountId = account.Id,
                    WorkspaceId = account.Workspaces[0].Id, Name = (string?)body["name"], Description = (string?)body["description"], ETag = NewETag(),
                };
                _models.Add(model);
                return Json(ToModel(model));
            }

            if (path.Length == 2 && request.Method == "GET")
            {
                return Page(request, ModelsOf(account).Where(m => m.ContractId == path[1]).Select(ToModel));
            }

            var found = path.Length == 3 ? ModelsOf(account).FirstOrDefault(m => m.ContractId == path[1] && m.Id == path[2]) : null;
            return found == null ? Problem(404, "Model not found", path.ElementAtOrDefault(2)) : Json(ToModel(found));
        }

        private Response? Vpaxes(Request request, AccountData account, string[] path)
        {
            var model = FindModel(account, path);
            if (model == null)
            {
                return Problem(404, "Model not found", path.ElementAtOrDefault(2));
            }

            if (path.Length == 3 && request.Method == "POST")
            {
                var parts = request.ReadMultipart();
                if (!parts.TryGetValue("file", out var file))
                {
                    return Problem(400, "Bad request", "The multipart part 'file' is missing.");
                }

                var vpax = new VpaxData
                {
                    Id = Guid.NewGuid().ToString("N"), FileName = file.FileName, Content = file.Content, CreatedOn = DateTimeOffset.UtcNow,
                    Name = parts.TryGetValue("Name", out var name) ? Encoding.UTF8.GetString(name.Content) : null,
                    Description = parts.TryGetValue("Description", out var description) ? Encoding.UTF8.GetString(description.Content) : null,
                };
                model.Vpaxes.Add(vpax);
                return Json(ToVpax(vpax));
            }

            if (path.Length == 3 && request.Method == "GET")
            {
                return Page(request, model.Vpaxes.Select(ToVpax));
            }

            var found = path.Length >= 4 ? model.Vpaxes.FirstOrDefault(v => v.Id == path[3]) : null;
            if (found == null)
            {
                return Problem(404, "VPAX not found", path.ElementAtOrDefault(3));
            }

            if (path.Length == 5 && path[4] == "file" && request.Method == "GET")
            {
                return new Response(200, "application/octet-stream", found.Content);
            }

            return path.Length == 4 && request.Method == "GET" ? Json(ToVpax(found)) : null;
        }

        private Response? Jobs(Request request, AccountData account, string[] path)
        {
            var model = FindModel(account, path);
            var vpax = path.Length >= 4 ? model?.Vpaxes.FirstOrDefault(v => v.Id == path[3]) : null;
            if (model == null || vpax == null)
            {
                return Problem(404, "VPAX not found", path.ElementAtOrDefault(3));
            }

            if (path.Length == 4 && request.Method == "POST")
            {
                // The contract check: analyses run only under an active contract.
                var contract = account.Contracts.FirstOrDefault(c => c.Id.ToString() == model.ContractId);
                if (contract == null || !contract.IsActive)
                {
                    return Problem(403, "No active contract", "An active contract is required to analyze a model.");
                }

                var job = new JobData { Id = Guid.NewGuid().ToString("N"), CreatedOn = DateTimeOffset.UtcNow };
                try
                {
                    job.Result = BuildReport(vpax.Content);
                    job.Status = "Completed";
                }
                catch (Exception e) when (e is InvalidDataException || e is JsonException)
                {
                    job.Status = "Failed";
                }

                vpax.Jobs.Add(job);
                return Json(ToJob(job, vpax));
            }

            if (path.Length == 4 && request.Method == "GET")
            {
                return Page(request, vpax.Jobs.Select(j => ToJob(j, vpax)));
            }

            var found = path.Length >= 5 ? vpax.Jobs.FirstOrDefault(j => j.Id == path[4]) : null;
            if (found == null)
            {
                return Problem(404, "Job not found", path.ElementAtOrDefault(4));
            }

            if (path.Length == 6 && path[5] == "file" && request.Method == "GET")
            {
                if (request.Query["fileType"] == "vpax")
                {
                    return new Response(200, "application/octet-stream", vpax.Content);
                }

                return found.Result == null
                    ? Problem(409, "No result", "The job has no result file.")
                    : new Response(200, "application/zip", found.Result);
            }

            return path.Length == 5 && request.Method == "GET" ? Json(ToJob(found, vpax)) : null;
        }

        private Response? Recommendations(Request request, AccountData account, string[] path)
        {
            var model = FindModel(account, path);
            if (model == null)
            {
                return Problem(404, "Model not found", path.ElementAtOrDefault(2));
            }

            if (path.Length == 4 && request.Method == "GET")
            {
                return model.Recommendations.TryGetValue(path[3], out var one) ? Json(one) : Problem(404, "Recommendation not found", path[3]);
            }

            if (path.Length != 3)
            {
                return null;
            }

            if (request.Method == "GET")
            {
                return Page(request, model.Recommendations.Values);
            }

            var body = request.ReadJson();
            var fingerprint = (string?)body["fingerprint"];
            if (fingerprint == null)
            {
                return Problem(400, "Bad request", "A fingerprint is required.");
            }

            model.Recommendations.TryGetValue(fingerprint, out var existing);
            if (request.Method != "POST" && (existing == null || (string?)body["eTag"] != (string?)existing["eTag"]))
            {
                return Problem(412, "Precondition failed", "The recommendation was changed by another request.");
            }

            if (request.Method == "DELETE")
            {
                model.Recommendations.Remove(fingerprint);
                return NoContent();
            }

            body["eTag"] = NewETag();
            model.Recommendations[fingerprint] = body;
            return Json(body);
        }

        // Report ----------------------------------------------------------------------------------

        /// <summary>
        /// A zip holding DaxOptimizer.json: one object analysis per measure of the VPAX's model,
        /// with its syntax tokens and tree and no messages, rules or findings.
        /// </summary>
        private static byte[] BuildReport(byte[] vpax)
        {
            JObject daxModel;
            using (var archive = new ZipArchive(new MemoryStream(vpax), ZipArchiveMode.Read))
            {
                var entry = archive.GetEntry("DaxModel.json") ?? throw new InvalidDataException("The VPAX holds no DaxModel.json.");
                using var reader = new StreamReader(entry.Open(), Encoding.UTF8);
                daxModel = JObject.Parse(reader.ReadToEnd());
            }

            var analyses = new JArray();
            var tom = SyntaxReport.ModelOf(daxModel, NameOf);
            foreach (var table in daxModel["Tables"] as JArray ?? new JArray())
            {
                foreach (var measure in table["Measures"] as JArray ?? new JArray())
                {
                    var dax = NameOf(measure["MeasureExpression"], "Expression") ?? string.Empty;
                    var (tokensJson, tokens) = SyntaxReport.Tokens(dax);
                    // Every score, count and recommendation list is zero or empty here, where the
                    // service's own optimizer engine would fill them in; only the names, DAX,
                    // fingerprint and syntax come from the uploaded model.
                    analyses.Add(new JObject
                    {
                        ["tableName"] = NameOf(table["TableName"], "Name"),
                        ["objectName"] = NameOf(measure["MeasureName"], "Name"),
                        ["objectType"] = 1, // MeasureExpression
                        ["dax"] = dax,
                        ["daxFingerprint"] = Fingerprint(dax),
                        ["weight"] = 0, ["cpuScore"] = 0, ["cpuOptimizability"] = 0, ["materializationScore"] = 0, ["materializationOptimizability"] = 0,
                        ["directReferenceCount"] = 0, ["indirectReferenceCount"] = 0, ["totalExecutionCount"] = 0, ["maximumExecutionCount"] = 0,
                        ["recommendationCount"] = 0,
                        ["recommendationNodes"] = new JArray(),
                        ["referencedMeasures"] = new JArray(),
                        ["syntaxTokens"] = tokensJson,
                        ["syntaxTree"] = SyntaxReport.Tree(tom, dax, tokens),
                    });
                }
            }

            var report = new JObject
            {
                ["version"] = "1.0",
                ["messages"] = new JArray(),
                ["rules"] = new JArray(),
                ["objectAnalyses"] = analyses,
            };

            using var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, leaveOpen: true))
            {
                using var writer = new StreamWriter(archive.CreateEntry("DaxOptimizer.json").Open(), new UTF8Encoding(false));
                writer.Write(report.ToString(Formatting.None));
            }

            return zip.ToArray();
        }

        /// <summary>A name is either a plain string or an object holding it under <paramref name="property"/>.</summary>
        private static string? NameOf(JToken? token, string property)
            => token is JObject o ? (string?)o[property] : (string?)token;

        private static string Fingerprint(string dax)
        {
            using var sha = SHA256.Create();
            return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(dax)).Select(b => b.ToString("x2")));
        }

        // Helpers ---------------------------------------------------------------------------------

        private IEnumerable<ModelData> ModelsOf(AccountData account) => _models.Where(m => m.AccountId == account.Id);

        /// <summary>The model of path [group, workspaceId, modelId, ...].</summary>
        private ModelData? FindModel(AccountData account, string[] path)
            => path.Length >= 3 ? ModelsOf(account).FirstOrDefault(m => m.WorkspaceId == path[1] && m.Id == path[2]) : null;

        private static object ToRuntimeContract(ContractData c)
            => new { Id = c.Id.ToString(), c.Name, Type = "Individual", Plan = "IndividualDefault", c.ExpiresOn, SlotCount = 1 };

        private static object ToWorkspace(WorkspaceData w) => new { w.Id, w.Name, w.Description, w.Owner, w.Type };

        private static object ToModel(ModelData m) => new { m.Id, m.ContractId, m.WorkspaceId, m.Name, m.Description, m.ETag };

        private static object ToWorkspaceModel(ModelData m) => new { m.Id, m.WorkspaceId, m.ContractId, m.Name, m.Description, m.ETag };

        private static object ToVpax(VpaxData v) => new { v.Id, v.Name, v.Description, v.FileName, v.CreatedOn, Compatibility = "Full" };

        private static object ToJob(JobData j, VpaxData v) => new { j.Id, VpaxId = v.Id, j.CreatedOn, j.Status, Result = j.Status == "Completed" ? "Succeeded" : "NotAvailable" };

        /// <summary>A page of at most maxRows items; the continuation token is the next offset.</summary>
        private static Response Page(Request request, IEnumerable<object> items)
        {
            var all = items.ToList();
            var offset = int.TryParse(request.Query["continuationToken"], out var o) ? o : 0;
            var maxRows = int.TryParse(request.Query["maxRows"], out var m) && m > 0 ? m : 100;
            var data = all.Skip(offset).Take(maxRows).ToList();
            var next = offset + data.Count < all.Count ? (offset + data.Count).ToString() : null;
            return Json(new { Data = data, ContinuationToken = next });
        }

        private static Response Json(object value)
            => new Response(200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, JsonSettings)));

        private static Response NoContent() => new Response(204, "text/plain", new byte[0]);

        private static Response Problem(int status, string title, string? detail)
            => new Response(status, "application/problem+json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { Type = "about:blank", Title = title, Status = status, Detail = detail }, JsonSettings)));

        private static string NewETag() => "\"" + Guid.NewGuid().ToString("N") + "\"";

        private static string NewSecret()
        {
            var bytes = new byte[24];
            using var random = RandomNumberGenerator.Create();
            random.GetBytes(bytes);
            return Convert.ToBase64String(bytes);
        }

        private sealed class Response
        {
            public Response(int status, string contentType, byte[] body)
            {
                Status = status;
                ContentType = contentType;
                Body = body;
            }

            public int Status { get; }

            public string ContentType { get; }

            public byte[] Body { get; }
        }

        private sealed class AccountData
        {
            public Guid Id;
            public string Username = "";
            public readonly List<TokenData> Tokens = new List<TokenData>();
            public readonly List<ContractData> Contracts = new List<ContractData>();
            public readonly List<WorkspaceData> Workspaces = new List<WorkspaceData>();
        }

        private sealed class TokenData
        {
            public string Id = "", Name = "", ClientId = "", Secret = "";
            public DateTimeOffset CreatedOn;
        }

        private sealed class ContractData
        {
            public Guid Id;
            public string Name = "";
            public DateTimeOffset? ExpiresOn;

            public bool IsActive => ExpiresOn == null || ExpiresOn > DateTimeOffset.UtcNow;
        }

        private sealed class WorkspaceData
        {
            public string Id = "", Owner = "", Type = "";
            public string? Name, Description;
        }

        private sealed class ModelData
        {
            public string Id = "", ContractId = "", WorkspaceId = "", ETag = "";
            public Guid AccountId;
            public string? Name, Description;
            public readonly List<VpaxData> Vpaxes = new List<VpaxData>();
            public readonly Dictionary<string, JObject> Recommendations = new Dictionary<string, JObject>();
        }

        private sealed class VpaxData
        {
            public string Id = "";
            public string? Name, Description, FileName;
            public byte[] Content = new byte[0];
            public DateTimeOffset CreatedOn;
            public readonly List<JobData> Jobs = new List<JobData>();
        }

        private sealed class JobData
        {
            public string Id = "", Status = "";
            public DateTimeOffset CreatedOn;
            public byte[]? Result;
        }
    }
}
