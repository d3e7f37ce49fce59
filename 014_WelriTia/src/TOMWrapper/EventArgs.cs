/*
 * Event data classes for lifecycle and property notifications on model objects. The changing and
 * deleting arguments carry a writable Cancel flag that handlers can set. The changed, deleted,
 * added and compatibility-level arguments only report what happened. Values are assigned once in
 * the constructors and exposed without public setters, and none of these classes derive from
 * System.EventArgs.
 */
namespace WelriTia.TOMWrapper {
    public class ObjectChangedEventArgs
    {
        public ObjectChangedEventArgs(ITabularObject tabularObject, string propertyName, object oldValue, object newValue)
        {
            this.TabularObject = tabularObject;
            this.PropertyName = propertyName;
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public ITabularObject TabularObject { get; private set; }

        public string PropertyName { get; private set; }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }

    /// <summary>
    /// Describes a property change before it takes effect, so unlike ObjectChangedEventArgs it
    /// carries only the proposed value and no OldValue.
    /// </summary>
    public class ObjectChangingEventArgs
    {
        public ObjectChangingEventArgs(ITabularObject tabularObject, string propertyName, object newValue)
        {
            this.TabularObject = tabularObject;
            this.PropertyName = propertyName;
            this.NewValue = newValue;
        }

        /// <summary>
        /// Starts false; a handler sets it to true to ask that the pending change not be applied,
        /// and the code raising the event decides whether to honour it.
        /// </summary>
        public bool Cancel { get; set; }

        public ITabularObject TabularObject { get; private set; }

        public string PropertyName { get; private set; }

        public object NewValue { get; private set; }
    }
    public class CompatibilityLevelChangedEventArgs
    {
        public CompatibilityLevelChangedEventArgs(int oldValue, int newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
        public int OldValue { get; }
        public int NewValue { get; }
    }
    public class ObjectDeletingEventArgs
    {
        public ObjectDeletingEventArgs(ITabularObject tabularObject)
        {
            this.TabularObject = tabularObject;
        }

        /// <summary>
        /// Starts false; setting it to true asks that the pending deletion be stopped.
        /// </summary>
        public bool Cancel { get; set; }

        public ITabularObject TabularObject { get; private set; }
    }
    public class ObjectDeletedEventArgs
    {
        public ObjectDeletedEventArgs(ITabularObject tabularObject)
        {
            this.TabularObject = tabularObject;
        }

        public ITabularObject TabularObject { get; private set; }
    }
    public class ObjectAddedEventArgs
    {
        public ObjectAddedEventArgs(ITabularObject tabularObject)
        {
            this.TabularObject = tabularObject;
        }

        public ITabularObject TabularObject { get; private set; }
    }
      
}
