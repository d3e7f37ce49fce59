using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;
using ModelContextProtocol;
using ModelContextProtocol.Protocol;
using ModelContextProtocol.Server;
using WelriTia.Shared.Audit;
using WelriTia.Shared.Mcp;

namespace WelriTia.AI.Mcp;

/// <summary>
/// Hosts a WelriTia model as an MCP endpoint over the Streamable-HTTP transport.
///
/// <para>Every session runs its own <see cref="McpServer"/> on a <see cref="StreamableHttpServerTransport"/>,
/// built from the options returned by the injected factory. Headers that live on the HTTP layer are
/// validated here: a present <c>MCP-Protocol-Version</c> must be one of the supported versions, and
/// server-minted <c>Mcp-Session-Id</c> headers are issued on <c>initialize</c>, validated on every
/// later request, and used to route the GET/SSE and DELETE requests.</para>
/// </summary>
/// <remarks>
/// Security gates:
/// (a) Origin check — any present <c>Origin</c> header must be a loopback origin; a missing Origin
///     (non-browser client) is allowed.
/// (b) Optional bearer token — when a token is supplied, every request must send
///     <c>Authorization: Bearer &lt;token&gt;</c>; an empty token means no check.
///
/// An <see cref="HttpListenerException"/> with error code 32 or 183 at start, or (under Mono) a socket
/// error for an address in use, is translated to <see cref="McpPortInUseException"/>.
/// </remarks>
internal sealed class McpServerHost : IAsyncDisposable
{
    private const string SessionIdHeader = "Mcp-Session-Id";
    private const string ProtocolVersionHeader = "MCP-Protocol-Version";

    /// <summary>Protocol versions accepted in the <c>MCP-Protocol-Version</c> header. An absent header
    /// is not rejected.</summary>
    private static readonly string[] s_negotiableProtocolVersions =
        ["2024-11-05", "2025-03-26", "2025-06-18", "2025-11-25"];

    private static readonly JsonTypeInfo<JsonRpcMessage> s_messageTypeInfo =
        (JsonTypeInfo<JsonRpcMessage>)McpJsonUtilities.DefaultOptions.GetTypeInfo(typeof(JsonRpcMessage));

    private static readonly JsonTypeInfo<JsonRpcError> s_errorTypeInfo =
        (JsonTypeInfo<JsonRpcError>)McpJsonUtilities.DefaultOptions.GetTypeInfo(typeof(JsonRpcError));

    private static readonly JsonTypeInfo<UnsupportedProtocolVersionErrorData> s_unsupportedVersionTypeInfo =
        (JsonTypeInfo<UnsupportedProtocolVersionErrorData>)
        McpJsonUtilities.DefaultOptions.GetTypeInfo(typeof(UnsupportedProtocolVersionErrorData));

    private readonly int _port;
    private readonly string? _bearerToken;
    private readonly Func<string, McpServerOptions> _optionsFactory;
    private readonly Action<string>? _log;
    private readonly IAiAuditLog _auditLog;
    private readonly McpTelemetry _telemetry;
    private readonly TimeSpan _idleTimeout;
    private readonly TimeSpan _keepAliveInterval;

    private HttpListener? _listener;
    private Task? _pumpTask;
    private Timer? _idleTimer;

    private readonly ConcurrentDictionary<string, Session> _sessions = new(StringComparer.Ordinal);
    private readonly CancellationTokenSource _stoppingCts = new();

