namespace WelriTia.TOMWrapper.Undo;

/// <summary>What kind of change was routed through the model-change API.</summary>
internal enum ModelChangeKind
{
    /// <summary>A property value changed. <c>Property</c> names which one.</summary>
    PropertyChanged,

    /// <summary>An object was added to a collection. <c>Snapshot</c> holds the object and its collection.</summary>
    Added,

    /// <summary>An object was removed from a collection. <c>Snapshot</c> holds the object and its position.</summary>
    Removed,

    /// <summary>Any other change: nothing to net.</summary>
    Other
}

/// <summary>
/// One change routed through the model-change API during a capture.
///
/// <para>Inverting a record is trivial – which is what makes undo and redo fall out of the same mechanism: they just apply a
/// (possibly inverted) record.</para>
/// </summary>
internal sealed class ModelChangeRecord
{
    /// <summary>
    /// Snapshot defaults to null and consequent to false. Added and Removed records need a
    /// snapshot, because Collection is read only from it.
    /// </summary>
    public ModelChangeRecord(ModelChangeKind kind, TabularObject obj, string property, object oldValue, object newValue, string description, ObjectSnapshot snapshot = null, bool consequent = false)
    {
        // Inversion keeps PropertyChanged as it is and swaps Added with Removed. Any other kind
        // would make Inverted return this same record.
        this.Kind = kind;
        // For Added and Removed this is the collection's parent, not the object that moved; that
        // object is carried by the snapshot.
        this.Object = obj;
        this.Property = property;
        // Inverting a PropertyChanged record swaps OldValue and NewValue. Inverting Added or
        // Removed copies both across unchanged.
        this.OldValue = oldValue;
        this.NewValue = newValue;
        this.Description = description;
        // The inverse of an add or removal reuses this same snapshot instance, so both directions
        // see one shared object and collection.
        this.Snapshot = snapshot;
        // Inversion copies this flag, so the undo of a consequent change is itself marked
        // consequent.
        this.Consequent = consequent;
    }

    /// <summary>
    /// True when this record was written as a consequence of another change on the same object rather than requested by its own caller.
    /// Inversion copies the flag; see <c>ModelChangeRecord.Inverted</c>.
    /// </summary>
    public bool Consequent { get; }

    /// <summary>What kind of change this was.</summary>
    public ModelChangeKind Kind { get; }

    /// <summary>The object the change happened on – or, for Added/Removed, the collection's parent.</summary>
    public TabularObject Object { get; }

    /// <summary>The property key that changed (<c>PropertyChanged</c> only).</summary>
    public string Property { get; }

    /// <summary>The property's value before the change (<c>PropertyChanged</c> only).</summary>
    public object OldValue { get; }

    /// <summary>The property's value after the change (<c>PropertyChanged</c> only).</summary>
    public object NewValue { get; }

    /// <summary>The summary of the wrapper action that requested the change.</summary>
    public string Description { get; }

    /// <summary>The added/removed object and its collection (Added/Removed only).</summary>
    public ObjectSnapshot Snapshot { get; }

    /// <summary>
    /// The collection the object joined or left (Added/Removed only), taken from the snapshot.
    /// </summary>
    public ITabularObjectCollection Collection => this.Snapshot?.Collection;

    /// <summary>The record that undoes this one. Property changes simply swap old and new; an add becomes a removal and a removal an add.
    /// The description and the consequent flag are kept.</summary>
    public ModelChangeRecord Inverted() => this.Kind switch
    {
        ModelChangeKind.PropertyChanged => new ModelChangeRecord(this.Kind, this.Object, this.Property, this.NewValue, this.OldValue, this.Description, consequent: this.Consequent),
        // The inverse is the same change on the other side of the edit: undoing a cause undoes its consequences with it.
        ModelChangeKind.Added => new ModelChangeRecord(ModelChangeKind.Removed, this.Object, this.Property, this.OldValue, this.NewValue, this.Description, snapshot: this.Snapshot, consequent: this.Consequent),
        ModelChangeKind.Removed => new ModelChangeRecord(ModelChangeKind.Added, this.Object, this.Property, this.OldValue, this.NewValue, this.Description, snapshot: this.Snapshot, consequent: this.Consequent),
        _ => this
    };
}
