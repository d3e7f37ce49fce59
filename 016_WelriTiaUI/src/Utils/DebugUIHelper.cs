namespace WelriTia.UI.Utils
{
    /// <summary>Texts of the debugger's tool windows.</summary>
    internal static class DebugUIHelper
    {
        /// <summary>A call tree node's name, followed by its detail in gray when it has one (as hypertext label markup).</summary>
        [System.ComponentModel.Localizable(false)]
        public static string NameWithDetail(string name, string detail)
            => string.IsNullOrEmpty(detail) ? Escape(name) : $"{Escape(name)} <color=gray>{Escape(detail)}</color>";

        private static string Escape(string text) => text?.Replace("<", "&lt;").Replace(">", "&gt;");
    }
}
