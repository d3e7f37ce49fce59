/*
 * Collects the changes found by a model comparison and derives summary counts from them; each
 * change records its action, object type and path, plus an optional property and old and new
 * values.
 */
using System.Collections.Generic;
using System.Linq;

namespace WelriTia.Shared.ModelDiff;

public class DiffResult
{
    public DiffResult(List<DiffChange> changes)
    {
        Changes = changes;
    }
    public List<DiffChange> Changes { get; }
    /// <summary>
    /// Counts are recomputed by scanning Changes on every read, so they reflect any later edits to
    /// the list.
    /// </summary>
    public int Added => Changes.Count(c => c.Action == DiffAction.Added);
    public int Removed => Changes.Count(c => c.Action == DiffAction.Removed);
    public int Modified => Changes.Count(c => c.Action == DiffAction.Modified);
    public bool HasChanges => Changes.Count > 0;
}

public class DiffChange
{
    public DiffChange(DiffAction action, string objectType, string path)
    {
        Action = action;
        ObjectType = objectType;
        Path = path;
    }

    public DiffAction Action { get; }
    public string ObjectType { get; }
    public string Path { get; }
    public string Property { get; init; }
    public string OldValue { get; init; }
    public string NewValue { get; init; }
}
