// Stand-in for an Analysis Services / Power BI server, reached through AMO
// (Microsoft.AnalysisServices.Core.Server) and TOM (Microsoft.AnalysisServices.Tabular.Server).
// The engine can't be had here, so the server is a plain store: the connection string names a
// folder on this machine ("Data Source=/path/to/folder" or the bare path) and each .bim file in
// it is one database. Connect reads them, Database.Update / Model.SaveChanges write them back,
// Execute runs the TMSL commands that such a store can honour (createOrReplace, create, alter,
// delete, refresh, sequence). Queries need the engine and are not answered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Newtonsoft.Json.Linq;

namespace Microsoft.AnalysisServices.Core
{
    public abstract class Server : IDisposable
    {
        private string folder;

        public string ConnectionString { get; private set; }
        public ConnectionInfo ConnectionInfo { get; private set; }
        public bool Connected { get; private set; }
        public string Name { get; private set; }
        public string ID => Name;
        public string Version => "16.0.0.0";
        public string ProductName => "Analysis Services store stand-in";
        public string ProductLevel => "";
        public ServerEdition Edition => ServerEdition.Developer;
        public ServerLocation ServerLocation => ServerLocation.OnPremise;
        public ServerMode ServerMode => ServerMode.Tabular;
        public CompatibilityMode CompatibilityMode => CompatibilityMode.AnalysisServices;
        public int DefaultCompatibilityLevel => 1600;
        public string SessionID { get; set; }
        public bool IsInTransaction { get; private set; }

        /// <summary>The folder the connection string names; its .bim files are the databases.</summary>
        internal string Folder => folder ?? throw new ConnectionException("The server is not connected.");

        public void Connect(string connectionString) => Connect(connectionString, null);

        public void Connect(string connectionString, string sessionId)
        {
            var info = new ConnectionInfo(connectionString);
            var path = info.Server;
            if (string.IsNullOrWhiteSpace(path) || !Directory.Exists(path))
                throw new ConnectionException($"A connection cannot be made: '{path}' is no folder of this machine.");
            folder = Path.GetFullPath(path);
            ConnectionString = connectionString;
            ConnectionInfo = info;
            Name = info.Server;
            SessionID = sessionId ?? Guid.NewGuid().ToString().ToUpperInvariant();
            Connected = true;
            Load();
        }

        public void Reconnect()
        {
            if (ConnectionString == null) throw new ConnectionException("The server was never connected.");
            if (!Connected) Connect(ConnectionString, SessionID);
        }

        public void Disconnect() => Disconnect(true);

        public void Disconnect(bool endSession) { Connected = false; }

        public virtual void Dispose() => Disconnect();

        /// <summary>Reads the databases from the folder.</summary>
        protected abstract void Load();

        /// <summary>Runs a TMSL (JSON) command against the store.</summary>
        public XmlaResultCollection Execute(string command)
        {
            var results = new XmlaResultCollection();
            try
            {
                ExecuteTmsl(JObject.Parse(command));
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                results.Add(new XmlaResult(new XmlaError("The store stand-in runs TMSL (JSON) commands only; XMLA and queries need the engine.")));
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is ArgumentException || ex is IOException || ex is KeyNotFoundException)
            {
                results.Add(new XmlaResult(new XmlaError(ex.Message)));
            }
            return results;
        }

        protected abstract void ExecuteTmsl(JObject command);

        /// <summary>XMLA requests carry queries or engine commands: the store answers with an error.</summary>
        public XmlReader SendXmlaRequest(XmlaRequestType requestType, TextReader request)
        {
            throw new OperationException(new XmlaResultCollection { new XmlaResult(new XmlaError("The store stand-in has no engine to answer XMLA requests.")) });
        }

        /// <summary>The store runs nothing in the background, so there is nothing to cancel.</summary>
        public void CancelCommand(string sessionId) { }

        public void CancelCommand() { }

