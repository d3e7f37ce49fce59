namespace WelriTia.Shared.Services.AI
{
    /// <summary>
    /// The token limits the model catalog gives for one model; a null member (or a default value)
    /// means the limit is unknown.
    /// </summary>
    internal readonly record struct ModelLimits(int? ContextWindow, int? MaxOutputTokens);
}
