using System.Collections.Generic;
using System.ComponentModel;

namespace WelriTia.Utils;

public static class BindingListExtensions
{
    /// <summary>
    /// Adds the items one by one, so each raises its own ListChanged event.
    /// </summary>
    public static void AddRange<T>(this BindingList<T> list, IEnumerable<T> items)
    {
        foreach (var item in items) list.Add(item);
    }
}
