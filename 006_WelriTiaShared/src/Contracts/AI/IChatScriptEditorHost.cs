namespace WelriTia.Shared.Contracts.AI
{
    /// <summary>
    /// Opens and edits the editor documents (C# scripts, DAX queries) that chat tools write to.
    /// Documents are passed around as opaque handles and named by their view sequence id.
    /// </summary>
    public interface IChatScriptEditorHost
    {
        bool ModelLoaded { get; }
        object GetScriptViewById(int documentId);
        int? GetIdFromHandle(object handle);
        object BeginCSharpScript(string title);
        object BeginDaxQuery(string title);
        void UpdateCodeContent(object handle, string code);
        void ReplaceScriptContent(object handle, string code);
        /// <summary>Ends streaming into the document; <paramref name="artifactType"/> is "csharp" or "dax-query".</summary>
        void EndScript(object handle, string artifactType);
    }
}
