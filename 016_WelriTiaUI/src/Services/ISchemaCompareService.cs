#region --- Imports ---

using System.Collections.Generic;
using System.Threading.Tasks;
using WelriTia.TOMWrapper;

#endregion

namespace WelriTia.UI.Services
{
  /// <summary>
  /// Service for comparing and syncing table schemas between NORBEMEX and target data sources.
  /// </summary>
  interface ISchemaCompareService
  {
    /// <summary>
    /// Determines if schema compare can be performed on the given tables.
    /// </summary>
    /// <param name="tables">The tables to check.</param>
    /// <returns>True if schema compare can be performed, false otherwise.</returns>
    bool CanCompareSchema(IEnumerable<Table> tables);

    /// <summary>
    /// Performs schema compare and sync for the given tables.
    /// </summary>
    /// <param name="tables">The tables to compare and sync.</param>
    /// <param name="options">Configuration for the operation.</param>
    /// <returns>Process exit code (0 = success, non-zero = error).</returns>
    Task<int> CompareSchemaAsync(IEnumerable<Table> tables, SchemaCompareOptions options);
  }
}