        public void BeginTransaction()
        {
            if (IsInTransaction) throw new InvalidOperationException("A transaction is already open.");
            IsInTransaction = true;
            transactionSnapshot = Directory.GetFiles(Folder, "*.bim").ToDictionary(f => f, File.ReadAllText);
        }

        public void CommitTransaction() { IsInTransaction = false; transactionSnapshot = null; }

        /// <summary>Puts the folder back as it was at BeginTransaction and reloads it.</summary>
        public void RollbackTransaction()
        {
            if (!IsInTransaction) throw new InvalidOperationException("No transaction is open.");
            foreach (var file in Directory.GetFiles(Folder, "*.bim"))
                if (!transactionSnapshot.ContainsKey(file)) File.Delete(file);
            foreach (var kv in transactionSnapshot) File.WriteAllText(kv.Key, kv.Value);
            IsInTransaction = false;
            transactionSnapshot = null;
            Load();
        }

        private Dictionary<string, string> transactionSnapshot;

        public void Refresh() => Load();

        public override string ToString() => Name;
    }

    /// <summary>The parts of a connection string the stand-in reads.</summary>
    public class ConnectionInfo
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public ConnectionInfo(string connectionString)
        {
            ConnectionString = connectionString ?? "";
            if (!ConnectionString.Contains("="))
            {
                values["Data Source"] = ConnectionString.Trim();
            }
            else
            {
                var builder = new System.Data.Common.DbConnectionStringBuilder { ConnectionString = ConnectionString };
                foreach (string key in builder.Keys) values[key] = Convert.ToString(builder[key]);
            }
        }

        public string ConnectionString { get; }
        public string Server => Get("Data Source") ?? Get("DataSource") ?? Get("Server");
        public string Port => "";
        public string Catalog => Get("Initial Catalog") ?? Get("Catalog");
        public string UserID => Get("User ID") ?? Get("UID");
        public string Password => Get("Password") ?? Get("PWD");
        public int Timeout => int.TryParse(Get("Timeout"), out var t) ? t : 0;
        public string this[string key] => Get(key);
        private string Get(string key) => values.TryGetValue(key, out var v) ? v : null;
        public override string ToString() => ConnectionString;
    }

    /// <summary>The server-side part of a database: its names and compatibility.</summary>
    public abstract class Database : Tabular.MetadataObject
    {
        public string Name { get; set; }
        [Tabular.JsonName("id")] public string ID { get; set; }
        public string Description { get; set; }
        public int CompatibilityLevel { get; set; }
        public CompatibilityMode CompatibilityMode { get; set; } = CompatibilityMode.Unknown;
        public override string ToString() => Name;
    }

    public enum ServerMode { Default = 0, Multidimensional = 1, SharePoint = 2, Tabular = 3 }
}

namespace Microsoft.AnalysisServices
{
    public enum CompatibilityMode { Unknown = 0, AnalysisServices = 1, PowerBI = 2, Excel = 3 }

    public enum ServerEdition
    {
        Standard = 0, Enterprise = 1, Developer = 2, Evaluation = 3, Standard64 = 4, Enterprise64 = 5,
        Developer64 = 6, Evaluation64 = 7, LocalCube = 8, Express = 9, EnterpriseCore64 = 10, PowerPivot = 11,
    }

    public enum ServerLocation { Unknown = 0, OnPremise = 1, Azure = 2, Local = 3 }

    public enum XmlaRequestType { Undefined = 0, Execute = 1, Discover = 2 }

    public enum UpdateOptions { Default = 0, ExpandFull = 1, AlterDependents = 2 }

    public enum UpdateMode { Default = 0, Create = 1, Update = 2, CreateOrReplace = 3, UpdateOrCreate = 4 }

    public abstract class XmlaMessage
    {
        protected XmlaMessage(string description) { Description = description; }
        public string Description { get; }
        public string Source { get; set; }
        public string HelpFile { get; set; }
        public override string ToString() => Description;
    }

    public class XmlaError : XmlaMessage
    {
        public XmlaError(string description) : base(description) { }
        public int ErrorCode { get; set; }
    }

