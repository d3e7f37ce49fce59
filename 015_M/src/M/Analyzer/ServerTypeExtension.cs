/*
 * Maps each ServerType value to its display name, for example Dataflow to "Power BI Dataflow". A
 * value without a case here throws NotSupportedException, so a new ServerType member needs a
 * matching case.
 */
using System;

namespace M.Analyzer
{
    public static class ServerTypeExtension
    {
        public static string GetName(this ServerType mode)
        {
            switch (mode)
            {
                case ServerType.Sql: return "SQL";
                case ServerType.Odbc: return "ODBC";
                case ServerType.OleDb: return "OleDb";
                case ServerType.Oracle: return "Oracle";
                case ServerType.Snowflake: return "Snowflake";
                case ServerType.Dataflow: return "Power BI Dataflow";
                case ServerType.PostgreSql: return "PostgreSQL";
                case ServerType.MySql: return "MySQL";
                case ServerType.MariaDb: return "MariaDB";
                case ServerType.Db2: return "IBM Db2";
                case ServerType.Databricks: return "Databricks";
                case ServerType.OneLake: return "OneLake";
            }

            throw new NotSupportedException();
        }
    }
}
