using System;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.Logging;

namespace WelriTia.Shared.Audit;

/// <summary>
/// <see cref="IAiAuditLog"/> honouring <see cref="IFeatureSwitchService.AiAuditLog"/>, and constructed lazily
/// and at most once — so a disabled switch pays no construction cost and a builder whose prerequisites are
/// absent is built once per host, not once per request.
/// </summary>
internal sealed class EditionGatedAiAuditLog : IAiAuditLog, IDisposable
{
    private readonly Lazy<IAiAuditLog> _inner;
    private readonly IFeatureSwitchService _featureSwitches;
    /// <summary>
    /// Lazy in its default mode caches a factory exception and rethrows it on every access. This
    /// flag stops that, so the failure is logged only once.
    /// </summary>
    private bool _constructionFailed;
    private volatile bool _disposed;

    public EditionGatedAiAuditLog(Func<IAiAuditLog> innerFactory, IFeatureSwitchService featureSwitches)
    {
        _inner = new Lazy<IAiAuditLog>(innerFactory);
        _featureSwitches = featureSwitches;
    }

    /// <summary>
    /// The switch is read on every call, so toggling it takes effect at once. After disposal
    /// everything is off.
    /// </summary>
    private bool Enabled => !_disposed && _featureSwitches.AiAuditLog;

    private IAiAuditLog Inner()
    {
        if (_constructionFailed) return NullAiAuditLog.Instance;

        try
        {
            return _inner.Value;
        }
        catch (Exception ex)
        {
            // The audit log is an optional capability; disabling it is the declared outcome, never a failed AI turn.
            _constructionFailed = true;
            Log.Info(string.Concat(
                    "[AI audit] The audit log could not be created - nothing will be recorded this session. ",
                    ex.GetType().Name, ": ", ex.Message),
                Category.Internal);
            return NullAiAuditLog.Instance;
        }
    }

    public string Folder => Enabled ? Inner().Folder : string.Empty;

    public void Write(AiAuditEvent auditEvent)
    {
        if (Enabled) Inner().Write(auditEvent);
    }

    /// <summary>
    /// Returns null when disabled, matching NullAiAuditLog.
    /// </summary>
    public AiAuditScript SaveScript(string script) =>
        Enabled ? Inner().SaveScript(script) : null!;

    public void Flush()
    {
        // Flush and Dispose only touch an inner log that already exists, so they never trigger
        // construction. Flush ignores the switch and disposal.
        if (_inner.IsValueCreated)
            _inner.Value.Flush();
    }

    public void Dispose()
    {
        _disposed = true;
        if (_inner.IsValueCreated && _inner.Value is IDisposable inner)
            inner.Dispose();
    }
}
