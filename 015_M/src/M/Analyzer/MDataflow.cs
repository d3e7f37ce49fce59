/*
 * Models a dataflow source as a chain of navigation values: workspace record, dataflow list table,
 * dataflow record, entity list table and entity record. Each level copies the workspace id,
 * dataflow id and options from its parent. Each level reports them through IImplicitDataSource
 * with the Dataflow server type, so whatever node navigation lands on can be recorded as a data
 * source. Records fill Fields with navigation-table columns, and list tables declare matching
 * columns and build the child record in GetRecord from the key in the access record. The dataflow
 * and entity records override Get so that "Data" returns a freshly built child.
 */
using System.Collections.Generic;
using M.Analyzer.Utils;

namespace M.Analyzer
{
    #region Workspace

    /// <summary>
    /// Root of the chain: the connection is the workspace id and Database is null because no
    /// dataflow has been chosen at this level.
    /// </summary>
    public class MWorkspace : MRecordResult, IImplicitDataSource
    {
        string IImplicitDataSource.ConnectionGroup => "Power BI-dataflows";
        string IImplicitDataSource.Connection => this.WorkspaceId;
        string? IImplicitDataSource.Database => null;
        ServerType IImplicitDataSource.ServerType => ServerType.Dataflow;
        public string? WorkspaceId { get; set; }
        public MDataSourceOptions Options { get; }

        /// <summary>
        /// Passes null initial values to the base; Fields is then replaced as a whole from the
        /// builder at the end of this constructor.
        /// </summary>
        public MWorkspace(string? workspaceId, MDataSourceOptions? options = null)
            : base(initValues: (IDictionary<string, MResult>?)null)
        {
            this.WorkspaceId = workspaceId;
            // When no options are given, the Dataflow defaults are used; this same options object
            // is handed to every child built below, so the whole chain shares it.
            this.Options = options ?? MDataSourceOptions.GetDefault(ServerType.Dataflow);

            var wbuilder = ImmutableOrderedDictionary.CreateBuilder<string, MResult>();
            // for navigation tables
            wbuilder.Add("workspaceId", new MTextResult(this.WorkspaceId));
            wbuilder.Add("workspaceType", new MTextResult("Folder"));
            // The list is built from this workspace, so navigating into "Data" keeps the workspace
            // id and options.
            wbuilder.Add("Data", new MDataflowList(this));
            // Fields set to MTypes.Text only carry a type; unlike workspaceId, no actual value is
            // known for them.
            wbuilder.Add("workspaceName", MTypes.Text);
            wbuilder.Add("Tags", MTypes.Text);
            wbuilder.Add("ItemKind", MTypes.Text);
            wbuilder.Add("ItemName", MTypes.Text);
            // Marks an inner navigation node; in this file only MDataflowEntity sets IsLeaf to
            // true.
            wbuilder.Add("IsLeaf", new MLogicalResult(false));

            this.Fields = wbuilder.ToImmutable();
        }
    }

    /// <summary>
    /// Table of the dataflows in one workspace: it declares columns but holds no rows, and a row is
    /// produced on demand by GetRecord.
    /// </summary>
    public class MDataflowList : MTableResult, IImplicitDataSource
    {
        string IImplicitDataSource.ConnectionGroup => "Power BI-dataflows";
        string IImplicitDataSource.Connection => this.WorkspaceId;
        string? IImplicitDataSource.Database => null;
        ServerType IImplicitDataSource.ServerType => ServerType.Dataflow;
        public string? WorkspaceId { get; set; }
        public MDataSourceOptions Options { get; }

        public MDataflowList(string? workspaceId, MDataSourceOptions? options = null)
        {
            this.WorkspaceId = workspaceId;
            this.Options = options ?? MDataSourceOptions.GetDefault(ServerType.Dataflow);

            // These columns match the field names MDataflow puts in its own Fields, so a row
            // looked up here has the same shape as the record returned.
            this.Columns.Add("dataflowId", MTypes.Text);
            this.Columns.Add("dataflowName", MTypes.Text);
            this.Columns.Add("dataflowDescription", MTypes.Text);
            this.Columns.Add("Tags", MTypes.Text);
            this.Columns.Add("Data", MTypes.Table);

            this.Columns.Add("ItemKind", MTypes.Text);
            this.Columns.Add("ItemName", MTypes.Text);
            this.Columns.Add("IsLeaf", MTypes.Logical);
        }

