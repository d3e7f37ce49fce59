/*
 * Wraps the Analysis Services Tabular calendar collection of a table so that calendars appear as
 * wrapper objects in the editor. The `TOM_*` overrides forward add, remove, lookup and indexing to
 * the underlying collection, casting each metadata object to a calendar. Enumeration maps every
 * underlying calendar to its wrapper through the handler's lookup. `Reinit` rebinds the existing
 * wrappers to the table's current metadata collection, and `CreateChildrenFromMetadata` builds
 * wrappers while discarding calendars with invalid references. The explicit interface members make
 * the collection a fixed, undeletable tree node named "Calendars", and the bulk setters write one
 * property across all items as a single undo batch.
 */
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms.Design;
using WelriTia.PropertyGridUI;

namespace WelriTia.TOMWrapper
{
    /// <summary>
    /// The collection of Calendar objects belonging to a Table.
    /// </summary>
    public sealed class CalendarCollection: TabularNamedObjectCollection<Calendar>, ITabularTableObject, ITabularObjectContainer
    {
        /// <summary>
        /// The underlying metadata collection that every `TOM_*` method reads and writes; `Reinit`
        /// replaces it.
        /// </summary>
        Microsoft.AnalysisServices.Tabular.CalendarCollection TOM_Collection;

        /// <summary>
        /// The Table on which this collection is defined.
        /// </summary>
        internal Table Table
        {
            // Null when the parent is not a `Table`.
            get { return Parent as Table; }
        }

        #region Constructors
        internal CalendarCollection(string collectionName, Microsoft.AnalysisServices.Tabular.CalendarCollection metadataObjectCollection, Table parent)
            :base(collectionName, parent)
        {
            TOM_Collection = metadataObjectCollection;
        }
        #endregion

        #region TabularCollection methods
        internal override Type GetItemType()
        {
            return typeof(Calendar);
        }
        /// <summary>
        /// The cast yields null for a metadata object that is not a calendar, and that null is what
        /// gets passed on.
        /// </summary>
        internal override void TOM_Add(Microsoft.AnalysisServices.Tabular.MetadataObject obj)
        {
            TOM_Collection.Add(obj as Microsoft.AnalysisServices.Tabular.Calendar);
        }
        internal override bool TOM_Contains(Microsoft.AnalysisServices.Tabular.MetadataObject obj)
        {
            return TOM_Collection.Contains(obj as Microsoft.AnalysisServices.Tabular.Calendar);
        }
        internal override void TOM_Remove(Microsoft.AnalysisServices.Tabular.MetadataObject obj)
        {
            TOM_Collection.Remove(obj as Microsoft.AnalysisServices.Tabular.Calendar);
        }
        internal override void TOM_Clear()
        {
            TOM_Collection.Clear();
        }
        internal override Microsoft.AnalysisServices.Tabular.MetadataObject TOM_Get(int index)
        {
            return TOM_Collection[index];
        }

        internal override bool TOM_ContainsName(string name)
        {
            return TOM_Collection.ContainsName(name);
        }

        internal override Microsoft.AnalysisServices.Tabular.MetadataObject TOM_Get(string name)
        {
            return TOM_Collection[name];
        }

        internal override Microsoft.AnalysisServices.Tabular.MetadataObject TOM_Find(string name)
        {
            return TOM_Collection.Find(name);
        }

        internal override int IndexOf(Microsoft.AnalysisServices.Tabular.MetadataObject obj)
        {
            return TOM_Collection.IndexOf(obj as Microsoft.AnalysisServices.Tabular.Calendar);
        }

        public override int Count
        {
            get { return TOM_Collection.Count; }
        }

        public override IEnumerator<Calendar> GetEnumerator()
        {
            // Wrappers are resolved through the handler, and `OfType` drops any result that is not
            // a `Calendar`.
            return TOM_Collection.Select(h => Handler.GetWrapperObject(h)).OfType<Calendar>().GetEnumerator();
        }

        /// <summary>
        /// For each position, the existing wrapper (or a newly created one) is re-keyed in
        /// `WrapperLookup` to the calendar at the same index of the table's current `Calendars`.
        /// The loop reads the old collection through `TOM_Get`, so `TOM_Collection` is swapped only
        /// afterwards, and the children are reinitialised last.
        /// </summary>
        internal override void Reinit()
        {
            for (int i = 0; i < Count; i++)
            {
                int nOffset = 0;
                var tom = TOM_Get(i) as Microsoft.AnalysisServices.Tabular.Calendar;
                Calendar obj;
                // Metadata with no wrapper yet gets one created, so every position ends up with a
                // wrapper to rebind.
                if (!Handler.WrapperLookup.TryGetValue(tom, out TabularObject foundObj))
                    obj = CreateFromMetadata(tom);
                else
                    obj = foundObj as Calendar;

                // The old key is removed before the metadata object is replaced, so the lookup
                // never keeps an entry for the stale object.
                Handler.WrapperLookup.Remove(obj.MetadataObject);
                obj.MetadataObject = Table.MetadataObject.Calendars[i + nOffset];
                Handler.WrapperLookup.Add(obj.MetadataObject, obj);
                obj.Collection = this;
            }

            // Update the TOM_Collection:
            TOM_Collection = Table.MetadataObject.Calendars;

            // Reinit all children:
            foreach (var child in this) child.Reinit();
        }

