/*
 * Declares the UI edit commands as action methods, most paired with a Can query that reports
 * whether the action is available, plus text getters for the next undo or redo.
 */
namespace WelriTia.UI.Services
{
    #region Edit actions service

    /// <summary>
    /// Provides clipboard, undo/redo, and selection edit operations.
    /// </summary>
    public interface IEditService
    {
        void Undo();
        bool CanUndo();
        string GetUndoText();
        void Redo();
        bool CanRedo();
        string GetRedoText();
        /// <summary>
        /// Model undo and redo have their own action, availability and text members, kept apart
        /// from Undo and Redo.
        /// </summary>
        void ModelUndo();
        bool CanModelUndo();
        string GetModelUndoText();
        void ModelRedo();
        bool CanModelRedo();
        string GetModelRedoText();

        void Cut();
        bool CanCut();
        void Copy();
        bool CanCopy();
        void Paste();
        bool CanPaste();
        bool CanPasteObjects();

        void Delete();
        bool CanDelete();
        void SelectAll();
        bool CanSelectAll();
    }
    #endregion
}
