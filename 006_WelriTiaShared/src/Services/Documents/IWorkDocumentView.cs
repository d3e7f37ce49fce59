namespace WelriTia.Shared.Services.Documents;

internal interface IWorkDocumentView : IDocumentView
{
    string FileName { get; set; }
    string Content { get; set; }

    /// <summary>
    /// Tells the caller whether a freshly loaded document should start clean.
    /// </summary>
    bool ShouldSetSavePointAfterLoad();

    WorkDocumentType Type { get; }
}

internal enum WorkDocumentType
{
    Diagram,
    DaxScript,
    CSharpScript,
    DaxQuery,
    PivotGrid,
    /// <summary>A data preview (browse) of a table, kept or closed on a model change like the other data documents.</summary>
    Browse
}
