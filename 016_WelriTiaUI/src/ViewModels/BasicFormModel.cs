/*
 * Turns a selection of tabular model objects into the field list of a simple property form, and
 * writes the form's edits back. The constructor keeps only the fields that every selected object
 * shares, builds a state for each one through a builder chosen by the field's kind, adds
 * expression editors when a single object is selected, and orders the result by section. The
 * section helpers, caption lookups and option builders read those states. Write,
 * WriteRelationshipEnds and the row methods send changes through property descriptors or composite
 * writers, and each undo step is named after the field's label. A per-instance descriptor cache
 * and a lazily built hint line are the state shared between calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using WelriTia.PropertyGridUI;
using WelriTia.PropertyGridUI.Converters;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Utils;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using Calendar = WelriTia.TOMWrapper.Calendar;
using PartitionSourceType = Microsoft.AnalysisServices.Tabular.PartitionSourceType;
using CompatibilityMode = Microsoft.AnalysisServices.CompatibilityMode;
using ColumnType = Microsoft.AnalysisServices.Tabular.ColumnType;

namespace WelriTia.UI.ViewModels
{
    /// <summary>
    /// Fields is assigned only in the constructor, so the states describe the selection as it was
    /// when the instance was built; nothing here rebuilds them after a write.
    /// </summary>
    internal sealed class BasicFormModel
    {
        /// <summary>
        /// Storage modes the combo offers and can write. BuildStorageMode locks the field when any
        /// table reports a mode outside this list other than ModeType.Default.
        /// </summary>
        private static readonly ModeType[] storageModes =
        [
            ModeType.Import,
            ModeType.DirectQuery,
            ModeType.Dual
        ];

        /// <summary>
        /// Value of the Custom format option. It is a plain object rather than a string, so it can
        /// never equal a preset's format string, and choosing it can be told apart from choosing a
        /// real format.
        /// </summary>
        internal static readonly object CustomFormat = new();

        /// <summary>
        /// Number formats offered as presets, in the order Enum.GetValues returns them, which is by
        /// underlying value.
        /// </summary>
        private static readonly Format.NumberFormats[] numberPresets = Enum.GetValues<Format.NumberFormats>()
            .Where(f => f is not (Format.NumberFormats.Custom or Format.NumberFormats.General)).ToArray();

        /// <summary>
        /// The only modes the compatibility mode combo offers. EnumOptions filters this list by
        /// translation and adds no other value to it.
        /// </summary>
        private static readonly CompatibilityMode[] compatibilityModes =
        [
            CompatibilityMode.AnalysisServices,
            CompatibilityMode.PowerBI
        ];

        /// <summary>
        /// Field name of the combined expression editor built for non-KPI objects. SectionOf sends
        /// any expression-list field whose name is not one of the three KPI expressions to
        /// BasicSection.Expressions.
        /// </summary>
        internal const string ExpressionsField = "Expressions";
        /// <summary>
        /// Excerpt keeps up to ExcerptLines + 1 lines, so with 4 it returns at most 5.
        /// </summary>
        internal const int ExcerptLines = 4;
        /// <summary>
        /// Longest kept length of each excerpt line; a 450-character line is cut to its first 400
        /// characters.
        /// </summary>
        private const int ExcerptLineLength = 400;

        /// <summary>
        /// Tells which properties were changed. It sets the IsChanged marks, and it keeps a
        /// shown-when-set field visible after its value is cleared.
        /// </summary>
        private readonly IModelChangeIndexService changes;
        /// <summary>
        /// Only passed on to SetHomeTable when measures move to another table.
        /// </summary>
        private readonly IInsertOptions moveOptions;
        /// <summary>
        /// Cached result of BuildHintText. A separate flag records that the text was built, because
        /// null is a valid result meaning no hint; a null check alone would rebuild it on every
        /// read.
        /// </summary>
        private string hintText;
        private bool hintBuilt;

        /// <summary>
        /// Never null, because the constructor replaces a null list with an empty array. The
        /// builders that cast Objects[0] rely on the field kinds matching the selected types.
        /// </summary>
        public IReadOnlyList<ITabularNamedObject> Objects { get; }
        public IReadOnlyList<BasicFieldState> Fields { get; }
        /// <summary>
        /// True both for an empty selection and when no field survived the common-field filter and
        /// the builders.
        /// </summary>
        public bool IsEmpty => Fields.Count == 0;

        /// <summary>
        /// Keyed by reference, so each object gets its own collection even if two objects compare
        /// equal through an overridden Equals. The cache lives as long as this model and gains one
        /// entry per object queried.
        /// </summary>
        private readonly Dictionary<object, PropertyDescriptorCollection> descriptors = new(ReferenceEqualityComparer.Instance);

        /// <summary>
        /// Most builders and CommonFields call changes, so it has to be set whenever the selection
        /// is not empty.
        /// </summary>
        public BasicFormModel(IReadOnlyList<ITabularNamedObject> objects, IModelChangeIndexService changes, IInsertOptions moveOptions)
        {
            Objects = objects ?? Array.Empty<ITabularNamedObject>();
            this.changes = changes;
            this.moveOptions = moveOptions;

            // With nothing selected no field metadata can be read, because CommonFields starts
            // from the first object's field list.
            if (Objects.Count == 0) { Fields = Array.Empty<BasicFieldState>(); return; }

            // BuildState yields null for kinds without a builder, for properties missing on some
            // object, for properties barred from multi-select and for a precedence list with fewer
            // than two groups; all of these fields are dropped here.
            var common = CommonFields().Select(BuildState).Where(s => s != null).ToList();
            // ExpressionFields is an iterator, so its rows are built only when the Concat below is
            // enumerated.
            var expressions = ExpressionFields();
            // Within a section, the stored order is kept (LINQ OrderBy is stable).
            var ordered = new List<BasicFieldState>();
            // Expressions are concatenated first, so an expression field comes before a common
            // field with the same sort key. SectionOrder gives each section twice its enum value,
            // and gives the expressions of a single calculated column or table the key 3. That key
            // lies between 2 and 4, the keys of sections 1 and 2, so those expressions sort after
            // the first two sections and before all others, with no tie.
            ordered.AddRange(expressions.Concat(common).OrderBy(f => SectionOrder(SectionOf(f))));
            Fields = ordered;
        }

        /// <summary>Skeleton key of a field's group; stable across the display language, unlike the
        /// caption stored in the state. Also fixes the default order of the sections.</summary>
        public static BasicSection SectionOf(BasicFieldState state)
        {
            // An expression-list field is routed by its name. A KPI yields one field per
            // expression, named after its property. Every other object uses ExpressionsField,
            // which falls to the default case.
            if (state.Editor == BasicEditor.ExpressionList)
            {
                return state.Field.Name switch
                {
                    "StatusExpression" => BasicSection.KpiStatus,
                    "TargetExpression" => BasicSection.KpiTarget,
                    "TrendExpression" => BasicSection.KpiTrend,
                    _ => BasicSection.Expressions
                };
            }

            // Other fields go by editor first and then by property name. In the last fallback, a
            // field whose ShownWhenSet names the field itself joins the three named connection
            // properties under Connection; any other unlisted property falls to General.
            return state.Editor switch
            {
                BasicEditor.FilterList => BasicSection.RowLevelSecurity,
                BasicEditor.LevelList => BasicSection.Levels,
                BasicEditor.ItemList => BasicSection.CalculationItems,
                BasicEditor.CalendarBox => BasicSection.ColumnMappings,
                BasicEditor.PrecedenceList => BasicSection.CalculationGroupPrecedence,
                _ => state.Field.Name switch
                {
                    "FormatString" or "DataType" or "FormatStringDefinition"
                        => BasicSection.Formatting,
                    "SortByColumn" or "DataCategory" or "SourceColumn"
                        or "KeyColumn" or "StorageMode" or "SummarizeBy"
                        or "IsNullable" => BasicSection.Data,
                    "StatusDescription" or "StatusGraphic" => BasicSection.KpiStatus,
                    "TargetDescription" or "TargetFormatString" => BasicSection.KpiTarget,
                    "TrendGraphic" or "TrendDescription" => BasicSection.KpiTrend,
                    _ => state.Field.Name is "ConnectionString" or "Protocol" or "AuthenticationKind"
                        || state.Field.ShownWhenSet == state.Field.Name
                        ? BasicSection.Connection : BasicSection.General
                }
            };
        }

        /// <summary>Caption of a section, in the current language. List sections use the caption of
        /// their first field.</summary>
        public static string SectionText(BasicSection section, BasicFieldState first) => section switch
        {
            BasicSection.Formatting => Strings.BasicSectionFormatting,
            BasicSection.Data => Strings.BasicSectionData,
            BasicSection.Connection => Strings.BasicSectionConnection,
            BasicSection.KpiStatus => Strings.BasicSectionKpiStatus,
            BasicSection.KpiTarget => Strings.BasicSectionKpiTarget,
            BasicSection.KpiTrend => Strings.BasicSectionKpiTrend,
            _ => IsListSection(section) ? first.Label : Strings.BasicSectionGeneral
        };

        /// <summary>Sort key of a section; the expressions of a single calculated column or table
        /// move up ahead of the later sections.</summary>
        private int SectionOrder(BasicSection section) =>
            section == BasicSection.Expressions &&
            Objects is { Count: 1 } && Objects[0] is CalculatedColumn or CalculatedTable
                ? 3 : (int)section * 2;

        /// <summary>A KPI section starts collapsed when none of its expressions is set.</summary>
        public bool StartsCollapsed(BasicSection section)
        {
            // Only the three KPI sections can start collapsed; every other section starts open.
            if (section is not (BasicSection.KpiStatus or BasicSection.KpiTarget or BasicSection.KpiTrend))
                return false;
            // The KPI section's expression field; ExpressionFields gives it exactly one row.
            var group = Fields.FirstOrDefault(f =>
                f.Editor == BasicEditor.ExpressionList && SectionOf(f) == section);
            // Excerpt is null for an empty or whitespace expression, so the section collapses only
            // while its expression is unset. A section with no expression field stays open, even
            // if it holds description or graphic fields.
            return group != null && group.ExpressionRows.All(r => r.Excerpt == null);
        }

        /// <summary>Sections that hold a list editor and take their caption from it.</summary>
        public static bool IsListSection(BasicSection section) =>
            section is BasicSection.Expressions or BasicSection.RowLevelSecurity
                or BasicSection.Levels or BasicSection.CalculationItems
                or BasicSection.ColumnMappings or BasicSection.CalculationGroupPrecedence;

        /// <summary>Header text with the number of selected objects and their plural type name;
        /// empty for a single object.</summary>
        public string CountText
        {
            get
            {
                // Empty for zero or one object, so a single selection shows no count.
                if (Objects.Count < 2) return string.Empty;
                // The distinct plural names decide the wording. Three measures give a single name,
                // which is passed with the count 3. A mix of measures and columns gives two names,
                // so the generic objects word is used instead.
                var names = Objects.Select(PluralTypeName).Distinct().ToList();
                return string.Format(Strings.BasicHeaderObjectCount, Objects.Count,
                    names.Count == 1 ? names[0] : Strings.BasicHeaderObjects);
            }
        }

        private static string PluralTypeName(ITabularNamedObject obj)
        {
            // TableGroup is named by its class name. Other types use the singular type name with
            // its spaces removed, so a name such as "Calculated Column" would be looked up as
            // BasicTypes_CalculatedColumn.
            string type = obj is TableGroup ? nameof(TableGroup)
                : TabularObjectHelper.GetTypeName(obj, plural: false).Replace(" ", string.Empty);
            // Without a translated resource, the library's plural type name is used in lower case.
            return Strings.ResourceManager.GetString("BasicTypes_" + type, Strings.Culture)
                ?? TabularObjectHelper.GetTypeName(obj, plural: true).ToLowerInvariant();
        }

        /// <summary>One line describing what is below the known fields; null when the panel has none.</summary>
        public string HintText
        {
            get
            {
                // Built on the first read only; later reads return the cached line even if the
                // objects change afterwards.
                if (!hintBuilt)
                {
                    hintText = BuildHintText();
                    hintBuilt = true;
                }
                return hintText;
            }
        }

        private string BuildHintText()
        {
            // Only TabularObject instances count; a selection with none of them has no hint.
            var tabular = Objects.OfType<TabularObject>().ToList();
            if (tabular.Count == 0) return null;

            // A single object counts its advanced values, while several objects count how many of
            // them have any. For example, one object with 3 values gives the plural value text
            // with 3, and three objects of which two have values give the plural object text with
            // 2.
            if (Objects.Count == 1)
            {
                int total = BasicPropertySet.CountAdvancedValues(tabular[0]);
                // A count of zero gives null, so no hint line is shown.
                return total switch { 0 => null, 1 => Strings.BasicHintOneValue, _ => string.Format(Strings.BasicHintValues, total) };
            }

            int obj = tabular.Count(o => BasicPropertySet.GetAdvancedValueProperties(o).Any());
            return obj switch { 0 => null, 1 => Strings.BasicHintOneObject, _ => string.Format(Strings.BasicHintObjects, obj) };
        }

        private IEnumerable<BasicField> CommonFields()
        {
            // One field list per selected object, looked up by the object's type.
            var perObject = Objects.Select(o => BasicPropertySet.GetFields(o.GetType())).ToList();
            bool multi = Objects.Count > 1;

            // The first object's list sets both the candidate fields and their order.
            return perObject[0].Where(f =>
            {
                // In a multi-selection, only fields marked MultiSelect survive.
                if (multi && !f.MultiSelect) return false;
                // A field must exist with the same name and kind on every object's type. A field
                // present for measures but not for columns drops out when both are selected.
                if (!perObject.All(fields => fields.Any(g => g.Name == f.Name && g.Kind == f.Kind))) return false;
                // A field with a ShownWhenSet rule appears only when every object either has a
                // value in that property or changed it, so clearing a value in the form does not
                // make the field vanish.
                return f.ShownWhenSet == null || Objects.All(o => HasValue(o, f.ShownWhenSet) || IsCleared(o, f.ShownWhenSet));
            });
        }

        /// <summary>True when the property was changed on the object, so that a field whose value
        /// was cleared keeps showing.</summary>
        private bool IsCleared(object obj, string propertyName) =>
            obj is ITabularObject tabular && changes.IsPropertyChanged(tabular, propertyName);

        /// <summary>
        /// A missing descriptor, a null value or an empty string all count as no value; any other
        /// value, including false or zero, counts as set.
        /// </summary>
        private bool HasValue(object obj, string propertyName) =>
            Descriptor(obj, propertyName)?.GetValue(obj) is { } value && (value is not string text || text.Length > 0);

        /// <summary>
        /// Picks a builder by field kind. The two table actions get a button with only a label, and
        /// any kind not listed returns null, so the constructor drops the field.
        /// </summary>
        private BasicFieldState BuildState(BasicField field) => field.Kind switch
        {
            BasicFieldKind.Property => BuildProperty(field),
            BasicFieldKind.Measure_HomeTable => BuildHomeTable(field),
            BasicFieldKind.Column_KeyColumn => BuildKeyColumn(field),
            BasicFieldKind.Partition_StorageMode => BuildStorageMode(field),
            BasicFieldKind.Relationship_Cardinality => BuildCardinality(field),
            BasicFieldKind.Relationship_FromColumn => BuildRelationshipEnd(field, r => r.FromColumn, nameof(SingleColumnRelationship.FromColumn)),
            BasicFieldKind.Relationship_ToColumn => BuildRelationshipEnd(field, r => r.ToColumn, nameof(SingleColumnRelationship.ToColumn)),
            BasicFieldKind.TablePermission_RowLevelSecurity => BuildRowLevelSecurity(field),
            BasicFieldKind.Hierarchy_Levels => BuildLevels(field),
            BasicFieldKind.CalculationGroup_Precedence => BuildPrecedence(field),
            BasicFieldKind.Calendar_ColumnMappings => BuildColumnMappings(field),
            BasicFieldKind.Model_CompatibilityMode => BuildCompatibilityMode(field),
            BasicFieldKind.Model_CompatibilityLevel => BuildCompatibilityLevel(field),
            BasicFieldKind.Model_Cultures => BuildCultures(field),
            BasicFieldKind.CalculationGroup_Items => BuildCalculationItems(field),
            BasicFieldKind.TablePermission_Table => BuildPermissionTable(field),
            BasicFieldKind.Table_AddCalculatedTable or BasicFieldKind.Table_ConvertToSQLTable
                => new BasicFieldState { Field = field, Label = Label(field), Editor = BasicEditor.Button },
            _ => null
        };

        private BasicFieldState BuildProperty(BasicField field)
        {
            // The metadata is the same for all selected objects (the common fields check that);
            // only the values are read per object.
            var descriptors = Objects.Select(o => Descriptor(o, field.Name)).ToList();
            // A property missing on any selected object drops the whole field rather than showing
            // a partial one.
            if (descriptors.Any(d => d == null)) return null;
            // A NoMultiselect attribute on any object's property hides the field when more than
            // one object is selected.
            if (Objects.Count > 1 && descriptors.Any(d => d.Attributes.OfType<NoMultiselectAttribute>().Any())) return null;

            var pd = descriptors[0];
            var context = Context(pd);
            // Values are read from each object through that object's own descriptor.
            var values = Objects.Select((o, i) => descriptors[i].GetValue(o)).ToList();
            // Distinct uses default equality. For values [A, A, B], the distinct list is [A, B],
            // skipping one leaves [B], and the field is shown as mixed.
            bool multipleValues = values.Distinct().Skip(1).Any();
            // A mixed field carries a null value; HasMultipleValues tells it apart from a real
            // null.
            object value = multipleValues ? null : values[0];

            // Options are only built for the drop-down editors.
            var editor = EditorFor(pd, context);
            // Text, memo and check editors get an empty option list.
            var options = editor is BasicEditor.Combo or BasicEditor.EditableCombo ? OptionsFor(pd, context, value) : [];
            // A format-string property switches to the preset editor whenever FormatOptions finds
            // presets for the selection's data type. For a mixed field the presets are built from
            // an empty string rather than from any one object's format.
            if (pd.Converter is FormatStringConverter && FormatOptions(multipleValues ? string.Empty : value as string) is { } format)
            {
                editor = BasicEditor.Format;
                options = format;
            }
            // The text editor shows strings, so a non-string value is turned into its display
            // text; connection strings also pass through their converter. For a non-string
            // property, Convert later turns the edited text back through the same converter.
            if (editor == BasicEditor.Text && value != null
                && (value is not string || pd.Converter is ConnectionStringConverter))
            {
                value = pd.Converter.ConvertToString(context, value);
            }

            // IsReadOnly and IsChanged are true when they hold for any selected object. EmptyText
            // is the optional resource BasicEmpty_ plus the field name, and is null when no such
            // resource exists.
            return new BasicFieldState
            {
                Field = field,
                Label = Label(field, pd.DisplayName),
                Editor = editor,
                Value = value,
                HasMultipleValues = multipleValues,
                IsReadOnly = descriptors.Any(d => d.IsReadOnly),
                IsChanged = Objects.OfType<ITabularObject>().Any(o => changes.IsPropertyChanged(o, field.Name)),
                EmptyText = Strings.ResourceManager.GetString("BasicEmpty_" + field.Name, Strings.Culture),
                Options = options,
                HasDialog = editor == BasicEditor.Text && HasDialog(pd, field.Name)
            };
        }

        /// <summary>True when the property has a custom dialog editor that can edit the current
        /// selection.</summary>
        private bool HasDialog(PropertyDescriptor pd, string propertyName)
        {
            // The editor type name is assembly-qualified, so the check looks for the full
            // CustomDialogEditor type name followed by a comma; another type whose name merely
            // starts with the same text does not match.
            if (pd.Attributes[typeof(EditorAttribute)] is EditorAttribute editor
                && editor.EditorTypeName?.StartsWith(typeof(CustomDialogEditor).FullName + ",", StringComparison.Ordinal) == true)
            {
                // Dialog capabilities are registered per property name; with none registered, the
                // property has no dialog.
                var capabilities = CustomEditors.Get(propertyName);
                // Several selected objects need an editor that can edit multiple objects.
                if (capabilities != null)
                    return Objects.Count == 1 || capabilities.CanEditMultipleObjects();
            }
            return false;
        }

        /// <summary>Opens the property's own dialog for the selection; null when the user cancels.</summary>
        public object EditInDialog(BasicFieldState state)
        {
            // Meant for a state whose HasDialog is true, because the dialog editor is fetched by
            // property name and used without a null check.
            ArgumentNullException.ThrowIfNull(state);

            string name = state.Field.Name;
            // The dialog receives the lone object, or an array of all selected objects.
            object target = Objects.Count == 1 ? Objects[0] : Objects.ToArray();
            // A mixed field opens with no initial value; otherwise the dialog starts from the
            // first object's current value, read afresh.
            object initial = state.HasMultipleValues ? null : Descriptor(Objects[0], name).GetValue(Objects[0]);
            var result = CustomEditors.Get(name).Edit(target, name, initial, out bool cancel);
            // A cancelled dialog returns null to the caller.
            return cancel ? null : result;
        }

        private static BasicEditor EditorFor(PropertyDescriptor pd, ITypeDescriptorContext context)
        {
            // Order matters: bool comes first, then enums and column references, which always get
            // a fixed drop-down even when their converter would allow free text.
            if (pd.PropertyType == typeof(bool)) return BasicEditor.Check;
            if (pd.PropertyType.IsEnum || pd.Converter is ColumnConverter) return BasicEditor.Combo;

            // Other converters with standard values get a drop-down, which is editable unless the
            // values are exclusive.
            if (pd.Converter.GetStandardValuesSupported(context))
                return pd.Converter.GetStandardValuesExclusive(context) ? BasicEditor.Combo : BasicEditor.EditableCombo;

            // Properties whose editor attribute names a multiline string editor get a memo box;
            // everything else gets plain text.
            return (pd.Attributes[typeof(EditorAttribute)] as EditorAttribute)?.EditorTypeName?.Contains("MultilineStringEditor", StringComparison.Ordinal) == true
                ? BasicEditor.Memo
                : BasicEditor.Text;
        }

        /// <summary>Options for the drop-down editors.</summary>
        private static IReadOnlyList<BasicOption> OptionsFor(PropertyDescriptor pd, ITypeDescriptorContext context, object current)
        {
            var converter = pd.Converter;

            if (converter is ColumnConverter columns)
            {
                // Column lists start with a None option holding null, followed by all standard
                // columns ordered by table name and then column name, each shown with the
                // converter's text.
                var list = new List<BasicOption> { new(Strings.BasicNone, null) };
                list.AddRange(columns.GetStandardColumns(context)
                    .OrderBy(c => c.Table.Name).ThenBy(c => c.Name)
                    .Select(c => new BasicOption(columns.ConvertToString(context, c), c)));
                return list;
            }

            if (pd.PropertyType.IsEnum)
            {
                // The converter's standard values may be a subset of the enum; without them, every
                // declared value is offered.
                var values = pd.Converter.GetStandardValuesSupported(context)
                    ? pd.Converter.GetStandardValues(context).Cast<object>()
                    : Enum.GetValues(pd.PropertyType).Cast<object>();
                // EnumOptions applies the translations and keeps the current value even when it is
                // untranslated.
                return EnumOptions(pd.PropertyType, values, current, v => pd.Converter.ConvertToString(context, v));
            }

            // The remaining converters keep the order of their standard values, and each value is
            // shown through the converter's text.
            return pd.Converter.GetStandardValues(context).Cast<object>()
                .Select(v => new BasicOption(pd.Converter.ConvertToString(context, v), v))
                .ToList();
        }

        /// <summary>Display texts for an enum's values in the current language. When any value has a
        /// translation, untranslated values are left out unless they are the current one.</summary>
        internal static IReadOnlyList<BasicOption> EnumOptions(Type enumType, IEnumerable<object> values, object current, Func<object, string> fallbackText)
        {
            // Each value is paired with its translated text, or with null when no resource exists.
            var entries = values.Select(v => new { Value = v, Text = EnumText(enumType, v) }).ToList();
            bool anyLocalized = entries.Any(v => v.Text != null);
            // Without any translation, all values stay and show their fallback text. With values
            // A, B and C where only A and B are translated, C is dropped unless it is the current
            // value, in which case it shows its fallback text.
            return entries.Where(v => !anyLocalized || v.Text != null || Equals(v.Value, current))
                .Select(v => new BasicOption(v.Text ?? fallbackText(v.Value), v.Value))
                .ToList();
        }

        /// <summary>
        /// The key uses the enum type's short name and the member name from ToString, such as
        /// BasicEnum_ModeType_Import; the result is null when the resource is missing.
        /// </summary>
        internal static string EnumText(Type enumType, object value) =>
            Strings.ResourceManager.GetString($"BasicEnum_{enumType.Name}_{value}", Strings.Culture);

        /// <summary>One-click formats for the format-string editor, by the selection's common data
        /// type; null for types without presets.</summary>
        private IReadOnlyList<BasicOption> FormatOptions(string current)
        {
            // Data types of the formattable objects in the selection. More than one type, or none
            // at all, counts as Unknown and gets the number presets.
            var types = Objects.OfType<IFormattableObject>().Select(o => o.DataType).Distinct().ToList();
            var dataType = types.Count == 1 ? types[0] : DataType.Unknown;
            // General writes an empty format string, and Custom carries the CustomFormat marker
            // instead of a string.
            var raw = new BasicOption(EnumText(typeof(Format.NumberFormats), Format.NumberFormats.General), string.Empty);
            var custom = new BasicOption(EnumText(typeof(Format.NumberFormats), Format.NumberFormats.Custom), CustomFormat);

            // Double, Decimal, Int64, Unknown and Variant fall through to the number presets
            // below. DateTime gets the date presets, each shown and written as the same text. Any
            // other data type returns null, so the field keeps the editor EditorFor chose.
            switch (dataType)
            {
                case DataType.Double:
                case DataType.Decimal:
                case DataType.Int64:
                case DataType.Unknown:
                case DataType.Variant: break;
                case DataType.DateTime:
                    var result = new List<BasicOption> { raw };
                    result.AddRange(new DateFormatConverter().GetStandardValues()
                        .Cast<string>().Select(p => new BasicOption(p, p)));
                    result.Add(custom);
                    return result;
                default: return null;
            }

            // Each preset's value is computed by NumberPreset from the current format string and
            // data type when the options are built, not taken from a fixed list.
            var list = new List<BasicOption> { raw };
            // numberPresets already excludes General and Custom. General is added separately as
            // the raw option and Custom is added last. The first remaining entry, None (no number
            // format), is not offered either.
            list.AddRange(numberPresets.Skip(1).Select(kind =>
                new BasicOption(EnumText(typeof(Format.NumberFormats), kind), NumberPreset(current, dataType, kind))));
            // Custom always closes the list.
            list.Add(custom);
            return list;
        }

        /// <summary>Format string for a number preset, built through the Format helper over a
        /// scratch object that starts from the current string.</summary>
        private static string NumberPreset(string current, DataType dataType, Format.NumberFormats kind)
        {
            // A null current string starts the scratch object from an empty string.
            var scratch = new ScratchFormat { FormatString = current ?? string.Empty, DataType = dataType };
            // Setting NumberFormat through the Format helper rewrites the scratch object's
            // FormatString, which is then returned; no model object is touched.
            new Format(scratch).NumberFormat = kind;
            return scratch.FormatString;
        }

        /// <summary>
        /// Minimal formattable holder for NumberPreset. DataType is init-only, so only FormatString
        /// changes.
        /// </summary>
        private sealed class ScratchFormat : IFormattableObject
        {
            public string FormatString { get; set; }
            public DataType DataType { get; init; }
        }

        /// <summary>Home table of the selected measures; calculation group tables are not offered.</summary>
        private BasicFieldState BuildHomeTable(BasicField field)
        {
            // Every selected object must be a Measure, or the cast throws during enumeration.
            var measures = Objects.Cast<Measure>().ToList();
            // Measures in different tables give a mixed field with no value.
            var tables = measures.Select(m => m.Table).Distinct().ToList();

            // The field is read-only when governance, checked on the first measure's handler,
            // forbids either deleting or creating measures. The options are the tables of the
            // first measure's model without calculation group tables, ordered by name.
            return new BasicFieldState
            {
                Field = field,
                Label = Label(field),
                Editor = BasicEditor.Combo,
                Value = tables.Count == 1 ? tables[0] : null,
                HasMultipleValues = tables.Count > 1,
                IsReadOnly = !measures[0].Handler.PowerBIGovernance.AllowDelete(typeof(Measure))
                    || !measures[0].Handler.PowerBIGovernance.AllowCreate(typeof(Measure)),
                Options = [.. measures[0].Model.Tables.Where(t => t is not CalculationGroupTable)
                    .OrderBy(t => t.Name).Select(t => new BasicOption(t.Name, t))]
            };
        }

        private BasicFieldState BuildKeyColumn(BasicField field)
        {
            // Only the first selected object is read, as the table.
            var table = (Table)Objects[0];
            // Row-number columns are never offered as key columns.
            var columns = table.Columns.Where(c => c.Type != ColumnType.RowNumber).OrderBy(c => c.Name).ToList();

            // Read-only when any offered column's IsKey cannot be edited, and changed when any
            // column's IsKey changed. The None option, holding null, comes first.
            return new BasicFieldState
            {
                Field = field,
                Label = Label(field),
                Editor = BasicEditor.Combo,
                Value = BasicCompositeWriters.GetKeyColumn(table),
                IsReadOnly = columns.Any(c => !c.Editable(nameof(Column.IsKey))),
                IsChanged = columns.Any(c => changes.IsPropertyChanged(c, nameof(Column.IsKey))),
                Options = [new BasicOption(Strings.BasicNone, null), .. columns.Select(c => new BasicOption(c.Name, c))]
            };
        }

        private BasicFieldState BuildStorageMode(BasicField field)
        {
            // Every selected object must be a Table.
            var tables = Objects.Cast<Table>().ToList();
            var partitions = tables.SelectMany(t => t.Partitions).ToList();
            // GetStorageMode gives one nullable mode per table. A null counts as a distinct value,
            // so tables reporting Import and null show as mixed.
            var modes = tables.Select(BasicCompositeWriters.GetStorageMode).ToList();
            var distinct = modes.Distinct().ToList();
            // The value is null both when the tables disagree and when every table reports null.
            var mode = distinct.Count == 1 ? distinct[0] : null;

            // The combo is locked when there are no partitions, when any table reports no mode or
            // a mode outside storageModes other than Default, when any partition's source is
            // neither a query nor M, or when any partition's Mode cannot be edited.
            bool readOnly = partitions.Count == 0
                || modes.Any(m => m == null || (!storageModes.Contains(m.Value) && m != ModeType.Default))
                || partitions.Any(p => p.MetadataObject.SourceType is not (PartitionSourceType.Query or PartitionSourceType.M))
                || partitions.Any(p => !p.Editable(nameof(Partition.Mode)));

            // The current mode stays among the options even when it is not one of the editable modes.
            var values = storageModes.Cast<object>().ToList();
            // A mixed selection has a null mode and adds nothing. Default is appended after Dual
            // only when every table reports Default.
            if (mode.HasValue && !values.Contains(mode.Value)) values.Add(mode.Value);

            return new BasicFieldState
            {
                Field = field,
                Label = Label(field),
                Editor = BasicEditor.Combo,
                Value = mode,
                HasMultipleValues = distinct.Count > 1,
                IsReadOnly = readOnly,
                IsChanged = partitions.Any(p => changes.IsPropertyChanged(p, nameof(Partition.Mode))),
                Options = EnumOptions(typeof(ModeType), values, mode, v => v.ToString())
            };
        }

        private BasicFieldState BuildCardinality(BasicField field)
        {
            // Every selected object must be a SingleColumnRelationship.
            var relationships = Objects.Cast<SingleColumnRelationship>().ToList();
            // The two end cardinalities of each relationship become one combined value. A pair
            // that maps to nothing becomes null, which counts as one more distinct value.
            var cardinalities = relationships.Select(r => ToCardinality(r.FromCardinality, r.ToCardinality)).Distinct().ToList();

            // The field is read-only or changed when either end's cardinality is, on any
            // relationship. The options list every RelationshipCardinality value, with its
            // translated text or its name.
            return new BasicFieldState
            {
                Field = field,
                Label = Label(field),
                Editor = BasicEditor.Combo,
                Value = cardinalities.Count == 1 ? cardinalities[0] : null,
                HasMultipleValues = cardinalities.Count > 1,
                IsReadOnly = relationships.Any(r => !r.Editable(nameof(SingleColumnRelationship.FromCardinality)) || !r.Editable(nameof(SingleColumnRelationship.ToCardinality))),
                IsChanged = relationships.Any(r => changes.IsPropertyChanged(r, nameof(SingleColumnRelationship.FromCardinality)) || changes.IsPropertyChanged(r, nameof(SingleColumnRelationship.ToCardinality))),
                Options = Enum.GetValues<RelationshipCardinality>()
                    .Select(c => new BasicOption(Strings.ResourceManager.GetString("BasicCardinality_" + c, Strings.Culture) ?? c.ToString(), c))
                    .ToList()
            };
        }

        /// <summary>
        /// Maps the two ends to one combined value; any pair not listed gives null.
        /// </summary>
        private static RelationshipCardinality? ToCardinality(RelationshipEndCardinality from, RelationshipEndCardinality to) =>
            (from, to) switch
            {
                (RelationshipEndCardinality.Many, RelationshipEndCardinality.One) => RelationshipCardinality.ManyToOne,
                (RelationshipEndCardinality.One, RelationshipEndCardinality.One) => RelationshipCardinality.OneToOne,
                (RelationshipEndCardinality.One, RelationshipEndCardinality.Many) => RelationshipCardinality.OneToMany,
                (RelationshipEndCardinality.Many, RelationshipEndCardinality.Many) => RelationshipCardinality.ManyToMany,
                _ => null
            };

        /// <summary>
        /// Inverse of ToCardinality, used for writing. Any value not listed, ManyToMany included,
        /// gives Many on both ends.
        /// </summary>
        private static (RelationshipEndCardinality From, RelationshipEndCardinality To) FromCardinality(RelationshipCardinality cardinality) =>
            cardinality switch
            {
                RelationshipCardinality.ManyToOne => (RelationshipEndCardinality.Many, RelationshipEndCardinality.One),
                RelationshipCardinality.OneToOne => (RelationshipEndCardinality.One, RelationshipEndCardinality.One),
                RelationshipCardinality.OneToMany => (RelationshipEndCardinality.One, RelationshipEndCardinality.Many),
                _ => (RelationshipEndCardinality.Many, RelationshipEndCardinality.Many)
            };

        private BasicFieldState BuildRelationshipEnd(BasicField field, Func<SingleColumnRelationship, Column> get, string property)
        {
            // Only the first selected relationship is shown and edited.
            var relationship = (SingleColumnRelationship)Objects[0];
            // The value is the current column of the chosen end, but the options are tables
            // without calculation groups, ordered by name. The columns of a chosen table come from
            // ColumnOptions.
            return new BasicFieldState
            {
                Field = field,
                Label = Label(field),
                Editor = BasicEditor.RelationshipEnd,
                Value = get(relationship),
                IsReadOnly = !relationship.Editable(property),
                IsChanged = changes.IsPropertyChanged(relationship, property),
                Options = relationship.Model.Tables.Where(t => t is not CalculationGroupTable)
                    .OrderBy(t => t.Name).Select(t => new BasicOption(t.Name, t)).ToList()
            };
        }

        /// <summary>Columns of a relationship table, for the dialog's two drop-downs; row-number
        /// columns are left out.</summary>
        public static IReadOnlyList<BasicOption> ColumnOptions(Table table) =>
            table?.Columns.Where(c => c.Type != ColumnType.RowNumber)
                .OrderBy(c => c.Name).Select(c => new BasicOption(c.Name, c)).ToList() ?? [];

        private BasicFieldState BuildRowLevelSecurity(BasicField field)
        {
            // A selected table gives one row per role, by role name, holding that role's filter on
            // the table. A selected role gives one row per table other than calculation group
            // tables, by table name. Any other object gives no rows.
            var rows = Objects[0] switch
            {
                Table table => table.Model.Roles.OrderBy(r => r.Name)
                    .Select(r => new BasicFilterRow(r.Name, r.RowLevelSecurity[table], r, table, r.TablePermissions.FindByName(table.Name))).ToList(),
                ModelRole role => role.Model.Tables.Where(t => t is not CalculationGroupTable)
                    .OrderBy(t => t.Name).Select(t => new BasicFilterRow(t.Name, role.RowLevelSecurity[t], role, t, role.TablePermissions.FindByName(t.Name))).ToList(),
                _ => new List<BasicFilterRow>()
            };

            // Rows where the role has no permission on the table carry a null permission and are
            // skipped in the checks below.
            var permissions = rows.Select(r => r.Permission).Where(p => p != null).ToList();
            // Locked when any row's role cannot edit its row-level security, or when any existing
            // permission cannot edit its filter. The empty text depends on which side was
            // selected.
            return new BasicFieldState
            {
                Field = field,
                Label = Label(field),
                Editor = BasicEditor.FilterList,
                IsReadOnly = rows.Any(r => !r.Role.Editable(nameof(ModelRole.RowLevelSecurity)))
                    || permissions.Any(p => !p.Editable(nameof(TablePermission.FilterExpression))),
                IsChanged = permissions.Any(p => changes.IsPropertyChanged(p, nameof(TablePermission.FilterExpression))),
                FilterRows = rows,
                EmptyText = Objects[0] is Table ? Strings.BasicAddFilterForRole : Strings.BasicAddFilterOnTable
            };
        }

        private BasicFieldState BuildLevels(BasicField field)
        {
            // Works on the first selected object, as the hierarchy.
            var hierarchy = (Hierarchy)Objects[0];
            var levels = BasicCompositeWriters.GetLevels(hierarchy);
            var governance = hierarchy.Handler.PowerBIGovernance;
            // Columns already used by a level. The add-level drop-down offers only the hierarchy
            // table's other columns, without row numbers, sorted by name ignoring case in the
            // current culture.
            var used = levels.Select(l => l.Column).ToHashSet();

            // Locked when governance forbids creating or deleting levels, or when any level's name
            // or ordinal cannot be edited.
            return new BasicFieldState
            {
                Field = field,
                Label = Label(field),
                Editor = BasicEditor.LevelList,
                IsReadOnly = !governance.AllowCreate(typeof(Level)) || !governance.AllowDelete(typeof(Level))
                    || levels.Any(l => !l.Editable(nameof(Level.Name)) || !l.Editable(nameof(Level.Ordinal))),
                IsChanged = levels.Any(LevelChanged),
                // The column is only shown when the level is named differently.
                ListRows = levels.Select(l => new BasicListRow(l.Name,
                    l.Column != null && !string.Equals(l.Column.Name, l.Name, StringComparison.Ordinal) ? l.Column.Name : null,
                    l, LevelChanged(l), false)).ToList(),
                Options = hierarchy.Table.Columns.Where(c => c.Type != ColumnType.RowNumber && !used.Contains(c))
                    .OrderBy(c => c.Name, StringComparer.CurrentCultureIgnoreCase)
                    .Select(c => new BasicOption(c.Name, c)).ToList()
            };
        }

        /// <summary>
        /// A level counts as changed when its name, ordinal or column changed.
        /// </summary>
        private bool LevelChanged(Level level) =>
            changes.IsPropertyChanged(level, nameof(Level.Name))
            || changes.IsPropertyChanged(level, nameof(Level.Ordinal))
            || changes.IsPropertyChanged(level, nameof(Level.Column));

        private BasicFieldState BuildPrecedence(BasicField field)
        {
            var current = (CalculationGroupTable)Objects[0];
            // Calculation groups of the whole model, in precedence order.
            var groups = BasicCompositeWriters.GetCalculationGroupsByPrecedence(current.Model);
            // With fewer than two groups there is nothing to reorder, so no field is built.
            if (groups.Count < 2) return null;

            // A group counts as changed when either the table's precedence property or its
            // calculation group's Precedence property was changed.
            bool Changed(CalculationGroupTable group) =>
                changes.IsPropertyChanged(group, nameof(CalculationGroupTable.CalculationGroupPrecedence))
                || changes.IsPropertyChanged(group.CalculationGroup, "Precedence");

            // Each row shows a group's name with its precedence number in the current culture; the
            // last flag marks the selected group.
            return new BasicFieldState
            {
                Field = field,
                Label = Label(field),
                Editor = BasicEditor.PrecedenceList,
                IsReadOnly = groups.Any(g => !g.Editable(nameof(CalculationGroupTable.CalculationGroupPrecedence))),
                IsChanged = groups.Any(Changed),
                ListRows = groups.Select(g => new BasicListRow(g.Name,
                    g.CalculationGroupPrecedence.ToString(CultureInfo.CurrentCulture), g, Changed(g), g == current)).ToList()
            };
        }

        private BasicFieldState BuildColumnMappings(BasicField field)
        {
            // Works on the first selected object, as the calendar.
            var calendar = (Calendar)Objects[0];
            // The value is the summary text from ColumnMappingsText. The field counts as changed
            // when the mapping property or any single mapping changed.
            return new BasicFieldState
            {
                Field = field,
                Label = Label(field),
                Editor = BasicEditor.CalendarBox,
                Value = ColumnMappingsText(calendar),
                IsChanged = changes.IsPropertyChanged(calendar, nameof(Calendar.ColumnMappings))
                    || calendar.ColumnMappings.Any(g => changes.IsChanged(g))
            };
        }

        /// <summary>One line per time unit with its column, plus the time-related columns; the
        /// captions are padded to a common width. Null when the calendar maps nothing.</summary>
        internal static string ColumnMappingsText(Calendar calendar)
        {
            // Time units are ordered by their enum value. A unit without a primary column shows
            // only its associated-column note, because concatenating a null string yields empty
            // text.
            var lines = calendar.GetTimeUnits().OrderBy(u => u.TimeUnit)
                .Select(u => (Caption: TimeUnitText(u.TimeUnit), Text: u.PrimaryColumn?.DaxObjectFullName
                    + (u.AssociatedColumns.Count > 0 ? "  " + string.Format(Strings.BasicCalendarAssociated, u.AssociatedColumns.Count) : string.Empty)))
                .ToList();
            // The time-related columns form one extra line, joined with commas.
            var related = calendar.GetAllTimeRelatedColumns().Select(c => c.DaxObjectFullName).ToList();
            if (related.Count > 0) lines.Add((Strings.BasicCalendarTimeRelated, string.Join(", ", related)));
            if (lines.Count == 0) return null;

            // Captions are padded to the longest caption plus two. With captions Year and Month
            // the width is 7, so Year gets three trailing spaces and Month gets two.
            int width = lines.Max(l => l.Caption.Length) + 2;
            // The lines are joined with CRLF.
            return string.Join("\r\n", lines.Select(l => l.Caption.PadRight(width) + l.Text));
        }

        /// <summary>
        /// Falls back to the enum member name when no translation exists.
        /// </summary>
        private static string TimeUnitText(TimeUnit unit) =>
            EnumText(typeof(TimeUnit), unit) ?? unit.ToString();

        private BasicFieldState BuildCalculationItems(BasicField field)
        {
            // Works on the first selected object, as the calculation group table.
            var group = (CalculationGroupTable)Objects[0];
            var items = BasicCompositeWriters.GetCalculationItems(group);
            var governance = group.Handler.PowerBIGovernance;

            // Locked when governance forbids creating or deleting calculation items, or when any
            // item's name or ordinal cannot be edited. Rows show only the item name.
            return new BasicFieldState
            {
                Field = field,
                Label = Label(field),
                Editor = BasicEditor.ItemList,
                IsReadOnly = !governance.AllowCreate(typeof(CalculationItem)) || !governance.AllowDelete(typeof(CalculationItem))
                    || items.Any(i => !i.Editable(nameof(CalculationItem.Name)) || !i.Editable(nameof(CalculationItem.Ordinal))),
                IsChanged = items.Any(CalculationItemChanged),
                ListRows = items.Select(i => new BasicListRow(i.Name, null, i, CalculationItemChanged(i), false)).ToList()
            };
        }

        /// <summary>
        /// Only name and ordinal changes mark an item as changed.
        /// </summary>
        private bool CalculationItemChanged(CalculationItem item) =>
            changes.IsPropertyChanged(item, nameof(CalculationItem.Name))
            || changes.IsPropertyChanged(item, nameof(CalculationItem.Ordinal));

        /// <summary>
        /// Always read-only. The value is the permission's table name, or null when the permission
        /// has no table.
        /// </summary>
        private BasicFieldState BuildPermissionTable(BasicField field) => new()
        {
            Field = field,
            Label = Label(field),
            Editor = BasicEditor.Label,
            Value = ((TablePermission)Objects[0]).Table?.Name,
            IsReadOnly = true
        };

        private BasicFieldState BuildCompatibilityMode(BasicField field)
        {
            // The compatibility mode is read from the model's database rather than from the model.
            var database = ((Model)Objects[0]).Database;
            var mode = database.CompatibilityMode;

            // The options come from compatibilityModes through EnumOptions, with the current mode
            // as the value kept when untranslated.
            return new BasicFieldState
            {
                Field = field,
                Label = Label(field),
                Editor = BasicEditor.Combo,
                Value = mode,
                IsReadOnly = !database.Editable(nameof(Database.CompatibilityMode)),
                IsChanged = changes.IsPropertyChanged(database, nameof(Database.CompatibilityMode)),
                Options = EnumOptions(typeof(CompatibilityMode), compatibilityModes.Cast<object>(), mode, v => v.ToString())
            };
        }

        /// <summary>The known levels for the database's mode, from the current one up; the current
        /// level is always offered.</summary>
        private BasicFieldState BuildCompatibilityLevel(BasicField field)
        {
            var database = ((Model)Objects[0]).Database;
            int current = database.CompatibilityLevel;
            // The PowerBI mode knows a single level; other modes use the Analysis Services list.
            int[] levels = database.CompatibilityMode == CompatibilityMode.PowerBI ? [NewModelService.PowerBILevel] : NewModelService.AnalysisServicesLevels;

            // The current level is added, lower levels are dropped, duplicates are removed and the
            // rest is sorted. With known levels 10, 20 and 30, a current 20 offers 20 and 30, and
            // a current 25 offers 25 and 30. The combo stays editable, so another level can be
            // typed and is parsed on write.
            return new BasicFieldState
            {
                Field = field,
                Label = Label(field),
                Editor = BasicEditor.EditableCombo,
                Value = current.ToString(CultureInfo.InvariantCulture),
                IsReadOnly = !database.Editable(nameof(Database.CompatibilityLevel)),
                IsChanged = changes.IsPropertyChanged(database, nameof(Database.CompatibilityLevel)),
                Options = levels.Append(current).Where(l => l >= current).Distinct().Order()
                    .Select(l => l.ToString(CultureInfo.InvariantCulture))
                    .Select(t => new BasicOption(t, t)).ToList()
            };
        }

        /// <summary>The model's cultures as one read-only line, the model's own culture first.</summary>
        private BasicFieldState BuildCultures(BasicField field)
        {
            var model = (Model)Objects[0];
            // Culture names other than the model's own, compared and sorted ignoring case.
            var names = model.Cultures.Select(c => c.Name)
                .Where(n => !string.Equals(n, model.Culture, StringComparison.OrdinalIgnoreCase))
                .Order(StringComparer.OrdinalIgnoreCase).ToList();
            // The model culture is shown first, through its format text, whenever it is set, even
            // if it is not among the cultures.
            if (!string.IsNullOrEmpty(model.Culture))
                names.Insert(0, string.Format(Strings.BasicCultureModel, model.Culture));

            // With no names, the label shows the None text.
            return new BasicFieldState
            {
                Field = field,
                Label = Label(field),
                Editor = BasicEditor.Label,
                Value = names.Count == 0 ? Strings.BasicNone : string.Join(", ", names),
                IsReadOnly = true,
                EmptyText = Strings.BasicCulturesTip
            };
        }

        /// <summary>Expression editors for a single selected object: one field per expression of a
        /// KPI, otherwise one field holding all expressions.</summary>
        private IEnumerable<BasicFieldState> ExpressionFields()
        {
            // Only a single object that has expressions gets expression editors; otherwise the
            // iterator stops.
            if (Objects.Count != 1 || Objects[0] is not IExpressionObject obj) yield break;
            ITabularObject tabular = Objects[0];

            // One row per expression property. Each row holds the property's description, an
            // excerpt, a changed mark looked up by property name, and a main flag for the object's
            // default expression property.
            var rows = obj.GetExpressionProperties().Select(property => new BasicExpressionRow(
                ExpressionPropertyExtension.GetDescription(property, tabular.ObjectType),
                Excerpt(obj.GetExpression(property)),
                obj,
                property,
                changes.IsPropertyChanged(tabular, ExpressionPropertyExtension.GetName(property, tabular.ObjectType)),
                property == obj.DefaultExpressionProperty)).ToList();
            // An object without expression properties gets no expression field.
            if (rows.Count == 0) yield break;

            // A KPI gets one field per expression, named after the property so that SectionOf can
            // route it to the status, target or trend section. Its single row is relabeled and
            // flagged as main.
            if (obj is KPI)
            {
                foreach (var row in rows)
                {
                    // The synthetic field is not multi-select and carries no writes.
                    yield return new BasicFieldState
                    {
                        Field = new BasicField(ExpressionPropertyExtension.GetName(row.Property, tabular.ObjectType), BasicFieldKind.Property, false, Array.Empty<BasicWrite>()),
                        Label = row.Label,
                        Editor = BasicEditor.ExpressionList,
                        IsChanged = row.IsChanged,
                        ExpressionRows = [row with { Label = Strings.BasicKpiExpression, IsMain = true }]
                    };
                }
            }
            else
            {
                // Any other object gets one field named ExpressionsField holding every row; it
                // counts as changed when any row is.
                yield return new BasicFieldState
                {
                    Field = new BasicField(ExpressionsField, BasicFieldKind.Property, false, Array.Empty<BasicWrite>()),
                    Label = Strings.BasicExpressions,
                    Editor = BasicEditor.ExpressionList,
                    IsChanged = rows.Any(r => r.IsChanged),
                    ExpressionRows = rows
                };
            }
        }

        /// <summary>The first lines of an expression, each cut to a maximum length; null when the
        /// expression is empty.</summary>
        internal static string Excerpt(string expression)
        {
            // Null, empty and whitespace-only expressions give null, which StartsCollapsed reads
            // as unset.
            if (string.IsNullOrWhiteSpace(expression)) return null;
            // The expression is trimmed and split on LF, and at most ExcerptLines + 1 lines are
            // kept. Each line loses trailing CR, spaces and tabs and is cut to ExcerptLineLength,
            // so a seven-line expression gives its first five lines.
            var lines = expression.Trim().Split('\n').Take(ExcerptLines + 1)
                .Select(line => line.TrimEnd('\r', ' ', '\t'))
                .Select(line => line.Length > ExcerptLineLength ? line.Substring(0, ExcerptLineLength) : line);
            // The kept lines are joined with CRLF.
            return string.Join("\r\n", lines);
        }

        /// <summary>Caption of a field: by object type and name, then by name, then the fallback.</summary>
        private string Label(BasicField field, string fallback = null) =>
            Strings.ResourceManager.GetString("BasicField_" + Objects[0].GetType().Name + "_" + field.Name, Strings.Culture)
            ?? Strings.ResourceManager.GetString("BasicField_" + field.Name, Strings.Culture)
            ?? fallback
            ?? field.Name;

        /// <summary>Moves a hierarchy level, calculation item or calculation group to a new position.</summary>
        public static void MoveRow(BasicFieldState state, BasicListRow row, int index)
        {
            // Each row type has its own writer, and the index is passed on as given.
            ArgumentNullException.ThrowIfNull(state);
            ArgumentNullException.ThrowIfNull(row);

            switch (row.Object)
            {
                // Every move is named after the field's label for undo.
                case Level level: BasicCompositeWriters.MoveLevel(level, index, UndoName(state)); break;
                case CalculationItem item: BasicCompositeWriters.MoveCalculationItem(item, index, UndoName(state)); break;
                case CalculationGroupTable group: BasicCompositeWriters.MoveCalculationGroup(group, index, UndoName(state)); break;
                // Any other row object throws NotSupportedException with its type name, or with no
                // message when the object is null.
                default: throw new NotSupportedException(row.Object?.GetType().Name);
            }
        }

        /// <summary>Renames a hierarchy level or calculation item through its undoable path.</summary>
        public static void RenameRow(BasicFieldState state, BasicListRow row, string name)
        {
            ArgumentNullException.ThrowIfNull(state);
            ArgumentNullException.ThrowIfNull(row);
            // The row object must be a TabularNamedObject, or the cast throws.
            BasicCompositeWriters.Rename((TabularNamedObject)row.Object, name, UndoName(state));
        }

        /// <summary>Removes a hierarchy level or calculation item through its undoable path.</summary>
        public static void RemoveRow(BasicFieldState state, BasicListRow row)
        {
            ArgumentNullException.ThrowIfNull(state);
            ArgumentNullException.ThrowIfNull(row);
            // The row object must be a TabularNamedObject, or the cast throws.
            BasicCompositeWriters.Remove((TabularNamedObject)row.Object, UndoName(state));
        }

        /// <summary>Adds a calculation item and returns it.</summary>
        public CalculationItem AddCalculationItem(BasicFieldState state)
        {
            ArgumentNullException.ThrowIfNull(state);
            // The first selected object must be a calculation group table; the writer returns the
            // new item.
            return BasicCompositeWriters.AddCalculationItem((CalculationGroupTable)Objects[0], UndoName(state));
        }

        /// <summary>Adds a level on a column to the selected hierarchy.</summary>
        public void AddLevel(BasicFieldState state, Column column)
        {
            ArgumentNullException.ThrowIfNull(state);
            // The first selected object must be a hierarchy; the column is passed on as given.
            BasicCompositeWriters.AddLevel((Hierarchy)Objects[0], column, UndoName(state));
        }

        /// <summary>Adds or gets the role's permission on the table, keeping the role's model
        /// permission as it was.</summary>
        public TablePermission AddFilter(BasicFilterRow row)
        {
            ArgumentNullException.ThrowIfNull(row);
            TablePermission permission = null;

            // The undo step is named after the row-level security field's label, or after the
            // property name when the form has no such field.
            var field = Fields.FirstOrDefault(f => f.Editor == BasicEditor.FilterList)?.Label ?? nameof(ModelRole.RowLevelSecurity);
            // Adding the permission and restoring the model permission form one undoable step.
            BasicCompositeWriters.Batch(row.Role.Handler, string.Format(Strings.SetPropertyUndoTransaction, field), () =>
            {
                // The role's model permission is remembered before the table permission is added.
                var scope = row.Role.ModelPermission;
                permission = row.Role.AddOrGetTablePermission(row.Table);
                // The remembered model permission is put back only if adding the table permission
                // changed it.
                if (row.Role.ModelPermission != scope) row.Role.ModelPermission = scope;
            });
            // Holds whatever the action assigned; it stays null if the action did not run.
            return permission;
        }

        /// <summary>Property descriptors of an object, cached per instance.</summary>
        private PropertyDescriptor Descriptor(object obj, string name)
        {
            // TypeDescriptor.GetProperties is called once per object. A name with no matching
            // property returns null, which BuildProperty and HasValue treat as missing.
            if (!descriptors.TryGetValue(obj, out var collection)) descriptors.Add(obj, collection = TypeDescriptor.GetProperties(obj));
            return collection[name];
        }

        /// <summary>Converter context over the selection: the single object, or an array of all of them.</summary>
        private ITypeDescriptorContext Context(PropertyDescriptor pd) =>
            new SelectionContext(Objects.Count == 1 ? Objects[0] : Objects.Cast<object>().ToArray(), pd);

        /// <summary>
        /// Minimal converter context. Instance is the object or the array passed in from Context.
        /// There is no container and no service, change notifications do nothing, and
        /// OnComponentChanging always returns true.
        /// </summary>
        private sealed class SelectionContext(object instance, PropertyDescriptor descriptor) : ITypeDescriptorContext, IServiceProvider
        {
            public object Instance => instance;
            public PropertyDescriptor PropertyDescriptor => descriptor;
            public IContainer Container => null;
            public object GetService(Type serviceType) => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
        }

        /// <summary>Writes a field's value to the selection as one undoable change.</summary>
        public void Write(BasicFieldState state, object value)
        {
            ArgumentNullException.ThrowIfNull(state);
            // The undo name comes from the label, so it follows the display language.
            string undoName = UndoName(state);
            // Only single-value kinds are written here; list, button and label kinds throw
            // NotSupportedException.
            switch (state.Field.Kind)
            {
                case BasicFieldKind.Property:
                    WriteProperty(state.Field.Name, value, undoName);
                    break;
                case BasicFieldKind.Measure_HomeTable:
                    // The value must be a Table, and every selected object a Measure.
                    BasicCompositeWriters.SetHomeTable(Objects.Cast<Measure>().ToList(), (Table)value, moveOptions, undoName);
                    break;
                case BasicFieldKind.Column_KeyColumn:
                    // The None option's null passes through the cast to Column.
                    BasicCompositeWriters.SetKeyColumn((Table)Objects[0], (Column)value, undoName);
                    break;
                case BasicFieldKind.Partition_StorageMode:
                    BasicCompositeWriters.SetStorageMode(Objects.Cast<Table>().ToList(), (ModeType)value, undoName);
                    break;
                case BasicFieldKind.Relationship_Cardinality:
                    // Splits the combined value back into the two end values, which are written
                    // together.
                    var (from, to) = FromCardinality((RelationshipCardinality)value);
                    BasicCompositeWriters.SetCardinality(Objects.Cast<SingleColumnRelationship>().ToList(), from, to, undoName);
                    break;
                case BasicFieldKind.Model_CompatibilityMode:
                    var db = ((Model)Objects[0]).Database;
                    // Only a single database property changes, but it is still wrapped so that it
                    // forms one undo step.
                    BasicCompositeWriters.Batch(db.Handler, undoName, () => db.CompatibilityMode = (CompatibilityMode)value);
                    break;

                case BasicFieldKind.Model_CompatibilityLevel:
                    // A value that is not a string becomes empty text.
                    string levelText = (value as string ?? string.Empty).Trim();
                    // NumberStyles.None with the invariant culture accepts digits only. " 42 "
                    // passes after the trim, while "-1", "+5" or "1,000" throw a FormatException
                    // that quotes the text.
                    if (!int.TryParse(levelText, NumberStyles.None, CultureInfo.InvariantCulture, out int level))
                        throw new FormatException(string.Format(Strings.BasicCompatibilityLevelInvalid, levelText));
                    var database = ((Model)Objects[0]).Database;
                    // The parsed level is written to the database in one undo step.
                    BasicCompositeWriters.Batch(database.Handler, undoName, () => database.CompatibilityLevel = level);
                    break;
                default:
                    throw new NotSupportedException(state.Field.Kind.ToString());
            }
        }

        /// <summary>Writes both ends of the relationship in one undoable step, clearing them first;
        /// false when nothing was written.</summary>
        public bool WriteRelationshipEnds(BasicFieldState state, EditRelationshipViewModel editor)
        {
            ArgumentNullException.ThrowIfNull(state);
            ArgumentNullException.ThrowIfNull(editor);

            var relationship = (SingleColumnRelationship)Objects[0];
            // Nothing is written when the field is read-only, when the editor belongs to another
            // relationship, when the editor is incomplete or has an error, or when both ends
            // already hold the chosen columns.
            if (state.IsReadOnly || !editor.Edits(relationship) || !editor.IsComplete || editor.HasError
                || (relationship.FromColumn == editor.FromColumn && relationship.ToColumn == editor.ToColumn))
                return false;

            // Both ends are cleared before the new columns are set, all in one undo step, so no
            // assignment runs while one end holds a new column and the other an old one.
            BasicCompositeWriters.Batch(relationship.Handler, UndoName(state), () =>
            {
                relationship.FromColumn = null;
                relationship.ToColumn = null;
                relationship.FromColumn = editor.FromColumn;
                relationship.ToColumn = editor.ToColumn;
            });
            // True means the ends were rewritten.
            return true;
        }

        private void WriteProperty(string propertyName, object value, string undoName)
        {
            // Each object is paired with its own descriptor for the property.
            var targets = Objects.Select(o => (Object: o, Descriptor: Descriptor(o, propertyName))).ToList();
            // All values are converted before any is written, so a conversion failure throws
            // before any object changes.
            var converted = targets.Select(t => Convert(t.Descriptor, Context(t.Descriptor), value)).ToList();
            // Several tabular objects are written in one batch on the first object's handler.
            if (targets.Count > 1 && Objects[0] is TabularObject tabular)
            {
                // A multi-select commit is one undo transaction.
                BasicCompositeWriters.Batch(tabular.Handler, undoName,
                    () => { for (int i = 0; i < targets.Count; i++) targets[i].Descriptor.SetValue(targets[i].Object, converted[i]); });
                return;
            }
            // A single object, or a selection whose first object is not a TabularObject, is
            // written directly without a batch.
            for (int i = 0; i < targets.Count; i++) targets[i].Descriptor.SetValue(targets[i].Object, converted[i]);
        }

        /// <summary>Converts an editor value to the property's type through its converter.</summary>
        private static object Convert(PropertyDescriptor pd, ITypeDescriptorContext context, object value)
        {
            // Null and values already of the property's type pass through unchanged; a string for
            // a string property is stored as given.
            if (value == null || pd.PropertyType.IsInstanceOfType(value)) return value;
            // Strings go through ConvertFromString and other types through ConvertFrom with a null
            // culture, both with the selection context.
            return value is string text ? pd.Converter.ConvertFromString(context, text) : pd.Converter.ConvertFrom(context, null, value);
        }

        /// <summary>
        /// The label is inserted into the transaction text, so every write of a field shares one
        /// undo name.
        /// </summary>
        private static string UndoName(BasicFieldState state) => string.Format(Strings.SetPropertyUndoTransaction, state.Label);
    }
}