        /// <summary>
        /// Used by MWorkspace to pass its id and options down unchanged.
        /// </summary>
        internal MDataflowList(MWorkspace workspace) : this(workspace.WorkspaceId, workspace.Options)
        {
        }

        /// <summary>
        /// Resolves a row lookup: an access record [dataflowId="abc"] yields MDataflow(WorkspaceId,
        /// "abc", Options); if dataflowId is missing or not text, GetText gives null and the lookup
        /// returns null; other fields of the access record are ignored.
        /// </summary>
        internal override MRecordResult? GetRecord(MRecordResult accessRecord)
        {
            var dataflowId = accessRecord.GetText("dataflowId");
            if (dataflowId != null) { return new MDataflow(this.WorkspaceId, dataflowId, this.Options); }

            return null;
        }
    }

    #endregion Workspace

    #region Dataflow

    /// <summary>
    /// Record for one dataflow; unlike the workspace level, it reports the dataflow id as Database.
    /// </summary>
    public class MDataflow : MRecordResult, IImplicitDataSource
    {
        /// <summary>
        /// The workspace and dataflow-list classes write the same text inline rather than using
        /// this constant, so changing it here changes only the classes that reference it.
        /// </summary>
        public const string PowerBIDataflows = "Power BI-dataflows";

        string IImplicitDataSource.ConnectionGroup => MDataflow.PowerBIDataflows;
        string IImplicitDataSource.Connection => this.WorkspaceId;
        string IImplicitDataSource.Database => this.DataflowId;

        ServerType IImplicitDataSource.ServerType => ServerType.Dataflow;
        public string? WorkspaceId { get; set; }
        public string? DataflowId { get; set; }
        public MDataSourceOptions Options { get; }

        public MDataflow(string? workspaceId, string? dataflowId, MDataSourceOptions? options = null) : base(initValues: (IDictionary<string, MResult>?)null)
        {
            this.WorkspaceId = workspaceId;
            this.DataflowId = dataflowId;
            this.Options = options ?? MDataSourceOptions.GetDefault(ServerType.Dataflow);

            var wbuilder = ImmutableOrderedDictionary.CreateBuilder<string, MResult>();
            // for navigation tables
            wbuilder.Add("dataflowId", new MTextResult(this.DataflowId));
            wbuilder.Add("dataflowName", MTypes.Text);
            wbuilder.Add("dataflowDescription", MTypes.Text);
            wbuilder.Add("Tags", MTypes.Text);
            // Stored for record enumeration; a direct Get("Data") builds a new list instead (see
            // Get below).
            wbuilder.Add("Data", new MDataflowEntityList(this));
            wbuilder.Add("ItemKind", new MTextResult("Database"));
            wbuilder.Add("ItemName", new MTextResult("Database"));
            wbuilder.Add("IsLeaf", new MLogicalResult(false));

            this.Fields = wbuilder.ToImmutable();
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive; every "Data" lookup gets a new
        /// MDataflowEntityList carrying this record's ids and options, and every other name goes to
        /// the base lookup.
        /// </summary>
        public override MResult Get(string fieldName)
        {
            if (fieldName == "Data")
            {
                return new MDataflowEntityList(this);
            }

            return base.Get(fieldName);
        }
    }

    /// <summary>
    /// Table of the entities in one dataflow; like MDataflowList, it has columns but no rows and
    /// resolves rows through GetRecord.
    /// </summary>
    public class MDataflowEntityList : MTableResult, IImplicitDataSource
    {
        public const string PowerBIDataflows = "Power BI-dataflows";
        string IImplicitDataSource.ConnectionGroup => MDataflowEntityList.PowerBIDataflows;
        string IImplicitDataSource.Connection => this.WorkspaceId;
        string? IImplicitDataSource.Database => this.DataflowId;
        ServerType IImplicitDataSource.ServerType => ServerType.Dataflow;
        public string? WorkspaceId { get; set; }
        public string? DataflowId { get; set; }

