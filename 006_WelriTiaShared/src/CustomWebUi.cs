using Microsoft.AnalysisServices.Authentication;

namespace WelriTia.Shared
{
    internal partial class CustomWebUi
    {
        /// <summary>The interactive sign-in dialog, captioned with the title given to this web UI.</summary>
        private AadWindowsInteractiveAuthenticationDialog CreateDialog() => new AadWindowsInteractiveAuthenticationDialog(title);
    }
}
