using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using WelriTia.TOMWrapper.Serialization;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper.Serialization
{
    /// <summary>
    /// Objects copied from a model as JSON (what the clipboard holds): each object's TMSL with its kind,
    /// and, when asked for, its translated names, the perspectives it is in and its table's role
    /// filters. The instance ID tells the process the objects were copied in.
    /// </summary>
    public sealed class ObjectJsonContainer
    {
        internal ObjectJsonContainer(string instanceId, IReadOnlyList<JObject> objects)
        {
            InstanceID = instanceId;
            Objects = objects;
        }

        public string InstanceID { get; }
        /// <summary>Each object: "type" (the wrapper's type name), "object" (its TMSL) and the extra parts.</summary>
        internal IReadOnlyList<JObject> Objects { get; }
        public int Count => Objects.Count;
    }

    public static class Serializer
    {
        /// <summary>The ID of this process's objects (pasting into the model they came from is a move when asked for).</summary>
        internal static readonly string InstanceID = Guid.NewGuid().ToString();

        /// <summary>The objects of copied JSON; null when the text holds none.</summary>
        public static ObjectJsonContainer ParseObjectJsonContainer(string json)
        {
            var root = JObject.Parse(json);
            if (root["objects"] is not JArray objects) return null;
            return new ObjectJsonContainer((string)root["instanceId"], objects.OfType<JObject>().ToList());
        }
    }

    public static class ObjectSerializerExtensions
    {
        /// <summary>The objects as the JSON of an <see cref="ObjectJsonContainer"/>.</summary>
        public static string SerializeObjects(this IEnumerable<TabularNamedObject> objects, bool includeTranslations, bool includePerspectives,
            bool includeRLS, bool includeOLS, bool includeInstanceID)
        {
            var array = new JArray();
            foreach (var obj in objects)
            {
                var item = new JObject
                {
                    ["type"] = obj.GetType().Name,
                    ["object"] = JObject.Parse(TOM.JsonSerializer.SerializeObject(obj.MetadataObject, TabularObject.RenewMetadataOptions))
                };
                var model = obj.Handler.Database.Model;
                if (includeTranslations)
                    item["translations"] = new JObject(model.Cultures
                        .Select(c => (c.Name, Translation: c.ObjectTranslations[obj.MetadataObject, TOM.TranslatedProperty.Caption]?.Value))
                        .Where(t => t.Translation != null).Select(t => new JProperty(t.Name, t.Translation)));
                if (includePerspectives && obj is ITabularPerspectiveObject perspectiveObject)
                    item["perspectives"] = new JArray(model.Perspectives.Select(p => p.Name).Where(p => perspectiveObject.InPerspective[p]));
                if ((includeRLS || includeOLS) && obj is Table table)
                    item["roles"] = new JObject(model.Roles.Select(r => (r.Name, Permission: r.TablePermissions.Find(table.Name)))
                        .Where(r => r.Permission != null)
                        .Select(r => new JProperty(r.Name, new JObject
                        {
                            ["filterExpression"] = includeRLS ? r.Permission.FilterExpression : null
                        })));
                array.Add(item);
            }
            var root = new JObject { ["objects"] = array };
            if (includeInstanceID) root["instanceId"] = Serializer.InstanceID;
            return root.ToString();
        }
    }
}

namespace WelriTia.TOMWrapper
{
    /// <summary>An object that is shown or hidden per perspective.</summary>
    public interface ITabularPerspectiveObject : ITabularNamedObject
    {
        PerspectiveIndexer InPerspective { get; }
    }

    public abstract partial class Column : ITabularPerspectiveObject { }
    public sealed partial class Measure : ITabularPerspectiveObject { }

