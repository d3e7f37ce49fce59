/*
 * Opens a knowledge-base SQLite file read-only, confirms that the SQLite build supports FTS5, and
 * answers ranked full-text searches and lookups by document id. Search first turns the user's text
 * into an FTS5 MATCH expression through BuildMatchExpression, which cleans every token with
 * SanitizeFts5Token. It then appends optional filters through AppendInFilter and AppendValues and
 * maps each row to a ResultItem. All queries share the one connection opened in the constructor.
 * After Dispose, every public query method throws ObjectDisposedException.
 */
using Microsoft.Data.Sqlite;

namespace WelriTia.AI.KbSearcher;

/// <summary>
/// Searches the knowledge base using SQLite FTS5.
/// </summary>
public sealed class CorpusSearcher : IDisposable
{
    private readonly SqliteConnection _conn;
    private bool _disposed;

    public CorpusSearcher(string dbPath)
    {
        if (!File.Exists(dbPath))
            throw new FileNotFoundException("SQLite KB database not found", dbPath);

        // Mode=ReadOnly makes the connection refuse any write, so this class can only read the
        // knowledge base.
        _conn = new SqliteConnection($"Data Source={dbPath};Mode=ReadOnly;");
        _conn.Open();

        // Verify FTS5 is available
        using var check = _conn.CreateCommand();
        // compile_options reports each option without its SQLITE_ prefix, so the substring test
        // looks for ENABLE_FTS5; without it the constructor throws and no searcher exists.
        check.CommandText = "PRAGMA compile_options;";
        using var rdr = check.ExecuteReader();
        bool hasFts5 = false;
        while (rdr.Read())
        {
            if (rdr.GetString(0).Contains("ENABLE_FTS5"))
            {
                hasFts5 = true;
                break;
            }
        }
        if (!hasFts5)
            throw new InvalidOperationException("SQLite build does not have FTS5 enabled.");
    }

