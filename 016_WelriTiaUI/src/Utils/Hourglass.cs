namespace WelriTia.UI.Utils
{
    /// <summary>The application-wide wait cursor, shown while the program is busy.</summary>
    internal static class Hourglass
    {
        public static bool Enabled
        {
            get => Application.UseWaitCursor;
            set => Application.UseWaitCursor = value;
        }
    }
}
