using System.Collections;

namespace WelriTia.TOMWrapper
{
    /// <summary>A fixed list of named objects, such as the objects of a selection or those of one kind in it.</summary>
    public class NamedObjectEditableCollection<T> : IReadOnlyCollection<T> where T : ITabularNamedObject
    {
        private List<T> items = new List<T>();

        protected NamedObjectEditableCollection() { }
        public NamedObjectEditableCollection(IEnumerable<T> items) { SetItems(items); }

        /// <summary>Replaces the items (a derived list fills itself once it has worked them out).</summary>
        protected void SetItems(IEnumerable<T> items) => this.items = items.ToList();

        public int Count => items.Count;

        /// <summary>Deletes the objects of the list (those not already gone with another one), as one undo step.</summary>
        public void Delete()
        {
            if (items.Count == 0) return;
            var handler = items[0].Handler;
            handler.BeginUpdate("Delete objects");
            try { foreach (var obj in items.ToList()) if (!obj.IsRemoved) obj.Delete(); }
            finally { handler.EndUpdate(); }
        }

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class TabularObjectRecursionExtension
    {
        /// <summary>The table that holds the object (a table is its own), or null for objects outside tables.</summary>
        public static Table GetTable(this ITabularObject obj) => obj switch
        {
            Table t => t,
            ITabularTableObject o => o.Table,
            Level l => l.Hierarchy?.Table,
            Folder f => f.Container.GetTable(),
            _ => null,
        };

        /// <summary>
        /// Every object below the object, depth first: the model's objects of every kind, a table's
        /// columns, measures, hierarchies, sets and partitions, a hierarchy's levels, a role's table
        /// permissions, and the children of folders and groups.
        /// </summary>
        public static IEnumerable<ITabularNamedObject> GetChildrenRecursive(this ITabularNamedObject obj, bool includeSelf)
        {
            if (includeSelf) yield return obj;
            foreach (var child in DirectChildren(obj))
                foreach (var descendant in child.GetChildrenRecursive(true))
                    yield return descendant;
        }

        private static IEnumerable<ITabularNamedObject> DirectChildren(ITabularNamedObject obj) => obj switch
        {
            Model m => m.Tables.Cast<ITabularNamedObject>().Concat(m.Relationships).Concat(m.Perspectives).Concat(m.Cultures)
                .Concat(m.Roles).Concat(m.DataSources).Concat(m.Expressions).Concat(m.Functions),
            Table t => t.GetChildren().Concat(t.Partitions),
            Hierarchy h => h.Levels,
            ModelRole r => r.TablePermissions,
            ITabularObjectContainer c => c.GetChildren(),
            _ => Enumerable.Empty<ITabularNamedObject>(),
        };
    }
}
