using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.CodeAnalysis.Completion;
using SydeLor.Contracts;
using WelriTia.UI.Views.Editors;

namespace WelriTia.UI.Controls
{
    /// <summary>
    /// C# completion for the script editor through Roslyn's completion service: a '.' or the first
    /// letter of a word (or Ctrl+Space) asks for the items at the caret, the popup lists them filtered
    /// by the text typed since the word began, and Enter or Tab inserts the selected item.
    /// </summary>
    public class CSharpAutoCompleteManager : IAutoCompleteManager<CompletionItem>
    {
        private readonly ScintillaCSharp scintilla;
        private CSharpAutoCompletePopupController popupController;
        private CompletionResult current;
        private int wordStart;
        private int requests;

        public CSharpAutoCompleteManager(ScintillaCSharp scintilla) => this.scintilla = scintilla;

        /// <summary>Created on first use, as the popup lives on the editor.</summary>
        public CSharpAutoCompletePopupController PopupController => popupController ??= new CSharpAutoCompletePopupController(scintilla, this);

        public IAutoCompletePopup<CompletionItem> Popup => PopupController;
        IAutoCompletePopup IAutoCompleteManager.Popup => PopupController;

        /// <summary>The completion items Roslyn gives for the script text at the position.</summary>
        internal static async Task<CompletionResult> GetCompletionsAsync(string text, int position, CompletionTrigger trigger)
        {
            var document = CSharpScriptWorkspace.GetDocument(text);
            var service = CompletionService.GetService(document);
            if (service == null) return CompletionResult.DoNotTrigger;
            var list = await service.GetCompletionsAsync(document, position, trigger).ConfigureAwait(false);
            return list == null || list.ItemsList.Count == 0 ? CompletionResult.DoNotTrigger : CompletionResult.From(document, list);
        }

        /// <summary>The text the item inserts in place of the word it completes (its full change, as Roslyn gives it).</summary>
        internal static async Task<Microsoft.CodeAnalysis.Text.TextChange> GetChangeAsync(CompletionResult result, CompletionItem item)
        {
            var change = await CompletionService.GetService(result.Document).GetChangeAsync(result.Document, item).ConfigureAwait(false);
            return change.TextChange;
        }

        /// <summary>The item's description (signature and documentation), for the popup's tooltip.</summary>
        internal string GetDescription(CompletionItem item)
        {
            if (current?.Document == null || item == null) return null;
            var document = current.Document;
            return Task.Run(() => CompletionService.GetService(document).GetDescriptionAsync(document, item)).Result?.Text;
        }

        private static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_';

        private string TypedWord => scintilla.Position > wordStart ? scintilla.GetTextRange(wordStart, scintilla.Position - wordStart) : "";

        public void HandleEditorCharAdded(char c)
        {
            if (PopupController.Visible)
            {
                if (IsWordChar(c)) { PopupController.FilterString = TypedWord; return; }
                Close();
            }
            var pos = scintilla.Position;
            // A word starts when the character before the typed letter is not part of a word.
            if (c == '.' || (char.IsLetter(c) || c == '_') && (pos < 2 || !IsWordChar((char)scintilla.GetCharAt(pos - 2))))
                Request(CompletionTrigger.CreateInsertionTrigger(c));
        }

        public void ShowAutoComplete() => Request(CompletionTrigger.Invoke);

        /// <summary>Asks Roslyn in the background; the answer is shown when the text has not moved on meanwhile.</summary>
        private void Request(CompletionTrigger trigger)
        {
            var text = scintilla.Text;
            var position = scintilla.Position;
            var request = ++requests;
            Task.Run(() => GetCompletionsAsync(text, position, trigger)).ContinueWith(t =>
            {
                // An answer that a newer request or a caret moved back before the asked position has overtaken is dropped.
                if (t.IsFaulted || !t.Result.Trigger || request != requests || scintilla.IsDisposed || scintilla.Position < position) return;
                current = t.Result;
                wordStart = current.Items.Count > 0 ? current.Items[0].Span.Start : position;
                PopupController.Show(wordStart, current.Items, TypedWord);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        public bool HandleKeyDown(KeyEventArgs e)
        {
            if (!PopupController.Visible) return false;
            if ((e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab) && !e.Control && !e.Alt)
            {
                Commit(PopupController.SelectedItem);
                e.Handled = e.SuppressKeyPress = true;
                return true;
            }
            var handled = PopupController.HandleKey(e);
            if (handled) e.SuppressKeyPress = true;
            return handled;
        }

        /// <summary>Replaces the word typed so far with the item's text.</summary>
        internal void Commit(CompletionItem item)
        {
            Close();
            if (item == null || current == null) return;
            var change = Task.Run(() => GetChangeAsync(current, item)).Result;
            scintilla.ReplaceRange(change.Span.Start, Math.Max(scintilla.Position, change.Span.End), change.NewText);
            scintilla.Focus();
        }

        public void HandleDelete(int position, string text)
        {
            if (!PopupController.Visible) return;
            if (scintilla.Position <= wordStart) Close();
            else PopupController.FilterString = TypedWord;
        }

        public void HandleUpdateUI(UpdateChange change)
        {
            if (scintilla.Position < wordStart || TypedWord.Any(c => !IsWordChar(c))) Close();
        }

        public bool Close()
        {
            if (popupController == null || !popupController.Visible) return false;
            popupController.Hide();
            return true;
        }
    }
}
