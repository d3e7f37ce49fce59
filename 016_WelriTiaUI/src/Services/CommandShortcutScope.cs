namespace WelriTia.UI.Services
{
    /// <summary>
    /// Where a keyboard shortcut is active: the main form, or one kind of editor or view. One bit per
    /// scope, so a set of scopes can be searched at once (ShortcutService.IsKeyInUse).
    /// </summary>
    [Flags]
    public enum CommandShortcutScope
    {
        FormMain = 1 << 0,
        Editor = 1 << 1,
        DaxEditor = 1 << 2,
        QuickEditor = 1 << 3,
        DataPreview = 1 << 4,
        Diagram = 1 << 5,
        PivotGrid = 1 << 6,
        CsScript = 1 << 7,
        DaxScript = 1 << 8,
        DaxQuery = 1 << 9,
    }
}
