/*
 * Builds the navigation tree that M analysis walks for relational servers, SQL servers and
 * dataflows. Each list type derives from MTableResult and turns an access record into a child
 * record through GetRecord, returning null when a required key field is missing. Each record type
 * derives from MRecordResult, and its Get("Data") builds the next list down, until a leaf
 * MDataTableResult names one table. Along the way each level hands its Server, Database,
 * ServerType and Options to the object it creates, so connection identity and options flow from
 * root to leaf. When no options are passed, they come from MDataSourceOptions.GetDefault for the
 * server type, and the extension class turns the carried fields into identifier strings.
 */
using M.Analyzer.Utils;
using System;
using System.Linq;
using static M.Analyzer.MAnalyzer;

namespace M.Analyzer
{
    /// <summary>
    /// Extension helpers that compose identity strings from any IImplicitDataSource, so every node
    /// in the tree can be named the same way.
    /// </summary>
    public static class ImplicitDataSourceExtension
    {
        /// <summary>
        /// Reads a single option as text through the source's Options; what a missing key gives
        /// back is up to GetString.
        /// </summary>
        public static string GetOptionValue(this IImplicitDataSource dataSource, string optionKey)
        {
            return dataSource.Options.GetString(optionKey);
        }

        /// <summary>
        /// Hands back the provider-level option map kept in the source's Options.
        /// </summary>
        public static System.Collections.Generic.IDictionary<string, string> GetProviderOptions(
            this IImplicitDataSource implicitDataSource)
        {
            return implicitDataSource.Options.GetProviderOptions();
        }

        /// <summary>
        /// Builds "type/group" or "type/group;database". For example, a source of type T with group
        /// "srv" and database "db" gives "T/srv;db", or "T/srv" when noDatabase is true. Dataflow
        /// sources return only the Dataflow type name, so every dataflow source shares one
        /// identifier whatever its workspace or dataflow.
        /// </summary>
        public static string GetIdentifier(this IImplicitDataSource implicitDataSource, bool noDatabase = false)
        {
            if (implicitDataSource.ServerType == ServerType.Dataflow)
                return M.Analyzer.ServerType.Dataflow.GetName();
            return implicitDataSource.ServerType.GetName() + "/" + implicitDataSource.GetName(noDatabase);
        }

        /// <summary>
        /// Uses the connection group alone when Database is null or empty, or when the caller asks
        /// for no database. Otherwise it joins them with a semicolon, so "srv" and "db" give
        /// "srv;db".
        /// </summary>
        public static string GetName(this IImplicitDataSource implicitDataSource, bool noDatabase = false)
        {
            if (string.IsNullOrEmpty(implicitDataSource.Database) || noDatabase)
                return implicitDataSource.ConnectionGroup;
            return implicitDataSource.ConnectionGroup + ";" + implicitDataSource.Database;
        }
    }

    /// <summary>
    /// Leaf of the navigation chain: one table or view, located by server, database, schema and
    /// name. Each constructor copies that location from the record whose "Data" field was read. The
    /// cast constructors convert ManagedServerType to ServerType by underlying value.
    /// </summary>
    public class MDataTableResult : MTableResult, IImplicitSchemaObject
    {
        /// <summary>
        /// Dataflow tables report a fixed group label instead of their workspace id, so all
        /// dataflow tables group together. Every other type groups by server.
        /// </summary>
        string IImplicitDataSource.ConnectionGroup => ServerType == ServerType.Dataflow ? "Power BI-dataflows" : Server;

        string IImplicitDataSource.Connection => Server;

        public string Server { get; }

        public ServerType ServerType { get; }

        public string Database { get; }

        public string Schema { get; }

        public string Name { get; }

        /// <summary>
        /// Starts false. No constructor here sets it, and only code inside the assembly can change
        /// it.
        /// </summary>
        public bool SchemaObtained { get; internal set; }

        public MDataSourceOptions Options { get; }

        /// <summary>
        /// Maps a dataflow entity onto the relational shape: workspace id becomes Server, dataflow
        /// id becomes Database and the entity becomes Name. Schema stays null.
        /// </summary>
        internal MDataTableResult(MDataflowEntity entity)
        {
            Server = entity.WorkspaceId;
            Database = entity.DataflowId;
            ServerType = M.Analyzer.ServerType.Dataflow;
            Name = entity.Entity;
            Options = entity.Options;
        }

        /// <summary>
        /// From a flat-navigation SQL record. The table name is read from "Item", which that record
        /// fills with the same object name as "Name".
        /// </summary>
        internal MDataTableResult(MSqlDatabaseObject obj)
        {
            Database = obj.Database;
            Server = obj.Server;
            ServerType = (ServerType)obj.ServerType;
            Schema = obj.GetText("Schema");
            Name = obj.GetText("Item");
            Options = obj.Options;
        }

        /// <summary>
        /// From a SQL schema-level object: the schema is taken from the record's property, and the
        /// name from its "Name" field.
        /// </summary>
        internal MDataTableResult(MSqlSchemaObject obj)
        {
            Database = obj.Database;
            Server = obj.Server;
            ServerType = (ServerType)obj.ServerType;
            Schema = obj.Schema;
            Name = obj.GetText("Name");
            Options = obj.Options;
        }

