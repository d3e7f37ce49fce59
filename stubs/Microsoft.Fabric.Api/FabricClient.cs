// Stand-in for Microsoft.Fabric.Api.FabricClient: the base of the Fabric REST client. The program
// only builds it (its derived client adds its own calls), so it keeps the credential and the base
// address that the REST calls are sent to.
using System;
using Azure.Core;

namespace Microsoft.Fabric.Api
{
    public class FabricClient
    {
        public FabricClient(TokenCredential credential, Uri baseUrl = null, bool useWorkspacePrivateLinksBaseUrls = false)
        {
            Credential = credential ?? throw new ArgumentNullException(nameof(credential));
            BaseUrl = baseUrl;
            UseWorkspacePrivateLinksBaseUrls = useWorkspacePrivateLinksBaseUrls;
        }

        public TokenCredential Credential { get; }
        public Uri BaseUrl { get; }
        public bool UseWorkspacePrivateLinksBaseUrls { get; }
    }
}
