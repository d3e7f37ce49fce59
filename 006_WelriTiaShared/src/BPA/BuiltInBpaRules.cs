/*
 * Builds the built-in set of best-practice rules. Each rule pairs a text expression, checked
 * against model objects, with a scope, severity, category and an optional fix expression.
 * GetBuiltInCollection creates a new collection on each call and fills it from one array
 * initializer, so rules appear in the collection in the order written here. Most expressions are
 * literal strings. The mixed RLS/OLS role rule is assembled while the method runs, using two
 * string-building helpers that splice a role alias and a relationship end into expression
 * fragments. Shown names, categories and descriptions come from Strings, while IDs and expressions
 * stay literal.
 */
using System;

namespace WelriTia.Shared.BPA
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using WelriTia.Shared.Localization;

    /// <summary>
    /// Marks the literals in this class as not meant for translation. This matches the split used
    /// throughout: rule IDs, expressions and fix expressions are code-like text kept verbatim, and
    /// anything shown to a user is read from Strings. The class is static and internal and holds
    /// only constants and string-building helpers. It keeps no state between calls, so every call
    /// to GetBuiltInCollection works from the same literals.
    /// </summary>
    [Localizable(false)]
    internal static class BuiltInBpaRules
    {
        // ============================================================
        // Reusable sub-expressions for the security-related rules.
        // ============================================================
        // A table has row-level security (row filter).
        private const string TablePermissionHasRls =
            @"not string.IsNullOrWhiteSpace(FilterExpression)";
        // A table is (part-)hidden: whole table hidden, or at least one column None.
        private const string TablePermissionHasOls =
            @"MetadataPermission == ""None"" or ColumnPermissions.Any(it == ""None"")";
        // A table is 'restricted' if it has RLS or OLS.
        private const string TablePermissionIsSecured =
            @"not string.IsNullOrWhiteSpace(FilterExpression) or MetadataPermission == ""None"" or (Model.Database.CompatibilityLevel >= 1400 and ColumnPermissions.Any(it == ""None""))";
        // Role is a reader (ReadRefresh is a reader too).
        private const string RoleGrantsRead = @"(ModelPermission == ""Read"" or ModelPermission == ""ReadRefresh"")";
        // A table is visible but hides some, not all, of its columns.
        private const string TablePermissionHidesSomeColumns =
            @"MetadataPermission != ""None"" and ColumnPermissions.Any(it == ""None"") and ColumnPermissions.Any(it != ""None"")";
        // RLS applied on the given relationship end table for the given role alias.
        private static string RoleHasRlsOn(string role, string relationshipEnd)
        {
            // Builds a row-filter test for one role on one side of a relationship by indexing the
            // role's RowLevelSecurity with that end's table name. For example,
            // RoleHasRlsOn("current", "FromTable") yields not
            // string.IsNullOrWhiteSpace(current.RowLevelSecurity[FromTable.Name]). Both arguments
            // are pasted in unquoted, so they must be names the expression language can resolve
            // where the fragment lands. In the mixed-members rule the fragment sits inside
            // Model.Relationships.Any, so bare FromTable and ToTable refer to the relationship
            // being tested there, as IsActive does.
            return "not string.IsNullOrWhiteSpace(" + role + ".RowLevelSecurity[" + relationshipEnd + ".Name])";
        }

        // OLS applied on the given relationship end table for the given role alias.
        private static string RoleHasOlsOn(string role, string relationshipEnd)
        {
            // Builds an object-level-security test. It holds when the role has a table permission,
            // on the relationship end's table, that hides the whole table or sets at least one
            // column to None. Inside TablePermissions.Any bare names refer to a table permission,
            // so the end table is reached through outerIt, one level out, which is the
            // relationship. RoleHasOlsOn("outerIt", "ToTable") yields
            // outerIt.TablePermissions.Any(Table.Name == outerIt.ToTable.Name and
            // (MetadataPermission == "None" or ColumnPermissions.Any(it == "None"))). The
            // parentheses around TablePermissionHasOls matter: it contains "or". Without them,
            // "and" binds tighter and the table-name match would cover only the first alternative.
            return role + ".TablePermissions.Any(Table.Name == outerIt." + relationshipEnd + ".Name and (" + TablePermissionHasOls + "))";
        }

        /// <summary>
        /// Creates the collection and every rule object inline, so each call returns new instances
        /// and nothing is cached here. Name, Category and Description of each rule are read from
        /// Strings while this method runs. The Power BI compatibility rule inserts 1706 with
        /// string.Format into three places: its Description, its Expression and its FixExpression.
        /// The Expression becomes Model.Database.CompatibilityMode=="PowerBI" and
        /// Model.Database.CompatibilityLevel&lt;&gt;1706, and the fix assigns 1706. Changing the
        /// target level means editing all three arguments, or the description, the check and the
        /// fix would disagree.
        /// </summary>
        public static BestPracticeCollection GetBuiltInCollection()
        {
            // Header of the collection: a fixed display name plus Internal = true and AllowEdit =
            // false, which set this collection apart as the built-in one rather than an editable
            // user set.
            var res = new BestPracticeCollection()
            {
                Name = "Built-in Best Practices",
                Internal = true,
                AllowEdit = false,
            };

            // Each rule's Scope is a bitwise OR of RuleScope flags naming the object kinds it
            // applies to. In its Expression, bare names are properties of the object under test,
            // "it" is the current lambda element, outerIt is the element one lambda level out and
            // current is the object the rule is checked against. Verbatim strings double their
            // quotes, so ""None"" is the literal "None", and "=" also compares, as in SortByColumn
            // = null. Severity here ranges from 1 to 3 and every rule is enabled.
            // CompatibilityLevel is 1200 except 1702 for the two user-defined-function rules and
            // 1400 for the mixed-members rule.
            res.Rules.AddRange(new[]
            {
                new BestPracticeRule()
                {
                    // Flags a column when no partition of its table is DirectLake, it is still
                    // available to MDX, it or its table is hidden, and nothing needs it in MDX.
                    // That means no sort-by use, hierarchy, variation or calendar, and no sort-by
                    // column of its own. A hidden key column used in one hierarchy fails the
                    // UsedInHierarchies test and is not flagged. The
                    // ISAVAILABLEINMDX_TRUE_NECESSARY rule below flags the reverse case, where
                    // IsAvailableInMDX is false but one of those uses exists. A column fixed by
                    // this rule has no such uses, so the second rule's fix does not undo this one.
                    ID = "TE3_BUILT_IN_SET_ISAVAILABLEINMDX_FALSE",
                    Name = Strings.BpaRuleIsAvailableInMdxName,
                    Category = Strings.BpaCategoryPerformance,
                    Description = Strings.BpaRuleIsAvailableInMdxDescription,
                    Severity = 3,
                    Scope = RuleScope.DataColumn | RuleScope.CalculatedColumn | RuleScope.CalculatedTableColumn,
                    Expression = @"Table.Partitions.All(Mode != ""DirectLake"")

and

IsAvailableInMDX

and

(IsHidden or Table.IsHidden)

and

not UsedInSortBy.Any()

and

not UsedInHierarchies.Any()

and

not UsedInVariations.Any()

and

not UsedInCalendars.Any()

and

SortByColumn = null",
                    FixExpression = @"IsAvailableInMDX = false",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-set-isavailableinmdx-false"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_DATE_TABLE_EXISTS",
                    Name = Strings.BpaRuleDateTableExistsName,
                    Category = Strings.BpaCategoryPerformance,
                    Description = Strings.BpaRuleDateTableExistsDescription,
                    Severity = 2,
                    Scope = RuleScope.Model,
                    Expression = @"Tables.All(Calendars.Count = 0 && not Columns.Any(IsKey == true && DataType == ""DateTime"") && DataCategory <> ""Time"")",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-date-table-exists"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_REMOVE_AUTO_DATE_TABLE",
                    Name = Strings.BpaRuleRemoveAutoDateTableName,
                    Category = Strings.BpaCategoryPerformance,
                    Description = Strings.BpaRuleRemoveAutoDateTableDescription,
                    Severity = 2,
                    Scope = RuleScope.Table | RuleScope.CalculatedTable,
                    Expression = @"ObjectTypeName == ""Calculated Table""

and

(
Name.StartsWith(""DateTableTemplate_"")

or

Name.StartsWith(""LocalDateTable_"")
)",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-remove-auto-date-table"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_MANY_TO_MANY_SINGLE_DIRECTION",
                    Name = Strings.BpaRuleManyToManySingleDirectionName,
                    Category = Strings.BpaCategoryPerformance,
                    Description = Strings.BpaRuleManyToManySingleDirectionDescription,
                    Severity = 2,
                    Scope = RuleScope.Relationship,
                    Expression = @"FromCardinality == ""Many""

and

ToCardinality == ""Many""

and

CrossFilteringBehavior == ""BothDirections""",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-many-to-many-single-direction"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_DATA_COLUMN_SOURCE",
                    Name = Strings.BpaRuleDataColumnSourceName,
                    Category = Strings.BpaCategoryErrorPrevention,
                    Description = Strings.BpaRuleDataColumnSourceDescription,
                    Severity = 3,
                    Scope = RuleScope.DataColumn,
                    Expression = "string.IsNullOrWhitespace(SourceColumn)",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-data-column-source"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_EXPRESSION_REQUIRED",
                    Name = Strings.BpaRuleExpressionRequiredName,
                    Category = Strings.BpaCategoryErrorPrevention,
                    Description = Strings.BpaRuleExpressionRequiredDescription,
                    Severity = 3,
                    Scope = RuleScope.Measure | RuleScope.CalculatedColumn | RuleScope.CalculationItem,
                    Expression = "string.IsNullOrWhiteSpace(Expression)",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-expression-required"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_AVOID_PROVIDER_PARTITIONS_STRUCTURED",
                    Name = Strings.BpaRuleAvoidProviderPartitionsStructuredName,
                    Category = Strings.BpaCategoryErrorPrevention,
                    Description = Strings.BpaRuleAvoidProviderPartitionsStructuredDescription,
                    Severity = 2,
                    Scope = RuleScope.Partition,
                    Expression = @"SourceType == ""Query""

and

DataSource.Type == ""Structured"" and Model.Database.CompatibilityMode != ""AnalysisServices""",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-avoid-provider-partitions-structured"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_RELATIONSHIP_SAME_DATATYPE",
                    Name = Strings.BpaRuleRelationshipSameDatatypeName,
                    Category = Strings.BpaCategoryErrorPrevention,
                    Description = Strings.BpaRuleRelationshipSameDatatypeDescription,
                    Severity = 3,
                    Scope = RuleScope.Relationship,
                    Expression = "FromColumn.DataType != ToColumn.DataType",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-relationship-same-datatype"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_AVOID_INVALID_CHARACTERS_NAMES",
                    Name = Strings.BpaRuleAvoidInvalidCharactersNamesName,
                    Category = Strings.BpaCategoryErrorPrevention,
                    Description = Strings.BpaRuleAvoidInvalidCharactersNamesDescription,
                    Severity = 3,
                    Scope = RuleScope.Table |
                        RuleScope.Measure |
                        RuleScope.Hierarchy |
                        RuleScope.Level |
                        RuleScope.Perspective |
                        RuleScope.Partition |
                        RuleScope.DataColumn |
                        RuleScope.CalculatedColumn |
                        RuleScope.CalculatedTable |
                        RuleScope.CalculatedTableColumn |
                        RuleScope.KPI |
                        RuleScope.ModelRole |
                        RuleScope.CalculationGroup |
                        RuleScope.CalculationItem,
                    Expression = "Name.ToCharArray().Any(char.IsControl(it) and !char.IsWhiteSpace(it))",
                    FixExpression = "Name = string.Concat( it.Name.ToCharArray().Select( c => (char.IsControl(c) && !char.IsWhiteSpace(c)) ? ' ': c ))",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-avoid-invalid-characters-names"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_AVOID_INVALID_CHARACTERS_DESCRIPTIONS",
                    Name = Strings.BpaRuleAvoidInvalidCharactersDescriptionsName,
                    Category = Strings.BpaCategoryErrorPrevention,
                    Description = Strings.BpaRuleAvoidInvalidCharactersDescriptionsDescription,
                    Severity = 3,
                    Scope = RuleScope.Table |
                        RuleScope.Measure |
                        RuleScope.Hierarchy |
                        RuleScope.Level |
                        RuleScope.Perspective |
                        RuleScope.Partition |
                        RuleScope.DataColumn |
                        RuleScope.CalculatedColumn |
                        RuleScope.CalculatedTable |
                        RuleScope.CalculatedTableColumn |
                        RuleScope.KPI |
                        RuleScope.ModelRole |
                        RuleScope.CalculationGroup |
                        RuleScope.CalculationItem,
                    Expression = "Description.ToCharArray().Any(char.IsControl(it) and !char.IsWhiteSpace(it))",
                    FixExpression = "Description = string.Concat( it.Description.ToCharArray().Select( c => (char.IsControl(c) && !char.IsWhiteSpace(c)) ? ' ': c ))",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-avoid-invalid-characters-descriptions"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_SET_ISAVAILABLEINMDX_TRUE_NECESSARY",
                    Name = Strings.BpaRuleIsAvailableInMdxTrueNecessaryName,
                    Category = Strings.BpaCategoryErrorPrevention,
                    Description = Strings.BpaRuleIsAvailableInMdxTrueNecessaryDescription,
                    Severity = 3,
                    Scope = RuleScope.DataColumn | RuleScope.CalculatedColumn | RuleScope.CalculatedTableColumn,
                    Expression = @"Table.Partitions.All(Mode != ""DirectLake"")

and

IsAvailableInMDX = false

and

(

UsedInSortBy.Any()

or

UsedInHierarchies.Any()

or

UsedInVariations.Any()

or

UsedInCalendars.Any()

or

SortByColumn != null

)",
                    FixExpression = @"IsAvailableInMDX = true",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-set-isavailableinmdx-true-necessary"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_REMOVE_UNUSED_DATA_SOURCES",
                    Name = Strings.BpaRuleRemoveUnusedDataSourcesName,
                    Category = Strings.BpaCategoryMaintenance,
                    Description = Strings.BpaRuleRemoveUnusedDataSourcesDescription,
                    Severity = 1,
                    Scope = RuleScope.ProviderDataSource | RuleScope.StructuredDataSource,
                    Expression = @"UsedByPartitions.Count() == 0

and not Model.Tables.Any(SourceExpression.Contains(OuterIt.Name))

and not Model.AllPartitions.Any(Query.Contains(OuterIt.Name))",
                    FixExpression = "Delete()",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-remove-unused-data-sources"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_VISIBLE_TABLES_NO_DESCRIPTION",
                    Name = Strings.BpaRuleVisibleTablesNoDescriptionName,
                    Category = Strings.BpaCategoryMaintenance,
                    Description = Strings.BpaRuleVisibleTablesNoDescriptionDescription,
                    Severity = 1,
                    Scope = RuleScope.Table | RuleScope.CalculatedTable,
                    Expression = @"string.IsNullOrWhitespace(Description)

and

IsHidden == false",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-visible-objects-no-description"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_VISIBLE_COLUMNS_NO_DESCRIPTION",
                    Name = Strings.BpaRuleVisibleColumnsNoDescriptionName,
                    Category = Strings.BpaCategoryMaintenance,
                    Description = Strings.BpaRuleVisibleColumnsNoDescriptionDescription,
                    Severity = 1,
                    Scope = RuleScope.DataColumn | RuleScope.CalculatedColumn | RuleScope.CalculatedTableColumn,
                    Expression = @"string.IsNullOrWhitespace(Description)

and

IsHidden == false",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-visible-objects-no-description"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_VISIBLE_MEASURES_NO_DESCRIPTION",
                    Name = Strings.BpaRuleVisibleMeasuresNoDescriptionName,
                    Category = Strings.BpaCategoryMaintenance,
                    Description = Strings.BpaRuleVisibleMeasuresNoDescriptionDescription,
                    Severity = 1,
                    Scope = RuleScope.Measure,
                    Expression = @"string.IsNullOrWhitespace(Description)

and

IsHidden == false",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-visible-objects-no-description"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_VISIBLE_CALCULATION_GROUPS_NO_DESCRIPTION",
                    Name = Strings.BpaRuleVisibleCalculationGroupsNoDescriptionName,
                    Category = Strings.BpaCategoryMaintenance,
                    Description = Strings.BpaRuleVisibleCalculationGroupsNoDescriptionDescription,
                    Severity = 1,
                    Scope = RuleScope.CalculationGroup,
                    Expression = @"string.IsNullOrWhitespace(Description)

and

IsHidden == false",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-visible-objects-no-description"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_VISIBLE_UDF_NO_DESCRIPTION",
                    Name = Strings.BpaRuleVisibleUdfNoDescriptionName,
                    Category = Strings.BpaCategoryMaintenance,
                    Description = Strings.BpaRuleVisibleUdfNoDescriptionDescription,
                    Severity = 1,
                    Scope = RuleScope.UserDefinedFunction,
                    Expression = @"string.IsNullOrWhitespace(Description)",
                    CompatibilityLevel = 1702,
                    Enabled = true,
                    LearnMoreUrl = "bpa-visible-objects-no-description"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_UDF_USE_COMPOUND_NAMES",
                    Name = Strings.BpaRuleUdfUseCompoundNamesName,
                    Category = Strings.BpaCategoryErrorPrevention,
                    Description = Strings.BpaRuleUdfUseCompoundNamesDescription,
                    Severity = 1,
                    Scope = RuleScope.UserDefinedFunction,
                    Expression = @"not Name.Contains(""."") and not Name.Contains(""_"")",
                    CompatibilityLevel = 1702,
                    Enabled = true,
                    LearnMoreUrl = "bpa-udf-use-compound-names"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_PERSPECTIVES_NO_OBJECTS",
                    Name = Strings.BpaRulePerspectivesNoObjectsName,
                    Category = Strings.BpaCategoryMaintenance,
                    Description = Strings.BpaRulePerspectivesNoObjectsDescription,
                    Severity = 1,
                    Scope = RuleScope.Perspective,
                    Expression = @"Model.Tables.Any(InPerspective[current.Name]) == false",
                    FixExpression = "Delete()",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-perspectives-no-objects"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_CALCULATION_GROUPS_NO_ITEMS",
                    Name = Strings.BpaRuleCalculationGroupsNoItemsName,
                    Category = Strings.BpaCategoryMaintenance,
                    Description = Strings.BpaRuleCalculationGroupsNoItemsDescription,
                    Severity = 2,
                    Scope = RuleScope.CalculationGroup,
                    Expression = "CalculationItems.Count == 0",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-calculation-groups-no-items"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_TRIM_OBJECT_NAMES",
                    Name = Strings.BpaRuleTrimObjectNamesName,
                    Category = Strings.BpaCategoryNamingConventions,
                    Description = Strings.BpaRuleTrimObjectNamesDescription,
                    Severity = 1,
                    Scope = RuleScope.Model |
                        RuleScope.Table |
                        RuleScope.Measure |
                        RuleScope.Hierarchy |
                        RuleScope.Level |
                        RuleScope.Perspective |
                        RuleScope.Partition |
                        RuleScope.ProviderDataSource |
                        RuleScope.DataColumn |
                        RuleScope.CalculatedColumn |
                        RuleScope.CalculatedTable |
                        RuleScope.CalculatedTableColumn |
                        RuleScope.StructuredDataSource |
                        RuleScope.NamedExpression |
                        RuleScope.ModelRole |
                        RuleScope.CalculationGroup |
                        RuleScope.CalculationItem,
                    Expression = "Name.StartsWith(\" \") or Name.EndsWith(\" \")",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-trim-object-names"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_DO_NOT_SUMMARIZE_NUMERIC",
                    Name = Strings.BpaRuleDoNotSummarizeNumericName,
                    Category = Strings.BpaCategoryFormatting,
                    Description = Strings.BpaRuleDoNotSummarizeNumericDescription,
                    Severity = 3,
                    Scope = RuleScope.DataColumn | RuleScope.CalculatedColumn | RuleScope.CalculatedTableColumn,
                    Expression = @"(
DataType = ""Int64""
or
DataType=""Decimal""
or
DataType=""Double""
)

and
SummarizeBy <> ""None""

and not (IsHidden or Table.IsHidden)",
                    FixExpression = "SummarizeBy = AggregateFunction.None",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-do-not-summarize-numeric"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_HIDE_FOREIGN_KEYS",
                    Name = Strings.BpaRuleHideForeignKeysName,
                    Category = Strings.BpaCategoryFormatting,
                    Description = Strings.BpaRuleHideForeignKeysDescription,
                    Severity = 2,
                    Scope = RuleScope.DataColumn | RuleScope.CalculatedColumn | RuleScope.CalculatedTableColumn,
                    Expression = @"UsedInRelationships.Any(FromColumn.Name == current.Name and FromCardinality == ""Many"")


and


IsHidden == false",
                    FixExpression = "IsHidden = true",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-hide-foreign-keys"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_FORMAT_STRING_COLUMNS",
                    Name = Strings.BpaRuleFormatStringColumnsName,
                    Category = Strings.BpaCategoryFormatting,
                    Description = Strings.BpaRuleFormatStringColumnsDescription,
                    Severity = 2,
                    Scope = RuleScope.DataColumn | RuleScope.CalculatedColumn | RuleScope.CalculatedTableColumn,
                    Expression = @"IsVisible
and string.IsNullOrWhitespace(FormatString)
and (DataType = ""Int64"" or DataType = ""DateTime"" or DataType = ""Double"" or DataType = ""Decimal"")",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-format-string-columns"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_FORMAT_STRING_MEASURES",
                    Name = Strings.BpaRuleFormatStringMeasuresName,
                    Category = Strings.BpaCategoryFormatting,
                    Description = Strings.BpaRuleFormatStringMeasuresDescription,
                    Severity = 2,
                    Scope = RuleScope.Measure,
                    Expression = @"IsVisible
and string.IsNullOrWhitespace(FormatString)
and string.IsNullOrWhitespace(FormatStringExpression)
and (DataType = ""Int64"" or DataType = ""DateTime"" or DataType = ""Double"" or DataType = ""Decimal"")",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-format-string-measures"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_TRANSLATE_DISPLAY_FOLDERS",
                    Name = Strings.BpaRuleTranslateDisplayFoldersName,
                    Category = Strings.BpaCategoryModelLayout,
                    Description = Strings.BpaRuleTranslateDisplayFoldersDescription,
                    Severity = 1,
                    Scope = RuleScope.Measure | RuleScope.Hierarchy | RuleScope.DataColumn | RuleScope.CalculatedColumn | RuleScope.CalculatedTableColumn,
                    Expression = @"IsVisible
and not string.IsNullOrEmpty(DisplayFolder)
and Model.Cultures.Any(string.IsNullOrEmpty(outerIt.TranslatedDisplayFolders[it]))",
                    FixExpression = "TranslatedDisplayFolders.Reset()",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-translate-display-folders"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_TRANSLATE_DESCRIPTIONS",
                    Name = Strings.BpaRuleTranslateDescriptionsName,
                    Category = Strings.BpaCategoryModelLayout,
                    Description = Strings.BpaRuleTranslateDescriptionsDescription,
                    Severity = 1,
                    Scope = RuleScope.Model |
                        RuleScope.Table |
                        RuleScope.Measure |
                        RuleScope.Hierarchy |
                        RuleScope.Level |
                        RuleScope.Perspective |
                        RuleScope.DataColumn |
                        RuleScope.CalculatedColumn |
                        RuleScope.CalculatedTable |
                        RuleScope.CalculatedTableColumn,
                    Expression = "not string.IsNullOrEmpty(Description) and Model.Cultures.Any(string.IsNullOrEmpty(outerIt.TranslatedDescriptions[it]))",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-translate-descriptions"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_TRANSLATE_VISIBLE_NAMES",
                    Name = Strings.BpaRuleTranslateVisibleNamesName,
                    Category = Strings.BpaCategoryModelLayout,
                    Description = Strings.BpaRuleTranslateVisibleNamesDescription,
                    Severity = 1,
                    Scope = RuleScope.Table | RuleScope.Measure | RuleScope.Hierarchy | RuleScope.DataColumn | RuleScope.CalculatedColumn | RuleScope.CalculatedTable | RuleScope.CalculatedTableColumn,
                    Expression = "IsVisible and Model.Cultures.Any(string.IsNullOrEmpty(outerIt.TranslatedNames[it]))",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-translate-visible-names"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_TRANSLATE_HIERARCHY_LEVELS",
                    Name = Strings.BpaRuleTranslateHierarchyLevelsName,
                    Category = Strings.BpaCategoryModelLayout,
                    Description = Strings.BpaRuleTranslateHierarchyLevelsDescription,
                    Severity = 1,
                    Scope = RuleScope.Level,
                    Expression = "Hierarchy.IsVisible and Model.Cultures.Any(string.IsNullOrEmpty(outerIt.TranslatedNames[it]))",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-translate-hierarchy-levels"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_TRANSLATE_PERSPECTIVES",
                    Name = Strings.BpaRuleTranslatePerspectivesName,
                    Category = Strings.BpaCategoryModelLayout,
                    Description = Strings.BpaRuleTranslatePerspectivesDescription,
                    Severity = 1,
                    Scope = RuleScope.Model | RuleScope.Perspective,
                    Expression = "Model.Cultures.Any(string.IsNullOrEmpty(outerIt.TranslatedNames[it]))",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-translate-perspectives"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_SPECIFY_APPLICATION_NAME",
                    Name = Strings.BpaRuleSpecifyApplicationNameName,
                    Category = Strings.BpaCategoryPerformance,
                    Description = Strings.BpaRuleSpecifyApplicationNameDescription,
                    Severity = 1,
                    Scope = RuleScope.ProviderDataSource,
                    Expression = @"(ConnectionString.IndexOf(""SQLNCLI"", StringComparison.OrdinalIgnoreCase) >= 0 or
ConnectionString.IndexOf(""SQLOLEDB"", StringComparison.OrdinalIgnoreCase) >= 0 or
ConnectionString.IndexOf(""MSOLEDBSQL"", StringComparison.OrdinalIgnoreCase) >= 0) and ConnectionString.IndexOf(""Application Name"", StringComparison.OrdinalIgnoreCase) < 0",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-specify-application-name"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_POWERBI_LATEST_COMPATIBILITY",
                    Name = Strings.BpaRulePowerBiLatestCompatibilityName,
                    Category = Strings.BpaCategoryGovernance,
                    Description = string.Format(Strings.BpaRulePowerBiLatestCompatibilityDescription, 1706),
                    Severity = 3,
                    Scope = RuleScope.Model,
                    Expression = string.Format(@"Model.Database.CompatibilityMode==""PowerBI"" and Model.Database.CompatibilityLevel<>{0}", 1706),
                    FixExpression = string.Format("Model.Database.CompatibilityLevel = {0}", 1706),
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-powerbi-latest-compatibility"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_ROLE_SECURITY_NOT_ENFORCED",
                    Name = Strings.BpaRuleRoleSecurityNotEnforcedName,
                    Category = Strings.BpaCategorySecurity,
                    Description = Strings.BpaRuleRoleSecurityNotEnforcedDescription,
                    Severity = 3,
                    Scope = RuleScope.ModelRole,
                    Expression = @"Model.Database.CompatibilityMode != ""PowerBI""

and

(
	((ModelPermission == ""Administrator"" or ModelPermission == ""Refresh"") and TablePermissions.Any())
	or
	(ModelPermission == ""None"" and TablePermissions.Any(not string.IsNullOrWhiteSpace(FilterExpression) or MetadataPermission == ""None"" or (Model.Database.CompatibilityLevel >= 1400 and ColumnPermissions.Any(it == ""None""))))
)",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-role-security-not-enforced"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_POWERBI_ROLE_READ_PERMISSION",
                    Name = Strings.BpaRulePowerBiRoleReadPermissionName,
                    Category = Strings.BpaCategorySecurity,
                    Description = Strings.BpaRulePowerBiRoleReadPermissionDescription,
                    Severity = 3,
                    Scope = RuleScope.ModelRole,
                    Expression = @"Model.Database.CompatibilityMode == ""PowerBI""

and

ModelPermission != ""Read""",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-powerbi-role-read-permission"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_ROLE_UNRESTRICTED_READ",
                    Name = Strings.BpaRuleRoleUnrestrictedReadName,
                    Category = Strings.BpaCategorySecurity,
                    Description = Strings.BpaRuleRoleUnrestrictedReadDescription,
                    Severity = 2,
                    Scope = RuleScope.ModelRole,
                    Expression = @"(ModelPermission == ""Read"" or ModelPermission == ""ReadRefresh"")

and

not TablePermissions.Any(not string.IsNullOrWhiteSpace(FilterExpression) or MetadataPermission == ""None"" or (Model.Database.CompatibilityLevel >= 1400 and ColumnPermissions.Any(it == ""None"")))

and

Model.Roles.Any(
	(ModelPermission == ""Read"" or ModelPermission == ""ReadRefresh"")
	and TablePermissions.Any(not string.IsNullOrWhiteSpace(FilterExpression) or MetadataPermission == ""None"" or (Model.Database.CompatibilityLevel >= 1400 and ColumnPermissions.Any(it == ""None"")))
)",
                    CompatibilityLevel = 1200,
                    Enabled = true,
                    LearnMoreUrl = "bpa-role-unrestricted-read"
                },
                new BestPracticeRule()
                {
                    ID = "TE3_BUILT_IN_ROLE_MIXED_RLS_OLS_MEMBERS",
                    Name = Strings.BpaRuleRoleMixedRlsOlsMembersName,
                    Category = Strings.BpaCategorySecurity,
                    Description = Strings.BpaRuleRoleMixedRlsOlsMembersDescription,
                    Severity = 3,
                    Scope = RuleScope.ModelRole,
                    Expression = "(ModelPermission == \"Read\" or ModelPermission == \"ReadRefresh\")\n\nand\n\nModel.Roles.Any(\n\tName != current.Name\n\tand (ModelPermission == \"Read\" or ModelPermission == \"ReadRefresh\")\n\tand Members.Any(current.Members.Any(string.Equals(MemberName, outerIt.MemberName, StringComparison.OrdinalIgnoreCase)))\n\tand (\n\t\tcurrent.TablePermissions.Any(not string.IsNullOrWhiteSpace(FilterExpression) and outerIt.TablePermissions.Any(Table.Name == outerIt.Table.Name and MetadataPermission != \"None\" and ColumnPermissions.Any(it == \"None\") and ColumnPermissions.Any(it != \"None\")))\n\t\tor current.TablePermissions.Any(MetadataPermission != \"None\" and ColumnPermissions.Any(it == \"None\") and ColumnPermissions.Any(it != \"None\") and outerIt.TablePermissions.Any(Table.Name == outerIt.Table.Name and not string.IsNullOrWhiteSpace(FilterExpression)))\n\t\tor Model.Relationships.Any(IsActive and (\n\t\t\t(" + BuiltInBpaRules.RoleHasRlsOn("current", "FromTable") + " and " + BuiltInBpaRules.RoleHasOlsOn("outerIt", "ToTable") + ")\n\t\t\tor (" + BuiltInBpaRules.RoleHasRlsOn("current", "ToTable") + " and " + BuiltInBpaRules.RoleHasOlsOn("outerIt", "FromTable") + ")\n\t\t\tor (" + BuiltInBpaRules.RoleHasOlsOn("current", "FromTable") + " and " + BuiltInBpaRules.RoleHasRlsOn("outerIt", "ToTable") + ")\n\t\t\tor (" + BuiltInBpaRules.RoleHasOlsOn("current", "ToTable") + " and " + BuiltInBpaRules.RoleHasRlsOn("outerIt", "FromTable") + ")\n\t\t))\n\t)\n)",
                    CompatibilityLevel = 1400,
                    Enabled = true,
                    LearnMoreUrl = "bpa-role-mixed-rls-ols-members"
                },
            });

            // Returns the populated collection. The rules are constructed inline above, so no two
            // calls share rule instances, and a caller that edits or reorders its Rules list
            // affects only its own copy.
            return res;
        }
    }
}
