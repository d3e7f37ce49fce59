/*
 * Enums naming M value types and database server kinds; the managed server kinds share numeric
 * values with their ServerType counterparts.
 */
namespace M.Analyzer {

public enum MType {
  Binary,
  Date,
  DateTime,
  DateTimeZone,
  Duration,
  List,
  Logical,
  Null,
  Number,
  Record,
  Text,
  Time,
  Type,
  Function,
  Table,
  Any,
  None,
  Error
}

public enum ManagedServerType {
  Sql,
  Oracle,
  /// <summary>
  /// The explicit 11 matches ServerType.OneLake's implicit value, as Sql 0 and Oracle 1 match, so
  /// casting between the enums keeps names.
  /// </summary>
  OneLake = 11
}

public enum ServerType {
  Sql,
  Oracle,
  Odbc,
  OleDb,
  Snowflake,
  Dataflow,
  PostgreSql,
  MySql,
  MariaDb,
  Db2,
  Databricks,
  OneLake,
  PowerBiWorkspace,
  PowerPlatform,
  PowerPlatformEnv
}

}
