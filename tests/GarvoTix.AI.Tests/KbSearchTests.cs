/*
 * Builds a fresh SQLite knowledge base in its own temp folder for each test, then checks
 * CorpusSearcher's ranking, source and label filters, handling of FTS5 syntax characters,
 * chosen-answer priority and lookups by id, and also the search tool reading the same file through
 * KbHelper. The constructor writes the schema and three documents and then closes the connection.
 * ClearAllPools is called after every write session and again in Dispose, so no pooled connection
 * keeps the file open when the searcher opens it or when the folder is deleted.
 */
using Microsoft.Data.Sqlite;
using WelriTia.AI;
using WelriTia.AI.KbSearcher;
using Xunit;

namespace GarvoTix.AI.Tests;

/// <summary>
/// Knowledge base search over a small kb.sqlite built with the schema CorpusSearcher's SQL reads:
/// an FTS5 table (title, content_type, body, keywords) joined by rowid to docs, plus label and tag tables.
/// </summary>
public sealed class KbSearchTests : IDisposable
{
    /// <summary>
    /// xUnit builds one instance per test, so each test gets its own folder and database. The extra
    /// rows added by the chosen-answer test never reach another test.
    /// </summary>
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "kbtest-" + Guid.NewGuid().ToString("N"));
    private readonly string _dbPath;

    public KbSearchTests()
    {
        Directory.CreateDirectory(_dir);
        // The tool test passes a module path in this same folder and expects KbHelper to find this
        // file there, so the file name matters.
        _dbPath = Path.Combine(_dir, "kb.sqlite");
        using var conn = new SqliteConnection($"Data Source={_dbPath}");
        conn.Open();
        // The docs, fts, doc_labels and doc_tags tables all key on the shared rowid, not on the
        // text id. is_chosen_answer defaults to 0, so a row counts as a chosen answer only when it
        // is updated later.
        Exec(conn, @"
CREATE TABLE docs (id TEXT NOT NULL, source TEXT NOT NULL, url TEXT, version TEXT, updated_at INTEGER, is_chosen_answer INTEGER NOT NULL DEFAULT 0);
CREATE VIRTUAL TABLE fts USING fts5(title, content_type, body, keywords);
CREATE TABLE doc_labels (doc_id INTEGER NOT NULL, label TEXT NOT NULL);
CREATE TABLE doc_tags (doc_id INTEGER NOT NULL, tag TEXT NOT NULL);");
        // The calculation and security documents share the docs source and the tabular label. The
        // performance question is the only forum document and is labelled dax. The filter tests
        // depend on this split.
        AddDoc(conn, 1, "kb-calc", "docs", "Calculation groups", "article", "Calculation groups let you reuse time intelligence across measures.", "calculation groups", "tabular");
        AddDoc(conn, 2, "kb-perf", "forum", "Poor performance of a measure", "question", "The measure shows poor performance when filtering large tables.", "performance", "dax");
        AddDoc(conn, 3, "kb-rls", "docs", "Row level security", "article", "Roles filter rows for users of the model.", "security", "tabular");
        conn.Close();
        SqliteConnection.ClearAllPools();
    }

    /// <summary>
    /// Takes SQL without parameters; one call can run several statements, as the four-statement
    /// schema above shows.
    /// </summary>
    private static void Exec(SqliteConnection conn, string sql)
    {
        using var cmd = conn.CreateCommand();
        cmd.CommandText = sql;
        cmd.ExecuteNonQuery();
    }

    /// <summary>
    /// Writes docs, fts and doc_labels in one command under the same rowid, so the three tables
    /// stay in step. Version and updated_at are fixed values, and is_chosen_answer keeps its
    /// default of 0.
    /// </summary>
    private static void AddDoc(SqliteConnection conn, long rowid, string id, string source, string title, string type, string body, string keywords, string label)
    {
        using var cmd = conn.CreateCommand();
        cmd.CommandText = @"
INSERT INTO docs (rowid, id, source, url, version, updated_at) VALUES ($r, $id, $src, $url, '1', 1700000000);
INSERT INTO fts (rowid, title, content_type, body, keywords) VALUES ($r, $title, $type, $body, $kw);
INSERT INTO doc_labels (doc_id, label) VALUES ($r, $label);";
        cmd.Parameters.AddWithValue("$r", rowid);
        cmd.Parameters.AddWithValue("$id", id);
        cmd.Parameters.AddWithValue("$src", source);
        cmd.Parameters.AddWithValue("$url", "https://example.invalid/" + id);
        cmd.Parameters.AddWithValue("$title", title);
        cmd.Parameters.AddWithValue("$type", type);
        cmd.Parameters.AddWithValue("$body", body);
        cmd.Parameters.AddWithValue("$kw", keywords);
        cmd.Parameters.AddWithValue("$label", label);
        cmd.ExecuteNonQuery();
    }

    [Fact]
    public void Search_ranks_matching_documents_and_returns_full_content()
    {
        using var searcher = new CorpusSearcher(_dbPath);

        // Only kb-calc contains "calculation" or "groups", so it must rank first, and kb-rls,
        // which has neither word, must not appear.
        var results = searcher.Search("calculation groups").ToList();

        Assert.Equal("kb-calc", results.First().Id);
        Assert.Contains("<b>", results.First().Snippet);
        Assert.DoesNotContain(results, r => r.Id == "kb-rls");
        Assert.Equal("Calculation groups", searcher.GetMetaById("kb-calc")!.Title);
        Assert.StartsWith("Calculation groups let you", searcher.GetFullContentById("kb-calc")!.Body);
        // Lookups go by the text id, not the rowid, and an unknown id returns null instead of
        // throwing.
        Assert.Null(searcher.GetFullContentById("missing"));
    }

    [Fact]
    public void Search_applies_source_and_label_filters_and_ignores_operator_syntax()
    {
        using var searcher = new CorpusSearcher(_dbPath);

        // Worked case: "performance groups" matches kb-perf through performance and kb-calc
        // through groups, and the forum source filter keeps only kb-perf. The reversed query with
        // the tabular label keeps kb-calc and drops kb-perf (labelled dax), while kb-rls has
        // neither word.
        Assert.Equal(new[] { "kb-perf" }, searcher.Search("performance groups", sources: new[] { "forum" }).Select(r => r.Id));
        Assert.Equal(new[] { "kb-calc" }, searcher.Search("groups performance", labels: new[] { "tabular" }).Select(r => r.Id));
        // FTS5 syntax characters are stripped instead of reaching MATCH as a syntax error.
        Assert.Empty(searcher.Search("\"(*)\""));
        // A single result shows the colon, star and caret were dropped instead of read as syntax:
        // "roles" and "filter" match kb-rls, and kb-perf's "filtering" is not reached.
        Assert.Equal("kb-rls", Assert.Single(searcher.Search("roles:* ^filter")).Id);
    }

    [Fact]
    public void Search_reads_punctuation_and_operator_words_as_plain_words()
    {
        using var searcher = new CorpusSearcher(_dbPath);

        Assert.Equal("kb-rls", searcher.Search("what's row-level security?").First().Id);
        // NOT is read as a plain word. As an FTS5 operator it would have excluded kb-rls, which
        // contains "roles".
        Assert.Equal("kb-rls", searcher.Search("users NOT roles").First().Id);
        Assert.Equal("kb-rls", searcher.Search("security? \"row level\"").First().Id);
    }

    [Fact]
    public void Chosen_answers_rank_first_only_when_prioritized()
    {
        // The two new rows are written and closed on their own connection, and the pools are
        // cleared, before the searcher opens the file.
        using (var conn = new SqliteConnection($"Data Source={_dbPath}"))
        {
            conn.Open();
            AddDoc(conn, 4, "kb-slow", "forum", "Slow refresh", "question", "Refresh is slow: a refresh takes hours to refresh.", "refresh", "dax");
            AddDoc(conn, 5, "kb-answer", "forum", "Answer", "answer", "Partition the table to refresh less.", "partitions", "dax");
            Exec(conn, "UPDATE docs SET is_chosen_answer = 1 WHERE id = 'kb-answer'");
        }
        SqliteConnection.ClearAllPools();
        using var searcher = new CorpusSearcher(_dbPath);

        // kb-slow says "refresh" in its title, keyword and body several times, but kb-answer says
        // it only once, so kb-slow leads by relevance. The call without prioritizeAnswers puts the
        // chosen answer first, so that argument defaults to prioritizing.
        Assert.Equal(new[] { "kb-slow", "kb-answer" }, searcher.Search("refresh", prioritizeAnswers: false).Select(r => r.Id));
        Assert.Equal(new[] { "kb-answer", "kb-slow" }, searcher.Search("refresh").Select(r => r.Id));
    }

    [Fact]
    public async Task Search_tool_finds_documents_of_the_kb_beside_the_module()
    {
        using var kb = new KbHelper();
        // Update checks are off, and the module path needs only its folder, where kb.sqlite
        // already lies.
        await kb.InitializeAsync(new KbUpdateService(), Path.Combine(_dir, "GarvoTix.AI.dll"), checkForUpdates: false);

        var result = await new SearchKnowledgeBaseFunction(kb).InvokeAsync(new Microsoft.Extensions.AI.AIFunctionArguments { ["query"] = "row level security" });

        Assert.Contains("Row level security", result!.ToString());
        Assert.DoesNotContain("Poor performance", result.ToString());
    }

    [Fact]
    public void Missing_database_fails_at_construction()
    {
        // A wrong path fails when the searcher is built, before any search runs.
        Assert.Throws<FileNotFoundException>(() => new CorpusSearcher(Path.Combine(_dir, "none.sqlite")));
    }

    public void Dispose()
    {
        // Pools are cleared first so no open connection holds the file. A delete that still raises
        // IOException is ignored, so cleanup cannot fail a test.
        SqliteConnection.ClearAllPools();
        try { Directory.Delete(_dir, true); } catch (IOException) { }
    }
}
