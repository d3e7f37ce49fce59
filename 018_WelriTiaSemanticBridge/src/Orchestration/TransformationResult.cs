namespace WelriTia.SemanticBridge.Orchestration;

/// <summary>
/// The value a transformation step produced and the diagnostics gathered so far (none at the
/// start of a chain).
/// </summary>
public record TransformationResult<T>(T Value, IReadOnlyList<DiagnosticMessage>? Diagnostics)
{
    public bool HasErrors => Diagnostics?.Any(d => d.Severity == DiagnosticSeverity.Error) == true;
}
