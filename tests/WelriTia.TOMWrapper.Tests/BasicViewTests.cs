/*
 * Exercises the rules behind the simplified property view of a tabular model. It covers mapping
 * format strings to number-format presets and back, the per-type lists of basic fields, which
 * properties count as basic or advanced, row filters set from either a role or a table, and the
 * recursive walk over model objects. Each test loads its own copy of the test model through Load,
 * which adds a role and writes the result to a per-instance temporary .bim that Dispose deletes.
 * Edits go through the handler, so their undo steps can be counted and undone.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using WelriTia.PropertyGridUI.Converters;
using WelriTia.TOMWrapper.Utils;
using Xunit;
using NumberFormats = WelriTia.TOMWrapper.Utils.Format.NumberFormats;

namespace WelriTia.TOMWrapper.Tests
{
    /// <summary>The rules behind the basic property view: number-format presets, the field lists, row filters, the object walk.</summary>
    public class BasicViewTests : IDisposable
    {
        private static readonly TabularModelHandlerFactory Factory = new TabularModelHandlerFactory();
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets its own file name.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "basicview-" + Guid.NewGuid().ToString("N") + ".bim");
        /// <summary>
        /// CallerFilePath fills in this source file's path, so the model is found in the Data
        /// folder beside the source rather than beside the test assembly.
        /// </summary>
        private static string DataFile([CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "Data", "Model.bim");

        /// <summary>The test model with one role added (the shipped model has none).</summary>
        private TabularModelHandler Load()
        {
            var bim = JObject.Parse(File.ReadAllText(DataFile()));
            // Replaces any roles array in the data with one read-permission role, so the
            // row-filter tests have a role to edit.
            bim["model"]["roles"] = new JArray(new JObject { ["name"] = "Readers", ["modelPermission"] = "read" });
            File.WriteAllText(file, bim.ToString());
            return (TabularModelHandler)Factory.FromPath(file);
        }

        public void Dispose() { if (File.Exists(file)) File.Delete(file); }

        [Fact]
        public void NumberFormatPresetsKeepDecimalsAndSeparatorAndAreUndoable()
        {
            var h = Load();
            var amount = h.Model.Tables["Sales"].Columns["Amount"];
            // "#,0.000" reads as DecimalNumber because it has decimals, and its three decimals and
            // thousands separator carry into the next preset, as "#,0.000%" shows.
            amount.FormatString = "#,0.000";
            var format = new Format(amount);
            Assert.Equal(NumberFormats.DecimalNumber, format.NumberFormat);

            format.NumberFormat = NumberFormats.Percentage;
            Assert.Equal("#,0.000%", amount.FormatString);
            Assert.Equal(NumberFormats.Percentage, format.NumberFormat);
            // Scientific drops the thousands separator but keeps the three decimals, giving
            // "0.000E+000".
            format.NumberFormat = NumberFormats.Scientific;
            Assert.Equal("0.000E+000", amount.FormatString);
            // WholeNumber writes a bare "0", so the following DecimalNumber step has neither
            // decimals nor a separator to keep.
            format.NumberFormat = NumberFormats.WholeNumber;
            Assert.Equal("0", amount.FormatString);
            // Decimal number always has decimals: two when the string had none.
            format.NumberFormat = NumberFormats.DecimalNumber;
            Assert.Equal("0.00", amount.FormatString);

            // Custom leaves the string as it is and is what an unknown string reads as.
            amount.FormatString = "0.0 \"units\"";
            format.NumberFormat = NumberFormats.Custom;
            Assert.Equal("0.0 \"units\"", amount.FormatString);
            Assert.Equal(NumberFormats.Custom, format.NumberFormat);

            format.NumberFormat = NumberFormats.General;
            // General clears the string, and an empty string reads back as General.
            Assert.Equal("", amount.FormatString);
            Assert.Equal(NumberFormats.General, format.NumberFormat);
            // One Undo brings back the custom string, so a preset change is a single undo step.
            h.UndoManager.Undo();
            Assert.Equal("0.0 \"units\"", amount.FormatString);

            // Text has no number format.
            Assert.Equal(NumberFormats.None, new Format(h.Model.Tables["Product"].Columns["Name"]).NumberFormat);
        }

        [Fact]
        public void CurrencyPresetUsesTheCurrencySettingsAndIsRecognised()
        {
            // The currency settings are process-wide, so they are saved here and restored in
            // finally, even when an assertion fails.
            var saved = CurrencyFormatSettings.Global;
            try
            {
                // With these settings the symbol goes after the number as the quoted literal "
                // kr", as asserted below.
                CurrencyFormatSettings.Init(new CurrencyFormatSettings { UseCustomCurrency = true, CustomCurrencySymbol = " kr ", CustomCurrencyPosition = "After number", CustomCurrencySpace = true });
                var h = Load();
                var amount = h.Model.Tables["Sales"].Columns["Amount"];
                amount.FormatString = "#,0.0";
                var format = new Format(amount);
                format.NumberFormat = NumberFormats.Currency;
                Assert.Equal("#,0.0\" kr\"", amount.FormatString);
                Assert.Equal(NumberFormats.Currency, format.NumberFormat);
                // Going back to a plain number takes the symbol off and keeps the decimals.
                format.NumberFormat = NumberFormats.DecimalNumber;
                Assert.Equal("#,0.0", amount.FormatString);
                // A whole-number column gets no decimals where the string had none.
                var key = h.Model.Tables["Sales"].Columns["ProductKey"];
                new Format(key).NumberFormat = NumberFormats.Currency;
                Assert.Equal("#,0\" kr\"", key.FormatString);
            }
            finally { CurrencyFormatSettings.Init(saved); }
        }

        [Fact]
        public void BasicFieldsFollowTheTypeChainAndJoinCompositeKindsWithTheirCaptionNames()
        {
            // Assert.Equal compares sequences, so the fields must come out in exactly this order.
            var names = BasicPropertySet.GetFields(typeof(DataColumn)).Select(f => f.Name).ToList();
            Assert.Equal(new[] { "Name", "Description", "DisplayFolder", "IsHidden", "DataType", "FormatString", "SourceColumn", "SortByColumn", "DataCategory", "SummarizeBy", "IsNullable" }, names);
            // A calculated column has no list of its own: Column's stands for it.
            Assert.Same(BasicPropertySet.GetFields(typeof(Column)), BasicPropertySet.GetFields(typeof(CalculatedColumn)));
            // A type with no basic fields gives an empty list, not null or an exception.
            Assert.Empty(BasicPropertySet.GetFields(typeof(string)));

            // Single proves that a measure's list has exactly one composite field.
            var home = BasicPropertySet.GetFields(typeof(Measure)).Single(f => f.IsComposite);
            Assert.Equal(BasicFieldKind.Measure_HomeTable, home.Kind);
            Assert.Equal("HomeTable", home.Name);
            var ends = BasicPropertySet.GetFields(typeof(SingleColumnRelationship)).Where(f => f.IsComposite).Select(f => (f.Kind, f.Name)).ToList();
            Assert.Contains((BasicFieldKind.Relationship_FromColumn, "FromEnd"), ends);
            Assert.Contains((BasicFieldKind.Relationship_ToColumn, "ToEnd"), ends);
            var address = BasicPropertySet.GetFields(typeof(StructuredDataSource)).Single(f => f.Name == "Server");
            Assert.Equal("Server", address.ShownWhenSet);
        }

        [Fact]
        public void BasicPropertiesIncludeCompositeWritesAndExpressionsAndTheAdvancedCountSkipsToolAnnotations()
        {
            var h = Load();
            var sales = h.Model.Tables["Sales"];
            var total = sales.Measures["Total"];
            // Column.IsKey is written by the table's key-column field; a measure's expression has its own editor.
            Assert.True(BasicPropertySet.IsBasicProperty(sales.Columns["Amount"], nameof(Column.IsKey)));
            Assert.True(BasicPropertySet.IsBasicProperty(total, nameof(Measure.Expression)));
            Assert.True(BasicPropertySet.IsBasicProperty(h.Model.Tables["Scenario"].CalculationGroup, "NoSelectionExpression"));
            // A property with no basic field, such as LineageTag, is not basic.
            Assert.False(BasicPropertySet.IsBasicProperty(total, nameof(Measure.LineageTag)));
            // A null object throws rather than answering false.
            Assert.Throws<ArgumentNullException>(() => BasicPropertySet.IsBasicProperty(null, "Name"));

            // Annotations count as an advanced value unless only tools wrote them.
            var function = Function.CreateNew(h.Model, "Double");
            Assert.DoesNotContain("Annotations", BasicPropertySet.GetAdvancedValueProperties(function));
            // One tool-written annotation still leaves Annotations out of the advanced list, while
            // the user annotation below brings it in.
            function.SetAnnotation("PBI_FormatHint", "{}");
            Assert.DoesNotContain("Annotations", BasicPropertySet.GetAdvancedValueProperties(function));
            function.SetAnnotation("Owner", "Finance");
            Assert.Contains("Annotations", BasicPropertySet.GetAdvancedValueProperties(function));
        }

        [Fact]
        public void RowFiltersAreSetFromEitherSideAndAPermissionIsCreatedInOneUndoStep()
        {
            var h = Load();
            var role = h.Model.Roles["Readers"];
            var product = h.Model.Tables["Product"];
            // The added role starts with no row filters.
            Assert.True(role.RowLevelSecurity.IsEmpty);
            // Calculation groups take no row filters.
            Assert.DoesNotContain("Scenario", role.RowLevelSecurity.Keys);

            var steps = h.UndoManager.UndoSize;
            // The role has no permission for Product yet, so this one assignment creates the table
            // permission and sets its filter, and UndoSize grows by exactly one.
            role.RowLevelSecurity[product] = "[Category] = \"Bikes\"";
            Assert.Equal(steps + 1, h.UndoManager.UndoSize);
            Assert.Equal("[Category] = \"Bikes\"", product.RowLevelSecurity[role]);
            Assert.Equal("[Category] = \"Bikes\"", role.RowLevelSecurity["Product"]);
            // AddOrGetTablePermission returns the permission that already exists rather than
            // adding a second one.
            Assert.Same(role.TablePermissions.Single(), role.AddOrGetTablePermission(product));

            // A single Undo removes both the filter and the permission it created.
            h.UndoManager.Undo();
            Assert.Empty(role.TablePermissions);
            // A table with no filter for the role reads as null.
            Assert.Null(product.RowLevelSecurity["Readers"]);
            // Clearing a filter that was never set creates nothing.
            role.RowLevelSecurity[product] = "";
            Assert.Empty(role.TablePermissions);
        }

        [Fact]
        public void TheObjectWalkReachesEveryLevelAndMPartitionsAreTheirOwnKind()
        {
            var h = Load();
            // Passing true includes the model itself, as the first item, and passing false leaves
            // it out.
            var all = h.Model.GetChildrenRecursive(true).ToList();
            Assert.Same(h.Model, all[0]);
            Assert.DoesNotContain(h.Model, h.Model.GetChildrenRecursive(false));
            var sales = h.Model.Tables["Sales"];
            // The Sales partition loads as an MPartition, so the walk must reach that kind too.
            Assert.IsType<MPartition>(sales.Partitions.Single());
            Assert.Contains(sales.Partitions.Single(), all);
            Assert.Contains(h.Model.Tables["Product"].Hierarchies["Products"].Levels.First(), all);
            Assert.Contains(h.Model.Tables["Scenario"].GetChildren().First(), all);
            Assert.Contains(h.Model.Roles["Readers"], all);
            // Equal counts before and after Distinct prove that no object is visited twice.
            Assert.Equal(all.Count, all.Distinct().Count());
        }
    }
}