        /// <summary>
        /// From a generic schema object. ServerType is already a ServerType, so no cast is needed.
        /// </summary>
        internal MDataTableResult(MDatabaseObject obj)
        {
            Database = obj.Database;
            Server = obj.Server;
            ServerType = obj.ServerType;
            Schema = obj.Schema;
            Name = obj.GetText("Name");
            Options = obj.Options;
        }

        /// <summary>
        /// From a catalog-qualified object, whose "Name" field holds the quoted composite, so
        /// "Item" is preferred and "Name" is used only when Item reads as null. Database here is
        /// the catalog.
        /// </summary>
        internal MDataTableResult(MDatabaseFullObject obj)
        {
            Database = obj.Database;
            Server = obj.Server;
            ServerType = obj.ServerType;
            Schema = obj.GetText("Schema");
            Name = obj.GetText("Item") ?? obj.GetText("Name");
            Options = obj.Options;
        }
    }

    /// <summary>
    /// The objects of one SQL database, with two row layouts chosen by
    /// Options.HierarchicalNavigation. The hierarchical layout has Schema and Data and leads to
    /// schema records. The flat layout has Name, Data, Schema, Item and Kind and leads straight to
    /// objects.
    /// </summary>
    public class MSqlDatabaseObjectList : MTableResult, IImplicitDataSource
    {
        string IImplicitDataSource.ConnectionGroup => Server;

        string IImplicitDataSource.Connection => Server;

        /// <summary>
        /// Converts the managed enum to ServerType by underlying value so the interface sees the
        /// common type.
        /// </summary>
        ServerType IImplicitDataSource.ServerType => (ServerType)ServerType;

        public string Server { get; }

        public string Database { get; }

        public ManagedServerType ServerType { get; }

        public MDataSourceOptions Options { get; }

        public MSqlDatabaseObjectList(string server, string database, ManagedServerType serverType, MDataSourceOptions options = null)
        {
            Server = server;
            Database = database;
            ServerType = serverType;
            // Options are resolved before HierarchicalNavigation is read, so a null argument still
            // selects a layout from the type's defaults.
            Options = options ?? MDataSourceOptions.GetDefault((ServerType)serverType);
            // The column set chosen here must match the fields the matching record constructor
            // builds and the keys GetRecord reads.
            if (Options.HierarchicalNavigation)
            {
                Columns.Add("Schema", MTypes.Text);
                Columns.Add("Data", MTypes.Table);
            }
            else
            {
                Columns.Add("Name", MTypes.Text);
                Columns.Add("Data", MTypes.Table);
                Columns.Add("Schema", MTypes.Text);
                Columns.Add("Item", MTypes.Text);
                Columns.Add("Kind", MTypes.Text);
            }
        }

        /// <summary>
        /// Builds the list for one database under a server record, inheriting that record's
        /// options.
        /// </summary>
        internal MSqlDatabaseObjectList(MSqlServerObject result) : this(result.Server, result.Database, result.ServerType, result.Options)
        {
        }

        /// <summary>
        /// Turns an access record into a child. In hierarchical mode it needs only Schema. In flat
        /// mode it needs Schema and Item, while Kind may be null. For example, a flat row with
        /// Schema "dbo", Item "Orders" and no Kind gives an MSqlDatabaseObject whose Name and Item
        /// are both "Orders". Otherwise it returns null.
        /// </summary>
        internal override MRecordResult GetRecord(MRecordResult accessRecord)
        {
            var schema = accessRecord.GetText("Schema");
            if (Options.HierarchicalNavigation)
            {
                if (schema != null)
                    return new MSqlDatabaseSchemaObject(this, schema);
            }
            else
            {
                var item = accessRecord.GetText("Item");
                var kind = accessRecord.GetText("Kind");
                if (schema != null && item != null)
                    return new MSqlDatabaseObject(this, schema, item, kind);
            }
            return null;
        }
    }

    /// <summary>
    /// A schema row in hierarchical SQL navigation. Its stored Data field is an empty placeholder
    /// table, and reading Data through Get builds the schema's object list.
    /// </summary>
    public class MSqlDatabaseSchemaObject : MRecordResult, IImplicitSchemaObject
    {
        string IImplicitDataSource.ConnectionGroup => Server;

        string IImplicitDataSource.Connection => Server;

        ServerType IImplicitDataSource.ServerType => (ServerType)ServerType;

        public string Server { get; }

        public string Database { get; }

        public ManagedServerType ServerType { get; }

        public MDataSourceOptions Options { get; }

        public string Schema { get; }

        /// <summary>
        /// The base gets null fields, which are replaced once the builder is done. The
        /// Schema-then-Data order follows the hierarchical columns of MSqlDatabaseObjectList.
        /// </summary>
        internal MSqlDatabaseSchemaObject(MSqlDatabaseObjectList objList, string schema) : base(null)
        {
            Server = objList.Server;
            Database = objList.Database;
            ServerType = objList.ServerType;
            Options = objList.Options;
            Schema = schema;
            var builder = ImmutableOrderedDictionary.CreateBuilder<string, MResult>();
            builder.Add("Schema", new MTextResult(schema));
            builder.Add("Data", new MTableResult());
            Fields = builder.ToImmutable();
        }

