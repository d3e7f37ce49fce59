/*
 * Partition source kinds: a SQL query, an M expression, or Direct Lake over SQL or over OneLake.
 */
namespace WelriTia.Shared.Services.TableImport;

public enum PartitionType
{
    Sql,
    M,
    DirectLakeOnSql,
    DirectLakeOnOneLake
}
