using System;

namespace WelriTia.Shared.Services.Connectivity.Dataflows
{
    /// <summary>
    /// Represents a specific dataflow, containing multiple dataflow entities (i.e. tables)
    /// </summary>
    class DataflowCatalog : DataCatalog
    {
        /// <summary>
        /// The catalog type is always Dataflow; the Guid is kept alongside the display name.
        /// </summary>
        public DataflowCatalog(string name, Guid id) : base(name, DataCatalogType.Dataflow)
        {
            Id = id;
        }
        /// <summary>
        /// Read-only and set once in the constructor.
        /// </summary>
        public Guid Id { get; }
    }
}
