/*
 * A C# script editor control: it applies a dark or light color theme to match the skin, and hands
 * calltip and autocomplete requests to the managers of the underlying ScintillaCSharp control. It
 * also accepts a drag of a single tree-list node whose record is a TabularObject. DragOver and
 * DragDropEx both use GetDraggedObject to find that object. On drop, the object's LINQ path text
 * is inserted and the editor takes focus.
 */
using System.Linq;
using System.Windows.Forms;
using SydeLor;
using DevExpress.XtraTreeList;
using WelriTia.TOMWrapper;
using WelriTia.UI.Services;
using WelriTia.UI.Views;

namespace WelriTia.UI.Controls
{
    class CSharpEditor : SkinnedScintillaEditor<ScintillaCSharp>, ICodeEditor
    {
        protected override bool ShowRefactorMarkers => false;

        protected override void ApplySkin(bool isDarkSkin)
        {
            if (isDarkSkin)
                ScintillaStyler.ApplyStyle(scintilla, ScintillaThemesCSharp.Dark);
            else
                ScintillaStyler.ApplyStyle(scintilla, ScintillaThemesCSharp.Light);
        }

        /// <summary>
        /// Calltips are offered only while the C# calltip manager (created on first use) holds calltip info.
        /// </summary>
        public override bool CanShowCalltip => ((CSharpCalltipManager)scintilla.CalltipManager).CalltipInfo != null;

        public override void ShowCalltip()
        {
            scintilla.CalltipManager.ShowCalltip();
        }


        /// <summary>
        /// Autocomplete is always offered. Calltips depend on the calltip manager having info.
        /// </summary>
        public override bool CanShowAutoComplete => true;

        public override void ShowAutoComplete()
        {
            scintilla.AutoCompleteManager.ShowAutoComplete();
        }

        public CSharpEditor()
        {
            UiPreferences.Current.CSharpEditorPreferences.Apply(scintilla);
            UiPreferences.Current.EditorPreferences.Apply(scintilla);
            scintilla.AllowDrop = true;
            scintilla.DragOver += Scintilla_DragOver;
            // DragDropEx sets InsertText, so Scintilla inserts the text at the drop point instead
            // of the raw drag data.
            scintilla.DragDropEx += Scintilla_DragDropEx;
        }

        private void Scintilla_DragDropEx(object sender, DragEventArgsEx e)
        {
            var o = GetDraggedObject(e.Data);
            if (o == null) return;
            // The flag is true when the dragged object's direct base type is neither TabularObject
            // nor TabularNamedObject. Deeper subclasses pass true.
            e.InsertText = TabularObjectHelper.GetLinqPath(o, o.GetType().BaseType != typeof(TabularObject) && o.GetType().BaseType != typeof(TabularNamedObject));
            scintilla.Focus();
        }

        private void Scintilla_DragOver(object sender, DragEventArgs e)
        {
            if (GetDraggedObject(e.Data) != null)
            {
                // When no object qualifies, the effect is left as it was, so the drop is not
                // enabled here.
                e.Effect = DragDropEffects.Copy;
            }
        }

        private TabularObject GetDraggedObject(IDataObject dataObject)
        {
            var provider = dataObject.GetData(typeof(IDragNodesProvider)) as IDragNodesProvider;
            if (provider != null)
            {
                // Only a drag of exactly one node counts. Multi-node drags, other data formats and
                // records that are not TabularObject all give null, and a null result makes both
                // drag handlers do nothing.
                if (provider.Count == 1) return provider.TreeList.GetDataRecordByNode(provider.DragNodes.First()) as TabularObject;
            }
            return null;
        }
    }
}
