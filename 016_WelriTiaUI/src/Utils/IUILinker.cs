namespace WelriTia.UI.Utils
{
    /// <summary>Refreshes the state of the main form's commands.</summary>
    internal interface IUILinker
    {
        Control GlobalActiveControl { get; }
        void Invalidate();
        void InvalidateEdit();
    }
}
