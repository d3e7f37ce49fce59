/*
 * A DataCatalog of type Dataflow that also carries the workspace name and the dataflow's Guid,
 * both set only by the constructor.
 */
using System;

namespace WelriTia.Shared.Services.Connectivity.Models
{
    internal class DataflowCatalog : DataCatalog
    {
        public DataflowCatalog(string workspaceName, string name, Guid id) : base(name, DataCatalogType.Dataflow)
        {
            WorkspaceName = workspaceName;
            Id = id;
        }

        public string WorkspaceName { get; }
        public Guid Id { get; }
    }
}
