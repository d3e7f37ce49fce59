/*
 * Wraps a Model's TOM query group collection as a named collection of QueryGroup wrappers. The
 * TOM_ overrides forward each base-class operation to the held TOM collection, casting to
 * TOM.QueryGroup, and enumeration maps each TOM item to its wrapper through the handler. Reinit
 * re-binds existing wrappers after the model's TOM objects have been replaced.
 * CreateChildrenFromMetadata builds wrappers on load. Removing a group first clears references to
 * it from expressions and partitions.
 */
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    public sealed class QueryGroupCollection : TabularNamedObjectCollection<QueryGroup>
    {
        /// <summary>
        /// The TOM collection that every TOM_ method works on; Reinit replaces it with the model's
        /// current QueryGroups.
        /// </summary>
        TOM.QueryGroupCollection TOM_Collection;
        /// <summary>
        /// Null if the parent is not a Model.
        /// </summary>
        internal Model Model { get { return Parent as Model; } }

        internal QueryGroupCollection(string collectionName, TOM.QueryGroupCollection metadataObjectCollection, Model parent) : base(collectionName, parent)
        {
            TOM_Collection = metadataObjectCollection;
        }

        internal override Type GetItemType()
        {
            return typeof(QueryGroup);
        }

        internal override void TOM_Add(MetadataObject obj)
        {
            TOM_Collection.Add(obj as TOM.QueryGroup);
        }

        internal override bool TOM_Contains(MetadataObject obj)
        {
            return TOM_Collection.Contains(obj as TOM.QueryGroup);
        }

        internal override void TOM_Remove(MetadataObject obj)
        {
            TOM_Collection.Remove(obj as TOM.QueryGroup);
        }

        internal override void TOM_Clear()
        {
            TOM_Collection.Clear();
        }

        internal override MetadataObject TOM_Get(int index)
        {
            return TOM_Collection[index];
        }

        internal override bool TOM_ContainsName(string name)
        {
            return TOM_Collection.ContainsName(name);
        }

        internal override MetadataObject TOM_Get(string name)
        {
            return TOM_Collection[name];
        }

        internal override MetadataObject TOM_Find(string name)
        {
            return TOM_Collection.Find(name);
        }

        internal override string GetNewName(string prefix = null)
        {
            // A null or empty prefix falls back to TOM's default naming; otherwise new names are
            // built from the prefix.
            if(!string.IsNullOrEmpty(prefix))
            {
                return TOM_Collection.GetNewName(prefix);
            } else
            {
                return TOM_Collection.GetNewName();
            }
        }

        internal override int IndexOf(MetadataObject obj)
        {
            return TOM_Collection.IndexOf(obj as TOM.QueryGroup);
        }

        public override int Count => TOM_Collection.Count;
        public override IEnumerator<QueryGroup> GetEnumerator()
        {
            // OfType drops any lookup result that is not a QueryGroup, including null.
            return TOM_Collection.Select(h => Handler.GetWrapperObject(h)).OfType<QueryGroup>().GetEnumerator();
        }

        internal override void Reinit()
        {
            // dx stays 0, so item i of the old collection is re-bound to item i of the model's
            // current QueryGroups; for example, the wrapper at index 2 gets QueryGroups[2]. An
            // item without a wrapper gets one created first.
            int dx = 0;
            for (int i = 0; i < Count; i++)
            {
                var tom = TOM_Get(i) as TOM.QueryGroup;
                var wrapper = Handler.WrapperLookup.ContainsKey(tom) ? Handler.WrapperLookup[tom] as QueryGroup : CreateFromMetadata(tom);

                // The lookup is keyed by TOM object, so the old key is removed and the new TOM
                // object is registered for the same wrapper.
                Handler.WrapperLookup.Remove(wrapper.MetadataObject);
                wrapper.MetadataObject = Model.MetadataObject.QueryGroups[i + dx];
                Handler.WrapperLookup.Add(wrapper.MetadataObject, wrapper);
                wrapper.Collection = this;
            }

            // Switched only after the loop, since Count and TOM_Get above still read the old
            // collection.
            TOM_Collection = Model.MetadataObject.QueryGroups;

            // Enumeration now runs over the new collection, so each item's Reinit sees its
            // re-bound TOM object.
            foreach(var item in this)
            {
                item.Reinit();
            }
        }

        internal override void ReapplyReferences()
        {
            foreach(var item in this)
            {
                item.ReapplyReferences();
            }
        }

        QueryGroup CreateFromMetadata(TOM.QueryGroup obj)
        {
            if(obj != null)
            {
                var tom = obj;
                return QueryGroup.CreateFromMetadata(Model, tom);
            }
            // A null TOM object throws here rather than producing a wrapper.
            throw new ArgumentException("Cannot create object", "obj");
        }
        internal override void CreateChildrenFromMetadata()
        {
            // ToList snapshots the collection because invalid items are removed from it during the
            // loop; items flagged by ContainsInvalidRef get no wrapper.
            foreach (var obj in TOM_Collection.ToList())
            {
                if (ContainsInvalidRef(obj))
                {
                    TOM_Collection.Remove(obj);
                }
                else
                {
                    CreateFromMetadata(obj);
                }
            }
        }

        [Description("Sets the Folder property of all objects in the collection at once.")]
        public string Folder { set {
                if (Handler == null) return; // Property setters are also used internally for binding
                // The batch makes the loop over all items one undo step, and ToList snapshots the
                // items before any of them change.
                Handler.UndoManager.BeginBatch(Undo.UndoPathPropertyChangedAction.GetActionNameFromProperty("Folder"), false, Undo.UndoGroup.None);
                this.ToList().ForEach(item => item.Folder = value);
                Handler.UndoManager.EndBatch(false);
            } }
        [Description("Sets the Description property of all objects in the collection at once.")]
        public string Description
        {
            set
            {
                if (Handler == null) return; // Property setters are also used internally for binding
                // Same batching as Folder, applied to each item's Description.
                Handler.UndoManager.BeginBatch(Undo.UndoPathPropertyChangedAction.GetActionNameFromProperty("Description"), false, Undo.UndoGroup.None);
                this.ToList().ForEach(item => item.Description = value);
                Handler.UndoManager.EndBatch(false);
            }
        }

        private protected override bool InternalRemove(QueryGroup item)
        {
            // Expressions and partitions that point at the group have that reference cleared
            // before the base removal, all inside one update that is closed only after the
            // removal.
            Handler.BeginUpdate("Remove Query Group", Undo.UndoGroup.None);
            foreach(var obj in Model.Expressions)
            {
                if(obj.QueryGroup == item)
                {
                    obj.QueryGroup = null;
                }
            }

            foreach(var partition in Model.AllPartitions)
            {
                if(partition.QueryGroup == item)
                {
                    partition.QueryGroup = null;
                }
            }
            var result = base.InternalRemove(item);
            Handler.EndUpdate(true, false, true);
            return result;
        }            
    }
}