        public MDataSourceOptions Options { get; }

        public MDataflowEntityList(string? workspaceId, string? dataflowId, MDataSourceOptions? options = null)
        {
            this.WorkspaceId = workspaceId;
            this.DataflowId = dataflowId;
            this.Options = options ?? MDataSourceOptions.GetDefault(ServerType.Dataflow);

            // Column names match the fields of MDataflowEntity, so a looked-up row and the
            // returned record line up.
            this.Columns.Add("entity", MTypes.Text);
            this.Columns.Add("dataCategory", MTypes.Text);
            this.Columns.Add("Data", MTypes.Table);
            this.Columns.Add("Tags", MTypes.Text);
            this.Columns.Add("ItemKind", MTypes.Text);
            this.Columns.Add("ItemName", MTypes.Text);
            this.Columns.Add("IsLeaf", MTypes.Logical);
        }

        internal MDataflowEntityList(MDataflow dataflow) : this(dataflow.WorkspaceId, dataflow.DataflowId, dataflow.Options)
        {
        }

        /// <summary>
        /// An access record [entity="Sales"] yields an MDataflowEntity for "Sales" under this
        /// list's workspace and dataflow; a missing or non-text key returns null.
        /// </summary>
        internal override MRecordResult? GetRecord(MRecordResult accessRecord)
        {
            var entity = accessRecord.GetText("entity");
            if (entity != null) { return new MDataflowEntity(this, entity); }
            return null;
        }
    }

    /// <summary>
    /// Leaf of the chain; the entity name is kept in Entity but is not part of the
    /// IImplicitDataSource connection or database values.
    /// </summary>
    public class MDataflowEntity : MRecordResult, IImplicitDataSource
    {
        public const string PowerBIDataflows = "Power BI-dataflows";
        string IImplicitDataSource.ConnectionGroup => MDataflowEntity.PowerBIDataflows;
        string IImplicitDataSource.Connection => this.WorkspaceId;
        string? IImplicitDataSource.Database => this.DataflowId;

        ServerType IImplicitDataSource.ServerType => ServerType.Dataflow;

        public string? WorkspaceId { get; set; }
        public string? DataflowId { get; set; }
        public string? Entity { get; set; }
        public MDataSourceOptions Options { get; }

        /// <summary>
        /// Takes ids and options from the list rather than as separate arguments, so an entity
        /// always matches the list that produced it.
        /// </summary>
        internal MDataflowEntity(MDataflowEntityList entityList, string? entity) : base(initValues: (IDictionary<string, MResult>?)null)
        {
            this.WorkspaceId = entityList.WorkspaceId;
            this.DataflowId = entityList.DataflowId;
            this.Entity = entity;
            this.Options = entityList.Options;

            var wbuilder = ImmutableOrderedDictionary.CreateBuilder<string, MResult>();
            // for navigation tables
            wbuilder.Add("entity", new MTextResult(entity));
            wbuilder.Add("dataCategory", MTypes.Text);
            // Only a placeholder for the field set; Get("Data") returns an MDataTableResult
            // instead.
            wbuilder.Add("Data", new MTableResult());
            wbuilder.Add("Tags", MTypes.Text);
            wbuilder.Add("ItemKind", new MTextResult("Table"));
            wbuilder.Add("ItemName", new MTextResult("Table"));
            // The only level that marks itself as a leaf, so navigation stops here.
            wbuilder.Add("IsLeaf", new MLogicalResult(true));

            this.Fields = wbuilder.ToImmutable();
        }

        /// <summary>
        /// Same case-sensitive "Data" check as MDataflow; each call builds a new MDataTableResult
        /// from this entity, and other names fall through to the base record.
        /// </summary>
        public override MResult Get(string fieldName)
        {
            if (fieldName == "Data")
            {
                return new MDataTableResult(this);
            }

            return base.Get(fieldName);
        }
    }

    #endregion Dataflow
}
