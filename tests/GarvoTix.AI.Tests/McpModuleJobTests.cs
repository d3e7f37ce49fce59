/*
 * Loads the module assembly by path from the test's output folder, finds its single concrete
 * IModuleBootstrapper and lets it register its services next to test versions of the program's
 * services. It then starts the MCP server on a free port and connects an MCP client over
 * streamable HTTP. StartServer first denies every PermissionResource and then applies the grants a
 * test passes in, so each test names exactly what it allows. Each test instance builds a model
 * with an Orders table, an Amount column and a Total Amount measure, and it gets its own temp
 * folder for the audit log and settings. The tests check which tools are listed under given
 * grants, reads, writing a document, renames through a script with rollback on failure, the engine
 * error of a DAX query, and that grants are taken when the server starts.
 */
using System.Net;
using System.Net.Sockets;
using System.Runtime.Loader;
using Microsoft.Extensions.DependencyInjection;
using ModelContextProtocol.Client;
using ModelContextProtocol.Protocol;
using WelriTia.Shared.Audit;
using WelriTia.Shared.BPA;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Interaction;
using WelriTia.Shared.Mcp;
using WelriTia.Shared.Permissions;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;
using WelriTia.Shared.Services.VertiPaqAnalyzer;
using WelriTia.TOMWrapper;
using Xunit;

namespace GarvoTix.AI.Tests;

