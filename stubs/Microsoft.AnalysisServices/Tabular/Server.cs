// Stand-in for Microsoft.AnalysisServices.Tabular.Server and Database (TOM) on top of the
// folder-backed store of Microsoft.AnalysisServices.Core.Server: each database is one .bim file
// of the connected folder. Also the trace types the code names (a store raises no events).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Microsoft.AnalysisServices.Tabular
{
    public class Server : Core.Server
    {
        public Server() { Databases = new DatabaseCollection(this); Traces = new TraceCollection(this); }

        public DatabaseCollection Databases { get; }

        public TraceCollection Traces { get; }

        protected override void Load()
        {
            foreach (var db in Databases.ToList()) Databases.Detach(db);
            foreach (var file in Directory.GetFiles(Folder, "*.bim").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                var db = JsonSerializer.DeserializeDatabase(File.ReadAllText(file));
                db.Name ??= Path.GetFileNameWithoutExtension(file);
                db.ID ??= db.Name;
                db.StorePath = file;
                Databases.Attach(db);
            }
        }

        internal void Save(Database db)
        {
            db.ID ??= db.Name;
            db.StorePath ??= Path.Combine(Folder, MakeFileName(db.Name ?? db.ID) + ".bim");
            db.LastUpdate = db.LastSchemaUpdate = DateTime.Now;
            File.WriteAllText(db.StorePath, JsonSerializer.SerializeDatabase(db));
        }

        internal void Delete(Database db)
        {
            if (db.StorePath != null && File.Exists(db.StorePath)) File.Delete(db.StorePath);
            Databases.Detach(db);
        }

        private static string MakeFileName(string name) =>
            new string(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());

        protected override void ExecuteTmsl(JObject command)
        {
            var prop = command.Properties().FirstOrDefault() ?? throw new ArgumentException("An empty TMSL command.");
            var body = prop.Value as JObject;
            switch (prop.Name)
            {
                case "sequence":
                    foreach (var op in (JArray)body["operations"] ?? new JArray()) ExecuteTmsl((JObject)op);
                    break;
                case "create":
                case "createOrReplace":
                case "alter":
                    {
                        var target = (string)body["object"]?["database"];
                        var json = body["database"] as JObject ?? throw new ArgumentException($"The stand-in store runs '{prop.Name}' on whole databases only.");
                        var db = JsonSerializer.DeserializeDatabase(json.ToString());
                        db.Name ??= target;
                        var existing = Databases.FindByName(target ?? db.Name) ?? Databases.Find(target ?? db.ID);
                        if (existing != null && prop.Name == "create") throw new InvalidOperationException($"The database '{db.Name}' already exists.");
                        if (existing == null && prop.Name == "alter") throw new KeyNotFoundException($"The database '{target}' does not exist.");
                        if (existing != null) { db.StorePath = existing.StorePath; db.ID ??= existing.ID; Databases.Detach(existing); }
                        Databases.Attach(db);
                        Save(db);
                        break;
                    }
                case "delete":
                    {
                        var obj = body["object"] as JObject ?? throw new ArgumentException("'delete' names no object.");
                        var db = DatabaseOf(obj);
                        if (obj["table"] == null) { Delete(db); break; }
                        var table = db.Model.Tables[(string)obj["table"]];
                        if (obj["partition"] != null) table.Partitions.Remove(table.Partitions[(string)obj["partition"]]);
                        else db.Model.Tables.Remove(table);
                        Save(db);
                        break;
                    }
                case "refresh":
                    // The store holds metadata only: a refresh checks its objects exist and loads no data.
                    foreach (JObject obj in (JArray)body["objects"] ?? new JArray())
                    {
                        var db = DatabaseOf(obj);
                        if (obj["table"] != null)
                        {
                            var table = db.Model.Tables[(string)obj["table"]];
                            if (obj["partition"] != null) _ = table.Partitions[(string)obj["partition"]];
                        }
                    }
                    break;
                default:
                    throw new InvalidOperationException($"The store stand-in cannot run the TMSL command '{prop.Name}': it needs the engine.");
            }
        }

        private Database DatabaseOf(JObject obj)
        {
            var name = (string)obj["database"];
            return Databases.FindByName(name) ?? Databases.Find(name) ?? throw new KeyNotFoundException($"The database '{name}' does not exist.");
        }
    }

    public sealed class DatabaseCollection : IEnumerable<Database>
    {
        private readonly List<Database> items = new List<Database>();
        private readonly Server server;

        internal DatabaseCollection(Server server) { this.server = server; }

        public int Count => items.Count;
        public Database this[int index] => items[index];
        public Database this[string id] => Find(id) ?? throw new KeyNotFoundException($"No database with the ID '{id}'.");
        public Database Find(string id) => items.FirstOrDefault(d => string.Equals(d.ID, id, StringComparison.OrdinalIgnoreCase));
        public Database FindByName(string name) => items.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));
        public Database GetByName(string name) => FindByName(name) ?? throw new KeyNotFoundException($"No database named '{name}'.");
        public bool Contains(string id) => Find(id) != null;
        public bool Contains(Database db) => items.Contains(db);
        public bool ContainsName(string name) => FindByName(name) != null;
        public int IndexOf(Database db) => items.IndexOf(db);

        public string GetNewName(string prefix = "Database")
        {
            if (!ContainsName(prefix)) return prefix;
            for (int i = 1; ; i++) if (!ContainsName(prefix + " " + i)) return prefix + " " + i;
        }

        public string GetNewID() => Guid.NewGuid().ToString();

        /// <summary>Adds a database; it reaches the folder on its first Update.</summary>
        public Database Add(Database db)
        {
            db.ID ??= db.Name;
            if (Contains(db.ID)) throw new ArgumentException($"A database with the ID '{db.ID}' already exists.");
            Attach(db);
            return db;
        }

        /// <summary>Removes the database from the server and its .bim file from the folder.</summary>
        public void Remove(Database db) => server.Delete(db);

        internal void Attach(Database db) { items.Add(db); db.Server = server; db.IsRemoved = false; }
        internal void Detach(Database db) { items.Remove(db); db.IsRemoved = true; }

        public IEnumerator<Database> GetEnumerator() => items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class Database : Core.Database
    {
        private Model model;

        public Database() { }
        public Database(string name) { Name = name; ID = name; }
        public Database(string name, string id) { Name = name; ID = id; }

        public override ObjectType ObjectType => ObjectType.Database;
        public new Model Model { get => model; set => ChildObject.Set(this, ref model, value); }

        [NoJson] public Server Server { get; internal set; }
        [NoJson] public DateTime LastUpdate { get; set; }
        [NoJson] public DateTime LastSchemaUpdate { get; set; }
        [NoJson] public DateTime LastProcessed { get; set; }
        [NoJson] public DateTime CreatedTimestamp { get; set; } = DateTime.Now;
        /// <summary>
        /// The size is fixed at 0 in this stub, while TOM reports the server's estimate of the
        /// database size.
        /// </summary>
        [NoJson] public long EstimatedSize => 0;
        [NoJson] public ReadWriteMode ReadWriteMode { get; set; }
        [NoJson] public StorageEngineUsed StorageEngineUsed => StorageEngineUsed.TabularMetadata;

        /// <summary>The .bim file this database is kept in.</summary>
        internal string StorePath { get; set; }

        public void Update() => Update(UpdateOptions.Default);
        public void Update(UpdateOptions options) => Update(options, UpdateMode.Default);
        /// <summary>
        /// This stub ignores the options and the mode and writes the whole database to its .bim
        /// file, where TOM sends the pending changes to the server.
        /// </summary>
        public void Update(UpdateOptions options, UpdateMode mode)
        {
            (Server ?? throw new InvalidOperationException("The database belongs to no server.")).Save(this);
        }

        public void Drop() => Server?.Databases.Remove(this);

        /// <summary>
        /// The body is empty in this stub, so the object keeps its in-memory state, while TOM
        /// reloads the object's metadata from the server.
        /// </summary>
        public void Refresh() { }

        public new Database Clone() => (Database)base.Clone();
    }

    public enum ReadWriteMode { ReadWrite = 0, ReadOnly = 1, ReadOnlyExclusive = 2 }

    public enum StorageEngineUsed { InMemory = 0, Traditional = 1, TabularMetadata = 2 }

    public class TraceCollection : IEnumerable<Trace>
    {
        private readonly List<Trace> items = new List<Trace>();
        private readonly Server server;
        internal TraceCollection(Server server) { this.server = server; }
        public int Count => items.Count;
        public Trace this[int index] => items[index];
        public Trace this[string name] => items.First(t => t.Name == name);
        public Trace Find(string id) => items.FirstOrDefault(t => t.ID == id);
        public Trace Add(string name) => Add(name, Guid.NewGuid().ToString());
        public Trace Add(string name, string id) { var t = new Trace(name, id, server); items.Add(t); return t; }
        public void Remove(Trace trace) => items.Remove(trace);
        public IEnumerator<Trace> GetEnumerator() => items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>A server trace. The store does no engine work, so it raises no events.</summary>
    public class Trace
    {
        internal Trace(string name, string id, Server server) { Name = name; ID = id; Parent = server; }
        public string Name { get; set; }
        public string ID { get; }
        public Server Parent { get; }
        public TraceEventCollection Events { get; } = new TraceEventCollection();
        public bool IsStarted { get; private set; }
        /// <summary>
        /// Handlers are dropped and no event is ever raised in this stub, unlike TOM, where a
        /// started trace calls the OnEvent handlers for each captured event.
        /// </summary>
        public event TraceEventHandler OnEvent { add { } remove { } }
        /// <summary>
        /// This does nothing here, while TOM's Update sends the trace definition to the server.
        /// </summary>
        public void Update() { }
        public void Start() => IsStarted = true;
        public void Stop() => IsStarted = false;
        public void Drop() { Stop(); Parent.Traces.Remove(this); }
    }

    public class TraceEventCollection : List<TraceEvent>
    {
        public TraceEvent Add(TraceEventClass eventClass) { var e = new TraceEvent(eventClass); Add(e); return e; }
    }

    public class TraceEvent
    {
        public TraceEvent(TraceEventClass eventClass) { EventClass = eventClass; }
        public TraceEventClass EventClass { get; }
        public TraceColumnCollection Columns { get; } = new TraceColumnCollection();
    }

    public class TraceColumnCollection : List<TraceColumn> { }
}
