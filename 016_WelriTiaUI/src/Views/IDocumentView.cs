/*
 * Contracts for open editor documents: the base view exposes dirty state with a change event, a
 * caption, save-point marking and disposal status, while the work variant adds a file name, text
 * content and a document kind.
 */
using System;

namespace WelriTia.UI.Views
{
    public interface IDocumentView
    {
        bool IsDirty { get; }

        event EventHandler DirtyChanged;

        string Caption { get; set; }

        void SetSavePoint();

        bool IsDisposed { get; }
    }

    public interface IWorkDocumentView : IDocumentView
    {
        string FileName { get; set; }
        string Content { get; set; }

        bool ShouldSetSavePointAfterLoad();

        WorkDocumentType Type { get; }
    }

    public enum WorkDocumentType
    {
        ModelDiagram,
        DaxScript,
        AutomationScript,
        DaxQuery,
        PivotGrid
    }
}
