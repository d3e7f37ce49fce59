// Stand-in for Microsoft.AnalysisServices.Tabular (TOM): the base of the object model
// (MetadataObject, NamedMetadataObject), the parented collections, annotations and extended
// properties. Written from the callers in this repository.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AnalysisServices.Tabular
{
    /// <summary>Marks a property that the JSON serializer writes under the given name.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class JsonNameAttribute : Attribute
    {
        public JsonNameAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>Marks a string property that holds JSON text and is written as a JSON value.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class JsonRawAttribute : Attribute { }

    /// <summary>Marks a public property that the JSON serializer leaves out.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class NoJsonAttribute : Attribute { }

    internal interface IMetadataObjectCollection : IEnumerable
    {
        Type ItemType { get; }
        int Count { get; }
        void AddObject(MetadataObject obj);
        void Clear();
    }

    public abstract class MetadataObject : IDisposable
    {
        private AnnotationCollection annotations;
        private ExtendedPropertyCollection extendedProperties;

        public abstract ObjectType ObjectType { get; }

        public MetadataObject Parent { get; internal set; }

        /// <summary>True once the object was removed from its collection (or its parent was).</summary>
        [NoJson] public bool IsRemoved { get; internal set; }

        /// <summary>The stand-in has no engine: objects are Ready unless marked otherwise.</summary>
        [NoJson] public ObjectState State { get; set; } = ObjectState.Ready;

        [NoJson] public string ErrorMessage { get; set; }

        public AnnotationCollection Annotations => annotations ??= new AnnotationCollection(this);

        public ExtendedPropertyCollection ExtendedProperties => extendedProperties ??= new ExtendedPropertyCollection(this);

        /// <summary>The properties changed from those the object was generated with.</summary>
        public ChangedPropertyCollection ChangedProperties => changedProperties ??= new ChangedPropertyCollection(this);
        private ChangedPropertyCollection changedProperties;

        [NoJson] public DateTime ModifiedTime { get; set; }

        public Model Model
        {
            get
            {
                for (var o = this; o != null; o = o.Parent)
                    if (o is Model m) return m;
                return null;
            }
        }

        internal Database Database => Model?.Database ?? this as Database;

        internal Table ParentTable
        {
            get
            {
                for (var o = this; o != null; o = o.Parent)
                    if (o is Table t) return t;
                return null;
            }
        }

        /// <summary>A deep copy that belongs to no parent (a JSON round trip).</summary>
        public MetadataObject Clone() => JsonSerializer.CloneObject(this);

        public virtual void Dispose() { }

        /// <summary>Marks this object and everything below it removed.</summary>
        internal void MarkRemoved()
        {
            IsRemoved = true;
            foreach (var child in JsonSerializer.ChildObjects(this)) child.MarkRemoved();
        }

        /// <summary>Clears the removed mark of this object and everything below it (it was added again).</summary>
        internal void MarkRestored()
        {
            IsRemoved = false;
            foreach (var child in JsonSerializer.ChildObjects(this)) child.MarkRestored();
        }

        public override string ToString() => this is NamedMetadataObject n ? n.Name : ObjectType.ToString();
    }

    public abstract class NamedMetadataObject : MetadataObject
    {
        public virtual string Name { get; set; }

        [NoJson] public virtual string LineageTag { get; set; }

        [NoJson] public virtual string SourceLineageTag { get; set; }

        public override string ToString() => Name;
    }

    /// <summary>The items of one parent: setting Parent on Add, IsRemoved on Remove.</summary>
    public abstract class MetadataObjectCollection<T, P> : IMetadataObjectCollection, ICollection<T>, IReadOnlyList<T>
        where T : MetadataObject where P : MetadataObject
    {
        private readonly List<T> items = new List<T>();

        protected MetadataObjectCollection(P parent) { Parent = parent; }

        public P Parent { get; }

        public int Count => items.Count;

        public bool IsReadOnly => false;

        public T this[int index] => items[index];

        Type IMetadataObjectCollection.ItemType => typeof(T);

        void IMetadataObjectCollection.AddObject(MetadataObject obj) => Add((T)obj);

        public virtual void Add(T item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (item.Parent != null && !item.IsRemoved)
                throw new InvalidOperationException($"The {item.ObjectType} '{item}' already belongs to a collection.");
            Validate(item);
            items.Add(item);
            item.Parent = Parent;
            item.MarkRestored();
        }

        protected virtual void Validate(T item) { }

        public bool Remove(T item)
        {
            if (item == null || !items.Remove(item)) return false;
            item.MarkRemoved();
            item.Parent = null;
            return true;
        }

        public void RemoveAt(int index) => Remove(items[index]);

        public void Clear()
        {
            foreach (var item in items.ToList()) Remove(item);
        }

        public bool Contains(T item) => items.Contains(item);

        public int IndexOf(T item) => items.IndexOf(item);

        public void CopyTo(T[] array, int arrayIndex) => items.CopyTo(array, arrayIndex);

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();

        /// <summary>Moves an item to another position (the order the JSON keeps).</summary>
        public void Move(int fromIndex, int toIndex)
        {
            var item = items[fromIndex];
            items.RemoveAt(fromIndex);
            items.Insert(toIndex, item);
        }
    }

    /// <summary>Items with unique names (compared case-insensitively, as the engine does).</summary>
    public abstract class NamedMetadataObjectCollection<T, P> : MetadataObjectCollection<T, P>
        where T : NamedMetadataObject where P : MetadataObject
    {
        protected NamedMetadataObjectCollection(P parent) : base(parent) { }

        public T this[string name] => Find(name) ?? throw new KeyNotFoundException($"No object named '{name}' in the collection.");

        protected override void Validate(T item)
        {
            if (item.Name != null && ContainsName(item.Name))
                throw new ArgumentException($"An object named '{item.Name}' already exists in the collection.");
        }

        public T Find(string name) => this.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));

        public bool Contains(string name) => Find(name) != null;

        public bool ContainsName(string name) => Find(name) != null;

        public bool Remove(string name) => Remove(Find(name));

        public T FindByLineageTag(string lineageTag) =>
            lineageTag == null ? null : this.FirstOrDefault(i => i.LineageTag == lineageTag);

        /// <summary>The prefix itself when free, else the prefix followed by the lowest free number.</summary>
        public string GetNewName(string prefix = null)
        {
            prefix ??= typeof(T).Name;
            if (!ContainsName(prefix)) return prefix;
            for (int i = 1; ; i++)
            {
                var name = prefix + " " + i;
                if (!ContainsName(name)) return name;
            }
        }

        public string GetNewName() => GetNewName(null);
    }

    public class Annotation : NamedMetadataObject
    {
        public override ObjectType ObjectType => ObjectType.Annotation;
        public string Value { get; set; }
        public new Annotation Clone() => (Annotation)base.Clone();
    }

    public sealed class AnnotationCollection : NamedMetadataObjectCollection<Annotation, MetadataObject>
    {
        internal AnnotationCollection(MetadataObject parent) : base(parent) { }
    }

    public abstract class ExtendedProperty : NamedMetadataObject
    {
        public override ObjectType ObjectType => ObjectType.ExtendedProperty;
        public abstract ExtendedPropertyType Type { get; }
    }

    public class StringExtendedProperty : ExtendedProperty
    {
        public override ExtendedPropertyType Type => ExtendedPropertyType.String;
        public string Value { get; set; }
    }

    /// <summary>Value holds the JSON text; the .bim file holds it as a JSON value.</summary>
    public class JsonExtendedProperty : ExtendedProperty
    {
        public override ExtendedPropertyType Type => ExtendedPropertyType.Json;
        [JsonRaw] public string Value { get; set; }
    }

    public sealed class ExtendedPropertyCollection : NamedMetadataObjectCollection<ExtendedProperty, MetadataObject>
    {
        internal ExtendedPropertyCollection(MetadataObject parent) : base(parent) { }
    }

    public class ChangedProperty : MetadataObject
    {
        public override ObjectType ObjectType => ObjectType.ChangedProperty;
        public string Property { get; set; }
    }

    public sealed class ChangedPropertyCollection : MetadataObjectCollection<ChangedProperty, MetadataObject>
    {
        internal ChangedPropertyCollection(MetadataObject parent) : base(parent) { }
        public bool Contains(string property) => this.Any(p => p.Property == property);
    }

    /// <summary>A reference from one object to another, kept by name until it can be resolved.</summary>
    internal sealed class ObjectRef<T> where T : NamedMetadataObject
    {
        private T target;
        private string name;

        public T Get(Func<string, T> resolve)
        {
            if (target == null && name != null)
            {
                target = resolve(name);
                if (target != null) name = null;
            }
            return target;
        }

        public void Set(T value) { target = value; name = null; }

        public string Name
        {
            get => target?.Name ?? name;
            set { target = null; name = value; }
        }
    }
}
