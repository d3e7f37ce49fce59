using System;
using System.Collections.Generic;
using WelriTia.TOMWrapper;

namespace WelriTia.AI;

/// <summary>
/// Pending, not-yet-sent changes to the live model - additions, deletions and property edits recorded against
/// <see cref="WelriTia.TOMWrapper.ITabularObject"/> instances. Each distinct (object, property) pair occupies one
/// slot carrying the latest value, so back-and-forth edits collapse to a single line citing the current state. <see cref="Lines"/> and <see cref="HasChanges"/> are the
/// consumer-facing surface; recording is driven off the model handler's object events.
/// </summary>
internal sealed class ModelChangeLog
{
    // Objects are described by type and name only. The value of a changed property is truncated to cap the
    // cost of a change, not just the number of entries: beyond MaxEntries distinct slots, further changes are
    // only counted, together with the number of distinct objects they touch.
    internal const int MaxEntries = 20;
    /// <summary>
    /// For example, a 250-character expression is stored as its first 100 characters followed by an
    /// ellipsis.
    /// </summary>
    private const int MaxRenderedValueLength = 100;

    private readonly List<string> _lines = new List<string>();
    /// <summary>
    /// Maps a slot key to its position in _lines. An updated slot keeps its original position, so
    /// the line order reflects first occurrence.
    /// </summary>
    private readonly Dictionary<(string Kind, object Key, string Property), int> _index = new Dictionary<(string, object, string), int>();
    private readonly Dictionary<ITabularObject, string> _renameOriginals = new Dictionary<ITabularObject, string>();
    private int _overflowChanges;
    private readonly HashSet<object> _overflowObjects = new HashSet<object>();

    public bool HasChanges => _lines.Count > 0 || _overflowChanges > 0;

    public IReadOnlyList<string> Lines
    {
        get
        {
            if (_overflowChanges == 0) return _lines;
            var lines = new List<string>(_lines);
            lines.Add($"... and {_overflowChanges} further change{(_overflowChanges == 1 ? "" : "s")} to {_overflowObjects.Count} object{(_overflowObjects.Count == 1 ? "" : "s")}");
            return lines;
        }
    }

    public void RecordAdded(ITabularObject obj)
        => Record(("Added", obj, null), () => $"Added: {Describe(obj)}");

    public void RecordDeleted(ITabularObject obj)
    {
        string description;
        try
        {
            description = Describe(obj); // a deleted object can be in a half-detached state - describe defensively
        }
        catch
        {
            description = obj.GetType().Name;
        }
        Record(("Deleted", obj, null), () => $"Deleted: {description}");
    }

    // A rename carries the name the object had when it was first renamed within this log: after the user renames
    // `Sales` to `Total Sales` and again to `Net Sales`, the line reads "... [Sales] -> 'Net Sales'". The origin is
    // captured once per object and cleared with the log. Other property changes carry the property and its
    // current value.
    public void RecordChanged(ITabularObject obj, string propertyName, object oldValue, object newValue)
    {
        if (propertyName == nameof(INamedObject.Name))
        {
            // The old name is captured only on the first rename of an object, and later renames
            // ignore oldValue.
            if (!_renameOriginals.TryGetValue(obj, out var originalRef))
            {
                originalRef = DescribeWithName(obj, oldValue?.ToString() ?? string.Empty);
                _renameOriginals[obj] = originalRef;
            }
            var newName = newValue?.ToString() ?? string.Empty;
            // Property is null in the key, so all renames of one object share a single slot.
            Record(("Renamed", obj, null), () => $"Renamed: {originalRef} -> '{newName}'");
        }
        else
        {
            Record(("Changed", obj, propertyName), () => $"Changed: {Describe(obj)}.{propertyName} = '{RenderValue(newValue)}'");
        }
    }

    /// <summary>
    /// Keyed by the caller's key, so recording the same key again replaces its line.
    /// </summary>
    internal void RecordRendered(object key, string line)
        => Record(("Rendered", key, null), () => line);

    public void Clear()
    {
        _lines.Clear();
        _index.Clear();
        // Rename origins must be cleared together with the lines. Otherwise a later rename would
        // cite a name from an earlier batch.
        _renameOriginals.Clear();
        _overflowChanges = 0;
        _overflowObjects.Clear();
    }

    /// <summary>
    /// renderLine runs only when a line is stored, so overflowed changes cost no formatting. With
    /// 20 slots filled, a new key only bumps the counters, while an edit to an existing key still
    /// updates its line.
    /// </summary>
    private void Record((string Kind, object Key, string Property) key, Func<string> renderLine)
    {
        if (_index.TryGetValue(key, out var existingIndex))
        {
            _lines[existingIndex] = renderLine();
        }
        else if (_lines.Count >= MaxEntries)
        {
            _overflowChanges++;
            _overflowObjects.Add(key.Key);
        }
        else
        {
            _index[key] = _lines.Count;
            _lines.Add(renderLine());
        }
    }

    private static string Describe(ITabularObject obj)
    {
        if (obj is IDaxObject dax)
            return $"{TabularObjectHelper.GetTypeName(obj, false, true)} {dax.DaxObjectFullName}";

        var name = (obj as ITabularNamedObject)?.Name ?? obj.ObjectType.ToString();
        return $"{TabularObjectHelper.GetTypeName(obj, false, true)} '{name}'";
    }

    private static string DescribeWithName(ITabularObject obj, string name)
    {
        if (obj is IDaxObject dax)
        {
            var fullName = dax.DaxObjectFullName;
            // Everything before the last '[' is kept and the bracketed part is replaced with the
            // given name. Without a bracket, the quoted form below is used.
            var bracket = fullName.LastIndexOf('[');
            if (bracket >= 0)
                return $"{TabularObjectHelper.GetTypeName(obj, false, true)} {fullName.Substring(0, bracket)}[{name}]";
        }

        return $"{TabularObjectHelper.GetTypeName(obj, false, true)} '{name}'";
    }

    private static string RenderValue(object value)
    {
        var rendered = value?.ToString() ?? string.Empty;
        return rendered.Length <= MaxRenderedValueLength
            ? rendered
            : rendered.Substring(0, MaxRenderedValueLength) + "…"; // U+2026
    }
}
