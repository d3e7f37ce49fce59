// Stand-in for Microsoft.AnalysisServices.Authentication: the interactive Azure AD sign-in
// dialog of the client libraries. Sign-in services are not rebuilt: this plain stand-in has no
// sign-in behaviour, so a caller that looks for one finds none.
namespace Microsoft.AnalysisServices.Authentication
{
    public sealed class AadWindowsInteractiveAuthenticationDialog
    {
    }
}
