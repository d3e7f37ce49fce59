using Microsoft.Identity.Client;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// The SchemaDetectionService is a service that registers a number of ISchemaDetector implementations.
    /// Given a set of tables, in GetSchemaAsync it will determine which detectors can be used to get the schema for the given tables,
    /// and return the first detector that can be used to get the schema. The detectors are prioritized by a Priority property.
    /// </summary>
    internal interface ISchemaDetectionService
    {
        /// <summary>
        /// Checks whether at least one enabled detector can read the schema of the given tables.
        /// </summary>
        bool CanDetectSchema(IEnumerable<Table> tables);

        /// <summary>
        /// Fuzzy matching lets renamed source columns still be paired with their model columns; set
        /// reportDuplicateSourceColumns to include sources that list the same column more than
        /// once.
        /// </summary>
        Task<IList<TableSchemaDrift>> DetectSchemaDriftAsync(IEnumerable<Table> tables, CancellationToken cancellationToken, SchemaMatchMode matchMode = SchemaMatchMode.Fuzzy, bool reportDuplicateSourceColumns = false);

        /// <summary>
        /// Returns the highest-priority detector suited to DirectLake or to import-mode tables.
        /// </summary>
        ISchemaDetector GetPrimarySchemaDetector(bool directLake);
    }
    internal interface ISchemaDetector
    {
        /// <summary>
        /// When several detectors fit, the one with the higher value is used.
        /// </summary>
        int Priority { get; }
        bool Enabled { get; }
        /// <summary>
        /// When this returns false, errorMessage explains why, so the reason can be shown to the
        /// user.
        /// </summary>
        bool CanGetSchema(Table table, out string errorMessage);
        Task<IList<TableInfo>> GetSchemaAsync(IEnumerable<Table> tables, CancellationToken cancellationToken);
    }
}
