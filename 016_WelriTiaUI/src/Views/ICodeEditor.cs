/*
 * Declares the common code editor surface over a Scintilla control: text, caret line and column,
 * selection, dirty tracking, skin and word wrap. Most editing commands come as a Can property
 * paired with an action method, so callers can check availability before running them. Events
 * report changes to selection, content, dirty state and messages.
 */
#region --- Imports ---

using SydeLor;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraWizard;
using WelriTia.Shared.Services;

#endregion

namespace WelriTia.UI.Views
{
  interface ICodeEditor
  {
    event System.EventHandler<MessagesChangedEventArgs> MessagesChanged;
    bool AllowEdit { get; set; }
    string Text { get; set; }
    bool Overtype { get; set; }
    int CurrentLine { get; }
    int CurrentColumn { get; }
    bool Focused { get; }
    bool IsDirty { get; }
    /// <summary>
    /// IsDirty and DirtyChanged relate to the point marked here.
    /// </summary>
    void SetSavePoint();
    event System.EventHandler SelectionChanged;
    event System.EventHandler ContentChanged;
    event System.EventHandler DirtyChanged;
    /// <summary>
    /// Selects length characters starting at position.
    /// </summary>
    void Select(int position, int length);
    int SelectionLength { get; }

    bool CanRenameSelection { get; }
    void RenameSelection();

    bool CanShowCalltip { get; }
    void ShowCalltip();

    bool CanShowAutoComplete { get; }
    void ShowAutoComplete();

    bool CanGotoDefinition { get; }
    string GotoDefinitionCaption { get; }
    void GotoDefinition();

    bool CanPeekDefinition { get; }
    void PeekDefinition();

    bool CanComment { get; }
    void Comment();

    bool CanUncomment { get; }
    void Uncomment();

    bool CanToggleComment { get; }
    void ToggleComment();

    ScintillaBase Scintilla { get; }

    void MoveLinesUp();
    bool CanMoveLinesUp { get; }

    void MoveLinesDown();
    bool CanMoveLinesDown { get; }

    void SetSkin(bool isDark);

    /// <summary>
    /// Paired with the settable WordWrap property rather than with a toggle method.
    /// </summary>
    bool CanToggleWordWrap { get; }

    bool WordWrap { get; set; }

    WordWrapIndicators WordWrapIndicators { get; set; }

  }
}