    /// <summary>
    /// Creates a host listening on the loopback interface at <paramref name="port"/>, creating an
    /// independent <see cref="McpServer"/> per session from <paramref name="optionsFactory"/> (which
    /// receives the session id). Does not start accepting — call <see cref="Start"/>.
    /// </summary>
    /// <param name="port">TCP port on <c>127.0.0.1</c>.</param>
    /// <param name="bearerToken">Optional bearer token. <c>null</c>/empty leaves the listener open
    /// (loopback-only anyway).</param>
    /// <param name="optionsFactory">Per-session <see cref="McpServerOptions"/> factory; receives the
    /// minted session id.</param>
    /// <param name="idleTimeout">A session with no client activity for this long is reaped
    /// periodically; a session with a GET/SSE channel open is never reaped on idle. Defaults to 20
    /// minutes.</param>
    /// <param name="keepAliveInterval">Interval between GET/SSE keep-alive comments. Defaults to 30
    /// seconds.</param>
    public McpServerHost(
        int port,
        string? bearerToken,
        Func<string, McpServerOptions> optionsFactory,
        Action<string>? log = null,
        IAiAuditLog? auditLog = null,
        McpTelemetry? telemetry = null,
        TimeSpan? idleTimeout = null,
        TimeSpan? keepAliveInterval = null)
    {
        _port = port;
        _bearerToken = bearerToken;
        _optionsFactory = optionsFactory;
        _log = log;
        _auditLog = auditLog ?? NullAiAuditLog.Instance;
        _telemetry = telemetry ?? McpTelemetry.Disabled;
        _idleTimeout = idleTimeout ?? TimeSpan.FromMinutes(20);
        _keepAliveInterval = keepAliveInterval ?? TimeSpan.FromSeconds(30);
    }

    /// <summary>The loopback URL the host is listening on (or <c>null</c> when stopped).</summary>
    public string? BoundUrl { get; private set; }

    /// <summary>Number of live (not yet reaped) sessions.</summary>
    public int SessionCount => _sessions.Count;

    public void Start()
    {
        var url = $"http://127.0.0.1:{_port}/";

        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        try
        {
            listener.Start();
        }
        catch (HttpListenerException ex)
        {
            // Closed before rethrowing because the failed listener is never stored in _listener
            // and so would not be closed by DisposeAsync.
            listener.Close();
            // 32 and 183 are the Windows errors for a sharing violation and an already-existing
            // object, both reported when the prefix or port is taken.
            if (ex.ErrorCode is 32 or 183)
            {
                throw new McpPortInUseException(_port, ex);
            }

            throw;
        }
        catch (System.Net.Sockets.SocketException ex) when (ex.SocketErrorCode == System.Net.Sockets.SocketError.AddressAlreadyInUse)
        {
            // Mono's listener binds its socket itself and reports a taken port this way.
            listener.Close();
            throw new McpPortInUseException(_port, ex);
        }

        _listener = listener;
        BoundUrl = url;
        _pumpTask = Task.Run(PumpAsync);

        // Reap idle sessions at (at most) one-minute cadence, or half the idle timeout when that's
        // shorter.
        var reapInterval = TimeSpan.FromTicks(Math.Min(TimeSpan.FromMinutes(1).Ticks, _idleTimeout.Ticks / 2));
        _idleTimer = new Timer(_ => DisposeIdleSessions(), null, reapInterval, reapInterval);

        Log($"Listening on {url}");
    }

    /// <summary>
    /// Accept loop. Each request is handled in a background task so a slow request never blocks
    /// accepting the next one.
    /// </summary>
    private async Task PumpAsync()
    {
        var listener = _listener!;
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync().ConfigureAwait(false);
            }
            catch (Exception) when (_stoppingCts.IsCancellationRequested)
            {
                break;
            }
            catch (ObjectDisposedException)
            {
                break; // listener closed underneath us
            }
            catch (Exception ex)
            {
                // An unexpected accept failure must not bring the accept loop down silently.
                Log($"Listener accept loop failed: {ex.GetType().Name}: {ex.Message} - no further requests will be accepted");
                break;
            }

