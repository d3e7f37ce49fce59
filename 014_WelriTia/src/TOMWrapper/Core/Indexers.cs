using System.ComponentModel;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.PropertyGridUI
{
    /// <summary>A property whose value is a set of keyed values (the grid expands it into one row a key).</summary>
    public interface IExpandableIndexer
    {
        IEnumerable<string> Keys { get; }
        object this[string key] { get; set; }
    }

    /// <summary>An expandable indexer that can tell at once that it holds no value.</summary>
    public interface IGenericIndexer : IExpandableIndexer
    {
        bool IsEmpty { get; }
    }
}

namespace WelriTia.TOMWrapper
{
    /// <summary>
    /// The row filters of a role by table (on a role), or of a table by role (on a table). A filter is
    /// the filter expression of the role's permission on the table; setting one on a pair without a
    /// permission creates the permission.
    /// </summary>
    public sealed class RowLevelSecurityIndexer : PropertyGridUI.IGenericIndexer
    {
        private readonly ModelRole role;
        private readonly Table table;
        internal RowLevelSecurityIndexer(ModelRole role, Table table) { this.role = role; this.table = table; }

        private Model Model => role?.Model ?? table.Model;

        public IEnumerable<string> Keys => role != null
            ? Model.Tables.Where(t => t is not CalculationGroupTable).Select(t => t.Name)
            : Model.Roles.Select(r => r.Name);

        public bool IsEmpty => Keys.All(k => string.IsNullOrEmpty(this[k]));

        private static TablePermission Find(ModelRole role, Table table) => role.TablePermissions.FirstOrDefault(tp => tp.Table == table);

        public string this[Table t] { get => Get(role, t); set => Set(role, t, value); }
        public string this[ModelRole r] { get => Get(r, table); set => Set(r, table, value); }

        public string this[string name]
        {
            get => role != null ? this[Model.Tables.FindByName(name)] : this[Model.Roles.FindByName(name)];
            set { if (role != null) this[Model.Tables[name]] = value; else this[Model.Roles[name]] = value; }
        }

        object PropertyGridUI.IExpandableIndexer.this[string key] { get => this[key]; set => this[key] = value as string; }

        private static string Get(ModelRole role, Table table) => role == null || table == null ? null : Find(role, table)?.FilterExpression;

        private static void Set(ModelRole role, Table table, string value)
        {
            var permission = Find(role, table);
            if (permission == null && string.IsNullOrEmpty(value)) return;
            role.Handler.BeginUpdate("Row-level security");
            (permission ?? role.AddOrGetTablePermission(table)).FilterExpression = value;
            role.Handler.EndUpdate();
        }

        public override string ToString() => $"({Keys.Count(k => !string.IsNullOrEmpty(this[k]))} filters)";
    }
}
