/*
 * Capability interfaces of the wrapper objects. ITabularObject is the base, and
 * ITabularNamedObject adds a name, deletion and reference handling. Containers expose their
 * children, and IFolderObject joins a named object to the container whose display folders it
 * appears in. Folder implements these interfaces without TOM metadata behind it.
 * ITabularObjectCollection is what the helpers use to add, remove, find and reorder objects in
 * their parent's collection.
 */
using System.ComponentModel;
using WelriTia.TOMWrapper.Utils;

namespace WelriTia.TOMWrapper
{
    public interface IHandlerObject { TabularModelHandler Handler { get; } }

    public interface ITabularObject : INotifyPropertyChanged
    {
        ObjectType ObjectType { get; }
        Model Model { get; }
        bool IsRemoved { get; }
        /// <summary>
        /// Folder and Database implement this as a no-op.
        /// </summary>
        void ReapplyReferences();
    }

    public interface INamedObject { string Name { get; set; } }

    public interface ITabularNamedObject : ITabularObject, INamedObject, IHandlerObject
    {
        /// <summary>
        /// Folder, which has no metadata, returns -1.
        /// </summary>
        int MetadataIndex { get; }
        bool CanDelete();
        /// <summary>
        /// The message gives the reason a delete is refused. Model always refuses and sets one.
        /// </summary>
        bool CanDelete(out string message);
        bool CanEditName();
        void Delete();
        /// <summary>
        /// Folder implements this as a no-op.
        /// </summary>
        void RemoveReferences();
    }

    public interface ITabularTableObject : ITabularNamedObject { Table Table { get; } }

    public interface ITabularObjectContainer : ITabularNamedObject
    {
        /// <summary>
        /// Folder builds display-folder contents from its container's children.
        /// </summary>
        IEnumerable<ITabularNamedObject> GetChildren();
    }

    public interface ITabularObjectContainerObject { ITabularObjectContainer Container { get; } }

    public interface IHideableObject { bool IsHidden { get; set; } bool IsVisible { get; } }

    public interface IDescriptionObject { string Description { get; set; } }

    public interface ILineageTagObject { string LineageTag { get; set; } string SourceLineageTag { get; set; } }

    public interface ITomErrorMessageObject { string ErrorMessage { get; } ObjectState State { get; } }

    public interface IFolderObject : ITabularNamedObject, ITabularObjectContainerObject
    {
        /// <summary>
        /// May hold several paths separated by ';'. The folder helpers split it, normalize each
        /// path and rename folders path by path.
        /// </summary>
        string DisplayFolder { get; set; }
        /// <summary>
        /// May be null, as it is on Folder. GetDisplayFolder reads it with a null-conditional and
        /// falls back to DisplayFolder.
        /// </summary>
        TranslationIndexer TranslatedDisplayFolders { get; }
    }

    public interface IExpressionObject : ITabularNamedObject
    {
        IEnumerable<ExpressionProperty> GetExpressionProperties();
        string GetExpression(ExpressionProperty expressionProperty);
        void SetExpression(ExpressionProperty expressionProperty, string expression);
        /// <summary>
        /// Null when the object has no expression to open first.
        /// </summary>
        ExpressionProperty? DefaultExpressionProperty { get; }
    }

    /// <summary>An object whose DAX refers to other objects.</summary>
    public interface IDaxDependantObject : IExpressionObject
    {
        DependsOnList DependsOn { get; }
    }

    /// <summary>An object that DAX can refer to.</summary>
    public interface IDaxObject : ITabularNamedObject
    {
        string DaxObjectName { get; }
        string DaxObjectFullName { get; }
        string DaxTableName { get; }
        ReferencedByList ReferencedBy { get; }
    }

    public interface IAnnotationObject : ITabularObject
    {
        string GetAnnotation(string name);
        string GetAnnotation(int index);
        bool HasAnnotation(string name);
        IEnumerable<string> GetAnnotations();
        int GetAnnotationsCount();
        string GetNewAnnotationName();
        /// <summary>
        /// The undoable flag selects whether the change is recorded for undo.
        /// </summary>
        void SetAnnotation(string name, string value, bool undoable);
        void SetAnnotation(int index, string value, bool undoable);
        void RemoveAnnotation(string name, bool undoable);
    }

    public interface IExtendedPropertyObject : ITabularObject
    {
        string GetExtendedProperty(string name);
        ExtendedPropertyType GetExtendedPropertyType(string name);
        IEnumerable<string> GetExtendedProperties();
        void SetExtendedProperty(string name, string value, ExtendedPropertyType type, bool undoable);
        void SetExtendedProperty(int index, string value, ExtendedPropertyType type, bool undoable);
        void RemoveExtendedProperty(string name, bool undoable);
    }

    public interface IChangedPropertiesObject
    {
        ICollection<Microsoft.AnalysisServices.Tabular.ChangedProperty> GetTomChangedPropertiesCollection();
    }

    public interface IClonableObject
    {
        /// <summary>
        /// The clone is placed under newParent with the given name. Translations are copied only
        /// when includeTranslations is true.
        /// </summary>
        TabularNamedObject Clone(string newName, bool includeTranslations, TabularNamedObject newParent);
    }

    /// <summary>Where objects that are inserted or moved land.</summary>
    public interface IInsertOptions { }

    /// <summary>The user's insert options: whether a measure pasted from this model into another table moves there.</summary>
    public sealed class InsertOptions : IInsertOptions
    {
        public bool MoveObjects { get; set; }
    }

    public interface ITabularObjectCollection : System.Collections.IEnumerable
    {
        string CollectionName { get; }
        TabularObject Parent { get; }
        TabularModelHandler Handler { get; }
        int Count { get; }
        /// <summary>
        /// Takes object rather than TabularObject, so any value can be tested.
        /// </summary>
        bool Contains(object value);
        void Add(TabularObject item);
        void Remove(TabularObject item);
        /// <summary>
        /// Helpers.MoveTo treats a negative result as "not in this collection".
        /// </summary>
        int IndexOf(TabularObject item);
    }
}