        /// <summary>
        /// Each read of "Data" builds a fresh MSqlSchemaObjectList for this schema. Every other
        /// field name is served by the base class from Fields.
        /// </summary>
        public override MResult Get(string fieldName)
        {
            switch (fieldName)
            {
                case "Data":
                    return new MSqlSchemaObjectList(this, Schema);
                default:
                    return base.Get(fieldName);
            }
        }
    }

    /// <summary>
    /// The objects inside one SQL schema, shown as Name, Data and Kind rows that lead to
    /// MSqlSchemaObject records.
    /// </summary>
    public class MSqlSchemaObjectList : MTableResult, IImplicitSchemaObject
    {
        string IImplicitDataSource.ConnectionGroup => Server;

        string IImplicitDataSource.Connection => Server;

        ServerType IImplicitDataSource.ServerType => (ServerType)ServerType;

        public string Server { get; }

        public string Database { get; }

        public ManagedServerType ServerType { get; }

        public MDataSourceOptions Options { get; }

        public string Schema { get; }

        public MSqlSchemaObjectList(string server, string database, ManagedServerType serverType, string schema, MDataSourceOptions options = null)
        {
            Server = server;
            Database = database;
            ServerType = serverType;
            // A null options argument falls back to the defaults for the converted server type.
            Options = options ?? MDataSourceOptions.GetDefault((ServerType)serverType);
            Schema = schema;
            Columns.Add("Name", MTypes.Text);
            Columns.Add("Data", MTypes.Table);
            Columns.Add("Kind", MTypes.Text);
        }

        /// <summary>
        /// The schema is passed separately, and MSqlDatabaseSchemaObject.Get passes its own Schema
        /// for it.
        /// </summary>
        internal MSqlSchemaObjectList(MSqlDatabaseSchemaObject result, string schema) : this(result.Server, result.Database, result.ServerType, schema, result.Options)
        {
        }

        /// <summary>
        /// Name is required and Kind is optional. A null kind is still stored as a text field on
        /// the new record.
        /// </summary>
        internal override MRecordResult GetRecord(MRecordResult accessRecord)
        {
            var name = accessRecord.GetText("Name");
            var kind = accessRecord.GetText("Kind");
            if (name != null)
                return new MSqlSchemaObject(this, name, kind);
            return null;
        }
    }

    /// <summary>
    /// One object inside a SQL schema. Reading "Data" builds the leaf table result, which takes
    /// Schema from this record and the table name from its "Name" field.
    /// </summary>
    public class MSqlSchemaObject : MRecordResult, IImplicitSchemaObject
    {
        string IImplicitDataSource.ConnectionGroup => Server;

        string IImplicitDataSource.Connection => Server;

        ServerType IImplicitDataSource.ServerType => (ServerType)ServerType;

        public string Server { get; }

        public string Database { get; }

        public ManagedServerType ServerType { get; }

        public MDataSourceOptions Options { get; }

        public string Schema { get; }

        /// <summary>
        /// Copies the location from the list and stores the object name and kind as fields in the
        /// list's column order, with an empty placeholder for Data.
        /// </summary>
        internal MSqlSchemaObject(MSqlSchemaObjectList objList, string objName, string kind) : base(null)
        {
            Server = objList.Server;
            Database = objList.Database;
            ServerType = objList.ServerType;
            Options = objList.Options;
            Schema = objList.Schema;
            var builder = ImmutableOrderedDictionary.CreateBuilder<string, MResult>();
            builder.Add("Name", new MTextResult(objName));
            builder.Add("Data", new MTableResult());
            builder.Add("Kind", new MTextResult(kind));
            Fields = builder.ToImmutable();
        }

        /// <summary>
        /// Each read of "Data" builds a new MDataTableResult from this record. All other fields
        /// come from the base class.
        /// </summary>
        public override MResult Get(string fieldName)
        {
            switch (fieldName)
            {
                case "Data":
                    return new MDataTableResult(this);
                default:
                    return base.Get(fieldName);
            }
        }
    }

    /// <summary>
    /// One object in flat SQL navigation. It carries the schema as a field, not a property, which
    /// is why MDataTableResult reads "Schema" and "Item" from its fields.
    /// </summary>
    public class MSqlDatabaseObject : MRecordResult, IImplicitDataSource
    {
        string IImplicitDataSource.ConnectionGroup => Server;

        string IImplicitDataSource.Connection => Server;

        ServerType IImplicitDataSource.ServerType => (ServerType)ServerType;

        public string Server { get; }

        public string Database { get; }

        public ManagedServerType ServerType { get; }

        public MDataSourceOptions Options { get; }

