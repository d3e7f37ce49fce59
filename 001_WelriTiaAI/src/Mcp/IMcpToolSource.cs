using System.Collections.Generic;
using WelriTia.Shared.Permissions;

namespace WelriTia.AI.Mcp
{
    internal interface IMcpToolSource
    {
        /// <summary>
        /// The tools to mount for the given permission grants.
        /// </summary>
        IEnumerable<McpToolRegistration> GetTools(PermissionGrants grants);
    }
}
