using System.Collections.Generic;

namespace WelriTia.Shared.Contracts.AI
{
    /// <summary>
    /// A script or query the AI chat produced, tracked per conversation and linked to the editor
    /// document that shows it through <see cref="ViewSequenceId"/>.
    /// </summary>
    public class AIChatArtifact
    {
        public string Id { get; set; }
        /// <summary>The artifact tag's type: "csharp", "macro" or "dax-query".</summary>
        public string ArtifactType { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string CodeContent { get; set; }
        /// <summary>Id of the editor document that holds the artifact.</summary>
        public int ViewSequenceId { get; set; }
    }

    /// <summary>
    /// A C# script artifact, with the result of the script's safety analysis.
    /// </summary>
    public class AIChatCSharpArtifact : AIChatArtifact
    {
        public bool IsSafe { get; set; } = true;
        public bool HasReferenceDirective { get; set; }
        public IReadOnlyList<string> UnsafeNamespaces { get; set; } = new List<string>();
        public string SafetyWarning { get; set; }
    }

    /// <summary>
    /// A C# script artifact written for a macro; <see cref="Context"/> is the macro context it runs in.
    /// </summary>
    public class AIChatMacroArtifact : AIChatCSharpArtifact
    {
        public string Context { get; set; }
    }

    /// <summary>
    /// A DAX query artifact.
    /// </summary>
    public class AIChatDaxQueryArtifact : AIChatArtifact
    {
        public string Query { get; set; }
    }

    /// <summary>
    /// Builds the artifact that an artifact tag in the reply text describes, from the tag's type,
    /// title and attributes.
    /// </summary>
    public static class AIChatArtifactFactory
    {
        public static AIChatArtifact Create(string type, string title, IDictionary<string, string> attributes)
        {
            attributes.TryGetValue("description", out var description);
            AIChatArtifact artifact = type switch
            {
                "csharp" => new AIChatCSharpArtifact(),
                "macro" => new AIChatMacroArtifact { Context = attributes.TryGetValue("context", out var context) ? context : null },
                "dax-query" => new AIChatDaxQueryArtifact(),
                _ => new AIChatArtifact(),
            };
            artifact.Id = System.Guid.NewGuid().ToString();
            artifact.ArtifactType = type;
            artifact.Title = title;
            artifact.Description = description ?? string.Empty;
            return artifact;
        }
    }
}