        /// <summary>
        /// Name and Item both get objName, so a reader of either field sees the object name. The
        /// field order matches the flat column layout of MSqlDatabaseObjectList.
        /// </summary>
        internal MSqlDatabaseObject(MSqlDatabaseObjectList objList, string schema, string objName, string kind) : base(null)
        {
            Server = objList.Server;
            Database = objList.Database;
            ServerType = objList.ServerType;
            Options = objList.Options;
            var builder = ImmutableOrderedDictionary.CreateBuilder<string, MResult>();
            builder.Add("Name", new MTextResult(objName));
            builder.Add("Data", new MTableResult());
            builder.Add("Schema", new MTextResult(schema));
            builder.Add("Item", new MTextResult(objName));
            builder.Add("Kind", new MTextResult(kind));
            Fields = builder.ToImmutable();
        }

        /// <summary>
        /// Each read of "Data" builds the leaf table for this object. All other fields come from
        /// the base class.
        /// </summary>
        public override MResult Get(string fieldName)
        {
            switch (fieldName)
            {
                case "Data":
                    return new MDataTableResult(this);
                default:
                    return base.Get(fieldName);
            }
        }
    }

    /// <summary>
    /// A table produced by running a query text against a source. It stands outside the navigation
    /// chain: it has no GetRecord and creates no child records.
    /// </summary>
    public class MDatabaseNativeQueryResult : MTableResult, IImplicitDataSource
    {
        string IImplicitDataSource.ConnectionGroup => Server;

        string IImplicitDataSource.Connection => Server;

        public bool SchemaObtained { get; internal set; }

        public ServerType ServerType { get; }

        public string Server { get; }

        public string Database { get; }

        public string Query { get; }

        public MDataSourceOptions Options { get; }

        /// <summary>
        /// Uses the source's ConnectionGroup as Server, so a dataflow table yields the fixed group
        /// label here, not its workspace id. Database is then copied from the source. Options come
        /// from the argument or the type's defaults, not from the source.
        /// </summary>
        internal MDatabaseNativeQueryResult(IImplicitDataSource databaseResult, string query, MDataSourceOptions options = null) :
            this(databaseResult.ServerType, databaseResult.ConnectionGroup, query, options)
        {
            Database = databaseResult.Database;
        }

        /// <summary>
        /// When called directly, Database stays null.
        /// </summary>
        internal MDatabaseNativeQueryResult(ServerType serverType, string serverOrConnectionString, string query, MDataSourceOptions options = null) : base()
        {
            ServerType = serverType;
            Server = serverOrConnectionString;
            Query = query;
            Options = options ?? MDataSourceOptions.GetDefault(serverType);
        }
    }

    /// <summary>
    /// One database under a SQL server. Its Name field is the database name and its Kind is
    /// "Database".
    /// </summary>
    public class MSqlServerObject : MRecordResult, IImplicitDataSource
    {
        string IImplicitDataSource.ConnectionGroup => Server;

        string IImplicitDataSource.Connection => Server;

        ServerType IImplicitDataSource.ServerType => (ServerType)ServerType;

        public string Server { get; }

        public string Database { get; }

        public ManagedServerType ServerType { get; }

        public MDataSourceOptions Options { get; }

        /// <summary>
        /// A null options argument reaches the main constructor, which replaces it with the type's
        /// defaults.
        /// </summary>
        public MSqlServerObject(MSqlServerObjectList serverResult, string database, MDataSourceOptions options = null) : this(serverResult.Server, database, serverResult.ServerType, options)
        {
        }

        public MSqlServerObject(string server, string database, ManagedServerType serverType, MDataSourceOptions options) : base(null)
        {
            Server = server;
            Database = database;
            ServerType = serverType;
            Options = options ?? MDataSourceOptions.GetDefault((ServerType)serverType);
            var builder = ImmutableOrderedDictionary.CreateBuilder<string, MResult>();
            builder.Add("Name", new MTextResult(Database));
            // The stored Data field holds a list built at construction time, but Get("Data")
            // builds another one on each read.
            builder.Add("Data", new MSqlDatabaseObjectList(this));
            builder.Add("Kind", new MTextResult("Database"));
            Fields = builder.ToImmutable();
        }

        /// <summary>
        /// Each read of "Data" builds a new object list for this database. All other fields come
        /// from the base class.
        /// </summary>
        public override MResult Get(string fieldName)
        {
            switch (fieldName)
            {
                case "Data":
                    return new MSqlDatabaseObjectList(this);
                default:
                    return base.Get(fieldName);
            }
        }
    }

    /// <summary>
    /// The top of SQL navigation: one row per database on a server. Database is null at this level,
    /// so GetName gives the server alone.
    /// </summary>
    public class MSqlServerObjectList : MTableResult, IImplicitDataSource
    {
        string IImplicitDataSource.ConnectionGroup => Server;

        string IImplicitDataSource.Connection => Server;

        string IImplicitDataSource.Database => null;

        ServerType IImplicitDataSource.ServerType => (ServerType)ServerType;

        public string Server { get; }

        public ManagedServerType ServerType { get; }

        public MDataSourceOptions Options { get; }

