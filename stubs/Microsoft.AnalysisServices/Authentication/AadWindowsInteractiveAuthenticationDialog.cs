// Stand-in for Microsoft.AnalysisServices.Authentication: the interactive Azure AD sign-in
// dialog of the client libraries. Sign-in services are not rebuilt: this plain stand-in shows no
// sign-in page, and its Authenticate answers as when the user closes the dialog without signing
// in (no authorization code).
using System;

namespace Microsoft.AnalysisServices.Authentication
{
    public sealed class AadWindowsInteractiveAuthenticationDialog : IDisposable
    {
        public AadWindowsInteractiveAuthenticationDialog()
        {
        }

        public AadWindowsInteractiveAuthenticationDialog(string title)
        {
            Title = title;
        }

        public string Title { get; }

        /// <summary>The redirect URI holding the authorization code; null: the dialog was closed.</summary>
        private Uri Authenticate(Uri authorizationUri, Uri redirectUri) => null;

        public void Dispose()
        {
        }
    }
}
