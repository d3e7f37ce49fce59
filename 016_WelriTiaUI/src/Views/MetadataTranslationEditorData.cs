using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraTreeList;
using WelriTia.TOMWrapper;
using WelriTia.UI.Resources;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// The translation editor's tree: the model's tables with their measures, columns and hierarchies
    /// (and a hierarchy's levels); each object's own name, description and display folder, and its
    /// translation of each in every culture column. A translation entered in a cell is set in that
    /// culture; an empty one removes it.
    /// </summary>
    internal class MetadataTranslationEditorData : IVirtualTreeListData
    {
        /// <summary>What a culture column of the tree shows: one translated property in one culture.</summary>
        internal record TranslationColumn(Culture Culture, TOM.TranslatedProperty Property);

        public MetadataTranslationEditorData(ITabularModelHandler handler)
        {
            Tree = (TabularModelHandler)handler;
            Tree.ObjectAdded += (s, e) => OnStructureChanged(e.TabularObject);
            Tree.ObjectDeleted += (s, e) => OnStructureChanged(e.TabularObject);
            Tree.ObjectChanged += (s, e) =>
            {
                if (e.TabularObject is Culture) View?.UpdateCultureColumns();
                else TreeList?.RefreshDataSource();
            };
        }

        /// <summary>The model handler whose model is shown.</summary>
        public TabularModelHandler Tree { get; }

        public MetadataTranslationEditorView View { get; set; }

        public TreeList TreeList { get; set; }

        public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
        {
            info.Children = info.Node switch
            {
                MetadataTranslationEditorData => Tree.Model.Tables.OrderBy(t => t.Name).ToList(),
                Table table => table.Measures.Cast<TabularNamedObject>().Concat(table.Columns).Concat(table.Hierarchies).ToList(),
                Hierarchy hierarchy => hierarchy.Levels.ToList(),
                _ => null
            };
        }

        public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
        {
            var obj = info.Node as TabularNamedObject;
            info.CellData = info.Column.Tag is TranslationColumn column ? Translations(obj, column.Property)?[column.Culture.Name]
                : info.Column.FieldName switch
                {
                    "Description" => (obj as IDescriptionObject)?.Description,
                    "DisplayFolder" => (obj as IFolderObject)?.DisplayFolder,
                    _ => obj?.Name
                };
        }

        public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
        {
            if (info.Column.Tag is not TranslationColumn column || Translations(info.Node as TabularNamedObject, column.Property) is not { } translations) return;
            Tree.BeginUpdate(Strings.UpdateTranslationsUndoOperation);
            try
            {
                translations[column.Culture.Name] = info.NewCellData as string;
            }
            finally
            {
                Tree.EndUpdate();
            }
            TreeList?.RefreshDataSource();
        }

        /// <summary>The object's translations of the property; null where it has no such property.</summary>
        private static TranslationIndexer Translations(TabularNamedObject obj, TOM.TranslatedProperty property) => property switch
        {
            TOM.TranslatedProperty.Caption => obj?.TranslatedNames,
            TOM.TranslatedProperty.Description => obj is IDescriptionObject ? obj.TranslatedDescriptions : null,
            _ => (obj as IFolderObject)?.TranslatedDisplayFolders
        };

        /// <summary>Reads the tree again, keeping the focused object focused.</summary>
        public void RefreshTreeListRetainSelection()
        {
            if (TreeList == null) return;
            var focused = TreeList.GetDataRecordByNode(TreeList.FocusedNode);
            TreeList.RefreshDataSource();
            if (focused != null) TreeList.FocusedNode = TreeList.FindNode(n => TreeList.GetDataRecordByNode(n) == focused);
        }

        private void OnStructureChanged(ITabularObject obj)
        {
            if (obj is Culture) View?.UpdateCultureColumns();
            else if (obj is Table or Column or Measure or Hierarchy or Level) RefreshTreeListRetainSelection();
        }
    }
}
