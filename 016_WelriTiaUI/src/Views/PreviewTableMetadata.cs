namespace WelriTia.UI.Views
{
    /// <summary>
    /// What a data preview knows of its table before it asks the server: the table's object id on the
    /// server (-1 when unknown), whether a partition is DirectQuery, whether a row is identified by a
    /// key (so the rows can be paged) and whether the engine has EVALUATEANDLOG.
    /// </summary>
    public record PreviewTableMetadata(long ObjectId, bool UsesDirectQuery, bool IsUnique, bool SupportsEvaluateAndLog);
}
