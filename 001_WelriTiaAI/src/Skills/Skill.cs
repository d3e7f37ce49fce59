namespace WelriTia.AI.Skills;

/// <summary>
/// One parsed skill: instructions the assistant either always sees or fetches by id from the index.
/// </summary>
internal sealed class Skill
{
    public required string Id { get; init; }
    public string Name { get; init; }
    public string Description { get; init; }
    /// <summary>The skill's body, as injected into the prompt.</summary>
    public string Content { get; init; }
    /// <summary>Rendered inline in the prompt rather than listed in the index.</summary>
    public bool AlwaysInject { get; init; }
    /// <summary>Came from a user or organization overlay rather than the built-in set.</summary>
    public bool IsUserOverlay { get; init; }
}
