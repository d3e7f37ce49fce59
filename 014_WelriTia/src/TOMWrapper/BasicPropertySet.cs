/*
 * Builds, in the static constructor, two tables keyed by object type: the ordered fields of the
 * Basic view, and the property names those fields cover. The names include properties that
 * composite fields write on other object types. GetFields returns the list of the nearest type in
 * the base-type chain that has one. IsBasicProperty searches the name sets over the whole chain
 * and then falls back to expression members. GetAdvancedValueProperties, and through it
 * CountAdvancedValues, walks an object's browsable descriptors, skips basic, uncounted and
 * non-editable ones, and yields those holding a value. Value types are compared against a default
 * TOM object cached per metadata type.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WelriTia.PropertyGridUI;

namespace WelriTia.TOMWrapper
{
    /// <summary>
    /// The properties presented in the Basic view, per object type.
    ///
    /// Fields needing plural inputs are folded into a single composite field. Everything else sits behind the
    /// advanced count, which reads the same declarations through <see cref="IsBasicProperty"/>.
    /// </summary>
    internal static class BasicPropertySet
    {
        /// <summary>
        /// One entry per Define call, holding the fields in declaration order, which is the order
        /// GetFields hands back; defining a type twice makes Add throw and fails the type
        /// initializer.
        /// </summary>
        private static readonly Dictionary<Type, IReadOnlyList<BasicField>> fieldsByType = new();
        /// <summary>
        /// Filled only through BasicNames, so types that are merely written by a composite, such as
        /// Database or CalculationGroup, get a name set without any field list.
        /// </summary>
        private static readonly Dictionary<Type, HashSet<string>> basicByType = new();

        /// <summary>
        /// Properties of a structured data source's address. Each is shown only when it is set.</summary>
        private static readonly string[] structuredAddress = { "Server", "Database", "Url", "Path", "ConnectionString", "Account",
            "Domain", "EmailAddress", "AddressModel", "Object", "Property", "Resource", "Schema", "View", "ContentType", "Query" };

        /// <summary>
        /// Holds one default-constructed metadata object per metadata type, created by
        /// Activator.CreateInstance, which needs a public parameterless constructor; GetOrAdd may
        /// run the factory more than once under contention but keeps a single instance.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, object> tomDefaults = new();

        /// <summary>
        /// Members that are never counted as advanced values.</summary>
        private static readonly HashSet<string> notCountedProperties = new(StringComparer.Ordinal)
        {
            "LineageTag", "SourceLineageTag", "IsDataTypeInferred", "IsNameInferred",
            "DefaultPowerBIDataSourceVersion", "Synonyms"
        };

        /// <summary>
        /// Every entry of both tables is created here, so all reads later see a complete,
        /// unchanging set.
        /// </summary>
        static BasicPropertySet()
        {
            // HomeTable is a composite with no writes, so it registers no property name; only the
            // five plain fields become basic for Measure.
            Define<Measure>(
                P(nameof(Measure.Name)),
                C(BasicFieldKind.Measure_HomeTable, "HomeTable", multiSelect: true),
                P(nameof(Measure.Description)),
                P(nameof(Measure.DisplayFolder)),
                P(nameof(Measure.IsHidden)),
                P(nameof(Measure.FormatString)));

            Define<KPI>(
                P(nameof(KPI.Description)),
                P(nameof(KPI.StatusDescription)),
                P(nameof(KPI.StatusGraphic)),
                P(nameof(KPI.TargetDescription)),
                P(nameof(KPI.TargetFormatString)),
                P(nameof(KPI.TrendDescription)),
                P(nameof(KPI.TrendGraphic)));

            // Kept in a variable so DataColumn can reuse the same field instances with one field
            // spliced in.
            var columnFields = new BasicField[]
            {
                P(nameof(Column.Name)),
                P(nameof(Column.Description)),
                P(nameof(Column.DisplayFolder)),
                P(nameof(Column.IsHidden)),
                P(nameof(Column.DataType)),
                P(nameof(Column.FormatString)),
                P(nameof(Column.SortByColumn)),
                P(nameof(Column.DataCategory)),
                P(nameof(Column.SummarizeBy)),
                P(nameof(Column.IsNullable))
            };
            Define<Column>(columnFields);
            // Builds Name through FormatString, then SourceColumn, then SortByColumn through
            // IsNullable; were SortByColumn absent, TakeWhile would take everything and SkipWhile
            // nothing, putting SourceColumn last.
            var dataColumnFields = new List<BasicField>();
            dataColumnFields.AddRange(columnFields.TakeWhile(f => f.Name != nameof(Column.SortByColumn)));
            dataColumnFields.Add(P(nameof(DataColumn.SourceColumn)));
            dataColumnFields.AddRange(columnFields.SkipWhile(f => f.Name != nameof(Column.SortByColumn)));
            // DataColumn gets its own entry, so GetFields stops here instead of falling back to
            // the Column list.
            Define<DataColumn>(dataColumnFields.ToArray());

            // Each composite here marks a property on another type as basic: Column.IsKey,
            // Partition.Mode, and TablePermission.FilterExpression alongside
            // Table.RowLevelSecurity.
            Define<Table>(
                P(nameof(Table.Name)),
                P(nameof(Table.Description)),
                C(BasicFieldKind.Column_KeyColumn, "KeyColumn", multiSelect: false, W<Column>(nameof(Column.IsKey))),
                P(nameof(Table.IsHidden)),
                P(nameof(Table.DataCategory)),
                C(BasicFieldKind.Partition_StorageMode, "StorageMode", multiSelect: true, W<Partition>(nameof(Partition.Mode))),
                C(BasicFieldKind.TablePermission_RowLevelSecurity, "RowLevelSecurity", multiSelect: false, W<Table>(nameof(Table.RowLevelSecurity)), W<TablePermission>(nameof(TablePermission.FilterExpression))));

            // Precedence writes to both the table and CalculationGroup, so both names stop
            // counting as advanced; since IsBasicProperty walks base types, names registered on a
            // base type also count here.
            Define<CalculationGroupTable>(
                P(nameof(CalculationGroupTable.Name)),
                P(nameof(CalculationGroupTable.Description)),
                P(nameof(CalculationGroupTable.IsHidden)),
                C(BasicFieldKind.CalculationGroup_Items, "CalculationItems", multiSelect: false, W<CalculationItem>(nameof(CalculationItem.Name)), W<CalculationItem>(nameof(CalculationItem.Ordinal))),
                C(BasicFieldKind.CalculationGroup_Precedence, "CalculationGroupPrecedence", multiSelect: false, W<CalculationGroupTable>(nameof(CalculationGroupTable.CalculationGroupPrecedence)), W<CalculationGroup>(nameof(CalculationGroup.Precedence))));

            // The relationship has only composites for its ends and cardinality; they register
            // FromColumn, ToColumn, FromCardinality and ToCardinality, so these stay out of the
            // advanced count.
            Define<SingleColumnRelationship>(
                C(BasicFieldKind.Relationship_FromColumn, "FromEnd", multiSelect: false, W<SingleColumnRelationship>(nameof(SingleColumnRelationship.FromColumn))),
                C(BasicFieldKind.Relationship_Cardinality, "Cardinality", multiSelect: true, W<SingleColumnRelationship>(nameof(SingleColumnRelationship.FromCardinality)), W<SingleColumnRelationship>(nameof(SingleColumnRelationship.ToCardinality))),
                C(BasicFieldKind.Relationship_ToColumn, "ToEnd", multiSelect: false, W<SingleColumnRelationship>(nameof(SingleColumnRelationship.ToColumn))),
                P(nameof(SingleColumnRelationship.IsActive)),
                P(nameof(SingleColumnRelationship.CrossFilteringBehavior)));

            // Levels registers Name, Ordinal and Column on Level, which the Level definition below
            // also registers; the sets ignore the repeats.
            Define<Hierarchy>(
                P(nameof(Hierarchy.Name)),
                P(nameof(Hierarchy.Description)),
                P(nameof(Hierarchy.DisplayFolder)),
                P(nameof(Hierarchy.IsHidden)),
                C(BasicFieldKind.Hierarchy_Levels, "Levels", multiSelect: false, W<Level>(nameof(Level.Name)), W<Level>(nameof(Level.Ordinal)), W<Level>(nameof(Level.Column))));

            Define<Level>(
                P(nameof(Level.Name)),
                P(nameof(Level.Description)),
                P(nameof(Level.Column)));

            Define<CalculationItem>(
                P(nameof(CalculationItem.Name)),
                P(nameof(CalculationItem.Description)),
                P(nameof(CalculationItem.Ordinal)),
                C(BasicFieldKind.FormatStringDefinition, "FormatStringDefinition", multiSelect: false, W<CalculationItem>(nameof(CalculationItem.FormatStringExpression))));

            // Cultures carries no writes, so it only adds a row; the compatibility composites
            // register their properties on Database, not on Model.
            Define<Model>(
                P(nameof(Model.Name)),
                P(nameof(Model.Description)),
                C(BasicFieldKind.Model_CompatibilityMode, "CompatibilityMode", multiSelect: false, W<Database>(nameof(Database.CompatibilityMode))),
                C(BasicFieldKind.Model_CompatibilityLevel, "CompatibilityLevel", multiSelect: false, W<Database>(nameof(Database.CompatibilityLevel))),
                C(BasicFieldKind.Model_Cultures, "Cultures", multiSelect: false),
                P(nameof(Model.DiscourageImplicitMeasures)));

            // Reuses the same kind as the table's row-level security field, with the role's own
            // RowLevelSecurity as first write.
            Define<ModelRole>(
                P(nameof(ModelRole.Name)),
                P(nameof(ModelRole.Description)),
                P(nameof(ModelRole.ModelPermission)),
                C(BasicFieldKind.TablePermission_RowLevelSecurity, "RowLevelSecurity", multiSelect: false, W<ModelRole>(nameof(ModelRole.RowLevelSecurity)),
                                                                        W<TablePermission>(nameof(TablePermission.FilterExpression))));
            // Its only field has no writes, so TablePermission's basic names come solely from the
            // FilterExpression writes above.
            Define<TablePermission>(
                C(BasicFieldKind.TablePermission_Table, "PermissionTable", multiSelect: false));

            Define<Perspective>(
                P(nameof(Perspective.Name)),
                P(nameof(Perspective.Description)),
                C(BasicFieldKind.Perspectives, "OpenPerspectiveEditor", multiSelect: false));

            Define<Culture>(
                P(nameof(Culture.Name)),
                C(BasicFieldKind.OpenTranslationEditor, "OpenTranslationEditor", multiSelect: false));

            Define<DataSource>(
                P(nameof(DataSource.Name)),
                P(nameof(DataSource.Description)));
            // Gets a list of its own, so GetFields never falls back to a base type's list for it.
            Define<ProviderDataSource>(
                P(nameof(ProviderDataSource.Name)),
                P(nameof(ProviderDataSource.Description)),
                P(nameof(ProviderDataSource.ConnectionString)));

            // The address of a structured source is split into its parts, each shown only where it is set.
            var structuredSource = new List<BasicField>
            {
                P(nameof(StructuredDataSource.Name)),
                P(nameof(StructuredDataSource.Description)),
                P(nameof(StructuredDataSource.Protocol))
            };
            // Each address part is a plain field whose ShownWhenSet is its own name, made by
            // copying with a with expression; all sixteen names become basic for
            // StructuredDataSource and so never enter the advanced count, set or not.
            structuredSource.AddRange(structuredAddress.Select(name => P(name) with { ShownWhenSet = name }));
            structuredSource.Add(P(nameof(StructuredDataSource.AuthenticationKind)));
            Define<StructuredDataSource>(structuredSource.ToArray());

            Define<Partition>(
                P(nameof(Partition.Name)),
                P(nameof(Partition.Description)));

            Define<Function>(
                P(nameof(Function.Name)),
                P(nameof(Function.Description)),
                P(nameof(Function.IsHidden)));

            Define<Calendar>(
                P(nameof(Calendar.Name)),
                P(nameof(Calendar.Description)),
                C(BasicFieldKind.Calendar_ColumnMappings, "ColumnMappings", multiSelect: false, W<Calendar>(nameof(Calendar.ColumnMappings)),
                                                                      W<TimeUnitColumnAssociation>(nameof(TimeUnitColumnAssociation.TimeUnit)),
                                                                      W<TimeUnitColumnAssociation>(nameof(TimeUnitColumnAssociation.PrimaryColumn))));

            Define<NamedExpression>(
                P(nameof(NamedExpression.Name)),
                P(nameof(NamedExpression.Description)));

            // These two are the only plain fields that disallow multi-select.
            Define<Folder>(P(nameof(Folder.Name), multiSelect: false));
            Define<TableGroup>(P(nameof(TableGroup.Name), multiSelect: false));
        }

        /// <summary>A plain property, editable through the ordinary descriptor.</summary>
        private static BasicField P(string propertyName, bool multiSelect = true) =>
            new(propertyName, BasicFieldKind.Property, multiSelect, Array.Empty<BasicWrite>());

        /// <summary>A composite field, presented as a whole; its name is the key of its caption.</summary>
        private static BasicField C(BasicFieldKind kind, string name, bool multiSelect, params BasicWrite[] writes) =>
            new(name, kind, multiSelect, writes);

        /// <summary>
        /// Names the type a composite writes to, which Define uses to register the property on that
        /// type rather than on the defining one.
        /// </summary>
        private static BasicWrite W<T>(string propertyName) => new(typeof(T), propertyName);

        /// <summary>
        /// Composites without writes contribute nothing to the name sets, only to the field list.
        /// </summary>
        private static void Define<T>(params BasicField[] fields)
        {
            // Dictionary.Add throws on a repeated type. Only non-composite fields register their
            // own names, because a composite's name is its caption key rather than a property.
            fieldsByType.Add(typeof(T), fields);
            foreach (var field in fields.Where(f => !f.IsComposite))
                BasicNames(typeof(T)).Add(field.Name);
            // A composite's writes are basic on the object each one sets - Column.IsKey is basic as such even where no grid row hosts it
            foreach (var write in fields.SelectMany(f => f.Writes))
                BasicNames(write.ObjectType).Add(write.PropertyName);
        }

        /// <summary>
        /// Creates the set on first use with ordinal comparison, so names match case-sensitively.
        /// </summary>
        private static HashSet<string> BasicNames(Type type)
        {
            if (!basicByType.TryGetValue(type, out var names))
                basicByType.Add(type, names = new HashSet<string>(StringComparer.Ordinal));
            return names;
        }

        /// <summary>
        /// The basic fields of an object type, a base type's fields standing for its derivatives. Empty where none are declared.
        /// </summary>
        public static IReadOnlyList<BasicField> GetFields(Type objectType)
        {
            // The nearest declared list wins and lists are not merged: a type without its own
            // entry whose base is DataSource gets just Name and Description.
            for (var type = objectType; type != null; type = type.BaseType)
                if (fieldsByType.TryGetValue(type, out var fields))
                    return fields;
            return Array.Empty<BasicField>();
        }

        /// <summary>
        /// Whether a property is driven through the Basic view. The advanced count skips such members.
        /// </summary>
        public static bool IsBasicProperty(object obj, string propertyName)
        {
            // Throws on null, since GetType is needed for the walk.
            ArgumentNullException.ThrowIfNull(obj, nameof(obj));
            // Unlike GetFields, every level of the chain is consulted, so a name registered on any
            // base type counts.
            for (var type = obj.GetType(); type != null; type = type.BaseType)
                if (basicByType.TryGetValue(type, out var names) && names.Contains(propertyName))
                    return true;
            // Expression members are counted as basic even though no field declares them.
            return IsExpressionProperty(obj, propertyName);
        }

        /// <summary>
        /// Whether a property is an expression, written through its own expression editor rather than in a grid cell.
        /// </summary>
        private static bool IsExpressionProperty(object obj, string propertyName) => obj switch
        {
            IExpressionObject e => e.GetExpressionProperties().Any(p => p.GetName(e.ObjectType) == propertyName ||
                                                                        p is ExpressionProperty.Query or ExpressionProperty.MQueryDataProvider && propertyName == "Query" ||
                                                                        p == ExpressionProperty.MExpression && propertyName == "MExpression"),
            RefreshPolicy => propertyName is "SourceExpression" or "PollingExpression",
            CalculationGroup => propertyName is "MultipleOrEmptySelectionExpression" or "MultipleOrEmptySelectionFormatStringExpression"
                                            or "NoSelectionExpression" or "NoSelectionFormatStringExpression",
            _ => false
        };

        /// <summary>
        /// The number of advanced properties with a value, for the properties bar's counter.
        /// </summary>
        public static int CountAdvancedValues(TabularObject obj) => GetAdvancedValueProperties(obj).Count();

        /// <summary>
        /// The advanced properties of an object with a value, by name.
        /// </summary>
        public static IEnumerable<string> GetAdvancedValueProperties(TabularObject obj)
        {
            ArgumentNullException.ThrowIfNull(obj, nameof(obj));
            // Lazy defers building the default object until a value-type member reaches the
            // comparison, so objects with no such candidates never create one.
            var tomDefault = new Lazy<object>(() => tomDefaults.GetOrAdd(obj.MetadataObject.GetType(), Activator.CreateInstance));
            // Only descriptors marked browsable are considered; hidden members never count.
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(obj, new Attribute[] { BrowsableAttribute.Yes }))
            {
                // Skips uncounted names, basic members and members the object reports as not
                // editable before the value is read.
                if (notCountedProperties.Contains(pd.Name) || IsBasicProperty(obj, pd.Name) || !obj.Editable(pd.Name))
                    continue;
                if (HasAdvancedValue(pd, pd.GetValue(obj), obj, tomDefault))
                    yield return pd.Name;
            }
        }

        /// <summary>
        /// Whether an advanced member of an object carries a value. Value types are compared, as strings, against
        /// the value of a freshly created TOM object of the same type.
        /// </summary>
        private static bool HasAdvancedValue(PropertyDescriptor pd, object value, TabularObject obj, Lazy<object> tomDefault)
        {
            // Child collections of tabular objects never count, nor does a missing value.
            if (value is null or IEnumerable<ITabularObject>) return false;
            // Counts when at least one key lacks the tool prefixes; a collection holding only such
            // keys reads as empty.
            if (value is AnnotationCollection annotations)
                // Annotations written by tools are not counted
                return annotations.Keys.Any(k => !IsToolAnnotation(k));
            // An indexer that also reports itself empty counts as nothing; otherwise it counts
            // when any entry is non-empty, so one holding only false, null or empty strings does
            // not count.
            if (value is IExpandableIndexer custom)
                return !(value is IGenericIndexer generic) || !generic.IsEmpty
                    ? custom.Keys.Any(k => !IsEmpty(custom[k]))
                    : false;
            // Placed after the collection checks, so read-only collections are still counted while
            // read-only scalars are not.
            if (pd.IsReadOnly) return false;
            // A value type counts only when the default object has the same-named property with a
            // non-null value, that value is a defined enum member if an enum, and the string forms
            // differ: a default of 0 against 2 counts, 0 against 0 does not.
            return value switch
            {
                string s => s.Length > 0,
                ValueType => (obj.MetadataObject.GetType().GetProperty(pd.Name)?.GetValue(tomDefault.Value) is { } dv
                              && (dv is not Enum || Enum.IsDefined(dv.GetType(), (Enum)dv)))
                             && !string.Equals(value.ToString(), dv.ToString(), StringComparison.Ordinal),
                System.Collections.ICollection c => c.Count > 0,
                _ => true
            };
        }

        /// <summary>
        /// Only null, an empty string and false are empty; numbers, zero included, are not.
        /// </summary>
        private static bool IsEmpty(object value) => value switch
        {
            null => true,
            string s => s.Length == 0,
            bool b => !b,
            _ => false
        };

        /// <summary>
        /// Annotations kept by tooling in its own name prefix. The advanced count leaves these out.
        /// </summary>
        private static bool IsToolAnnotation(string name) =>
            name.StartsWith("PBI_", StringComparison.Ordinal) || name.StartsWith("WelriTia_", StringComparison.Ordinal);
    }
}
