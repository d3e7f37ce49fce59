// Stand-in for Azure.Identity.Broker (InteractiveBrowserCredentialBrokerOptions): sign-in services
// are not rebuilt. The Windows account broker (WAM) does not exist here, so these options only keep
// the parent window handle; the served InteractiveBrowserCredential then signs in through its own
// browser flow with the client id and login hint set on them.
using System;

namespace Azure.Identity.Broker
{
    public class InteractiveBrowserCredentialBrokerOptions : InteractiveBrowserCredentialOptions
    {
        public InteractiveBrowserCredentialBrokerOptions(IntPtr parentWindowHandle)
        {
            ParentWindowHandle = parentWindowHandle;
        }

        /// <summary>The window the broker's sign-in prompt would be attached to.</summary>
        public IntPtr ParentWindowHandle { get; }
    }
}
