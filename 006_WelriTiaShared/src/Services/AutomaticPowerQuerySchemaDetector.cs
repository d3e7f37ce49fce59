// Stands in for the schema detector that lets the Analysis Services engine evaluate a table's
// Power Query: that engine can't be had here (the server stand-in keeps metadata only), so this
// detector never offers itself and the offline detector reads the schemas.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services
{
    internal class AutomaticPowerQuerySchemaDetector : ISchemaDetector
    {
        /// <summary>Set by the schema detection service from the preferences.</summary>
        public int Priority { get; set; } = 100;

        public bool Enabled => false;

        public bool CanGetSchema(Table table, out string errorMessage)
        {
            errorMessage = "Evaluating Power Query needs an Analysis Services engine.";
            return false;
        }

        public Task<IList<TableInfo>> GetSchemaAsync(IEnumerable<Table> tables, CancellationToken cancellationToken) =>
            Task.FromResult<IList<TableInfo>>(new List<TableInfo>());
    }
}
