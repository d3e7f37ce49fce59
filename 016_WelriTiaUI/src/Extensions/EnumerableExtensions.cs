namespace WelriTia.UI
{
    internal static class EnumerableExtensions
    {
        /// <summary>The index of the first item that matches, or -1 when none does.</summary>
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var index = 0;
            foreach (var item in source)
            {
                if (predicate(item)) return index;
                index++;
            }
            return -1;
        }
    }
}
