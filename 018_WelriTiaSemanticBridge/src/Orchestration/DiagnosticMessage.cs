namespace WelriTia.SemanticBridge.Orchestration;

public enum DiagnosticSeverity
{
    Info,
    Warning,
    Error
}

/// <summary>
/// A message for the user about one step of a transformation: how bad it is, what happened, a
/// stable code, and optionally what it concerns and where.
/// </summary>
public record DiagnosticMessage(DiagnosticSeverity Severity, string Message, string Code, string? Context, string? Location)
{
    public override string ToString() => $"{Severity} {Code}: {Message}" + (Location is null ? "" : $" ({Location})");
}
