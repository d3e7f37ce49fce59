namespace WelriTia.Shared.Audit;

/// <summary>The no-op fallback — what a caller holds when nothing is to be recorded, so it never null-checks.</summary>
internal sealed class NullAiAuditLog : IAiAuditLog
{
    public NullAiAuditLog()
    {
    }

    /// <summary>
    /// The type holds no state, so one shared instance serves every caller.
    /// </summary>
    public static IAiAuditLog Instance { get; } = new NullAiAuditLog();

    public string Folder => string.Empty;

    public void Write(AiAuditEvent auditEvent)
    {
    }

    /// <summary>
    /// Null means no script file was saved.
    /// </summary>
    public AiAuditScript? SaveScript(string script) => null;

    public void Flush()
    {
    }
}
