using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using M.Analyzer;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Services;
using DesignerStrings = WelriTia.DesignerStrings;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.UI.Dialogs
{
    /// <summary>
    /// The import tables wizard on one page: pick an existing source or describe a new one, connect,
    /// tick the tables and views to import, choose the partition kind, import. Each ticked object
    /// becomes a table with its source columns and one partition (M navigation or a native SQL
    /// query) in one undoable step.
    /// </summary>
    internal class ImportTablesDialog : XtraForm
    {
        private readonly ITableImportWizardService service;
        private readonly ITabularModelHandler handler;
        private readonly ComboBoxEdit cmbSource = new() { Dock = DockStyle.Top };
        private readonly TextEdit txtConnection = new() { Dock = DockStyle.Top };
        private readonly TextEdit txtDatabase = new() { Dock = DockStyle.Top };
        private readonly SimpleButton btnConnect = new() { Dock = DockStyle.Top, Text = DesignerStrings.ImportTableWizard_pageChooseSourceObjects_Text };
        private readonly TreeList treeObjects = new() { Dock = DockStyle.Fill };
        private readonly ComboBoxEdit cmbPartitionType = new() { Dock = DockStyle.Top };
        private readonly LabelControl lblStatus = new() { Dock = DockStyle.Bottom, AutoSize = false, Height = 40 };
        private readonly List<ImportObjectInfo> objects = new();

        /// <summary>The source the settings belong to: an existing one, or a new implicit one.</summary>
        public VirtualDataSource Source { get; private set; }
        public TableImportSettings Settings { get; private set; }
        public IReadOnlyList<ImportObjectInfo> Objects => objects;
        public PartitionType PartitionType { get; set; } = PartitionType.M;

        /// <summary>What went wrong last (connection or read failure), empty when nothing did.</summary>
        public string Status => lblStatus.Text;

        /// <summary>The connection as typed (for ODBC, a connection string).</summary>
        public string Connection { get => txtConnection.Text; set => txtConnection.Text = value; }

        public ImportTablesDialog(ITableImportWizardService service, ITabularModelHandler handler, VirtualDataSource source = null)
        {
            this.service = service;
            this.handler = handler;
            Text = DesignerStrings.ImportTableWizard_this_Text;
            Size = new Size(700, 600);
            StartPosition = FormStartPosition.CenterParent;

            // Existing sources first, then a new source of each supported kind.
            foreach (var existing in service.GetExistingDataSources()) cmbSource.Properties.Items.Add(existing);
            foreach (var type in service.GetSupportedDataSources(VirtualDataSourceType.Implicit)) cmbSource.Properties.Items.Add(type);
            cmbSource.EditValue = (object)source ?? DetailedServerType.Odbc;
            cmbSource.EditValueChanged += (s, e) => LoadSettings();
            cmbPartitionType.Properties.Items.AddRange(Enum.GetValues(typeof(PartitionType)));
            cmbPartitionType.EditValue = PartitionType;
            cmbPartitionType.EditValueChanged += (s, e) => PartitionType = (PartitionType)cmbPartitionType.EditValue;

            var check = new RepositoryItemCheckEdit();
            treeObjects.RepositoryItems.Add(check);
            treeObjects.Columns.AddVisible(nameof(ImportObjectInfo.Select), "").ColumnEdit = check;
            treeObjects.Columns.AddVisible(nameof(ImportObjectInfo.ImportTableName), DesignerStrings.ImportTableWizard_treeListColName_Caption).OptionsColumn.AllowEdit = false;
            treeObjects.CellValueChanged += (s, e) =>
            {
                if (treeObjects.GetDataRecordByNode(e.Node) is ImportObjectInfo info && e.Value is bool b) info.Select = b;
            };
            btnConnect.Click += async (s, e) => await ConnectAsync();

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var cancel = new SimpleButton { Text = Resources.DevExpressStrings.StringId_XtraMessageBoxCancelButtonText, DialogResult = DialogResult.Cancel, AutoSize = true };
            var ok = new SimpleButton { Text = DesignerStrings.ImportTableWizard_pageComplete_Text, AutoSize = true };
            ok.Click += async (s, e) => { if (await ImportAsync() > 0) { DialogResult = DialogResult.OK; Close(); } };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            CancelButton = cancel;

            Controls.Add(treeObjects);
            foreach (var (label, control) in new (string, Control)[] {
                (DesignerStrings.ImportTableWizard_layoutControlItem17_Text, cmbPartitionType) })
            { Controls.Add(control); Controls.Add(new LabelControl { Text = label, Dock = DockStyle.Top }); }
            Controls.Add(btnConnect);
            foreach (var (label, control) in new (string, Control)[] {
                (DesignerStrings.SqlConnectDialog_layoutControlItem7_Text, txtDatabase),
                (DesignerStrings.ImportTableWizard_layoutControlItem14_Text, txtConnection),
                (DesignerStrings.ImportTableWizard_pageNewSource_Text, cmbSource) })
            { Controls.Add(control); Controls.Add(new LabelControl { Text = label, Dock = DockStyle.Top }); }
            Controls.Add(lblStatus);
            Controls.Add(buttons);
            LoadSettings();
        }

        /// <summary>An existing source brings its stored settings; a new one starts empty.</summary>
        private void LoadSettings()
        {
            if (cmbSource.EditValue is VirtualDataSource existing)
            {
                Source = existing;
                Settings = service.GetTableImportSettings(existing) ?? new TableImportSettings();
            }
            else if (cmbSource.EditValue is DetailedServerType type)
            {
                Source = service.CreateNewSource(VirtualDataSourceType.Implicit, type, ImpersonationType.ServiceAccount);
                Settings = new TableImportSettings { ServerType = Source.ImplicitDataSource.ServerType };
            }
            txtConnection.Text = Settings?.Server;
            txtDatabase.Text = Settings?.Database;
        }

        /// <summary>
        /// Reads the source's catalogs and their tables and views; a failure (no driver, wrong
        /// password, no network) is shown and leaves the list empty.
        /// </summary>
        public async Task<bool> ConnectAsync(CancellationToken cancellationToken = default)
        {
            ApplyConnection(txtConnection.Text, txtDatabase.Text);
            if (Settings.ServerType == ServerType.Snowflake && !PromptSnowflake()) return false;
            objects.Clear();
            try
            {
                // A database named in the connection limits the list to its catalog.
                foreach (var catalog in (await service.GetCatalogNodesAsync(Settings, cancellationToken))
                    .Where(c => Settings.Database == null || string.Equals(c.Catalog.Name, Settings.Database, StringComparison.OrdinalIgnoreCase)))
                    foreach (var sourceObject in await service.GetSourceObjectsAsync(Settings, catalog, cancellationToken))
                        objects.Add(new ImportObjectInfo(sourceObject));
                lblStatus.Text = "";
                return true;
            }
            catch (Exception ex)
            {
                lblStatus.Text = ex.Message;
                return false;
            }
            finally
            {
                treeObjects.DataSource = null;
                treeObjects.DataSource = objects;
            }
        }

        /// <summary>Snowflake asks for its warehouse and sign-in in its own dialog (<see cref="SnowflakeConnectDialog"/>).</summary>
        internal Func<IAuthenticationDialog<ISnowflakeTableImportSettings>> CreateSnowflakeDialog { get; set; } = () => new SnowflakeConnectDialog();

        private bool PromptSnowflake()
        {
            var dialog = CreateSnowflakeDialog();
            try
            {
                if (dialog.ShowDialog(Settings, new ConnectionPromptConfiguration(PromptReason.TableImport), this) != DialogResult.OK) return false;
                dialog.Apply(Settings);
            }
            finally
            {
                (dialog as IDisposable)?.Dispose();
            }
            // the connection is built from the options: the sign-in, the key file and the extra properties the dialog took
            Settings.Options["authenticator"] = Settings.Authenticator switch
            {
                SnowflakeAuthenticator.ExternalBrowser => "externalbrowser",
                SnowflakeAuthenticator.OAuth => "oauth",
                SnowflakeAuthenticator.KeyPair => "snowflake_jwt",
                _ => "snowflake"
            };
            if (!string.IsNullOrEmpty(Settings.PrivateKeyFile)) Settings.Options["private_key_file"] = Settings.PrivateKeyFile;
            foreach (var option in (Settings.AdditionalOptions ?? "").Split([';'], StringSplitOptions.RemoveEmptyEntries).Where(o => o.Contains('=')))
                Settings.Options[option.Substring(0, option.IndexOf('=')).Trim()] = option.Substring(option.IndexOf('=') + 1).Trim();
            txtConnection.Text = Settings.Server;
            txtDatabase.Text = Settings.Database;
            ApplyConnection(Settings.Server, Settings.Database);
            return true;
        }

        /// <summary>
        /// Takes the connection as typed. For ODBC it is a connection string: its UID and PWD become
        /// the credentials, its Database the database, the other keywords the driver options, and
        /// the rest (no credentials) is the connection the M expressions name. A new source is an
        /// implicit source of that connection.
        /// </summary>
        internal void ApplyConnection(string connection, string database)
        {
            if (Settings.ServerType == ServerType.Odbc)
            {
                var builder = new System.Data.Odbc.OdbcConnectionStringBuilder(connection ?? "");
                if (builder.TryGetValue("UID", out var user)) Settings.UserId = user.ToString();
                if (builder.TryGetValue("PWD", out var password)) Settings.Password = password.ToString();
                if (string.IsNullOrEmpty(database) && builder.TryGetValue("Database", out var db)) database = db.ToString();
                foreach (var key in new[] { "UID", "PWD", "Database" }) builder.Remove(key);
                Settings.Options.Clear();
                // The builder lists its Dsn and Driver keys even when the string has none.
                foreach (string key in builder.Keys)
                    if (!string.IsNullOrEmpty(builder[key]?.ToString())) Settings.Options[key] = builder[key].ToString();
                connection = builder.ConnectionString;
            }
            Settings.Server = connection;
            Settings.Database = string.IsNullOrEmpty(database) ? null : database;
            if (cmbSource.EditValue is DetailedServerType type)
            {
                Source = new VirtualDataSource { ImplicitDataSource = new ImplicitDataSource(type, connection, null, Settings.Database) };
                Settings.VirtualDataSource = Source;
            }
        }

        /// <summary>Imports the ticked objects; returns how many tables were created.</summary>
        public async Task<int> ImportAsync(CancellationToken cancellationToken = default)
        {
            var selected = objects.Where(o => o.Select).ToList();
            if (selected.Count == 0) { lblStatus.Text = DesignerStrings.ImportTableWizard_pageChooseSourceObjects_Text; return 0; }
            try
            {
                foreach (var o in selected.Where(o => !o.MetadataLoaded))
                    o.SetColumns(await service.GetColumnsAsync(Settings, o.SourceObject, cancellationToken));
            }
            catch (Exception ex)
            {
                lblStatus.Text = ex.Message;
                return 0;
            }

            handler.BeginUpdate(Resources.Strings.ImportTables);
            try
            {
                // A model that takes no implicit sources gets the new source as one of its own
                // (structured, or provider below level 1400), in the same undo step as the tables.
                var types = service.GetSupportedDataSourceTypes();
                if (cmbSource.EditValue is DetailedServerType type && !types.HasFlag(VirtualDataSourceType.Implicit))
                    Source = Settings.VirtualDataSource = service.CreateNewSource(types.HasFlag(VirtualDataSourceType.Structured)
                        ? VirtualDataSourceType.Structured : VirtualDataSourceType.Provider, type, ImpersonationType.ServiceAccount);
                foreach (var o in selected) CreateTable(o);
            }
            finally
            {
                handler.EndUpdate();
            }

            // A new implicit source now stands in the tables' M expressions: the settings are kept
            // under the name the model's sources give it, so later reads (schema compare) find them;
            // a new explicit source keeps them under its own name.
            if (cmbSource.EditValue is DetailedServerType && Source.ExplicitDataSource == null)
            {
                Source = service.GetExistingDataSources().FirstOrDefault(d => d.ExplicitDataSource == null
                    && d.ImplicitDataSource?.ServerType == Settings.ServerType && d.ImplicitDataSource.Connection == Settings.Server) ?? Source;
                Settings.VirtualDataSource = Source;
            }
            service.UpdateSource(Source, Settings);
            return selected.Count;
        }

        private void CreateTable(ImportObjectInfo info)
        {
            var table = Table.CreateNew(handler.Model, info.ImportTableName);
            foreach (var c in info.Columns.Where(c => c.Select))
            {
                var column = DataColumn.CreateNew(table, c.ImportedName);
                column.SourceColumn = c.ColumnName;
                column.DataType = c.ImportedType;
                if (!string.IsNullOrEmpty(c.Description)) column.Description = c.Description;
            }

            // The new table's default partition is replaced by one of the chosen kind.
            var old = table.Partitions.First();
            var partition = (Partition)WrapperFactory.WrapLoose(new TOM.Partition
            {
                Name = table.Name,
                Mode = info.UseDirectQuery ? TOM.ModeType.DirectQuery : TOM.ModeType.Import,
                Source = new TOM.MPartitionSource { Expression = GetMExpression(info) }
            }, (TabularModelHandler)handler);
            table.Partitions.Remove(old);
            table.Partitions.Add(partition);
        }

        /// <summary>
        /// The M navigation to the object (M partitions), or the source's native query of its ticked
        /// columns (SQL partitions).
        /// </summary>
        internal string GetMExpression(ImportObjectInfo info)
        {
            var source = Settings.ServerType switch
            {
                ServerType.Odbc => $"Odbc.DataSource({Quote(Settings.Server)}, [HierarchicalNavigation=true])",
                ServerType.Snowflake => $"Snowflake.Databases({Quote(Settings.Server)}, {Quote(Settings.Warehouse)})",
                ServerType.Databricks => $"Databricks.Catalogs({Quote(Settings.Host)}, {Quote(Settings.HttpPath)})",
                _ => $"Sql.Database({Quote(Settings.Server)}, {Quote(info.SourceObject?.CatalogName ?? Settings.Database)})"
            };
            if (PartitionType == PartitionType.Sql || info.SourceObject == null)
            {
                var query = info.Query ?? "SELECT " + string.Join(", ", info.Columns.Where(c => c.Select).Select(c => SqlHelper.QuoteIdentifierPart(Settings.IdentifierQuoting, c.ColumnName)))
                    + " FROM " + SqlHelper.QuoteIdentifier(Settings.IdentifierQuoting, info.SourceObject.DataObject);
                return Settings.ServerType == ServerType.Odbc
                    ? $"let\n    Source = Odbc.Query({Quote(Settings.Server)}, {Quote(query)})\nin\n    Source"
                    : $"let\n    Source = Value.NativeQuery({source}, {Quote(query)})\nin\n    Source";
            }

            var o = info.SourceObject;
            if (Settings.ServerType == ServerType.Sql)
                return $"let\n    Source = {source},\n    Data = Source{{[Schema={Quote(o.Schema)},Item={Quote(o.Name)}]}}[Data]\nin\n    Data";
            var steps = new List<string> { "Source = " + source };
            var last = "Source";
            if (!string.IsNullOrEmpty(o.CatalogName))
            { steps.Add($"Database = {last}{{[Name={Quote(o.CatalogName)},Kind=\"Database\"]}}[Data]"); last = "Database"; }
            if (!string.IsNullOrEmpty(o.Schema))
            { steps.Add($"Schema = {last}{{[Name={Quote(o.Schema)},Kind=\"Schema\"]}}[Data]"); last = "Schema"; }
            steps.Add($"Data = {last}{{[Name={Quote(o.Name)},Kind={Quote(o.Type == SourceObjectType.View ? "View" : "Table")}]}}[Data]");
            return "let\n    " + string.Join(",\n    ", steps) + "\nin\n    Data";
        }

        private static string Quote(string text) => "\"" + (text ?? "").Replace("\"", "\"\"") + "\"";

        /// <summary>Shows the wizard for the model; the import happens inside it.</summary>
        public static void ShowWizard(ITableImportWizardService service, ITabularModelHandler handler, VirtualDataSource source)
        {
            using var dialog = new ImportTablesDialog(service, handler, source);
            dialog.ShowDialog(Form.ActiveForm);
        }
    }
}
