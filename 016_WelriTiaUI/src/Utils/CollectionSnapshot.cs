using System.Collections;

namespace WelriTia.Utils
{
    /// <summary>Copies of collections that may change while they are read (such as Application.OpenForms).</summary>
    internal static class CollectionSnapshot
    {
        /// <summary>The items of the given type, copied out of the collection first.</summary>
        public static List<T> CopyOfType<T>(ICollection collection)
        {
            var items = new object[collection.Count];
            collection.CopyTo(items, 0);
            return items.OfType<T>().ToList();
        }
    }
}
