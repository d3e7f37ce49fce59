/*
 * Extends DataCatalog with Fabric details: schema support, an SQL endpoint, the workspace's id and
 * name, and an optional id.
 */
using System;

namespace WelriTia.Shared.Services.Connectivity.Fabric
{
    internal class FabricDataCatalog: DataCatalog
    {
        public bool SupportsSchemas { get; }
        public string SqlEndpoint { get; }
        public Guid? WorkspaceId { get; }
        public string WorkspaceName { get; }
        public Guid? Id { get; }
    }
}
