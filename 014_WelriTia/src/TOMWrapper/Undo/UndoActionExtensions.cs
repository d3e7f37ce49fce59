namespace WelriTia.TOMWrapper.Undo;

internal static class UndoActionExtensions
{
    /// <summary>
    /// Safely calls <see cref="IUndoAction.GetSummary"/>, falling back to
    /// <see cref="IUndoAction.ActionName"/> if GetSummary throws (e.g. a legacy
    /// edit action whose OldValue/NewValue aren't JSON-serializable).
    /// </summary>
    public static string GetSummarySafe(this IUndoAction action)
    {
        // Any exception thrown by GetSummary is swallowed and the action name is returned instead.
        try { return action.GetSummary(); }
        catch { return action.ActionName; }
    }
}
