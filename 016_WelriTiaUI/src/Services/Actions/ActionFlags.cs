namespace WelriTia.UI.Services.Actions
{
    /// <summary>
    /// Options of a model action: each member is a separate bit so that options can be combined.
    /// </summary>
    [Flags]
    public enum ActionFlags
    {
        None = 0,
        /// <summary>The menu item is hidden, not only disabled, while the action is disabled.</summary>
        HideWhenDisabled = 1 << 0,
        /// <summary>The action's changes form one undo step, named after the action.</summary>
        Undoable = 1 << 1,
        /// <summary>The action is offered in the explorer's context menu.</summary>
        ContextMenu = 1 << 2,
        /// <summary>The action is offered in the main menu's Model menu.</summary>
        ModelMenu = 1 << 3,

        /// <summary>The flags of a plain model edit: one undo step, in both menus.</summary>
        Default = Undoable | ContextMenu | ModelMenu
    }
}
