using System.Collections.Generic;

namespace WelriTia.Shared.Audit;

/// <summary>
/// One structured record on the audit log's stable vocabulary — not ad-hoc log text.
/// </summary>
internal sealed class AiAuditEvent
{
    private readonly List<KeyValuePair<string, object>> _fields = new();

    public AiAuditEvent(string name, AiAuditSurface surface)
    {
        Name = name;
        Surface = surface;
    }

    public string Name { get; }

    public AiAuditSurface Surface { get; }

    /// <summary>
    /// Which session this line belongs to. Null means the event has no session of its own.
    /// </summary>
    public string? SessionId { get; private set; }

    /// <summary>The flat context fields of the event.</summary>
    public IReadOnlyList<KeyValuePair<string, object>> Fields => _fields;

    public AiAuditEvent Session(string? sessionId)
    {
        // An empty string is normalised to null, so "no session" has a single representation.
        SessionId = string.IsNullOrEmpty(sessionId) ? null : sessionId;
        return this;
    }

    public AiAuditEvent With(string field, object? value)
    {
        // Null and empty-string values are dropped, so the field is absent rather than blank.
        // Repeated field names are all kept, in the order added.
        if (value == null || value is string { Length: 0 }) return this;
        _fields.Add(new KeyValuePair<string, object>(field, value));
        return this;
    }
}
