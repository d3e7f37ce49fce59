using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// One column of a source table or query, as a source lists it: its name, the source's name for
    /// its type, its description and its numeric scale.
    /// </summary>
    internal class SourceColumnInfo
    {
        public SourceColumnInfo() { }

        /// <summary>
        /// From a loaded column: only the name and the .NET type are known.
        /// </summary>
        public SourceColumnInfo(DataColumn column)
        {
            Name = column.ColumnName;
            DataType = column.DataType.Name;
        }

        public string Name { get; set; }
        public string DataType { get; set; }
        public string Description { get; set; }
        public int NumericScale { get; set; }

        /// <summary>
        /// From a row of a reader's schema table. SQL Server names the type itself; ODBC and OLE DB
        /// give their provider type codes; other readers only give the .NET type.
        /// </summary>
        public static SourceColumnInfo FromSchemaRow(DataRow row, SourceType sourceType)
        {
            var table = row.Table;
            object Get(string column) => table.Columns.Contains(column) && row[column] is not DBNull ? row[column] : null;

            var providerType = Get("ProviderType");
            var dataType = sourceType switch
            {
                SourceType.Sql when Get("DataTypeName") is string typeName => typeName,
                SourceType.Odbc when providerType is int odbcType => ((OdbcType)odbcType).ToString(),
                SourceType.OleDb when providerType is int oleDbType => ((OleDbType)oleDbType).ToString(),
                _ => (Get("DataType") as Type)?.Name
            };

            return new SourceColumnInfo
            {
                Name = Get("ColumnName") as string,
                DataType = dataType,
                NumericScale = SchemaDetectionHelper.DetectScale(Get("NumericScale"))
            };
        }
    }
}
