/*
 * Wraps a List<T> behind one reader-writer lock: Count and GetItems take the shared read lock so
 * several readers can run at once, while Add, AddRange, Clear and RemoveAll take the exclusive
 * write lock. Each lock is released in a finally block, so an exception inside the list call still
 * frees it.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;

namespace WelriTia.Utils;

public class ConcurrentList<T>
{
    /// <summary>
    /// With NoRecursion, a thread that already holds this lock and tries to enter it again, for
    /// instance a RemoveAll predicate reading Count, gets a LockRecursionException.
    /// </summary>
    private readonly ReaderWriterLockSlim itemsLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);

    public ConcurrentList()
    {
        Items = new List<T>();
    }

    public ConcurrentList(IEnumerable<T> collection)
    {
        // The elements are copied into a new list, so later changes to the passed collection do
        // not show here.
        Items = new List<T>(collection);
    }

    public List<T> Items { get; }

    public int Count
    {
        get
        {
            itemsLock.EnterReadLock();
            try
            {
                return Items.Count;
            }
            finally
            {
                itemsLock.ExitReadLock();
            }
        }
    }

    public IImmutableList<T> GetItems()
    {
        itemsLock.EnterReadLock();
        try
        {
            // Copies the elements while the read lock is held, so the returned list is a snapshot
            // that later writes do not change.
            return Items.ToImmutableList();
        }
        finally
        {
            itemsLock.ExitReadLock();
        }
    }

    public void Add(T item)
    {
        itemsLock.EnterWriteLock();
        try
        {
            Items.Add(item);
        }
        finally
        {
            itemsLock.ExitWriteLock();
        }
    }

    public void AddRange(IEnumerable<T> items)
    {
        itemsLock.EnterWriteLock();
        try
        {
            Items.AddRange(items);
        }
        finally
        {
            itemsLock.ExitWriteLock();
        }
    }

    public void Clear()
    {
        itemsLock.EnterWriteLock();
        try
        {
            Items.Clear();
        }
        finally
        {
            itemsLock.ExitWriteLock();
        }
    }

    public void RemoveAll(System.Predicate<T> predicate)
    {
        itemsLock.EnterWriteLock();
        try
        {
            // The predicate runs while the write lock is held, so every other reader and writer
            // waits until it finishes.
            Items.RemoveAll(predicate);
        }
        finally
        {
            itemsLock.ExitWriteLock();
        }
    }
}