    public sealed partial class ModelActions
    {
        /// <summary>
        /// Adds copies of the container's objects, as one undo step: tables to the model; columns,
        /// measures and hierarchies to the table of the target (the target itself, or the table of the
        /// object or folder selected). A name already taken gets a new one. With the options' MoveObjects, an object
        /// copied from this model that still stands in another table is moved there instead. Objects
        /// that have no place at the target are left out; the user is told when none could be pasted.
        /// </summary>
        public IList<ITabularNamedObject> InsertObjects(ObjectJsonContainer container,
            Func<string, string, MessageBoxButtons, MessageBoxIcon, DialogResult> questionCallback, ITabularNamedObject target, IInsertOptions insertOptions)
        {
            var moveObjects = (insertOptions as InsertOptions)?.MoveObjects == true;
            var model = handler.Model;
            var table = target as Table ?? (target as ITabularTableObject)?.Table ?? ((target as Folder)?.Container as Table);
            var inserted = new List<ITabularNamedObject>();
            handler.BeginUpdate("Paste");
            foreach (var item in container.Objects)
            {
                var type = (string)item["type"];
                var json = (JObject)item["object"];
                var name = (string)json["name"];
                if (moveObjects && container.InstanceID == Serializer.InstanceID && type == nameof(Measure) && table != null
                    && model.AllMeasures.FirstOrDefault(m => m.Name == name && m.Table != table) is { } existing)
                {
                    inserted.Add(MoveObject(existing, table, true, null));
                    continue;
                }
                ITabularObjectCollection collection; Type tomType;
                switch (type)
                {
                    case nameof(Table) or nameof(CalculatedTable) or nameof(CalculationGroupTable):
                        collection = model.Tables; tomType = typeof(TOM.Table); break;
                    case nameof(Measure) when table != null:
                        collection = table.Measures; tomType = typeof(TOM.Measure); break;
                    case nameof(DataColumn) or nameof(CalculatedColumn) when table is not null and not CalculatedTable:
                        collection = table.Columns; tomType = typeof(TOM.Column); break;
                    case nameof(Hierarchy) when table != null:
                        collection = table.Hierarchies; tomType = typeof(TOM.Hierarchy); break;
                    default:
                        continue;
                }
                json["name"] = NewName(collection, name);
                var obj = (TabularNamedObject)TabularObjectHelper.Restore(collection, tomType, json.ToString());
                ApplyExtras(obj, item);
                inserted.Add(obj);
            }
            handler.EndUpdate();
            if (inserted.Count == 0 && container.Count > 0)
                questionCallback(LocalizableStrings.UnableToPerformInsertGeneric, "Paste", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return inserted;
        }

        /// <summary>The name, or a new one when the collection already holds it.</summary>
        private static string NewName(ITabularObjectCollection collection, string name) => collection switch
        {
            TabularNamedObjectCollection<Table> c => c.Contains(name) ? c.GetNewName(name) : name,
            TabularNamedObjectCollection<Measure> c => c.Contains(name) ? c.GetNewName(name) : name,
            TabularNamedObjectCollection<Column> c => c.Contains(name) ? c.GetNewName(name) : name,
            TabularNamedObjectCollection<Hierarchy> c => c.Contains(name) ? c.GetNewName(name) : name,
            _ => name
        };

        private void ApplyExtras(TabularNamedObject obj, JObject item)
        {
            var model = handler.Database.Model;
            if (item["translations"] is JObject translations)
                foreach (var t in translations.Properties().Where(t => model.Cultures.Contains(t.Name)))
                    model.Cultures[t.Name].ObjectTranslations.SetTranslation(obj.MetadataObject, TOM.TranslatedProperty.Caption, (string)t.Value);
            if (item["perspectives"] is JArray perspectives && obj is ITabularPerspectiveObject perspectiveObject)
                foreach (var p in perspectives.Select(p => (string)p).Where(model.Perspectives.Contains))
                    perspectiveObject.InPerspective[p] = true;
            if (item["roles"] is JObject roles && obj is Table table)
                foreach (var r in roles.Properties().Where(r => model.Roles.Contains(r.Name)))
                {
                    var permission = handler.Model.Roles[r.Name].AddOrGetTablePermission(table);
                    if ((string)r.Value["filterExpression"] is { } filter) permission.FilterExpression = filter;
                }
        }
    }

}
