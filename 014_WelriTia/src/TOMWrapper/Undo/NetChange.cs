namespace WelriTia.TOMWrapper.Undo;

/// <summary>One property's entry in a per-object net change: the value it had when capture began and the
/// value it has now. <c>Property</c> is the wrapper's property key (<c>$owner</c> for a
/// part-collection role).</summary>
internal sealed class NetPropertyChange
{
    public NetPropertyChange(string property, object before, object after)
    {
        this.Property = property;
        this.Before = before;
        this.After = after;
    }

    public string Property { get; }
    public object Before { get; }
    public object After { get; }
}

// The net composition relation of an item within a capture.
//
//   None           not added or removed in this capture – an item that merely survived it.
//   NetAdded       placed in the model during the capture.
//   NetDetached    was in the model at capture start and is no longer reachable at its end.
internal enum NetChangeKind { None, NetAdded, NetDetached, Added = NetAdded, Deleted = NetDetached, NameChanged, PropertiesChanged }

/// <summary>The net change of one object over a capture window.
///
/// <para><b>Properties</b>: each net-changed property with its original and final value.</para>
///
/// <para><c>SourceCollection</c> records where the object came from; <c>Snapshot</c> carries the
/// state of a removed object.</para>
/// </summary>
internal sealed class NetChange
{
    /// <summary>
    /// Only obj, kind and properties are required. Pass an empty list rather than null, because
    /// FindProperty enumerates it.
    /// </summary>
    public NetChange(TabularObject obj, NetChangeKind kind,
        System.Collections.Generic.IReadOnlyList<NetPropertyChange> properties,
        ITabularObjectCollection sourceCollection = null,
        TabularObject compositionParent = null, string compositionParentProperty = null,
        ObjectSnapshot snapshot = null)
    {
        this.Object = obj;
        this.Kind = kind;
        this.Properties = properties;
        this.SourceCollection = sourceCollection;
        // A detachment carries the item's unhooked state: without it, nothing downstream could
        // reproduce what the user's model looks like once it stops – only the fact that it did.
        this.Snapshot = snapshot;
        // A non-null composition parent is the only thing that makes IsCompositionChild true.
        this.CompositionParent = compositionParent;
        this.CompositionParentProperty = compositionParentProperty;
    }

    public TabularObject Object { get; }
    public NetChangeKind Kind { get; }
    public System.Collections.Generic.IReadOnlyList<NetPropertyChange> Properties { get; }
    public ITabularObjectCollection SourceCollection { get; }
    /// <summary>For a removed item: what it looked like just before it was removed – its collection,
    /// position, and content.</summary>
    public ObjectSnapshot Snapshot { get; }

    /// <summary>
    /// The broader (non-collection) owner of a composition item. Null when the item is a
    /// directly-owned collection member.
    /// </summary>
    public TabularObject CompositionParent { get; }
    /// <summary>
    /// This is stored independently of CompositionParent; IsCompositionChild looks only at the
    /// parent.
    /// </summary>
    public string CompositionParentProperty { get; }

    /// <summary>True when the item is a composition sub-member rather than a directly-owned one.</summary>
    public bool IsCompositionChild => this.CompositionParent != null;

    /// <summary>Looks up a <i>changed</i> property (one present here only because it net-changed) by property key; null if it didn't change. </summary>
    public NetPropertyChange FindProperty(string propertyKey) =>
        propertyKey == null ? null : this.Properties.FirstOrDefault(p =>
            string.Equals(p.Property, propertyKey, StringComparison.Ordinal));
}

/// <summary>
/// Invariant-culture value comparison for net-change reasoning. Values that are not model objects
/// are compared by their canonical invariant string form, so a value held as a string and one held
/// as a bool or number compare equal when their text matches.
/// </summary>
internal static class NetChangeValue
{
    /// <summary>Canonical string form of a property value: invariant culture throughout, so
    /// decimals never acquire locale-dependent separators, and null stays null.</summary>
    public static string ToInvariantString(object value) =>
        value == null ? null : System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);

    /// <remarks><paramref name="homeOf"/> resolves an object to its home collection. When omitted, the collection the object currently lives in is used.</remarks>
    public static bool AreEqual(object a, object b, Func<TabularObject, ITabularObjectCollection> homeOf = null)
    {
        // Once either side is a model object, text comparison is skipped. An object never equals a
        // plain value, and two objects match by reference or by naming the same object.
        if (a is TabularObject || b is TabularObject)
            return ReferenceEquals(a, b) || (a is TabularObject ta && b is TabularObject tb && DenoteTheSameObject(ta, tb, homeOf ?? LiveCollection));
        // Both sides are turned into invariant text, so "True" equals true and "1.5" equals 1.5m
        // in any culture. Two nulls are equal, but null and "" are not.
        return string.Equals(ToInvariantString(a), ToInvariantString(b), StringComparison.Ordinal);
    }

    // The default home of an object: the collection it currently lives in.
    private static ITabularObjectCollection LiveCollection(TabularObject obj) => obj.Collection;

    /// <summary>"Same object" for named objects: same name, same collection kind, and recursing up through the collection's <b>owner chain</b> so, e.g., a column's <b>table</b> must also match. This distinguishes two homonymous objects in different parents.</summary>
    private static bool DenoteTheSameObject(TabularObject a, TabularObject b, Func<TabularObject, ITabularObjectCollection> homeOf)
    {
        // Unnamed sub-objects can match only by reference, and the caller has already tested that.
        if (a is not TabularNamedObject na || b is not TabularNamedObject nb) return false;
        if (!string.Equals(na.MetadataObject.Name, nb.MetadataObject.Name, StringComparison.Ordinal)) return false;
        var ca = homeOf(a);
        var cb = homeOf(b);
        // An object with no home collection cannot be placed, so it matches nothing but itself.
        if (ca == null || cb == null) return false;
        if (ReferenceEquals(ca, cb)) return true;
        // Otherwise the names must match at each level up the owner chain. For example, two
        // columns named Amount in tables named Sales match, but Sales/Amount and Cost/Amount fail
        // at the table name.
        return string.Equals(ca.CollectionName, cb.CollectionName, StringComparison.Ordinal)
            && ca.Parent != null && cb.Parent != null
            && (ReferenceEquals(ca.Parent, cb.Parent) || DenoteTheSameObject(ca.Parent, cb.Parent, homeOf));
    }
}
