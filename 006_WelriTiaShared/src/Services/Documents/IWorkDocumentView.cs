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
    ModelDiagram,
    DaxScript,
    AutomationScript,
    DaxQuery,
    PivotGrid
}
