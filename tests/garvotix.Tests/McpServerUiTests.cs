/*
 * Drives the program's MCP server end to end through the UI. Preferences written into the test
 * folder enable and auto-start the server on a free port with a token. A timer reads the URL and
 * token from the Tools details dialog, and a pool-thread task then acts as a client, posting
 * initialize and then tools/list. Next, the status bar item's drop-down stops the server. Finally,
 * a listener holding the port makes the restart report the port-in-use error. Post is the only
 * HTTP helper: it carries the bearer token and, after initialize, the session id the server
 * returned.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraBars;
using WelriTia;
using WelriTia.UI.Resources;
using Xunit;

namespace garvotix.Tests;

/// <summary>The MCP server of the AI module (loaded as the program loads it), from the main window's status bar and Tools menu.</summary>
[Collection(ProgramServices.Name)]
public class McpServerUiTests
{
    /// <summary>One JSON-RPC message posted as an MCP client posts it; the session id and the reply.</summary>
    private static (string Session, string Reply) Post(string url, string token, string session, string json)
    {
        // Every call sends the bearer token, and the Accept header lists both JSON and event
        // stream, as an MCP client posts.
        var request = (HttpWebRequest)WebRequest.Create(url);
        request.Method = "POST";
        request.ContentType = "application/json";
        request.Accept = "application/json, text/event-stream";
        request.Headers["Authorization"] = "Bearer " + token;
        // The initialize call passes null and gets a session id back in the response header; the
        // tools/list call echoes that id.
        if (session != null) request.Headers["Mcp-Session-Id"] = session;
        // The writer is closed before GetResponse, so the whole body has been written when the
        // request is sent.
        using (var writer = new StreamWriter(request.GetRequestStream())) writer.Write(json);
        using var response = (HttpWebResponse)request.GetResponse();
        using var reader = new StreamReader(response.GetResponseStream());
        // Returns the Mcp-Session-Id response header, which is null when the server sent none,
        // together with the whole body read as text.
        return (response.Headers["Mcp-Session-Id"], reader.ReadToEnd());
    }

    [Fact]
    public void Server_starts_with_the_program_a_client_lists_its_tools_with_the_shown_token_and_the_status_bar_stops_it()
    {
        CommandsTests.InFolder(folder =>
        {
            var port = OptimizerTests.FreePort();
            // The raw string uses three dollar signs, so single JSON braces stay literal and only
            // the triple-braced port is interpolated.
            File.WriteAllText(Path.Combine(folder, "Preferences.json"), $$$"""{"Mcp": {"Enabled": true, "AutoStart": true, "Port": {{{port}}}, "RequireToken": true}}""");
            UiThread.Run(() =>
            {
                using var window = new CommandsTests.Window(folder);
                var status = window.Item("barStatusMcp");
                // Because AutoStart is on, the server is already running once the window is built,
                // before any click.
                Assert.Equal((Strings.McpStatusStarted, Strings.McpStatusTooltipRunning), (status.Caption, status.Hint));

                // Tools > MCP server details: the user reads the URL and the token
                string url = null, token = null;
                // The details dialog is modal, so Click blocks. This WinForms timer ticks on the
                // UI thread inside the dialog's loop: it finds the dialog by title, reads both
                // labels and closes it, which lets Click return.
                var timer = new Timer { Interval = 100 };
                timer.Tick += (_, _) =>
                {
                    var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == Strings.McpServerDialogTitle);
                    if (form == null) return;
                    // The timer is disposed first, so no further tick runs while the form is
                    // closing.
                    timer.Dispose();
                    url = form.Controls.Find(Strings.McpServerUrlLabel, true).Single().Text;
                    token = form.Controls.Find(Strings.McpServerTokenLabel, true).Single().Text;
                    form.Close();
                };
                timer.Start();
                // Click reports true because the details command is available while the server
                // runs; compare the false after stopping.
                Assert.True(window.Click("toolsMcpServerDetails"));
                Assert.Equal($"http://127.0.0.1:{port}/", url);

                // The HTTP calls run on a pool thread so that the UI thread can keep pumping
                // messages in the loop below while it waits.
                var client = Task.Run(() =>
                {
                    var init = Post(url, token, null, """{"jsonrpc":"2.0","id":1,"method":"initialize","params":{"protocolVersion":"2025-06-18","capabilities":{},"clientInfo":{"name":"t","version":"1"}}}""");
                    return Post(url, token, init.Session, """{"jsonrpc":"2.0","id":2,"method":"tools/list"}""").Reply;
                });
                while (!client.IsCompleted) CommandsTests.Window.Pump();
                // Only checks that one known tool name appears, in quotes, in the tools/list
                // reply.
                Assert.Contains("\"get_model_overview\"", client.Result);

                // the status bar item's menu stops the server, and starting it on a port in use says so
                ToolStripMenuItem Entry(string caption)
                {
                    // The status item is found as the ToolStripSplitButton whose Tag link points
                    // at it, and its drop-down is opened so its entries can be clicked.
                    var button = CommandsTests.Window.All(window.Main).OfType<ToolStrip>().SelectMany(t => t.Items.OfType<ToolStripSplitButton>())
                        .Single(b => (b.Tag as BarItemLink)?.Item == status);
                    button.ShowDropDown();
                    return button.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == caption);
                }
                Entry(Strings.McpMenuStopServer).PerformClick();
                // Stopping may complete later, so messages are pumped up to 100 times until the
                // caption changes.
                for (var i = 0; i < 100 && status.Caption != Strings.McpStatusStopped; i++) CommandsTests.Window.Pump();
                Assert.Equal((Strings.McpStatusStopped, Strings.McpStatusTooltipStopped), (status.Caption, status.Hint));
                // With the server stopped, the details command is unavailable and Click returns
                // false.
                Assert.False(window.Click("toolsMcpServerDetails"));

                // A plain listener holds the port so the restart cannot bind it. The listener is
                // stopped in finally, so the port is released even if the click throws.
                var taken = new TcpListener(IPAddress.Loopback, port);
                taken.Start();
                try
                {
                    Entry(Strings.McpMenuStartServer).PerformClick();
                    CommandsTests.Window.Pump();
                }
                finally { taken.Stop(); }
                // The error goes through the fake dialog service as "title: message" with the port
                // filled in, exactly once, and the status stays Stopped.
                Assert.Equal([Strings.McpServerDialogTitle + ": " + string.Format(Strings.McpServerPortInUseError, port)], window.Dialog.Shown);
                Assert.Equal(Strings.McpStatusStopped, status.Caption);
            }, 1, () => "open forms: " + string.Join("|", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + ":" + f.Text)));
        });
    }
}
