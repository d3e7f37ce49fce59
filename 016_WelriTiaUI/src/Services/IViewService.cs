/*
 * Declares the hub for document views. It creates, registers and closes BaseUIView instances,
 * tracks the current view and document, and runs the open, save and duplicate commands. Most
 * commands come with a Can check that callers consult before invoking them. Events report when
 * views are created, closing or closed, and when focus changes.
 */
#region --- Imports ---

using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Docking2010.Views;
using System;
using System.Collections.Generic;
using WelriTia.TOMWrapper;
using WelriTia.UI.Views;

#endregion

namespace WelriTia.UI.Services
{
  interface IViewService
  {
    void New(BaseUIView view);

    /// <summary>
    /// Builds T through its parameterless constructor. noSuffix defaults to false.
    /// </summary>
    T New<T>(string caption, bool noSuffix = false) where T : BaseUIView, new();

    void AcceptAll();
    IReadOnlyList<BaseUIView> Views { get; }
    IEnumerable<BaseUIView> Documents { get; }
    void RegisterView(BaseUIView view);
    void UnregisterView(BaseUIView view);
    void RegisterDocumentsHost(IDocumentsHostWindow documentsHost);

    /// <summary>
    /// Returns bool. closeRetainedDocuments defaults to false unless the caller passes true.
    /// </summary>
    bool SaveAndClose(bool closePersistent, bool closeRetainedDocuments = false);

    BaseUIView CurrentView { get; }
    BaseUIView CurrentDocument { get; }

    void GoTo(BaseUIView view);

    void RefreshDataViewsBackground();
    bool AcceptDirtyExpressions { get; set; }
    DevExpress.XtraBars.Docking2010.Views.BaseDocument LastActiveDocument { get; }

    event EventHandler<ViewEventArgs> ViewCreated;
    event EventHandler<ViewEventArgs> ViewClosed;
    event EventHandler<ViewEventArgs> CurrentViewChanged;
    event EventHandler CurrentDocumentChanged;
    event EventHandler<DocumentViewClosingEventArgs> ViewClosing;

    /// <summary>
    /// Receives the save BarItem so the implementation can update that button.
    /// </summary>
    void UpdateSave(BarItem saveBarItem);
    void Save();
    void Open();
    void Open(string filePath);
    void SaveAll();
    bool CanSaveAll();
    void SaveAs();
    bool CanSaveAs();
    bool CanCreatePivotGrid();
    bool CanCreateCSharpScript();
    bool CanCreateDaxScript();
    bool CanCreateDiagram();
    bool CanCreateDaxQuery();


    /// <summary>
    /// Duplicate is meant to follow a true result from CanDuplicate for the same view.
    /// </summary>
    bool CanDuplicate(BaseUIView view);
    BaseUIView Duplicate(BaseUIView view);

    bool CanCloseDocument();
    void CloseDocument();
  }
}
