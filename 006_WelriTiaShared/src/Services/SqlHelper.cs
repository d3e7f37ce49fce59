using System.Linq;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Helper methods for SQL identifier quoting and sample SQL generation.
    /// </summary>
    internal static class SqlHelper
    {
        /// <summary>
        /// Quotes a single SQL identifier part using the specified quote style.
        /// </summary>
        public static string QuoteIdentifierPart(IdentifierQuoting quoting, string identifier)
        {
            // The closing quote character is doubled to escape it, so "a]b" becomes "[a]]b]". An
            // unknown style returns the name unquoted.
            return quoting switch
            {
                IdentifierQuoting.SquareBracket => "[" + identifier.Replace("]", "]]") + "]",
                IdentifierQuoting.SingleQuote => "'" + identifier.Replace("'", "''") + "'",
                IdentifierQuoting.DoubleQuote => "\"" + identifier.Replace("\"", "\"\"") + "\"",
                IdentifierQuoting.Backtick => "`" + identifier.Replace("`", "``") + "`",
                _ => identifier,
            };
        }

        /// <summary>
        /// Quotes multiple SQL identifier parts using the specified quote style.
        /// </summary>
        public static string QuoteIdentifier(IdentifierQuoting quoting, params string[] identifiers)
        {
            // Null and empty parts are skipped, so a missing schema gives "cat.tbl" with no empty
            // segment. With BacktickFull each part is left raw and the whole name wrapped, giving
            // `cat.dbo.tbl`.
            return quoting == IdentifierQuoting.BacktickFull ? "`" + string.Join(".", identifiers.Where(i => !string.IsNullOrEmpty(i)).Select(i => QuoteIdentifierPart(quoting, i))) + "`" : string.Join(".", identifiers.Where(i => !string.IsNullOrEmpty(i)).Select(i => QuoteIdentifierPart(quoting, i)));
        }

        /// <summary>
        /// Quotes a database object's catalog, schema, and name as a SQL identifier.
        /// </summary>
        public static string QuoteIdentifier(IdentifierQuoting quoting, DataObject dataObject)
        {
            // Catalog must be non-null, since its Name is read directly.
            return QuoteIdentifier(quoting, dataObject.Catalog.Name, dataObject.Schema, dataObject.Name);
        }

        /// <summary>
        /// Gets sample SQL that limits the returned records using the specified row limit clause.
        /// </summary>
        public static string GetSampleSql(RowLimitClause limitClause, string tableRef, int maxRecords)
        {
            // tableRef is inserted as is and must already be quoted. An unlisted clause returns
            // the query with no row limit. For example, LimitOffset with 100 gives "SELECT * FROM
            // t LIMIT 100 OFFSET 0".
            return limitClause switch
            {
                RowLimitClause.Top => $"SELECT TOP {maxRecords} * FROM {tableRef} WITH (NOLOCK)",
                RowLimitClause.TopWithoutNolock => $"SELECT TOP {maxRecords} * FROM {tableRef}",
                RowLimitClause.First => $"SELECT FIRST {maxRecords} * FROM {tableRef}",
                RowLimitClause.Limit => $"SELECT * FROM {tableRef} LIMIT {maxRecords}",
                RowLimitClause.LimitOffset => $"SELECT * FROM {tableRef} LIMIT {maxRecords} OFFSET 0",
                RowLimitClause.Sample => $"SELECT * FROM {tableRef} SAMPLE {maxRecords}",
                RowLimitClause.ANSI => $"SELECT * FROM {tableRef} FETCH FIRST {maxRecords} ROWS ONLY",
                _ => "SELECT * FROM " + tableRef
            };
        }
    }
}