    public class XmlaWarning : XmlaMessage
    {
        public XmlaWarning(string description) : base(description) { }
        public int WarningCode { get; set; }
    }

    public class XmlaMessageCollection : List<XmlaMessage>
    {
        public bool ContainsErrors => this.OfType<XmlaError>().Any();
    }

    public class XmlaResult
    {
        public XmlaResult() { }
        public XmlaResult(params XmlaMessage[] messages) { Messages.AddRange(messages); }
        public XmlaMessageCollection Messages { get; } = new XmlaMessageCollection();
        public string Value { get; set; }
    }

    public class XmlaResultCollection : List<XmlaResult>
    {
        public bool ContainsErrors => this.Any(r => r.Messages.ContainsErrors);
    }

    public class AmoException : Exception
    {
        public AmoException(string message) : base(message) { }
        public AmoException(string message, Exception inner) : base(message, inner) { }
    }

    public class ConnectionException : AmoException
    {
        public ConnectionException(string message) : base(message) { }
    }

    public class OperationException : AmoException
    {
        public OperationException(XmlaResultCollection results)
            : base(string.Join(Environment.NewLine, results.SelectMany(r => r.Messages).Select(m => m.Description)))
        {
            Results = results;
        }
        public XmlaResultCollection Results { get; }
    }

    public enum TraceEventClass
    {
        NotAvailable = 0, CommandBegin = 15, CommandEnd = 16, QueryBegin = 9, QueryEnd = 10,
        ProgressReportBegin = 5, ProgressReportEnd = 6, ProgressReportCurrent = 7, ProgressReportError = 8,
        DiscoverBegin = 36, DiscoverEnd = 38, Error = 17, JobGraph = 134,
    }

    public enum TraceColumn
    {
        EventClass = 0, EventSubclass = 1, CurrentTime = 2, StartTime = 3, EndTime = 4, Duration = 5,
        CpuTime = 6, JobID = 7, SessionType = 8, ProgressTotal = 9, IntegerData = 10, ObjectID = 11,
        ObjectType = 12, ObjectName = 13, ObjectPath = 14, ObjectReference = 15, Severity = 22, Success = 23,
        Error = 24, ConnectionID = 25, DatabaseName = 28, NTUserName = 32, NTDomainName = 33,
        ClientProcessID = 36, ApplicationName = 37, SessionID = 39, NTCanonicalUserName = 40, Spid = 41,
        TextData = 42, ServerName = 43, RequestProperties = 45, RequestID = 46,
    }

    public enum TraceEventSubclass { NotAvailable = -1 }

}

namespace Microsoft.AnalysisServices.Tabular
{
    /// <summary>One trace event. The store stand-in never raises any, as it runs no engine work.</summary>
    public class TraceEventArgs : EventArgs
    {
        private readonly Dictionary<TraceColumn, string> values = new Dictionary<TraceColumn, string>();
        public TraceEventArgs(TraceEventClass eventClass) { EventClass = eventClass; }
        public TraceEventClass EventClass { get; }
        public TraceEventSubclass EventSubclass { get; set; } = TraceEventSubclass.NotAvailable;
        public string this[TraceColumn column] { get => values.TryGetValue(column, out var v) ? v : null; set => values[column] = value; }
        public string TextData => this[TraceColumn.TextData];
        public string ObjectName => this[TraceColumn.ObjectName];
        public string ObjectPath => this[TraceColumn.ObjectPath];
        public string ObjectID => this[TraceColumn.ObjectID];
        public string DatabaseName => this[TraceColumn.DatabaseName];
        public string SessionID => this[TraceColumn.SessionID];
        public string RequestID => this[TraceColumn.RequestID];
        public long IntegerData => long.TryParse(this[TraceColumn.IntegerData], out var v) ? v : 0;
        public DateTime CurrentTime => DateTime.TryParse(this[TraceColumn.CurrentTime], out var v) ? v : DateTime.MinValue;
    }

    public delegate void TraceEventHandler(object sender, TraceEventArgs e);
}
