using System.Text.RegularExpressions;
using WelriTia.SemanticBridge.AbstractModel.Builder;

namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;

/// <summary>
/// Utility class for parsing SQL database objects
/// </summary>
public static partial class SourceHelper
{
    /// <summary>
    /// Parses a SQL object identifier in the format database.schema.table (where database can
    /// have a backtick if it contains special characters e.g.) 
    /// into its component database, schema, and table parts
    /// </summary>
    private static (string Database, string Schema, string Table)? ParseSqlObject(string source)
    {
        // Blank input yields null, so the caller stores it as the query text.
        if (string.IsNullOrWhiteSpace(source)) return null;

        // Exactly three dot-separated parts must match. "schema.table" or any SQL statement fails
        // and is kept as a query.
        var match = SqlObjectPattern().Match(source);

        if (!match.Success) return null;

        var database = match.Groups["database"].Value;
        var schema = match.Groups["schema"].Value;
        var table = match.Groups["table"].Value;

        // Backticks are stripped. A backticked part cannot itself contain a backtick.
        return (CleanIdentifier(database), CleanIdentifier(schema), CleanIdentifier(table));
    }

    internal static SourceFragment GetSourceFragment(string source, string key, string name, string sourceSystemKey)
    {
        var sourceFragment = new SourceFragment { Key = key, Name = name, SourceSystemKey = sourceSystemKey };
        var parsedObject = ParseSqlObject(source);

        if (parsedObject != null)
        {
            sourceFragment.Database = parsedObject.Value.Database;
            sourceFragment.Schema = parsedObject.Value.Schema;
            sourceFragment.ObjectName = parsedObject.Value.Table;
        }
        else
        {
            // The raw text is kept unchanged when it is not a three-part name.
            sourceFragment.Query = source;
        }

        return sourceFragment;
    }
    
    /// <summary>
    /// Removes backticks from an identifier if present
    /// </summary>
    private static string CleanIdentifier(string identifier)
    {
        // Backticks are removed only when they wrap the whole identifier on both ends.
        if (identifier.StartsWith('`') && identifier.EndsWith('`'))
        {
            return identifier[1..^1];
        }
        return identifier;
    }
    
    /// <summary>
    /// Pattern to match database.schema.table object names
    /// Supports optional backticks around components and handles simple identifiers
    /// </summary>
    [GeneratedRegex(@"^(?<database>[a-zA-Z_][a-zA-Z0-9_]*|`[^`]+`)\.(?<schema>[a-zA-Z_][a-zA-Z0-9_]*|`[^`]+`)\.(?<table>[a-zA-Z_][a-zA-Z0-9_]*|`[^`]+`)$", RegexOptions.Compiled)]
    private static partial Regex SqlObjectPattern();
}