        internal override void ReapplyReferences()
        {
            // Reapply references on all children:
            foreach (var child in this) child.ReapplyReferences();
        }

        #endregion

        #region Dependencies

        /// <summary>
        /// Null metadata throws instead of producing a wrapper.
        /// </summary>
        private Calendar CreateFromMetadata(Microsoft.AnalysisServices.Tabular.Calendar obj)
        {
            if (obj != null)
            {
                var tmo = obj as Microsoft.AnalysisServices.Tabular.Calendar;
                return Calendar.CreateFromMetadata(Table, tmo);
            }
            else
                throw new ArgumentException("Cannot create object", "obj");
        }
        
        internal override void CreateChildrenFromMetadata()
        {
            // Iterates over a copy because invalid items are removed from `TOM_Collection` during
            // the loop.
            foreach (var obj in TOM_Collection.ToList())
            {
                // Calendars that fail the invalid-reference check are removed from the model and
                // get no wrapper.
                if (ContainsInvalidRef(obj))
                {
                    TOM_Collection.Remove(obj);
                    continue;
                }
                CreateFromMetadata(obj);
            }
        }

        #endregion

        #region Bulk editing properties

        [Description("Sets the Description property of all objects in the collection at once.")]
        public string Description
        {
            set
            {
                // With no handler there is no undo manager, so the assignment is skipped entirely.
                if (Handler == null)
                    return;
                Handler.UndoManager.BeginBatch(Undo.UndoPathPropertyChangedAction.GetActionNameFromProperty("Description"), false);
                // A snapshot list is iterated, and all writes fall between `BeginBatch` and
                // `EndBatch`, so they form one undo step.
                this.ToList().ForEach(item => item.Description = value);
                Handler.UndoManager.EndBatch();
            }
        }
        [Description("Sets the SourceLineageTag property of all objects in the collection at once.")]
        public string SourceLineageTag
        {
            set
            {
                if (Handler == null)
                    return;
                Handler.UndoManager.BeginBatch(Undo.UndoPathPropertyChangedAction.GetActionNameFromProperty("SourceLineageTag"), false);
                // Follows the same batching pattern as `Description`.
                this.ToList().ForEach(item => item.SourceLineageTag = value);
                Handler.UndoManager.EndBatch();
            }
        }

        #endregion

        internal static string GetNewName(Table table, string prefix = null)
        {
            // A null or whitespace prefix falls back to "New Calendar"; the name is made unique
            // against every calendar in the model, and the model's tables are also passed to the
            // helper.
            if (string.IsNullOrWhiteSpace(prefix))
                prefix = "New Calendar";
            return TabularObjectContainerHelper.GetNewName(table.Model.AllCalendars, prefix, table.Model.Tables);
        }
        internal static string GetNewName(Model model, string prefix = null)
        {
            if (string.IsNullOrWhiteSpace(prefix))
                prefix = "New Calendar";
            return TabularObjectContainerHelper.GetNewName(model.AllCalendars, prefix, model.Tables);
        }
        /// <summary>
        /// Delegates to the static overload using the owning table.
        /// </summary>
        internal override string GetNewName(string prefix = null)
        {
            return GetNewName(Table, prefix);
        }

        #region Property grid methods
        /// <summary>
        /// The collection of Calendar objects on this Table.
        /// </summary>
        [DisplayName("Calendars")]
        [Description("The collection of Calendar objects on this Table.")]
        [Category("General")]
        [NoMultiselect]
        [Editor(typeof(PropertyGridUI.ReplaceableEditor<PropertyGridUI.CollectionEditors.CalendarCollectionEditor>), typeof(UITypeEditor))]
        public CalendarCollection PropertyGridCalendars { get { return this; } }

        #endregion

        void ITabularObject.ReapplyReferences()
        {
            ReapplyReferences();
        }

        /// <summary>
        /// The collection holds no references of its own, so there is nothing to remove.
        /// </summary>
        void ITabularNamedObject.RemoveReferences()
        {
        }

        /// <summary>
        /// The name is fixed, so renaming is refused.
        /// </summary>
        bool ITabularNamedObject.CanEditName()
        {
            return false;
        }

        bool ITabularObject.IsRemoved => false;

        /// <summary>
        /// -1 because the collection is not itself an item in a metadata collection.
        /// </summary>
        int ITabularNamedObject.MetadataIndex => -1;

        Model ITabularObject.Model => Table.Model;

        /// <summary>
        /// The name is always "Calendars", and assignments are ignored.
        /// </summary>
        [ReadOnly(true)]
        string INamedObject.Name { get => "Calendars"; set { } }

        ObjectType ITabularObject.ObjectType => ObjectType.CalendarCollection;

        public event PropertyChangedEventHandler PropertyChanged;

        bool ITabularNamedObject.CanDelete() => false;
        /// <summary>
        /// Deletion is refused with the standard cannot-delete message.
        /// </summary>
        bool ITabularNamedObject.CanDelete(out string message)
        {
            message = LocalizableStrings.CannotDeleteObject;
            return false;
        }
        void ITabularNamedObject.Delete() => throw new NotSupportedException(); 

        /// <summary>
        /// The children of this tree node are the calendars themselves.
        /// </summary>
        IEnumerable<ITabularNamedObject> ITabularObjectContainer.GetChildren() => this;

        Table ITabularTableObject.Table => Table;
    }
}
