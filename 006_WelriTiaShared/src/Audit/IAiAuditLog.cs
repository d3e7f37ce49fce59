namespace WelriTia.Shared.Audit;

/// <summary>
/// Where an audited AI event came from.
/// </summary>
public enum AiAuditSurface
{
    Chat,
    Mcp,
    Agent,
}

/// <summary>
/// Records AI events and the scripts they ran (see <see cref="JsonlAiAuditLog"/>).
/// </summary>
internal interface IAiAuditLog
{
    /// <summary>The folder the log is written to; empty when nothing is recorded.</summary>
    string Folder { get; }
    void Write(AiAuditEvent auditEvent);
    AiAuditScript SaveScript(string script);
    void Flush();
}
