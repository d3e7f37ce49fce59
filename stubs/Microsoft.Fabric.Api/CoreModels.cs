// Stand-in for the Microsoft.Fabric.Api.Core.Models namespace, which the callers import; none of
// its types is called. It holds the path of the workspace items the REST calls address.
namespace Microsoft.Fabric.Api.Core.Models
{
    internal static class ItemPaths
    {
        public static string Workspace(System.Guid workspaceId) => $"workspaces/{workspaceId:D}";
    }
}
