/*
 * Records one property change on a tabular object so it can be undone and redone by writing the
 * old or new value back through TabularPropertyAccessor. The constructor captures the model, the
 * object's path and a weak reference to it, and seeds a static path-keyed cache with the instance.
 * It also resolves the PropertyInfo once and flags the change as semantic for a fixed set of
 * object types and property names. Undo and Redo find the target again by path, first from the
 * cache and then from the model, and do nothing when the path no longer resolves. GetObject tries
 * the weak reference first.
 */
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace WelriTia.TOMWrapper.Undo
{
    class UndoPathPropertyChangedAction : IUndoAction
    {
        /// <summary>
        /// Optional, and passed unchanged to TabularPropertyAccessor.SetValue on both undo and
        /// redo.
        /// </summary>
        public readonly string index;
        private readonly Model model;
        public readonly object newValue;
        public readonly string objectPath;
        /// <summary>
        /// Held weakly so the action does not keep the object alive; only GetObject reads it.
        /// </summary>
        private readonly System.WeakReference<TabularObject> target;
        private readonly System.Type objectType;
        public readonly object oldValue;

        // Recently resolved objects, keyed by object path. The cache holds weak
        // references so it never extends the lifetime of an object, and lookups
        // by path reuse a live instance instead of resolving it from the model.
        private static readonly Dictionary<string, WeakReference> ObjectCache =
            new Dictionary<string, WeakReference>(StringComparer.OrdinalIgnoreCase);

        public UndoPathPropertyChangedAction(TabularObject tabularObject, string propertyName, object oldValue,
            object newValue, string index = null)
        {
            model = tabularObject.Model;
            objectPath = TabularObjectHelper.GetObjectPath(tabularObject);
            target = new WeakReference<TabularObject>(tabularObject);
            // Overwrites any existing entry for this path, so the first undo or redo finds this
            // instance without a model lookup. Keys ignore case, so "Sales" and "sales" share one
            // entry.
            ObjectCache[objectPath] = new WeakReference(tabularObject);
            this.oldValue = oldValue;
            this.newValue = newValue;
            objectType = tabularObject.GetType();
            // Property reports this PropertyInfo's Name rather than the propertyName argument.
            PropertyInfo = TabularPropertyAccessor.ResolveProperty(objectType, propertyName);
            this.index = index;


            ActionName = GetActionNameFromProperty(propertyName);

            // The names are compared with case-sensitive ==. For example, a Measure with
            // "Expression" is semantic and a Measure with "Description" is not. Any property on
            // other object types leaves SemanticChange at its default of false.
            switch(tabularObject.ObjectType)
            {
                case ObjectType.CalculationGroupTable:
                case ObjectType.Column:
                case ObjectType.Measure:
                case ObjectType.Relationship:
                case ObjectType.Table:
                case ObjectType.Hierarchy:
                case ObjectType.Level:
                case ObjectType.CalculationGroup:
                    SemanticChange = propertyName == "IsHidden" ||
                        propertyName == "Name" ||
                        propertyName == "DataType" ||
                        propertyName == "InferredDataType" ||
                        propertyName == "DetailRowsExpression" ||
                        propertyName == "FormatStringExpression" ||
                        propertyName == "KPI" ||
                        propertyName == "Expression" ||
                        propertyName == "DefaultDetailRowsExpression" ||
                        propertyName == "FromColumn" ||
                        propertyName == "FromTable" ||
                        propertyName == "ToColumn" ||
                        propertyName == "ToTable" ||
                        propertyName == "CrossFilteringBehavior" || propertyName == "IsActive";
                    break;
                default:
                    break;
            }

        }
        public PropertyInfo PropertyInfo { get; }
        public string Property => PropertyInfo.Name;

        /// <summary>
        /// A property change never adds, removes or moves objects, so it never reports a tree
        /// change.
        /// </summary>
        public bool TreeStructureChanged => false;

        public bool Consequent { get; set; }

        public string GetSummary()
        {
            return ActionName;
        }

        public bool SemanticChange { get; }

        public string ActionName { get; }

        public void Undo()
        {
            // Resolves by path instead of using the weak target, so the value lands on whatever
            // object now holds that path in the model.
            var tabularObject = ResolveInModel();
            if (tabularObject is null)
                return;
            TabularPropertyAccessor.SetValue(tabularObject, PropertyInfo, index, oldValue);
        }

        public void Redo()
        {
            var tabularObject = ResolveInModel();
            if (tabularObject is null)
                return;
            TabularPropertyAccessor.SetValue(tabularObject, PropertyInfo, index, newValue);
        }

        public TabularObject GetObject()
        {
            TabularObject tabularObject;
            // This returns the original instance while it has not been collected, even if it is no
            // longer in the model. The path is used only after collection.
            if (target.TryGetTarget(out tabularObject))
                return tabularObject;
            return ResolveInModel();
        }

        // Uses the cached object only when it belongs to this action's model.
        private TabularObject ResolveInModel()
        {
            var tabularObject = TryGetCached(objectPath, () => TabularObjectHelper.ResolveObject(model, objectPath));
            // The cache is static and shared by every model, so an entry from another model with
            // the same path is rejected here. This direct lookup is not written back to the cache.
            if (tabularObject is not null && !ReferenceEquals(tabularObject.Model, model))
                tabularObject = TabularObjectHelper.ResolveObject(model, objectPath);
            return tabularObject;
        }

        public static string GetActionNameFromProperty(string propertyName)
        {
            return $"Set Property '{propertyName}'";
        }

        // Returns the cached object for the path while it is alive and not removed;
        // otherwise resolves it through cacheMissedHandler and caches the result.
        private static TabularObject TryGetCached(string path, Func<TabularObject> cacheMissedHandler)
        {
            WeakReference reference;
            // An entry that has been collected, is not a TabularObject or is marked removed falls
            // through to a fresh resolution.
            if (ObjectCache.TryGetValue(path, out reference) && reference.IsAlive)
            {
                var cached = reference.Target as TabularObject;
                if (cached is not null && cached.IsRemoved is false)
                    return cached;
            }

            var resolved = cacheMissedHandler.Invoke();
            // If the resolved value is null, the stored reference is never alive, so the next call
            // resolves again.
            ObjectCache[path] = new WeakReference(resolved);
            return resolved;
        }
    }
}
