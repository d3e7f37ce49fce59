/*
 * Starts an MCP server host on a free loopback port with a single add tool and drives it over
 * plain HTTP with JSON-RPC messages. It checks initialize, tools/list and tools/call, and that a
 * request without the bearer token is refused. PostAsync sends each message with the Accept,
 * Authorization and optional session headers. It parses the last SSE data line of the reply and
 * copies the Mcp-Session-Id response header into that JSON, so the session from initialize can be
 * passed to the later calls.
 */
using System.ComponentModel;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.Extensions.AI;
using ModelContextProtocol.Protocol;
using ModelContextProtocol.Server;
using WelriTia.AI.Mcp;
using Xunit;

namespace GarvoTix.AI.Tests;

public class McpServerTests
{
    [Description("Adds two numbers.")]
    private static int Add(int a, int b) => a + b;

    /// <summary>
    /// Binding port 0 lets the OS pick an unused port. The listener is stopped at once so the host
    /// can bind the same number.
    /// </summary>
    private static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>Posts one JSON-RPC message and returns the JSON of the (SSE-framed) reply.</summary>
    private static async Task<JsonNode> PostAsync(HttpClient http, string url, string? session, string body)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
        request.Headers.Add("Accept", "application/json, text/event-stream");
        request.Headers.Add("Authorization", "Bearer secret");
        if (session is not null) request.Headers.Add("Mcp-Session-Id", session);
        using var response = await http.SendAsync(request);
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var text = await response.Content.ReadAsStringAsync();
        // The reply is framed as server-sent events, so the JSON-RPC response is on the last line
        // starting with data:. Last throws if no such line exists.
        var data = text.Split('\n').Select(l => l.Trim()).Last(l => l.StartsWith("data:", StringComparison.Ordinal));
        // Substring(5) drops the five characters of the data: prefix.
        var node = JsonNode.Parse(data.Substring(5))!;
        // Single throws unless exactly one session header came back, so every reply, including the
        // one to initialize, must carry it.
        node["session"] = response.Headers.GetValues("Mcp-Session-Id").Single();
        return node;
    }

    [Fact]
    public async Task HostAnswersInitializeListAndCallOverLoopback()
    {
        var tool = McpServerTool.Create(AIFunctionFactory.Create(Add, "add"));
        // The options factory ignores its argument, so every session gets the same server info and
        // tool.
        var host = new McpServerHost(FreePort(), "secret", _ => new McpServerOptions
        {
            ServerInfo = new Implementation { Name = "test", Version = "1.0" },
            ToolCollection = [tool],
        });
        host.Start();
        try
        {
            using var http = new HttpClient();
            var init = await PostAsync(http, host.BoundUrl!, null,
                """{"jsonrpc":"2.0","id":1,"method":"initialize","params":{"protocolVersion":"2025-06-18","capabilities":{},"clientInfo":{"name":"t","version":"1"}}}""");
            Assert.Equal("test", (string)init["result"]!["serverInfo"]!["name"]!);
            var session = (string)init["session"]!;

            var list = await PostAsync(http, host.BoundUrl!, session, """{"jsonrpc":"2.0","id":2,"method":"tools/list"}""");
            Assert.Equal("add", (string)list["result"]!["tools"]![0]!["name"]!);

            var call = await PostAsync(http, host.BoundUrl!, session,
                """{"jsonrpc":"2.0","id":3,"method":"tools/call","params":{"name":"add","arguments":{"a":2,"b":3}}}""");
            // The sum 2 + 3 comes back as the text of the first content block.
            Assert.Equal("5", (string)call["result"]!["content"]![0]!["text"]!);

            // This request has no Authorization header and carries only an empty JSON object, and
            // the host must answer 401.
            using var unauthorized = await http.PostAsync(host.BoundUrl, new StringContent("{}", Encoding.UTF8, "application/json"));
            Assert.Equal(HttpStatusCode.Unauthorized, unauthorized.StatusCode);
        }
        finally
        {
            // Disposing in finally stops the host even when an assertion above fails.
            await host.DisposeAsync();
        }
    }
}
