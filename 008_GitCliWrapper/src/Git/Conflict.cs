namespace GitCliWrapper.Git;

/// <summary>
/// A conflicted path, and the object id of each side if git knows one.
/// </summary>
public sealed record Conflict(ConflictKind Kind, string? BaseObjectId, string? OursObjectId, string? TheirsObjectId);
