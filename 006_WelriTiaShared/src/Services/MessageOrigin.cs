namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Where a message comes from: the editor's own analysis, the server (a failed query or
    /// command), a message the server returned with a result, or the model's validation.
    /// </summary>
    internal enum MessageOrigin
    {
        Editor,
        Server,
        ServerMessage,
        Validation,
    }
}
