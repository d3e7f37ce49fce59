/*
 * Wraps a BindingList<T> so that any thread can add or remove items through the
 * SynchronizationContext captured at construction, while binding code uses the standard
 * IBindingList members. SafeAdd, SafeAddRange and SafeRemoveAll change the list at once when
 * called on that context; from elsewhere they post the change to it. Posted changes take
 * _postLock, so under a default context that hands posts to the thread pool, two posted changes
 * never run at the same time. The interface members forward straight to the inner list with
 * neither marshaling nor locking, and ListChanged handlers attach to the inner list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace WelriTia.Utils;

public class ThreadSafeBindingList<T> : IBindingList, IEnumerable<T>
{
    readonly BindingList<T> _bindingList = new BindingList<T>();
    /// <summary>
    /// With no context on the constructing thread, a new default context is used; since
    /// SynchronizationContext.Current will not be that instance, every Safe call then posts, and
    /// the default Post queues work to the thread pool.
    /// </summary>
    readonly SynchronizationContext _syncContext = SynchronizationContext.Current ?? new SynchronizationContext();
    readonly object _postLock = new object();

    /// <summary>
    /// On the captured context, the add and its ListChanged finish before SafeAdd returns; from any
    /// other thread the add happens later, so the item may not be there yet when the call returns.
    /// </summary>
    public void SafeAdd(T item)
    {
        // Check if we are on the main thread. If so, execute directly. Since this is actually allowed,
        // to time the collection change event (e.g. for Updating comboboxes), but posting with
        // syncContext will trigger the event asynchronously instead of synchronously:
        if (SynchronizationContext.Current == _syncContext)
        {
            _bindingList.Add(item);
        }
        else
        {
            _syncContext.Post(_ => { lock (_postLock) _bindingList.Add(item); }, null);
        }
    }

    public void SafeAddRange(IEnumerable<T> items)
    {
        // Check if we are on the main thread. If so, execute directly. Since this is actually allowed,
        // to time the collection change event (e.g. for Updating comboboxes), but posting with
        // syncContext will trigger the event asynchronously instead of synchronously:
        if (SynchronizationContext.Current == _syncContext)
        {
            _bindingList.AddRange(items);
        }
        else
        {
            // The items sequence is captured, not copied, and is only passed to AddRange when the
            // posted callback runs.
            _syncContext.Post(_ => { lock (_postLock) _bindingList.AddRange(items); }, null);
        }
    }

    public void SafeRemoveAll(Predicate<T> match)
    {
        if (SynchronizationContext.Current == _syncContext)
        {
            // Walking backwards keeps the indices of unvisited items stable after RemoveAt: for
            // [a, b, c] with b matching, i=2 keeps c, i=1 removes b and i=0 keeps a, and each
            // removal raises its own ListChanged.
            for (int i = _bindingList.Count - 1; i >= 0; i--)
                if (match(_bindingList[i])) _bindingList.RemoveAt(i);
        }
        else
        {
            // This runs the removal on the captured context.
            _syncContext.Post(_ =>
            {
                lock (_postLock)
                    for (int i = _bindingList.Count - 1; i >= 0; i--)
                        if (match(_bindingList[i])) _bindingList.RemoveAt(i);
            }, null);
        }
    }

    /// <summary>
    /// Reads run on the calling thread against the inner list, without the context or _postLock.
    /// </summary>
    public int IndexOf(T item) => _bindingList.IndexOf(item);
    public IEnumerator<T> GetEnumerator() => _bindingList.GetEnumerator();
    
    void ICollection.CopyTo(Array array, int index) => ((ICollection)_bindingList).CopyTo(array, index);
    int ICollection.Count => _bindingList.Count;
    bool ICollection.IsSynchronized => ((ICollection)_bindingList).IsSynchronized;
    object ICollection.SyncRoot => ((ICollection)_bindingList).SyncRoot;

    /// <summary>
    /// The IList members change the inner list directly on the caller's thread, unlike the Safe
    /// methods.
    /// </summary>
    int IList.Add(object value) => ((IList)_bindingList).Add(value);
    void IList.Clear() => _bindingList.Clear();
    bool IList.Contains(object value) => ((IList)_bindingList).Contains(value);
    int IList.IndexOf(object value) => ((IList)_bindingList).IndexOf(value);
    void IList.Insert(int index, object value) => ((IList)_bindingList).Insert(index, value);
    void IList.Remove(object value) => ((IList)_bindingList).Remove(value);
    void IList.RemoveAt(int index) => _bindingList.RemoveAt(index);
    bool IList.IsFixedSize => ((IList)_bindingList).IsFixedSize;
    bool IList.IsReadOnly => ((IList)_bindingList).IsReadOnly;
    object IList.this[int index]
    {
        get => ((IList)_bindingList)[index];
        set => ((IList)_bindingList)[index] = value;
    }
    
    void IBindingList.AddIndex(PropertyDescriptor property) => ((IBindingList)_bindingList).AddIndex(property);
    object IBindingList.AddNew() => ((IBindingList)_bindingList).AddNew();
    void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction) => ((IBindingList)_bindingList).ApplySort(property, direction);
    int IBindingList.Find(PropertyDescriptor property, object key) => ((IBindingList)_bindingList).Find(property, key);
    void IBindingList.RemoveIndex(PropertyDescriptor property) => ((IBindingList)_bindingList).RemoveIndex(property);
    void IBindingList.RemoveSort() => ((IBindingList)_bindingList).RemoveSort();
    bool IBindingList.AllowEdit => ((IBindingList)_bindingList).AllowEdit;
    bool IBindingList.AllowNew => ((IBindingList)_bindingList).AllowNew;
    bool IBindingList.AllowRemove => ((IBindingList)_bindingList).AllowRemove;
    bool IBindingList.IsSorted => ((IBindingList)_bindingList).IsSorted;
    ListSortDirection IBindingList.SortDirection => ((IBindingList)_bindingList).SortDirection;
    PropertyDescriptor IBindingList.SortProperty => ((IBindingList)_bindingList).SortProperty;
    bool IBindingList.SupportsChangeNotification => ((IBindingList)_bindingList).SupportsChangeNotification;
    bool IBindingList.SupportsSearching => ((IBindingList)_bindingList).SupportsSearching;
    bool IBindingList.SupportsSorting => ((IBindingList)_bindingList).SupportsSorting;

    /// <summary>
    /// Handlers run on the thread that makes the change: wherever the captured context runs posted
    /// work for Safe calls, and the caller's thread for the IList members.
    /// </summary>
    event ListChangedEventHandler IBindingList.ListChanged
    {
        add => _bindingList.ListChanged += value;
        remove => _bindingList.ListChanged -= value;
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
