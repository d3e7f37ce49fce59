using System.Collections.Generic;
using System.Linq;
using M.Analyzer;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// A data source as the table import sees it: either one of the model's data sources
    /// (explicit), or a source that the model's M expressions reach directly (implicit).
    /// </summary>
    internal class VirtualDataSource
    {
        public DataSource ExplicitDataSource { get; set; }
        public IImplicitDataSource ImplicitDataSource { get; set; }

        /// <summary>How many tables (explicit) or M expressions (implicit) use this source.</summary>
        public int References { get; set; }

        /// <summary>The first object whose M expression reached this implicit source.</summary>
        public ITabularNamedObject MObject { get; set; }

        /// <summary>
        /// The model's name for an explicit source; the identifier of an implicit one, which names
        /// its type, server and database.
        /// </summary>
        public string Name => ExplicitDataSource?.Name ?? ImplicitDataSource?.GetIdentifier(false);

        /// <summary>
        /// The identifier of an implicit source without its database, so that settings kept for the
        /// whole server are found too; an explicit source has no other name.
        /// </summary>
        public string AlternateName => ExplicitDataSource?.Name ?? ImplicitDataSource?.GetIdentifier(true);

        public override string ToString() => Name;
    }

    /// <summary>
    /// An implicit source that the table import makes itself, rather than the M analysis: for
    /// example a Fabric lakehouse reached through its OneLake path.
    /// </summary>
    internal class ImplicitDataSource : IImplicitDataSource
    {
        /// <summary>
        /// The options may be null: a source made from a path alone carries none.
        /// </summary>
        public ImplicitDataSource(DetailedServerType detailedServerType, string connection, MDataSourceOptions options, string database = null)
        {
            DetailedServerType = detailedServerType;
            Connection = connection;
            Options = options;
            Database = database;
        }

        public DetailedServerType DetailedServerType { get; }
        public string ConnectionGroup => Connection;
        public string Connection { get; }
        public string Database { get; }
        public MDataSourceOptions Options { get; }

        public ServerType ServerType => DetailedServerType switch
        {
            DetailedServerType.FabricLakehouse or DetailedServerType.FabricWarehouse or DetailedServerType.FabricSqlDatabase
                or DetailedServerType.FabricMirroredDatabase => ServerType.OneLake,
            DetailedServerType.Oracle => ServerType.Oracle,
            DetailedServerType.Odbc => ServerType.Odbc,
            DetailedServerType.OleDb => ServerType.OleDb,
            DetailedServerType.Snowflake => ServerType.Snowflake,
            DetailedServerType.Dataflow => ServerType.Dataflow,
            DetailedServerType.Databricks or DetailedServerType.DatabricksMulticloud => ServerType.Databricks,
            _ => ServerType.Sql
        };
    }

    internal static class ModelMExpressionExtensions
    {
        /// <summary>
        /// Every M expression of the model with the object that holds it: the shared M
        /// expressions, the M partitions, and the source expressions of refresh policies.
        /// </summary>
        public static IEnumerable<(ITabularNamedObject obj, string expression)> GetAllMExpressions(this Model model)
        {
            foreach (var expression in model.Expressions.Where(e => e.Kind == Microsoft.AnalysisServices.Tabular.ExpressionKind.M))
                yield return (expression, expression.Expression);
            foreach (var table in model.Tables)
            {
                if (table.EnableRefreshPolicy) yield return (table, table.SourceExpression);
                foreach (var partition in table.Partitions.OfType<MPartition>())
                    yield return (partition, partition.Expression);
            }
        }
    }
}
