namespace WelriTia.UI.Events
{
    /// <summary>
    /// The program's application events; the property grid imports its members statically and uses none
    /// of them yet.
    /// </summary>
    internal static class AppEventManager
    {
    }
}