        /// <summary>
        /// Turns an options record into MDataSourceOptions for the converted server type, then
        /// chains to the main constructor.
        /// </summary>
        public MSqlServerObjectList(string server, ManagedServerType serverType, MRecordResult options) : this(server, serverType, MDataSourceOptions.From((ServerType)serverType, options))
        {
        }

        public MSqlServerObjectList(string server, ManagedServerType serverType, MDataSourceOptions options = null)
        {
            Server = server;
            ServerType = serverType;
            Options = options ?? MDataSourceOptions.GetDefault((ServerType)serverType);
            Columns.Add("Name", MTypes.Text);
            Columns.Add("Data", MTypes.Table);
            Columns.Add("Kind", MTypes.Text);
        }

        /// <summary>
        /// Name is required and becomes the database of the new record. This list's Options go with
        /// it.
        /// </summary>
        internal override MRecordResult GetRecord(MRecordResult accessRecord)
        {
            var name = accessRecord.GetText("Name");
            if (name != null)
                return new MSqlServerObject(this, name, Options);
            return null;
        }
    }

    /// <summary>
    /// Every object on a server as one flat list. Rows are keyed by Catalog, Schema and Item and
    /// lead to catalog-qualified objects.
    /// </summary>
    public class MDatabaseServerFullObjectList : MTableResult, IImplicitDataSource
    {
        string IImplicitDataSource.ConnectionGroup => Server;

        string IImplicitDataSource.Connection => Server;

        string IImplicitDataSource.Database => null;

        public string Server { get; }

        public ServerType ServerType { get; }

        public MDataSourceOptions Options { get; }

        public MDatabaseServerFullObjectList(string server, ServerType serverType, MDataSourceOptions options = null)
        {
            Server = server;
            ServerType = serverType;
            Options = options ?? MDataSourceOptions.GetDefault(serverType);
            Columns.Add("Name", MTypes.Text);
            Columns.Add("Item", MTypes.Text);
            Columns.Add("Schema", MTypes.Text);
            Columns.Add("Catalog", MTypes.Text);
            Columns.Add("Description", MTypes.Text);
            Columns.Add("Data", MTypes.Table);
            Columns.Add("Kind", MTypes.Text);
        }

        /// <summary>
        /// Oracle rows need only Schema and Item, so the catalog may be null. Other types need all
        /// three. For example, a row with no Catalog, Schema "HR" and Item "EMP" gives an object on
        /// Oracle but null on any other type.
        /// </summary>
        internal override MRecordResult GetRecord(MRecordResult accessRecord)
        {
            var catalog = accessRecord.GetText("Catalog");
            var schema = accessRecord.GetText("Schema");
            var item = accessRecord.GetText("Item");
            if (ServerType == ServerType.Oracle)
            {
                if (schema != null && item != null)
                    return new MDatabaseFullObject(this, catalog, schema, item);
            }
            else if (catalog != null && schema != null && item != null)
                return new MDatabaseFullObject(this, catalog, schema, item);
            return null;
        }
    }

    public class MDatabaseFullObject : MRecordResult, IImplicitDataSource
    {
        string IImplicitDataSource.ConnectionGroup => Server;

        string IImplicitDataSource.Connection => Server;

        public string Server { get; }

        public string Database { get; }

        public ServerType ServerType { get; }

        public MDataSourceOptions Options { get; }

