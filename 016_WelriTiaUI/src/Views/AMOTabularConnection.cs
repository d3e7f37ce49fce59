/*
 * Lets the DevExpress pivot grid run MDX against a Tabular Object Model database over the Analysis
 * Services XMLA channel. AMOTabularConnection wraps the Database and creates AMOTabularCommand
 * objects. ExecuteReader puts the MDX into an XMLA Execute envelope, sends it through the
 * database's Server and keeps the response reader. TabularCellSetParser accepts only that command
 * type. It skips the response's outer elements and hands the reader to the DevExpress internal XML
 * cell-set reader. Disposing the command disposes the response reader.
 */
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Xml;
using DevExpress.PivotGrid.OLAP;

namespace WelriTia.UI.Views
{
    class AMOTabularConnection : IOLAPConnection
    {
        readonly Database database;
        Server server;
        public Database AmoDatabase => database;
        public Server Server
        {
            get
            {
                // Every read of Server reconnects before returning it. ServerVersion and each
                // ExecuteReader call therefore go through a reconnect, while code that reads
                // database.Server directly does not.
                server.Reconnect();
                return server;
            }
        }

        public AMOTabularConnection(Database database)
        {
            this.database = database;
            this.server = database.Server;
        }

        public string Database => database.Name;

        public string ServerVersion => Server.Version;

        public void Close(bool endSession)
        {
        }

        public AMOTabularCommand CreateCommand(string mdx)
        {
            // The timeout is copied from the server's connection info when the command is created.
            // It is read through database.Server, so creating a command does not trigger the
            // reconnect in the Server getter.
            return new AMOTabularCommand()
            {
                CommandText = mdx,
                CommandTimeout = database.Server.ConnectionInfo.Timeout,
                Connection = this
            };
        }

        IOLAPCommand IOLAPConnection.CreateCommand(string mdx)
        {
            return CreateCommand(mdx);
        }

        public void Dispose()
        {
        }

        public void Open()
        {
        }
    }

    class AMOTabularCommand : IOLAPCommand
    {
        /// <summary>
        /// XMLA Execute envelope template: {0} takes the escaped statement, {1} the escaped catalog
        /// name and {2} the result format.
        /// </summary>
        private const string executeXmla =
            @"<Envelope xmlns=""http://schemas.xmlsoap.org/soap/envelope/"">
<Body>
<Execute xmlns=""urn:schemas-microsoft-com:xml-analysis""><Command><Statement>{0}</Statement></Command>
<Properties><PropertyList><Catalog>{1}</Catalog><Format>{2}</Format></PropertyList></Properties></Execute></Body></Envelope>";

        public string CommandText { get; set; }

        public int CommandTimeout { get; set; }

        public AMOTabularConnection Connection { get; set; }

        IOLAPConnection IOLAPCommand.Connection => Connection;

        XmlReader currentReader;

        public XmlReader ExecuteReader()
        {

            // SecurityElement.Escape replaces <, >, &, quotes and apostrophes, so MDX such as
            // "[Sales] > 5" cannot break the envelope markup. The StringReader only feeds the
            // request, and the returned XmlReader holds the response, so it stays usable after the
            // using block ends.
            using (var reader = new StringReader(string.Format(executeXmla, SecurityElement.Escape(CommandText), SecurityElement.Escape(Connection.AmoDatabase.Name), "Multidimensional")))
            {
                currentReader = Connection.Server.SendXmlaRequest(Microsoft.AnalysisServices.XmlaRequestType.Execute, reader);
            }
            // The response reader is kept in a field so that disposing the command also disposes
            // it.
            return currentReader;
        }

        public void Dispose()
        {
            currentReader?.Dispose();
        }
    }

    class TabularQueryExecutor : OLAPDataSourceQueryExecutor
    {
        public TabularQueryExecutor(OLAPCellSetParserBase cellSetParser, DevExpress.PivotGrid.QueryMode.QueryMetadata<OLAPCubeColumn> metadata) : base(cellSetParser, metadata)
        {
        }

        protected override object[] QueryAvailableValues(OLAPCubeColumn column, DevExpress.PivotGrid.DataCalculation.ICustomFilterProvider customFilter, bool sort)
        {
            return base.QueryAvailableValues(column, customFilter, sort);
        }

        protected override DevExpress.PivotGrid.QueryMode.CellSet<OLAPCubeColumn> QueryData(DevExpress.PivotGrid.QueryMode.IQueryContext<OLAPCubeColumn> context)
        {
            return base.QueryData(context);
        }

        protected override Tuple<object, int>[] QueryAvailableValuesWithCounts(OLAPCubeColumn column, DevExpress.PivotGrid.DataCalculation.ICustomFilterProvider customFilter, bool sort)
        {
            return base.QueryAvailableValuesWithCounts(column, customFilter, sort);
        }
    }

    class TabularCellSetParser : OLAPCellSetParser
    {
        public TabularCellSetParser(IOLAPMetadata owner) : base(owner)
        {
        }

        public override IOLAPRowSet QueryDrillDown(IOLAPCommand command)
        {
            throw new NotImplementedException();
        }

        protected override IOLAPCellSet ExecuteCellSet(IOLAPCommand command, DevExpress.PivotGrid.QueryMode.IQueryContext<OLAPCubeColumn> context)
        {
            // This is a direct cast, so commands must come from AMOTabularConnection; any other
            // IOLAPCommand throws InvalidCastException here.
            var reader = ((AMOTabularCommand)command).ExecuteReader();
            // Four start tags of the response are consumed so the reader is positioned inside the
            // result wrapper when the cell-set reader takes over.
            reader.ReadStartElement();
            reader.ReadStartElement();
            reader.ReadStartElement();
            reader.ReadStartElement();

            // The XML cell-set reader type is not public. Its public instance constructor that
            // takes an XmlReader is therefore found by reflection in the DevExpress OLAP assembly.
            var constructor = typeof(OLAPMetadata).Assembly.GetType("DevExpress.PivotGrid.OLAP.XMLReaderCellSet").GetConstructor(
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, new[] { typeof(XmlReader) }, null);
            try
            {
                // If the constructor throws, including exceptions wrapped by Invoke, the method
                // returns a null cell set and the exception does not propagate.
                return (IOLAPCellSet)constructor.Invoke(new Object[] { reader });
            }
            catch(Exception)
            {
                return null;
            }
        }

        public override List<OLAPMember> QueryMembers(IOLAPCommand command, OLAPMetadataColumn meta, OLAPCubeColumn childColumn, OLAPChildMember olapMember)
        {
            return base.QueryMembers(command, meta, childColumn, olapMember);
        }
    }
}
