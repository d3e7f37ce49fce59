namespace WelriTia.Shared.Audit;

/// <summary>
/// A script body saved as its own file, referenced by <c>path</c> and by integrity fingerprint.
/// </summary>
internal sealed record AiAuditScript(string Path, string Sha256);