/// <summary>
/// The module loaded the way the program loads it (GarvoTix.AI.dll from the program's folder, its
/// bootstrapper run over the program's services), its MCP server started, and an MCP client on it.
/// </summary>
public sealed class McpModuleJobTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own folder, audit log and
    /// service provider.
    /// </summary>
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "mcpjob-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Not readonly, because the DAX query test swaps in a handler opened from a server folder
    /// before it calls StartServer.
    /// </summary>
    private ITabularModelHandler _handler = TestModelManager.Open("FromNewModel", 1600, null, false, "Sales");
    /// <summary>
    /// Records the documents that tools open, so the write test can check kind and content.
    /// </summary>
    private readonly TestDocuments _documents = new();
    /// <summary>
    /// Counts the calls routed through the UI dispatcher.
    /// </summary>
    private readonly TestUiDispatcher _dispatcher = new();
    /// <summary>
    /// Set by StartServer, so these stay null in a test that never starts a server, and Dispose
    /// checks them for null.
    /// </summary>
    private JsonlAiAuditLog? _audit;
    private ServiceProvider? _services;

    public McpModuleJobTests()
    {
        _handler.Model.Name = "Model"; // TOM names a new model "Model"; the TOM stand-in leaves it null
        // The search and script tests below rely on this table, column and measure.
        var orders = Table.CreateNew(_handler.Model, "Orders");
        DataColumn.CreateNew(orders, "Amount");
        Measure.CreateNew(orders, "Total Amount", "SUM(Orders[Amount])");
    }

    /// <summary>The program's services, the module's registrations, the grants set, the server started.</summary>
    private IMcpServerService StartServer(params (PermissionResource, PermissionAccess)[] grants)
    {
        var services = new ServiceCollection();
        // The manager wraps whatever _handler holds when StartServer runs, which is why a replaced
        // handler must be set first.
        var models = new TestModelManager(_handler);
        var preferences = new TestPreferences();
        var policies = new Policies(LayeredPolicySource.Empty);
        // The audit records land in folder/audit, which the first test reads once the log is
        // disposed.
        _audit = new JsonlAiAuditLog(Path.Combine(_folder, "audit"), 0, models);
        services.AddSingleton<IModelManagerService>(models);
        services.AddSingleton<IPreferencesProvider>(preferences);
        services.AddSingleton<IPreferencesService>(new PreferencesService(_folder));
        services.AddSingleton<IPolicies>(policies);
        services.AddSingleton<IPolicyEnforcement, TestPolicyEnforcement>();
        services.AddSingleton<IPermissionService, PermissionService>();
        services.AddSingleton<IProductInfoProvider, TestProductInfo>();
        services.AddSingleton<IAiAuditLog>(_audit);
        services.AddSingleton<ISelectionProvider>(new TestSelection([]));
        services.AddSingleton<IMcpUiDispatcher>(_dispatcher);
        services.AddSingleton<IDocumentAccessProvider>(_documents);
        services.AddSingleton<IMacroProvider, TestMacros>();
        services.AddSingleton(new Analyzer());
        services.AddSingleton<IVertiPaqAnalyzerService>(_ => null!);

        // The module is loaded by path from the test's base directory, the same way the program
        // loads it from its own folder.
        var module = AssemblyLoadContext.Default.LoadFromAssemblyPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GarvoTix.AI.dll"));
        // Single requires exactly one concrete bootstrapper type; none or several throws.
        var bootstrapper = module.GetTypes().Single(t => typeof(IModuleBootstrapper).IsAssignableFrom(t) && !t.IsAbstract);
        ((IModuleBootstrapper)Activator.CreateInstance(bootstrapper)!).RegisterServices(services);

        // The provider is built only after the module has registered, so the server and its tools
        // come from the module.
        _services = services.BuildServiceProvider();
        var permissions = _services.GetRequiredService<IPermissionService>();
        // Every resource is set to Deny first, so only the grants passed in open anything.
        foreach (PermissionResource resource in Enum.GetValues(typeof(PermissionResource))) permissions.SetGrant(resource, PermissionAccess.Deny);
        foreach (var (resource, access) in grants) permissions.SetGrant(resource, access);
        var server = _services.GetRequiredService<IMcpServerService>();
        server.Start(FreePort());
        return server;
    }

    private static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>
    /// The client reaches the server at its ServerUrl over streamable HTTP.
    /// </summary>
    private static Task<McpClient> ConnectAsync(IMcpServerService server) =>
        McpClient.CreateAsync(new HttpClientTransport(new HttpClientTransportOptions
        { Endpoint = new Uri(server.ServerUrl!), TransportMode = HttpTransportMode.StreamableHttp }));

    private static async Task<(string Text, bool IsError)> CallAsync(McpClient client, string tool, Dictionary<string, object?>? arguments = null)
    {
        var result = await client.CallToolAsync(tool, arguments ?? []);
        // The text blocks are joined into one string, and a null IsError counts as success.
        return (string.Concat(result.Content.OfType<TextContentBlock>().Select(c => c.Text)), result.IsError == true);
    }

    [Fact]
    public async Task ClientReadsTheModelWritesADocumentAndRenamesThroughAScript()
    {
        // Metadata write, BPA read and documents write are granted, while model data is left
        // denied.
        var server = StartServer((PermissionResource.ModelMetadata, PermissionAccess.Write), (PermissionResource.Bpa, PermissionAccess.Read),
            (PermissionResource.Documents, PermissionAccess.Write));
        await using var client = await ConnectAsync(server);

        var tools = (await client.ListToolsAsync()).Select(t => t.Name).ToList();
        foreach (var tool in new[] { "get_model_overview", "search_model", "get_full_model_metadata", "get_bpa_rule_results", "write_dax_query", "execute_csharp_script" })
            Assert.Contains(tool, tools);
        Assert.DoesNotContain("execute_dax_query", tools); // model data was not granted

        Assert.Contains("Orders", (await CallAsync(client, "get_model_overview")).Text);
        var search = await CallAsync(client, "search_model", new() { ["query"] = "Total Amount" });
        // A search hit is reported with the object's full path in the model.
        Assert.Contains("Model.Tables[\"Orders\"].Measures[\"Total Amount\"]", search.Text);
        Assert.Contains("SUM(Orders[Amount])", (await CallAsync(client, "get_full_model_metadata")).Text);
        var bpa = await CallAsync(client, "get_bpa_rule_results");
        Assert.False(bpa.IsError, bpa.Text);

        // The count is taken before the write, so a rise afterwards shows that the write went
        // through the dispatcher.
        var calls = _dispatcher.Calls;
        var write = await CallAsync(client, "write_dax_query", new() { ["query"] = "EVALUATE Orders", ["title"] = "Orders" });
        Assert.False(write.IsError, write.Text);
        // The written query opens exactly one document, of kind dax, holding the query text.
        Assert.Equal(("dax", "EVALUATE Orders"), (_documents.Opened.Single().Kind, _documents.Opened.Single().Content));
        Assert.True(_dispatcher.Calls > calls);

        var script = await CallAsync(client, "execute_csharp_script",
            new() { ["script"] = "Model.Tables[\"Orders\"].Measures[\"Total Amount\"].Name = \"Revenue\";" });
        Assert.False(script.IsError, script.Text);
        // The rename is applied to the handler's model itself, not to a copy.
        Assert.Equal("Revenue", _handler.Model.Tables["Orders"].Measures.Single().Name);
        // A script that throws leaves nothing behind: its rename is rolled back.
        var failed = await CallAsync(client, "execute_csharp_script",
            new() { ["script"] = "Model.Tables[\"Orders\"].Measures[\"Revenue\"].Name = \"X\"; throw new System.Exception(\"stop\");" });
        // The failure is reported in the tool text as runtime_error.
        Assert.Contains("runtime_error", failed.Text);
        Assert.Equal("Revenue", _handler.Model.Tables["Orders"].Measures.Single().Name);
        // The server is stopped and the audit log disposed before the file is read; exactly one
        // .jsonl file is expected, and it must record the script tool.
        await server.StopAsync();
        _audit!.Dispose();
        var records = File.ReadAllText(Directory.GetFiles(Path.Combine(_folder, "audit"), "*.jsonl").Single());
        Assert.Contains("\"execute_csharp_script\"", records);
    }

    [Fact]
    public async Task DaxQueryReachesTheServerSessionAndReturnsTheEnginesError()
    {
        // The model deployed to the TOM stand-in's folder server and opened from there.
        var serverFolder = Directory.CreateDirectory(Path.Combine(_folder, "server")).FullName;
        ((TabularModelHandler)_handler).Save(Path.Combine(serverFolder, "Sales.bim"));
        // The handler is replaced before StartServer, so the server sees the model opened from the
        // server folder with database Sales.
        _handler = TestModelManager.Open("FromServer", "Data Source=" + serverFolder, "Sales", null);
        // Model data read is granted, so execute_dax_query is offered and actually runs.
        var server = StartServer((PermissionResource.ModelMetadata, PermissionAccess.Read), (PermissionResource.ModelData, PermissionAccess.Read));
        await using var client = await ConnectAsync(server);

        var query = await CallAsync(client, "execute_dax_query", new() { ["query"] = "EVALUATE Orders" });

        // The query reaches the engine and fails there, and the engine's message is passed back as
        // the tool's error text.
        Assert.True(query.IsError);
        Assert.Contains("Query execution failed", query.Text);
        Assert.Contains("Error message received from Power BI / Analysis Services: ", query.Text);
    }

    [Fact]
    public async Task GrantsTakenAtStartHoldForLaterSessions()
    {
        // Only metadata read is granted when the server starts.
        var server = StartServer((PermissionResource.ModelMetadata, PermissionAccess.Read));
        // Raised while the server runs: a new session still has the grants of the start.
        _services!.GetRequiredService<IPermissionService>().SetGrant(PermissionResource.Documents, PermissionAccess.Read);
        await using var client = await ConnectAsync(server);

        // Documents read was raised after start, yet the call is refused for this new session.
        var refused = await CallAsync(client, "get_open_documents", new() { ["include_content"] = true });
        Assert.True(refused.IsError);
        Assert.Contains("not granted when the MCP server was started", refused.Text);
        // The document content tool is not listed either, so the listing also follows the grants
        // from start.
        Assert.DoesNotContain("get_document_content", (await client.ListToolsAsync()).Select(t => t.Name));
    }

    public void Dispose()
    {
        // Dispose is synchronous, so StopAsync is waited on by blocking; the null checks cover a
        // test that never started a server.
        _services?.GetService<IMcpServerService>()?.StopAsync().GetAwaiter().GetResult();
        _services?.Dispose();
        _audit?.Dispose();
        // IO errors while deleting the folder are ignored, so cleanup cannot fail a test that
        // passed.
        try { Directory.Delete(_folder, true); } catch (IOException) { }
    }
}