        /// <summary>
        /// Database is set from the catalog. Schema and item are dereferenced without a check,
        /// which relies on GetRecord having already rejected nulls.
        /// </summary>
        public MDatabaseFullObject(MDatabaseServerFullObjectList serverResult, string catalog, string schema, string item) : base(null)
        {
            Server = serverResult.Server;
            ServerType = serverResult.ServerType;
            Database = catalog;
            Options = serverResult.Options;
            var builder = ImmutableOrderedDictionary.CreateBuilder<string, MResult>();
            // Name is a quoted path: each part sits in double quotes with inner quotes doubled,
            // and the catalog part is dropped when empty. For example, catalog "db", schema "dbo"
            // and item a"b give "db"."dbo"."a""b", and with no catalog they give "dbo"."a""b".
            builder.Add(
                "Name",
                new MTextResult((string.IsNullOrEmpty(catalog) ? "" : @"""" + catalog.Replace(@"""", @"""""") + @""".") + $@"""{schema.Replace(@"""", @"""""")}"".""{item.Replace(@"""", @"""""")}""")
            );
            builder.Add("Item", new MTextResult(item));
            builder.Add("Schema", new MTextResult(schema));
            builder.Add("Catalog", new MTextResult(catalog));
            // Description and Kind are built with no value.
            builder.Add("Description", new MTextResult());
            builder.Add("Data", new MTableResult());
            builder.Add("Kind", new MTextResult());
            Fields = builder.ToImmutable();
        }

        /// <summary>
        /// Each read of "Data" builds the leaf table, which prefers "Item" over the composite
        /// "Name". All other fields come from the base class.
        /// </summary>
        public override MResult Get(string fieldName)
        {
            switch (fieldName)
            {
                case "Data":
                    return new MDataTableResult(this);
                default:
                    return base.Get(fieldName);
            }
        }
    }

    /// <summary>
    /// The top of hierarchical navigation on a relational server: Name, Description, Data and Kind
    /// rows, one per database. The Database given to the constructor is kept, but GetRecord names
    /// child databases from the row.
    /// </summary>
    public class MDatabaseServerHierarchicalObjectList : MTableResult, IImplicitDataSource
    {
        string IImplicitDataSource.ConnectionGroup => Server;

        string IImplicitDataSource.Connection => Server;

        public string Database { get; }

        public string Server { get; }

        public ServerType ServerType { get; }

        public MDataSourceOptions Options { get; }


        /// <summary>
        /// Turns an options record into MDataSourceOptions for this server type, then chains to the
        /// main constructor.
        /// </summary>
        public MDatabaseServerHierarchicalObjectList(string server, ServerType serverType, string database, MRecordResult options) : this(server, serverType, database, MDataSourceOptions.From(serverType, options))
        {
        }

        public MDatabaseServerHierarchicalObjectList(string server, ServerType serverType, string database = null, MDataSourceOptions options = null)
        {
            Server = server;
            ServerType = serverType;
            Database = database;
            Options = options ?? MDataSourceOptions.GetDefault(serverType);
            Columns.Add("Name", MTypes.Text);
            Columns.Add("Description", MTypes.Text);
            Columns.Add("Data", MTypes.Table);
            Columns.Add("Kind", MTypes.Text);
        }

        /// <summary>
        /// Name is required and becomes the Database of the child record, which inherits this
        /// list's server, type and options.
        /// </summary>
        internal override MRecordResult GetRecord(MRecordResult accessRecord)
        {
            var name = accessRecord.GetText("Name");
            if (name != null)
                return new MDatabaseServerHierarchicalObject(this, name);
            return null;
        }
    }

    /// <summary>
    /// One database in hierarchical navigation. Reading "Data" moves on to its schemas.
    /// </summary>
    public class MDatabaseServerHierarchicalObject : MRecordResult, IImplicitDataSource
    {
        string IImplicitDataSource.ConnectionGroup => Server;

        string IImplicitDataSource.Connection => Server;

        public string Server { get; }

        public string Database { get; }

        public ServerType ServerType { get; }

        public MDataSourceOptions Options { get; }

        public MDatabaseServerHierarchicalObject(MDatabaseServerHierarchicalObjectList serverResult, string database) : this(
            serverResult.Server,
            database,
            serverResult.ServerType,
            serverResult.Options)
        {
        }

        /// <summary>
        /// A null options argument is replaced by the type's defaults. The stored Data field is a
        /// schema list, but Get builds a new one on each read.
        /// </summary>
        public MDatabaseServerHierarchicalObject(string server, string database, ServerType serverType, MDataSourceOptions options = null) : base(null)
        {
            Server = server;
            Database = database;
            ServerType = serverType;
            Options = options ?? MDataSourceOptions.GetDefault(serverType);
            var builder = ImmutableOrderedDictionary.CreateBuilder<string, MResult>();
            builder.Add("Name", new MTextResult(Database));
            builder.Add("Description", new MTextResult());
            builder.Add("Data", new MDatabaseSchemaObjectList(this));
            builder.Add("Kind", new MTextResult("Database"));
            Fields = builder.ToImmutable();
        }

        /// <summary>
        /// Each read of "Data" builds a new schema list for this database. All other fields come
        /// from the base class.
        /// </summary>
        public override MResult Get(string fieldName)
        {
            switch (fieldName)
            {
                case "Data":
                    return new MDatabaseSchemaObjectList(this);
                default:
                    return base.Get(fieldName);
            }
        }
    }

    /// <summary>
    /// The schemas of one database. Oracle rows have only Schema and Data, while other types have
    /// Name, Description, Data and Kind.
    /// </summary>
    public class MDatabaseSchemaObjectList : MTableResult, IImplicitDataSource
    {
        string IImplicitDataSource.ConnectionGroup => Server;

        string IImplicitDataSource.Connection => Server;

        public string Server { get; }

        public string Database { get; }

        public ServerType ServerType { get; }

        public MDataSourceOptions Options { get; }

        public MDatabaseSchemaObjectList(string server, string database, ServerType serverType, MDataSourceOptions options = null)
        {
            Server = server;
            Database = database;
            ServerType = serverType;
            Options = options ?? MDataSourceOptions.GetDefault(serverType);
            // This layout must match the fields MDatabaseSchemaObject builds for the same server
            // type.
            if (serverType == ServerType.Oracle)
            {
                Columns.Add("Schema", MTypes.Text);
                Columns.Add("Data", MTypes.Table);
            }
            else
            {
                Columns.Add("Name", MTypes.Text);
                Columns.Add("Description", MTypes.Text);
                Columns.Add("Data", MTypes.Table);
                Columns.Add("Kind", MTypes.Text);
            }
        }

        internal MDatabaseSchemaObjectList(MDatabaseServerHierarchicalObject result) : this(
            result.Server,
            result.Database,
            result.ServerType,
            result.Options)
        {
        }

        internal override MRecordResult GetRecord(MRecordResult accessRecord)
        {
            // Tries Name first, then Schema, which covers both layouts. For example, an Oracle row
            // with Schema "HR" and no Name gives schema "HR".
            var name = accessRecord.GetText("Name") ?? accessRecord.GetText("Schema");
            if (name != null)
                return new MDatabaseSchemaObject(this, name);
            return null;
        }
    }

    /// <summary>
    /// One schema. Its fields follow the list's layout for the server type, and reading "Data"
    /// moves on to the objects in it.
    /// </summary>
    public class MDatabaseSchemaObject : MRecordResult, IImplicitSchemaObject
    {
        string IImplicitDataSource.ConnectionGroup => Server;

        string IImplicitDataSource.Connection => Server;

        public string Server { get; }

        public string Database { get; }

        public string Schema { get; }

        public ServerType ServerType { get; }

        public MDataSourceOptions Options { get; }

        internal MDatabaseSchemaObject(MDatabaseSchemaObjectList objList, string schemaName) : base(null)
        {
            Server = objList.Server;
            Database = objList.Database;
            ServerType = objList.ServerType;
            Schema = schemaName;
            Options = objList.Options;
            var builder = ImmutableOrderedDictionary.CreateBuilder<string, MResult>();
            // Oracle records get only Schema and Data. Other types also get an empty Description
            // and a Kind of "Schema".
            if (ServerType == ServerType.Oracle)
            {
                builder.Add("Schema", new MTextResult(schemaName));
                builder.Add("Data", new MTableResult());
            }
            else
            {
                builder.Add("Name", new MTextResult(schemaName));
                builder.Add("Description", new MTextResult());
                builder.Add("Data", new MTableResult());
                builder.Add("Kind", new MTextResult("Schema"));
            }
            Fields = builder.ToImmutable();
        }

        /// <summary>
        /// Each read of "Data" builds a new object list for this schema. All other fields come from
        /// the base class.
        /// </summary>
        public override MResult Get(string fieldName)
        {
            switch (fieldName)
            {
                case "Data":
                    return new MDatabaseObjectList(this);
                default:
                    return base.Get(fieldName);
            }
        }
    }

    /// <summary>
    /// The objects inside one schema. Description is left out for Oracle, matching the fields
    /// MDatabaseObject builds.
    /// </summary>
    public class MDatabaseObjectList : MTableResult, IImplicitSchemaObject
    {
        string IImplicitDataSource.ConnectionGroup => Server;

        string IImplicitDataSource.Connection => Server;

        public string Server { get; }

        public string Database { get; }

        public ServerType ServerType { get; }

        public string Schema { get; }

        public MDataSourceOptions Options { get; }

        internal MDatabaseObjectList(MDatabaseSchemaObject result)
        {
            Server = result.Server;
            Database = result.Database;
            ServerType = result.ServerType;
            Schema = result.Schema;
            Options = result.Options;
            Columns.Add("Name", MTypes.Text);
            if (ServerType != ServerType.Oracle)
                Columns.Add("Description", MTypes.Text);
            Columns.Add("Data", MTypes.Table);
            Columns.Add("Kind", MTypes.Text);
        }

        /// <summary>
        /// Name is required and Kind is optional. A row without a name gives null.
        /// </summary>
        internal override MRecordResult GetRecord(MRecordResult accessRecord)
        {
            var objName = accessRecord.GetText("Name");
            var kind = accessRecord.GetText("Kind");
            if (objName != null)
                return new MDatabaseObject(this, objName, kind);
            return null;
        }
    }

    /// <summary>
    /// One object inside a schema. Reading "Data" gives the leaf table, which takes its name from
    /// the "Name" field.
    /// </summary>
    public class MDatabaseObject : MRecordResult, IImplicitSchemaObject
    {
        string IImplicitDataSource.ConnectionGroup => Server;

        string IImplicitDataSource.Connection => Server;

        public string Server { get; }

        public string Database { get; }

        public ServerType ServerType { get; }

        public string Schema { get; }

        public MDataSourceOptions Options { get; }

        /// <summary>
        /// Location is copied from the list. The field layout repeats the list's Oracle rule for
        /// Description.
        /// </summary>
        internal MDatabaseObject(MDatabaseObjectList objList, string objName, string kind) : base(null)
        {
            Server = objList.Server;
            Database = objList.Database;
            ServerType = objList.ServerType;
            Schema = objList.Schema;
            Options = objList.Options;
            var builder = ImmutableOrderedDictionary.CreateBuilder<string, MResult>();
            builder.Add("Name", new MTextResult(objName));
            if (ServerType != ServerType.Oracle)
                builder.Add("Description", new MTextResult());
            builder.Add("Data", new MTableResult());
            builder.Add("Kind", new MTextResult(kind));
            Fields = builder.ToImmutable();
        }

        /// <summary>
        /// Each read of "Data" builds a new MDataTableResult from this record. All other fields
        /// come from the base class.
        /// </summary>
        public override MResult Get(string fieldName)
        {
            switch (fieldName)
            {
                case "Data":
                    return new MDataTableResult(this);
                default:
                    return base.Get(fieldName);
            }
        }
    }

    /// <summary>
    /// The root of dataflow navigation. It has no connection or database, and its group is the same
    /// fixed label that dataflow tables report. All columns are typed Any.
    /// </summary>
    public class MPlatformList : MTableResult, IImplicitDataSource
    {
        string IImplicitDataSource.ConnectionGroup => "Power BI-dataflows";

        string IImplicitDataSource.Connection => null;

        string IImplicitDataSource.Database => null;

        ServerType IImplicitDataSource.ServerType => M.Analyzer.ServerType.Dataflow;

        public MDataSourceOptions Options { get; }

        /// <summary>
        /// Turns an options record into dataflow MDataSourceOptions, then chains to the main
        /// constructor.
        /// </summary>
        public MPlatformList(MRecordResult options = null) : this(MDataSourceOptions.From(ServerType.Dataflow, options))
        {
        }

        public MPlatformList(MDataSourceOptions options = null)
        {
            Options = options ?? MDataSourceOptions.GetDefault(ServerType.Dataflow);
            Columns.Add("Name", MTypes.Any);
            Columns.Add("Id", MTypes.Any);
            Columns.Add("Data", MTypes.Any);
            Columns.Add("ItemKind", MTypes.Any);
            Columns.Add("ItemName", MTypes.Any);
            Columns.Add("IsLeaf", MTypes.Any);
        }

        /// <summary>
        /// No key is checked: every access record gives a platform built from the "Id" text,
        /// whatever GetText returns for it.
        /// </summary>
        internal override MRecordResult GetRecord(MRecordResult accessRecord)
        {
            return new MPlatform(accessRecord.GetText("Id"), Options);
        }
    }

    /// <summary>
    /// One dataflow platform row. Name and Id both hold the platform type, and Data holds a
    /// workspace list. It has no Get override, so Data is served from Fields by the base class.
    /// </summary>
    public class MPlatform : MRecordResult, IImplicitDataSource
    {
        string IImplicitDataSource.ConnectionGroup => "Power BI-dataflows";

        string IImplicitDataSource.Connection => null;

        string IImplicitDataSource.Database => null;

        ServerType IImplicitDataSource.ServerType => M.Analyzer.ServerType.Dataflow;

        public MDataSourceOptions Options { get; }

        public string PlatformType { get; }

        /// <summary>
        /// ItemKind and ItemName are "Folder" and IsLeaf is false. The constructor's options
        /// argument, not the resolved Options, is what goes to the workspace list.
        /// </summary>
        public MPlatform(string platformType, MDataSourceOptions options = null) : base(null)
        {
            PlatformType = platformType;
            Options = options ?? MDataSourceOptions.GetDefault(ServerType.Dataflow);
            var builder = ImmutableOrderedDictionary.CreateBuilder<string, MResult>();
            builder.Add("Name", new MTextResult(platformType));
            builder.Add("Id", new MTextResult(platformType));
            builder.Add("Data", new MWorkspaceList(options));
            builder.Add("ItemKind", new MTextResult("Folder"));
            builder.Add("ItemName", new MTextResult("Folder"));
            builder.Add("IsLeaf", new MLogicalResult(false));
            Fields = builder.ToImmutable();
        }
    }

    /// <summary>
    /// The workspaces under a platform. Rows are keyed by workspaceId, with the other columns typed
    /// Text except Data as a table and IsLeaf as a logical.
    /// </summary>
    public class MWorkspaceList : MTableResult, IImplicitDataSource
    {
        string IImplicitDataSource.ConnectionGroup => "Power BI-dataflows";

        string IImplicitDataSource.Connection => null;

        string IImplicitDataSource.Database => null;

        ServerType IImplicitDataSource.ServerType => M.Analyzer.ServerType.Dataflow;

        public MDataSourceOptions Options { get; }

        /// <summary>
        /// Turns an options record into dataflow MDataSourceOptions, then chains to the main
        /// constructor.
        /// </summary>
        public MWorkspaceList(MRecordResult options = null) : this(MDataSourceOptions.From(ServerType.Dataflow, options))
        {
        }

        public MWorkspaceList(MDataSourceOptions options = null)
        {
            Options = options ?? MDataSourceOptions.GetDefault(ServerType.Dataflow);
            Columns.Add("workspaceId", MTypes.Text);
            Columns.Add("workspaceType", MTypes.Text);
            Columns.Add("Data", MTypes.Table);
            Columns.Add("workspaceName", MTypes.Text);
            Columns.Add("Tags", MTypes.Text);
            Columns.Add("ItemKind", MTypes.Text);
            Columns.Add("ItemName", MTypes.Text);
            Columns.Add("IsLeaf", MTypes.Logical);
        }

        /// <summary>
        /// workspaceId is required. The new MWorkspace gets that id and this list's Options, and a
        /// row without an id gives null.
        /// </summary>
        internal override MRecordResult GetRecord(MRecordResult accessRecord)
        {
            var workspaceId = accessRecord.GetText("workspaceId");
            if (workspaceId != null)
                return new MWorkspace(workspaceId, Options);
            return null;
        }
    }
}