            // Not awaited, so a long-lived GET/SSE channel never stalls accepting;
            // HandleContextAsync catches its own exceptions, so the discarded task cannot fault
            // unobserved.
            _ = Task.Run(() => HandleContextAsync(context));
        }
    }

    private async Task HandleContextAsync(HttpListenerContext context)
    {
        var request = context.Request;
        var response = context.Response;
        var summary = $"{request.HttpMethod} {request.Url?.PathAndQuery}";

        try
        {
            // (a) Origin check — any present Origin must be a loopback origin.
            var origin = request.Headers["Origin"];
            if (origin is not null && !IsLoopbackOrigin(origin))
            {
                Log($"{summary} -> 403 (Origin '{origin}' is not a localhost origin)");
                await WriteJsonRpcErrorAsync(response, 403,
                    -32000, "Forbidden: Origin is not allowed.").ConfigureAwait(false);
                return;
            }

            // (b) Optional bearer token.
            if (!IsAuthorized(request.Headers["Authorization"]))
            {
                Log($"{summary} -> 401 (missing/invalid bearer token)");
                response.Headers["WWW-Authenticate"] = "Bearer";
                await WriteJsonRpcErrorAsync(response, 401,
                    -32000, "Unauthorized.").ConfigureAwait(false);
                return;
            }

            // A present MCP-Protocol-Version header must name a supported version; an absent header
            // is accepted.
            var requestProtocolVersion = request.Headers[ProtocolVersionHeader];
            // Ordinal comparison, so a version differing only in case or whitespace is rejected
            // with 400.
            if (!string.IsNullOrEmpty(requestProtocolVersion) &&
                !s_negotiableProtocolVersions.Contains(requestProtocolVersion, StringComparer.Ordinal))
            {
                Log($"{summary} -> 400 (unsupported {ProtocolVersionHeader} '{requestProtocolVersion}')");
                await WriteJsonRpcErrorAsync(
                    response,
                    400,
                    -32022,
                    $"Bad Request: The {ProtocolVersionHeader} header value '{requestProtocolVersion}' is not supported.",
                    JsonSerializer.SerializeToNode(
                        new UnsupportedProtocolVersionErrorData
                        {
                            Supported = s_negotiableProtocolVersions,
                            Requested = requestProtocolVersion,
                        },
                        s_unsupportedVersionTypeInfo)).ConfigureAwait(false);
                return;
            }

            switch (request.HttpMethod)
            {
                case "POST":
                    await HandlePostAsync(context, summary).ConfigureAwait(false);
                    break;

                case "GET":
                    await HandleGetAsync(context, summary).ConfigureAwait(false);
                    break;

                case "DELETE":
                    await HandleDeleteAsync(context, summary).ConfigureAwait(false);
                    break;

                default:
                    response.StatusCode = 405;
                    response.Headers["Allow"] = "POST, GET, DELETE";
                    response.Close();
                    Log($"{summary} -> 405");
                    break;
            }
        }
        catch (HttpListenerException ex)
        {
            // Client went away mid-response (broken pipe etc.) — cannot send an error, just drop it.
            Log($"{summary} -> client disconnected ({ex.Message})");
            TryAbort(response);
        }
        catch (Exception ex)
        {
            Log($"{summary} -> unhandled: {ex.GetType().Name}: {ex.Message}");
            TryAbort(response);
        }
    }

    private async Task HandlePostAsync(HttpListenerContext context, string summary)
    {
        var request = context.Request;
        var response = context.Response;

        JsonRpcMessage? message;
        try
        {
            message = await JsonSerializer
                .DeserializeAsync(request.InputStream, s_messageTypeInfo, _stoppingCts.Token)
                .ConfigureAwait(false);
        }
        catch (JsonException)
        {
            message = null;
        }

        if (message is null)
        {
            Log($"{summary} -> 400 (body was not a valid JSON-RPC message)");
            await WriteJsonRpcErrorAsync(response, 400,
                -32600, "Bad Request: The POST body did not contain a valid JSON-RPC message.")
                .ConfigureAwait(false);
            return;
        }

        bool isNewSession = false;
        var sessionId = request.Headers[SessionIdHeader];

        Session session;
        if (string.IsNullOrEmpty(sessionId))
        {
            // No session header: only an initialize request may create one.
            if (message is not JsonRpcRequest { Method: RequestMethods.Initialize })
            {
                Log($"{summary} -> 400 (new session requires an initialize request)");
                await WriteJsonRpcErrorAsync(response, 400,
                    -32600,
                    "Bad Request: A new session can only be created by an initialize request.")
                    .ConfigureAwait(false);
                return;
            }

            session = CreateSession();
            isNewSession = true;
            Log($"{summary} -> new session {session.Id}");
        }
        else if (!_sessions.TryGetValue(sessionId, out session!))
        {
            Log($"{summary} -> 404 (unknown session '{sessionId}')");
            await WriteJsonRpcErrorAsync(response, 404,
                -32001, "Session not found").ConfigureAwait(false);
            return;
        }
        else if (session.Server.NegotiatedProtocolVersion is null && message is not JsonRpcRequest
        {
            Method: RequestMethods.Initialize,
        })
        {
            // A session exists but never finished initialize — only another initialize may proceed.
            Log($"{summary} -> 400 (session {session.Id} has not completed the initialize handshake)");
            await WriteJsonRpcErrorAsync(response, 400,
                -32600, "Bad Request: The session has not completed the initialize handshake.")
                .ConfigureAwait(false);
            return;
        }

        session.Touch();

        // Headers are sent with the first body byte, so they are set before the transport writes.
        response.Headers[SessionIdHeader] = session.Id;
        SetSseResponseHeaders(response);

        var isResponse = await session.Transport
            .HandlePostRequestAsync(message, response.OutputStream, _stoppingCts.Token)
            .ConfigureAwait(false);
        // False means the POST carried no request needing a reply. Chunking is turned off and the
        // length set to 0 so the 202 goes out with an empty body instead of an SSE stream.
        if (!isResponse)
        {
            // Notification/response POSTs get 202 with no body.
            response.SendChunked = false;
            response.ContentType = null;
            response.StatusCode = 202;
            response.ContentLength64 = 0;
        }

        var rpcRequest = message as JsonRpcRequest;
        var rpcType = rpcRequest is not null ? rpcRequest.Method : message.GetType().Name;
        Log($"{summary} [{rpcType}] session {session.Id} -> {response.StatusCode}");

        // A negotiated protocol version shows that the initialize request succeeded.
        if (isNewSession && session.Server.NegotiatedProtocolVersion is not null)
        {
            _auditLog.Write(new AiAuditEvent("mcp_session", AiAuditSurface.Mcp)
                .Session(session.Id)
                .With("action", "open")
                .With("client", session.Server.ClientInfo?.Name)
                .With("clientVersion", session.Server.ClientInfo?.Version)
                .With("protocolVersion", session.Server.NegotiatedProtocolVersion));

            _telemetry.SessionStarted(
                session.Id,
                session.Server.ClientInfo?.Name,
                session.Server.ClientInfo?.Version,
                session.Server.NegotiatedProtocolVersion);
        }

        // A new session whose initialize failed is removed at once, so rejected handshakes never
        // stay in _sessions until the idle reaper.
        if (isNewSession && session.Server.NegotiatedProtocolVersion is null)
        {
            // Failed initialize: do not keep a dead session.
            Log($"{summary} -> initialize rejected, discarding session {session.Id}");
            await RemoveSessionAsync(session.Id, McpSessionCloseReason.Rejected).ConfigureAwait(false);
        }

        response.Close();
    }

    /// <summary>
    /// <c>GET /</c> — opens the server-to-client SSE channel of a session. Only one GET channel per
    /// session is allowed; while it is open, periodic keep-alive comments are written.
    /// </summary>
    private async Task HandleGetAsync(HttpListenerContext context, string summary)
    {
        var request = context.Request;
        var response = context.Response;

        var sessionId = request.Headers[SessionIdHeader];
        // A missing header gives 400 and an unknown id gives 404, both with the same JSON-RPC
        // code.
        if (string.IsNullOrEmpty(sessionId) || !_sessions.TryGetValue(sessionId, out var session))
        {
            Log($"{summary} -> {(string.IsNullOrEmpty(sessionId) ? 400 : 404)} " +
                $"(GET requires a valid {SessionIdHeader} header)");
            await WriteJsonRpcErrorAsync(response,
                string.IsNullOrEmpty(sessionId) ? 400 : 404,
                -32001,
                $"A valid Mcp-Session-Id header is required for GET requests.").ConfigureAwait(false);
            return;
        }

        if (!session.TryStartGet())
        {
            Log($"{summary} -> 400 (a GET/SSE channel is already open for session {session.Id})");
            await WriteJsonRpcErrorAsync(response, 400,
                -32000,
                "Bad Request: This server does not support multiple GET requests per session.")
                .ConfigureAwait(false);
            return;
        }

        session.Touch();
        Log($"{summary} -> opening GET/SSE channel for session {session.Id}");

        response.Headers[SessionIdHeader] = session.Id;
        SetSseResponseHeaders(response);

        // The keep-alive loop and the event flow write to the same stream, so every write goes
        // through one serialized stream.
        using var keepAliveCts = CancellationTokenSource.CreateLinkedTokenSource(_stoppingCts.Token);
        try
        {
            // Wrapped once so the keep-alive loop and the transport's event writes are serialized
            // on the same response stream.
            var stream = new SerializedWriteStream(response.OutputStream);

            // An SSE comment, written and flushed immediately, so the client sees a response the
            // moment the channel opens rather than after the first real event.
            var greeting = Encoding.ASCII.GetBytes(": connected\n\n");
            await stream.WriteAsync(greeting, _stoppingCts.Token).ConfigureAwait(false);
            await stream.FlushAsync(_stoppingCts.Token).ConfigureAwait(false);

            // Runs until keepAliveCts is cancelled; the linked token also stops it on host
            // shutdown.
            _ = Task.Run(() => KeepAliveLoopAsync(session, stream, keepAliveCts.Token));

            await session.Transport.HandleGetRequestAsync(stream, _stoppingCts.Token).ConfigureAwait(false);

            // Cancelled before Close so the keep-alive loop stops writing before the stream
            // closes; the finally cancels again for the exception paths.
            keepAliveCts.Cancel();
            response.Close();
        }
        catch (OperationCanceledException)
        {
            // The client disconnected or the host is shutting down.
            TryAbort(response);
        }
        finally
        {
            keepAliveCts.Cancel();
            // Clears the active flag and touches the session, so idle time counts from when the
            // channel closed and not from when it opened.
            session.EndGet();
            Log($"{summary} -> GET/SSE channel for session {session.Id} closed");
        }
    }

    /// <summary>
    /// Periodic SSE keep-alive comment while a GET/SSE channel is open. Writes go through the shared
    /// <see cref="SerializedWriteStream"/> and are flushed immediately.
    /// </summary>
    private async Task KeepAliveLoopAsync(Session session, Stream stream, CancellationToken cancellationToken)
    {
        var comment = Encoding.ASCII.GetBytes(": keep-alive\n\n");
        try
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                // The first keep-alive goes out one interval after opening, 30 seconds by default.
                await Task.Delay(_keepAliveInterval, cancellationToken).ConfigureAwait(false);
                await stream.WriteAsync(comment, cancellationToken).ConfigureAwait(false);
                await stream.FlushAsync(cancellationToken).ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException)
        {
            // Channel ended — nothing to do.
        }
        catch (Exception)
        {
            // A failed keep-alive write means the client is gone; dispose the dead session.
            Log($"Keep-alive write failed for session {session.Id} - disposing dead session");
            // The write failed because the client is gone, so the whole session is removed, not
            // just the channel.
            await RemoveSessionAsync(session.Id, McpSessionCloseReason.Disconnected).ConfigureAwait(false);
        }
    }

    private async Task HandleDeleteAsync(HttpListenerContext context, string summary)
    {
        var sessionId = context.Request.Headers[SessionIdHeader];
        // DELETE of a missing or unknown session still returns 200, so repeating a DELETE causes
        // no error.
        if (!string.IsNullOrEmpty(sessionId) && await RemoveSessionAsync(sessionId, McpSessionCloseReason.Client).ConfigureAwait(false))
        {
            Log($"{summary} -> session {sessionId} terminated by client");
        }

        // 200 whether or not the session existed.
        context.Response.StatusCode = 200;
        context.Response.ContentLength64 = 0;
        context.Response.Close();
    }

    /// <summary>
    /// Creates a session id (32-char lowercase hex of 16 random bytes) and a per-session server and
    /// transport, and starts the session's server loop in the background.
    /// </summary>
    private Session CreateSession()
    {
        // 16 bytes from the cryptographic generator give 128 bits, e.g. 32 characters such as
        // "3f9a…" in lowercase hex; ids are compared ordinally, so case matters.
        var sessionId = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();

        var transport = new StreamableHttpServerTransport
        {
            SessionId = sessionId,
        };

        var server = McpServer.Create(transport, _optionsFactory(sessionId));

        var session = new Session(sessionId, transport, server);

        // Registered before RunTask is assigned; a removal racing in this window would await the
        // default completed task instead of the loop.
        _sessions[sessionId] = session;

        // The loop runs until session.Closed is cancelled or the transport ends; either way the
        // finally removes the session, so an ended loop never leaves a dead entry behind.
        session.RunTask = Task.Run(async () =>
        {
            try
            {
                await server.RunAsync(session.Closed).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                Log($"Session {sessionId} server loop faulted: {ex.GetType().Name}: {ex.Message}");
            }
            finally
            {
                // Removal disposes the session, which waits for this loop, so it runs separately.
                // It is a no-op when the session was already removed.
                _ = Task.Run(() => RemoveSessionAsync(sessionId, McpSessionCloseReason.Ended));
            }
        });

        return session;
    }

    /// <returns><c>true</c> if this call removed the session; <c>false</c> if it was already gone.</returns>
    private async Task<bool> RemoveSessionAsync(string sessionId, McpSessionCloseReason reason)
    {
        // TryRemove lets exactly one caller own teardown; every later caller gets false and writes
        // no second audit or telemetry event.
        if (!_sessions.TryRemove(sessionId, out var session))
        {
            return false;
        }

        _auditLog.Write(new AiAuditEvent("mcp_session", AiAuditSurface.Mcp)
            .Session(sessionId).With("action", "close"));

        try
        {
            await session.DisposeAsync().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            Log($"Disposing session {sessionId} failed: {ex.GetType().Name}: {ex.Message}");
        }

        _telemetry.SessionEnded(sessionId, reason);
        return true;
    }

    /// <summary>
    /// Reaps sessions idle past <see cref="_idleTimeout"/>, never while a GET/SSE channel is open.
    /// </summary>
    private void DisposeIdleSessions()
    {
        // ToArray takes a snapshot so sessions can be removed while iterating; removals run
        // without being awaited, since this runs on the timer thread.
        foreach (var session in _sessions.Values.Where(
            s => !s.HasActiveGet && s.IdleTime > _idleTimeout).ToArray())
        {
            Log($"Disposing idle session {session.Id} (no activity for {session.IdleTime:hh\\:mm\\:ss})");
            // A session can be removed elsewhere after the snapshot; TryRemove makes that
            // harmless.
            _ = RemoveSessionAsync(session.Id, McpSessionCloseReason.Idle);
        }
    }

    private bool IsAuthorized(string? authorizationHeader)
    {
        if (string.IsNullOrEmpty(_bearerToken))
        {
            // A null or empty token turns the check off completely, so any Authorization header,
            // or none, is accepted.
            return true; // token not configured — loopback-only is the only gate
        }

        const string Prefix = "Bearer ";
        // The scheme is matched case-insensitively, but the token after it is compared byte for
        // byte.
        if (authorizationHeader is null || !authorizationHeader.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        // Constant-time token comparison.
        var provided = Encoding.UTF8.GetBytes(authorizationHeader.Substring(Prefix.Length));
        var expected = Encoding.UTF8.GetBytes(_bearerToken);
        // FixedTimeEquals returns false at once when lengths differ, so only the length can be
        // told from the timing, never matching prefixes.
        return CryptographicOperations.FixedTimeEquals(provided, expected);
    }

    private static bool IsLoopbackOrigin(string origin)
    {
        // A literal "null" Origin or any unparsable value fails TryCreate and is rejected.
        return Uri.TryCreate(origin, UriKind.Absolute, out var uri) && uri.IsLoopback;
    }

    /// <summary>Headers and status for an SSE response: chunked, no caching, connection kept
    /// alive.</summary>
    private static void SetSseResponseHeaders(HttpListenerResponse response)
    {
        response.StatusCode = 200;
        response.ContentType = "text/event-stream";
        response.Headers["Cache-Control"] = "no-cache,no-store";
        // Chunked because an SSE body has no length known in advance.
        response.SendChunked = true;
        response.KeepAlive = true;
    }

    /// <summary>Writes a JSON-RPC error response body and closes the response.</summary>
    private static async Task WriteJsonRpcErrorAsync(
        HttpListenerResponse response,
        int statusCode,
        int errorCode,
        string errorMessage,
        JsonNode? errorData = null)
    {
        var body = new JsonRpcError
        {
            Error = new JsonRpcErrorDetail
            {
                Code = errorCode,
                Message = errorMessage,
                Data = errorData,
            },
        };

        response.StatusCode = statusCode;
        response.ContentType = "application/json";
        var bytes = JsonSerializer.SerializeToUtf8Bytes(body, s_errorTypeInfo);
        // The exact length is set so the error body is not chunked.
        response.ContentLength64 = bytes.Length;
        await response.OutputStream.WriteAsync(bytes).ConfigureAwait(false);
        response.Close();
    }

    /// <summary>Abort a response we can no longer finish, never letting an exception escape.</summary>
    private static void TryAbort(HttpListenerResponse response)
    {
        try
        {
            response.Abort();
        }
        catch
        {
        }
    }

    private void Log(string message) => _log?.Invoke(message);

    public async ValueTask DisposeAsync()
    {
        // Cancelled first so in-flight handlers and the pump see shutdown and quit rather than
        // logging errors.
        _stoppingCts.Cancel();

        _idleTimer?.Dispose();

        // Keys are snapshotted because RemoveSessionAsync changes the dictionary; each session is
        // awaited so every one is disposed before the listener stops.
        foreach (var id in _sessions.Keys.ToArray())
        {
            await RemoveSessionAsync(id, McpSessionCloseReason.ServerStopped).ConfigureAwait(false);
        }

        // Stop makes GetContextAsync fail, which the pump treats as shutdown because _stoppingCts
        // is already cancelled.
        _listener?.Stop();
        _listener?.Close();

        if (_pumpTask is not null)
        {
            try
            {
                await _pumpTask.ConfigureAwait(false);
            }
            catch
            {
                // Listener closed underneath the pump — expected.
            }
        }

        // Disposed last because handlers and the pump read its token up to this point.
        _stoppingCts.Dispose();
    }

    /// <summary>One live MCP session: its transport and server, the GET-channel guard, the last
    /// activity time, and teardown.</summary>
    private sealed class Session(
        string id, StreamableHttpServerTransport transport, McpServer server) : IAsyncDisposable
    {
        private readonly CancellationTokenSource _closedCts = new();
        private int _getStarted;
        private int _getActive;
        private long _lastActivityTicks = Environment.TickCount64;
        private bool _disposed;

        public string Id { get; } = id;

        public StreamableHttpServerTransport Transport { get; } = transport;

        public McpServer Server { get; } = server;

        public Task RunTask { get; set; } = Task.CompletedTask;

        /// <summary>Cancelled when the session is disposed; ends the session's server loop.</summary>
        public CancellationToken Closed => _closedCts.Token;

        /// <summary>Whether a GET/SSE channel is currently open.</summary>
        public bool HasActiveGet => Volatile.Read(in _getActive) == 1;

        /// <summary>
        /// TickCount64 is in milliseconds and monotonic, so wall-clock changes never make a session
        /// look idle or fresh; 20 minutes idle reads back as 00:20:00.
        /// </summary>
        public TimeSpan IdleTime => TimeSpan.FromMilliseconds(Environment.TickCount64 - Volatile.Read(in _lastActivityTicks));

        public void Touch() => Volatile.Write(ref _lastActivityTicks, Environment.TickCount64);

        /// <summary>Claims the single GET/SSE channel allowed per session.</summary>
        public bool TryStartGet()
        {
            // _getStarted is never reset, so a session gets exactly one GET channel in its
            // lifetime; a second GET after the first closes is still refused. _getActive is the
            // flag that clears on close.
            if (Interlocked.Exchange(ref _getStarted, 1) != 0)
            {
                return false;
            }

            Volatile.Write(ref _getActive, 1);
            return true;
        }

        public void EndGet()
        {
            Volatile.Write(ref _getActive, 0);
            Touch();
        }

        /// <summary>Idempotent.</summary>
        public async ValueTask DisposeAsync()
        {
            // The lock makes the _disposed check-and-set atomic, so concurrent removals from the
            // idle reaper, the keep-alive loop and the run-loop finally cannot tear the session
            // down twice.
            lock (_closedCts)
            {
                if (_disposed)
                {
                    return;
                }

                _disposed = true;
            }

            try
            {
                // Closing the transport ends the transport and any in-flight GET, which lets the
                // session's server loop drain; the server is disposed once that loop has completed.
                await Transport.DisposeAsync().ConfigureAwait(false);
                // The loop's token is cancelled only after the transport is closed, so the loop
                // sees its input end first and then the cancel; awaiting RunTask before disposing
                // Server keeps the server alive until the loop has stopped using it.
                _closedCts.Cancel();
                await RunTask.ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                // Runs even when the transport dispose or the loop throws, so the server and token
                // source are always released once the first dispose call gets here.
                await Server.DisposeAsync().ConfigureAwait(false);
                _closedCts.Dispose();
            }
        }
    }
}