    /// <summary>
    /// Searches the FTS index and returns ranked results.
    /// Automatically builds an FTS5 MATCH expression from the query:
    /// - "quoted" terms become phrase matches
    /// - Adjacent multi-word terms also get NEAR() for proximity boost
    /// - Bare words are OR'd together
    /// </summary>
    public IEnumerable<ResultItem> Search(
        string query,
        int topK = 8,
        string[]? sources = null,
        string[]? labels = null,
        string? version = null,
        DateTimeOffset? updatedAfter = null,
        string[]? contentTypes = null,
        bool prioritizeAnswers = true,
        string[]? tags = null)
    {
        if (_disposed) throw new ObjectDisposedException(nameof(CorpusSearcher));
        // Blank input returns an empty result without touching the database.
        if (string.IsNullOrWhiteSpace(query)) return [];

        var matchExpr = BuildMatchExpression(query);
        // Input made only of FTS5 special characters, such as "*()", cleans down to nothing and
        // also yields no results.
        if (string.IsNullOrEmpty(matchExpr)) return [];

        // Build the SQL query. bm25 is lower for better matches and results sort ascending, so a chosen
        // answer's boost is subtracted.
        var sql = new System.Text.StringBuilder();
        // The bm25 weights apply to the FTS columns in table order, and the sixth weight of 0.0
        // makes matches in that column add nothing. For example, a chosen answer with raw bm25
        // -7.5 and $prio=1 scores -9.5, which ranks it above a -8.0 document.
        sql.Append(@"
SELECT d.id, d.source, fts.title, fts.content_type, d.url,
(bm25(fts, 10.0, 5.0, 1.0, 2.0, 8.0, 0.0) + CASE WHEN d.is_chosen_answer=1 AND $prio=1 THEN -2.0 ELSE 0 END) AS score,
highlight(fts, 0, '<b>', '</b>') AS h_title,
snippet(fts, 2, '<b>', '</b>', '...', 64) AS content_snippet,
fts.keywords,
fts.body
FROM fts
JOIN docs d ON d.rowid = fts.rowid
WHERE fts MATCH $match");

        // User values always travel as parameters, and only fixed column names and generated
        // parameter names enter the SQL text. $limit and $prio are bound on every call.
        var parameters = new List<SqliteParameter>
        {
            new("$match", matchExpr),
            new("$limit", topK),
            new("$prio", prioritizeAnswers ? 1 : 0)
        };

        if (!string.IsNullOrEmpty(version))
        {
            sql.Append(" AND d.version = $version");
            parameters.Add(new("$version", version));
        }

        if (updatedAfter.HasValue)
        {
            sql.Append(" AND d.updated_at >= $updated");
            // updated_at is compared as Unix seconds, so the offset is converted before binding.
            parameters.Add(new("$updated", updatedAfter.Value.ToUnixTimeSeconds()));
        }

        // A null or empty array skips its filter. Separate filters combine with AND, while the
        // values inside one filter combine with OR through IN.
        if (sources is { Length: > 0 })
        {
            AppendInFilter(sql, parameters, "d.source", sources, "$src");
        }

        if (contentTypes is { Length: > 0 })
        {
            AppendInFilter(sql, parameters, "fts.content_type", contentTypes, "$ct");
        }

        if (labels is { Length: > 0 })
        {
            // Labels and tags are matched through a subquery, so a document passes if any one of
            // its labels appears in the list.
            sql.Append(" AND d.rowid IN (SELECT doc_id FROM doc_labels WHERE label IN (");
            AppendValues(sql, parameters, labels, "$lab");
            sql.Append(") )");
        }

        if (tags is { Length: > 0 })
        {
            sql.Append(" AND d.rowid IN (SELECT doc_id FROM doc_tags WHERE tag IN (");
            AppendValues(sql, parameters, tags, "$tag");
            sql.Append(") )");
        }

        // The sort is ascending because a lower bm25 value means a better match, and the LIMIT
        // keeps only the topK best rows.
        sql.Append(" ORDER BY score ASC LIMIT $limit");

        using var cmd = _conn.CreateCommand();
        cmd.CommandText = sql.ToString();
        foreach (var p in parameters) cmd.Parameters.Add(p);

        var results = new List<ResultItem>();
        using var reader = cmd.ExecuteReader();
        while (reader.Read())
        {
            // The body snippet (column 7) is preferred. When it is null or empty, the highlighted
            // title (column 6) is used, and when that is also null, the plain title (column 2) is
            // used.
            var contentSnippet = reader.IsDBNull(7) ? null : reader.GetString(7);
            var displaySnippet = !reader.IsDBNull(6) ? reader.GetString(6) : reader.GetString(2);

            results.Add(new ResultItem
            {
                Id = reader.GetString(0),
                Source = reader.GetString(1),
                Title = reader.GetString(2),
                ContentType = reader.GetString(3),
                Url = reader.IsDBNull(4) ? string.Empty : reader.GetString(4),
                Score = (float)reader.GetDouble(5),
                Snippet = !string.IsNullOrEmpty(contentSnippet) ? contentSnippet : displaySnippet,
                Keywords = reader.IsDBNull(8) ? string.Empty : reader.GetString(8),
                Body = reader.IsDBNull(9) ? string.Empty : reader.GetString(9)
            });
        }

        return results;
    }

    /// <summary>
    /// Both id lookups join through fts, so a docs row with no matching fts row returns null. LIMIT
    /// 1 returns only the first row if ids repeat.
    /// </summary>
    public ResultItemMeta? GetMetaById(string id)
    {
        if (_disposed) throw new ObjectDisposedException(nameof(CorpusSearcher));
        if (string.IsNullOrWhiteSpace(id)) return null;
        using var cmd = _conn.CreateCommand();
        cmd.CommandText = "SELECT id, source, title, content_type, url FROM fts f JOIN docs d ON d.rowid=f.rowid WHERE d.id=$id LIMIT 1";
        cmd.Parameters.Add(new SqliteParameter("$id", id));
        using var reader = cmd.ExecuteReader();
        if (!reader.Read()) return null;
        return new ResultItemMeta
        {
            Id = reader.GetString(0),
            Source = reader.GetString(1),
            Title = reader.GetString(2),
            ContentType = reader.GetString(3),
            Url = reader.IsDBNull(4) ? string.Empty : reader.GetString(4)
        };
    }

    public FullContent? GetFullContentById(string id)
    {
        if (_disposed) throw new ObjectDisposedException(nameof(CorpusSearcher));
        if (string.IsNullOrWhiteSpace(id)) return null;
        using var cmd = _conn.CreateCommand();
        cmd.CommandText = "SELECT fts.body, fts.keywords FROM fts JOIN docs d ON d.rowid=fts.rowid WHERE d.id=$id LIMIT 1";
        cmd.Parameters.Add(new SqliteParameter("$id", id));
        using var reader = cmd.ExecuteReader();
        if (!reader.Read()) return null;
        var body = reader.IsDBNull(0) ? null : reader.GetString(0);
        var keywords = reader.IsDBNull(1) ? null : reader.GetString(1);
        // A null body returns null even when keywords exist, so callers never get content without
        // a body.
        return body is null ? null : new FullContent(body, keywords);
    }

    // --- helpers ---

    private static void AppendInFilter(System.Text.StringBuilder sql, List<SqliteParameter> parameters,
        string column, string[] values, string paramPrefix)
    {
        sql.Append($" AND {column} IN (");
        AppendValues(sql, parameters, values, paramPrefix);
        sql.Append(')');
    }

    private static void AppendValues(System.Text.StringBuilder sql, List<SqliteParameter> parameters,
        string[] values, string paramPrefix)
    {
        // With prefix "$src" and values ["a","b"], this appends "$src0,$src1" and binds two
        // parameters. Each filter uses its own prefix, so parameter names never collide within one
        // query.
        for (int i = 0; i < values.Length; i++)
        {
            if (i > 0) sql.Append(',');
            var paramName = paramPrefix + i;
            sql.Append(paramName);
            parameters.Add(new(paramName, values[i]));
        }
    }

    /// <summary>
    /// Strips FTS5 special characters and leading hyphens from a token, turns every other character
    /// that an FTS5 bareword cannot hold into a space and lowercases the rest, so the words left are
    /// barewords and never the AND, OR and NOT operators.
    /// </summary>
    internal static string SanitizeFts5Token(string token)
    {
        // FTS5 special chars: " # ( ) * + : ^ { }
        var sb = new System.Text.StringBuilder(token.Length);
        foreach (var c in token)
        {
            if (c is '"' or '#' or '(' or ')' or '*' or '+' or ':' or '^' or '{' or '}') continue;
            // Only hyphens before the first kept character are dropped: "--abc" becomes "abc",
            // "a-b" becomes "a b".
            if (c == '-' && sb.Length == 0) continue; // no leading hyphens
            // A bareword holds letters, digits, '_' and non-ASCII characters only.
            sb.Append(char.IsLetterOrDigit(c) || c == '_' || c > 127 ? c : ' ');
        }
        // Lowercasing turns a typed "OR", "AND" or "NOT" into a plain word, because FTS5 only
        // treats the uppercase forms as operators.
        return sb.ToString().ToLowerInvariant();
    }

    /// <summary>
    /// Converts a natural query into an FTS5 MATCH expression.
    /// Adds NEAR() proximity groups for multi-word queries so documents
    /// where terms appear close together score higher than incidental matches.
    /// e.g. 'poor performance' → "poor performance" OR NEAR(poor performance, 5) OR poor OR performance
    /// </summary>
    internal static string BuildMatchExpression(string query)
    {
        // Quoted spans are pulled out from left to right. The unquoted text before each quote is
        // split into bare words, and the text after the last closed quote is handled by the loop
        // below.
        var phraseParts = new List<string>();
        var bareWords = new List<string>();

        var remaining = query.Trim();
        while (true)
        {
            var q = remaining.IndexOf('"');
            if (q < 0) break;
            var close = remaining.IndexOf('"', q + 1);
            // An unmatched quote ends the loop. The rest of the text, stray quote included, goes
            // to the bare-word pass, where the sanitizer drops the quote.
            if (close < 0) break;

            var before = remaining[..q].Trim();
            if (!string.IsNullOrEmpty(before))
                bareWords.AddRange(SanitizeFts5Token(before).Split(' ', StringSplitOptions.RemoveEmptyEntries));

            var phrase = SanitizeFts5Token(remaining[(q + 1)..close]);
            if (!string.IsNullOrWhiteSpace(phrase))
                phraseParts.Add($"\"{phrase}\"");

            remaining = remaining[(close + 1)..].Trim();
        }

        if (!string.IsNullOrEmpty(remaining))
        {
            foreach (var t in remaining.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                var sanitized = SanitizeFts5Token(t);
                if (!string.IsNullOrEmpty(sanitized))
                    bareWords.AddRange(sanitized.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
        }

        if (phraseParts.Count == 0 && bareWords.Count == 0)
            return string.Empty;

        // A single bare word with no phrases is returned alone, with no OR.
        if (phraseParts.Count == 0 && bareWords.Count == 1)
            return bareWords[0];

        var alternatives = new List<string>();
        alternatives.AddRange(phraseParts);
        // For 'a b c' with no quotes, this produces "a b c" OR NEAR(a b, 5) OR NEAR(b c, 5) OR a
        // OR b OR c. Quoted phrases come first, and one bare word beside phrases gets no NEAR
        // group.
        if (bareWords.Count >= 2)
        {
            alternatives.Add($"\"{string.Join(" ", bareWords)}\"");
            for (int i = 0; i < bareWords.Count - 1; i++)
                alternatives.Add($"NEAR({bareWords[i]} {bareWords[i + 1]}, 5)");
        }
        alternatives.AddRange(bareWords);

        return string.Join(" OR ", alternatives);
    }

    public void Dispose()
    {
        // The flag makes a second Dispose call do nothing and makes every later query throw.
        if (!_disposed)
        {
            _conn.Dispose();
            _disposed = true;
        }
    }
}
