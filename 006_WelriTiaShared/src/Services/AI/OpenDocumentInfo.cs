using System;

namespace WelriTia.Shared.Services.AI
{
    /// <summary>
    /// Represents an open document in the TE3 application.
    /// </summary>
    class OpenDocumentInfo
    {
        /// <summary>
        /// Position of the tab in the TE3 UI (0-based index).
        /// </summary>
        public required int Id { get; init; }

        /// <summary>
        /// The type of document: ConnectionDocument, ModelDocument, or MacroDocument.
        /// </summary>
        public required string Type { get; init; }

        /// <summary>
        /// The display title of the document including suffix (*?/*!/*) if applicable.
        /// </summary>
        public required string Title { get; init; }

        /// <summary>
        /// Whether the document has unsaved changes.
        /// </summary>
        public required bool IsDirty { get; init; }

        /// <summary>
        /// The filename associated with the document, or null for unsaved/new documents.
        /// </summary>
        public string? FileName { get; init; }

        /// <summary>
        /// Content of macro document (only for MacroDocument type).
        /// </summary>
        public string? Content { get; init; }

        /// <summary>
        /// Number of active errors (only for ModelDocument type).
        /// </summary>
        public int ErrorCount { get; init; }

        /// <summary>
        /// Number of active warnings (only for ModelDocument type).
        /// </summary>
        public int WarningCount { get; init; }

        /// <summary>
        /// Whether this is the currently active document.
        /// </summary>
        public bool IsActive { get; init; }
    }

}
