/*
 * Kinds of data source: SQL, ODBC, OLE DB or Snowflake, with Unknown as zero.
 */
namespace WelriTia.Shared.Services;

internal enum SourceType
{
    Unknown = 0,
    Sql = 1,
    Odbc = 2,
    OleDb = 3,
    Snowflake = 4
}
