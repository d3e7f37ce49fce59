/*
 * Builds DAX autocomplete entries from the model and from the syntax tree around the caret:
 * columns, KPI expressions, model and query-declared tables, variables, UDF parameters, functions,
 * INFO function column names and calendars. Each builder maps its source into an AutoCompleteItem
 * with display, replace and order texts, an item type, usually a priority, and (except the
 * INFO-column items) a Tag pointing back to the source object. Several builders call
 * GetVisualCalcMode, which walks up from openerNode to a UDF definition or, in query mode, to a
 * column declaration. In a visual-calculation context, table and KPI suggestions are dropped and
 * function lists change. The methods read shared fields (model, settings, editor, formatOptions,
 * queryNode, openerNode, tokens, pos), so those must be set before any result is enumerated; most
 * results are deferred LINQ or iterator sequences.
 */
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Util;
using SydeLor.Configuration;
using SydeLor.Contracts;
using SydeLor.Shared.Localization;
using SydeLor.Utilities;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SydeLor.Features.AutoComplete
{
    /// <summary>
    /// Source of the data for Dax Auto-Complete / Intellisense
    /// </summary>
    public partial class DaxAutoCompleteManager : IAutoCompleteManager<AutoCompleteItem>
    {
        /// <summary>
        /// Generate autocomplete items for a column and its variations
        /// </summary>
        /// <param name="columnVariations">Used to generate multiple items of differing complexity (fully-qualified, disambiguated)</param>
        private IEnumerable<AutoCompleteItem> GetACItemsForVariations(IEnumerable<Column> columnVariations, int priority)
        {
            // Display and replace text differ: a column named "A]B" shows as ".[A]B]" but inserts
            // "[A]]B]", because DAX escapes a closing bracket inside a bracketed name by doubling
            // it. Every variation gets the same priority, so order among them comes from
            // OrderText.
            return columnVariations.Select(c => new AutoCompleteItem
            {
                DisplayText = ".[" + c.Name + "]",
                ReplaceText = "[" + c.Name.Replace("]", "]]") + "]",
                OrderText = c.Name,
                ItemType = AutoCompleteItemType.Column,
                Priority = priority,
                TooltipTitle = Strings.DaxColumn,
                Tag = c
            });
        }

        private AutoCompleteItem GetACItemForKpi(Measure measure, [Localizable(false)]string name, int priority)
        {
            // Tag falls back to the measure itself when it has no KPI object, which happens for
            // KPI-less measures in the AllMeasures mode. The name is bracketed and escaped the
            // same way as column names.
            var item = new AutoCompleteItem
            {
                DisplayText = "[" + name + "]",
                ReplaceText = "[" + name.Replace("]", "]]") + "]",
                OrderText = name,
                ItemType = AutoCompleteItemType.KPI,
                Priority = priority,
                TooltipTitle = Strings.DaxKpiExpression,
                Tag = (object)measure.KPI ?? measure
            };
            return item;
        }

        private IEnumerable<AutoCompleteItem> GetACItemsForKpis(int priority)
        {
            // Because this is an iterator, the visual-calc check runs when the caller starts
            // enumerating, not when the method is called; in a visual calculation nothing is
            // yielded.
            if (GetVisualCalcMode(out var _) == VisualCalculationMode.VisualCalc)
                yield break;

            // A mode matching none of the three cases yields no items.
            switch (settings.KpiAutoCompleteMode)
            {
                // A measure named Sales with a KPI visible in autocomplete yields three items:
                // [_Sales Status], [_Sales Trend] and [_Sales Goal], whether or not those
                // expressions are defined.
                case KpiAutoCompleteMode.AllKpis:
                    //yield return autocomplete items for status, trend and goal of every measure with a KPI
                    foreach (var measure in model.Measures().Where(i => i.KPI != null && i.KPI.IsVisibleInAutoComplete()))
                    {
                        yield return GetACItemForKpi(measure, "_" + measure.Name + " Status", priority);
                        yield return GetACItemForKpi(measure, "_" + measure.Name + " Trend", priority);
                        yield return GetACItemForKpi(measure, "_" + measure.Name + " Goal", priority);
                    }
                    break;
                // Same set of measures as AllKpis, but each part is offered only when its
                // expression is non-empty; the Goal item is driven by TargetExpression.
                case KpiAutoCompleteMode.AllDefinedExpressions:
                    //yield return autocomplete items that are in the form of KPI expressions
                    foreach (var kpi in model.Measures().Where(i => i.KPI != null && i.KPI.IsVisibleInAutoComplete()).Select(j => j.KPI))
                    {
                        //conditionally create autocomplete item for status
                        if (!string.IsNullOrEmpty(kpi.StatusExpression))
                            yield return GetACItemForKpi(kpi.Measure, "_" + kpi.Measure.Name + " Status", priority);
                        //conditionally create autocomplete items for trend
                        if (!string.IsNullOrEmpty(kpi.TrendExpression))
                            yield return GetACItemForKpi(kpi.Measure, "_" + kpi.Measure.Name + " Trend", priority);
                        //conditionally create autocomplete items for goal
                        if (!string.IsNullOrEmpty(kpi.TargetExpression))
                            yield return GetACItemForKpi(kpi.Measure, "_" + kpi.Measure.Name + " Goal", priority);
                    }
                    break;
                // Takes measures without a KPI that are themselves visible, plus measures whose
                // KPI is visible regardless of the measure's own visibility; KPI-less measures get
                // their Tag set to the measure.
                case KpiAutoCompleteMode.AllMeasures:
                    //yield return autocomplete items for measures (may come up on tables without KPIs)
                    foreach (var measure in model.Measures().Where(i => (i.IsVisibleInAutoComplete() && i.KPI == null) || (i.KPI != null && i.KPI.IsVisibleInAutoComplete())))
                    {
                        //always yield autocomplete items for status, trend, and goal
                        yield return GetACItemForKpi(measure, "_" + measure.Name + " Status", priority);
                        yield return GetACItemForKpi(measure, "_" + measure.Name + " Trend", priority);
                        yield return GetACItemForKpi(measure, "_" + measure.Name + " Goal", priority);
                    }
                    break;
            }
        }

        private IEnumerable<AutoCompleteItem> GetACItemsForTables(IEnumerable<Table> tables, int priority)
        {
            // Not an iterator, so the visual-calc check runs at call time while the Select over
            // tables runs later when enumerated.
            if (GetVisualCalcMode(out var _) == VisualCalculationMode.VisualCalc)
                return Enumerable.Empty<AutoCompleteItem>();
            else
                return tables.Select(t => new AutoCompleteItem
                {
                    DisplayText = t.Name ?? "",
                    ReplaceText = FormattingUtil.GetRef(t, formatOptions),
                    OrderText = t.Name,
                    ItemType = AutoCompleteItemType.Table,
                    Priority = priority,
                    TooltipTitle = Strings.Table,
                    Tag = t
                });
        }

        private IEnumerable<AutoCompleteItem> GetACItemsForQueryScopedTables(int priority)
        {
            // Without a query node there are no query-declared tables to offer.
            if (queryNode == null)
                return Enumerable.Empty<AutoCompleteItem>();
            if (GetVisualCalcMode(out var _) == VisualCalculationMode.VisualCalc)
                return Enumerable.Empty<AutoCompleteItem>();
            // Tag here is a table declaration node rather than a TOM Table, so code reading Tag
            // must handle both kinds for Table items.
            return queryNode.TableDeclarations.Select(t => new AutoCompleteItem
            {
                DisplayText = t.TableName ?? "",
                ReplaceText = FormattingUtil.GetTableRef(t.TableName, formatOptions),
                OrderText = t.TableName,
                ItemType = AutoCompleteItemType.Table,
                Priority = priority,
                TooltipTitle = Strings.Table,
                Tag = t
            });
        }

        private IEnumerable<AutoCompleteItem> GetACItemsForTables(int priority)
        {
            // Visible model tables come first, then query-declared tables; no de-duplication by
            // name is done, so a query table sharing a model table's name appears twice.
            var items = GetACItemsForTables(model.Tables.Where(t => t.IsVisibleInAutoComplete()), priority);
            return items.Concat(GetACItemsForQueryScopedTables(priority));
        }
        private IEnumerable<AutoCompleteItem> GetACItemsForVariables(DaxBaseNode node, ResultType resultType, int priority)
        {
            // A variable is kept when any rule matches. OneColumnDateTable is compared for
            // equality, not as a flag, so it must be the exact requested value; the others are
            // flag tests. Example: resultType Numeric keeps a scalar whose type passes IsNumeric
            // and also a scalar Variant via the last rule. ToList is needed because the list is
            // modified below.
            var filteredVars = node.GetVariables().Where(v =>
                            (resultType == ResultType.OneColumnDateTable
                                && v.Result.IsTable
                                && v.Result.Columns.Count == 1
                                && v.Result.Columns[0].DataType == Microsoft.AnalysisServices.Tabular.DataType.DateTime
                            )
                            || (resultType.HasFlag(ResultType.Numeric)
                                && v.Result.IsScalar
                                && BinaryNodeHelper.IsNumeric(v.Result.DataType)
                            )
                            || (resultType.HasFlag(ResultType.String)
                                && v.Result.IsScalar
                                && v.Result.DataType == Microsoft.AnalysisServices.Tabular.DataType.String
                            )
                            || (resultType.HasFlag(ResultType.Date)
                                && v.Result.IsScalar
                                && v.Result.DataType == Microsoft.AnalysisServices.Tabular.DataType.DateTime
                            )
                            || (resultType.HasFlag(ResultType.Table)
                                && v.Result.IsTable
                            )
                            // A variant (a measure of unknown type, say) may be any scalar.
                            || ((resultType.HasFlag(ResultType.Numeric) || resultType.HasFlag(ResultType.String) || resultType.HasFlag(ResultType.Date))
                                && v.Result.IsScalar
                                && v.Result.DataType == Microsoft.AnalysisServices.Tabular.DataType.Variant
                            )
            ).ToList();

            //don't suggest any of the variables we're currently recursively in the scope of, like if we are in a {} declaration or the value part of it, and
            //already within nested declarations of the same variable
            var decl = node.GetFirstAncestor<VariableDeclarationNode>(true);
            // Removes the variable whose declaration encloses the caret, so VAR x = <caret> does
            // not offer x; Remove is a no-op if it was already filtered out, and only one entry is
            // removed.
            if (decl != null)
                filteredVars.Remove(decl.Variable);

            // The last remaining variable in GetVariables order gets DefaultSelect; with an empty
            // list this is null and no item is preselected.
            var lastVar = filteredVars.LastOrDefault();

            return filteredVars.Select(
                v => new AutoCompleteItem
                {
                    DisplayText = v.Name,
                    AdditionalDisplayText = v.Result.DataType.ToString(),
                    ReplaceText = v.Name,
                    OrderText = v.Name,
                    ItemType = AutoCompleteItemType.Variable,
                    Priority = priority,
                    TooltipTitle = Strings.Variable,
                    Tag = v,
                    DefaultSelect = v == lastVar
                }
            );
        }

        /// <summary>
        /// Checks run in order: numeric, boolean, datetime and string subtypes first, then the
        /// parameter Type, then Block kind, then a general fallback. The first matching branch
        /// decides, so a parameter with a numeric subtype is judged only by the Number flag
        /// whatever its Type. Example: a Decimal parameter is offered only when expectedParamType
        /// has Number set.
        /// </summary>
        private IEnumerable<AutoCompleteItem> GetACItemsForUdfParameters(IEnumerable<UdfParamDefinitionNode> udfParameters, ParamType expectedParamType)
        {
            foreach (var udfParam in udfParameters)
            {
                var spec = udfParam.Parameter.ParamSpec;
                if (spec.SubType == ParamSubType.Decimal || spec.SubType == ParamSubType.Double || spec.SubType == ParamSubType.WholeNumber || spec.SubType == ParamSubType.Integer)
                {
                    if (expectedParamType.HasFlag(ParamType.Number))
                        yield return GetACItem(udfParam);
                }
                else if (spec.SubType == ParamSubType.Boolean)
                {
                    if (expectedParamType.HasFlag(ParamType.Logical))
                        yield return GetACItem(udfParam);
                }
                else if (spec.SubType == ParamSubType.DateTime)
                {
                    if (expectedParamType.HasFlag(ParamType.Date))
                        yield return GetACItem(udfParam);
                }
                else if (spec.SubType == ParamSubType.String)
                {
                    if (expectedParamType.HasFlag(ParamType.Text))
                        yield return GetACItem(udfParam);
                }
                else if (spec.Type == Dax.Analyzer.ParamType.ColumnRef)
                {
                    // A column-reference parameter is offered only where a calendar reference is
                    // expected.
                    if (expectedParamType.HasFlag(ParamType.CalendarRef))
                        yield return GetACItem(udfParam);
                }
                else if (spec.Type == Dax.Analyzer.ParamType.Variant)
                {
                    // Variant parameters are offered in table-like or column-reference slots
                    // (dates, filters, column refs, cross filters, one-column dates).
                    if (expectedParamType.HasAnyFlag(ParamType.Dates | ParamType.Filter | ParamType.NumericColumnRef | ParamType.ColumnRef | ParamType.CrossFilter | ParamType.OneColumnDates))
                        yield return GetACItem(udfParam);
                }
                else if (spec.Type == Dax.Analyzer.ParamType.AnyVal)
                {
                    // AnyVal parameters fit any scalar-like slot: number, text, date, measure
                    // reference or logical.
                    if (expectedParamType.HasAnyFlag(ParamType.Number | ParamType.Text | ParamType.Date | ParamType.MeasureRef | ParamType.Logical))
                        yield return GetACItem(udfParam);
                }
                else if (spec.Type == Dax.Analyzer.ParamType.Table)
                {
                    // Table parameters are offered wherever a table, table reference, filter or
                    // date table is expected.
                    if (expectedParamType.HasAnyFlag(ParamType.Dates | ParamType.Table | ParamType.Filter | ParamType.TableRef | ParamType.OneColumnDates))
                        yield return GetACItem(udfParam);
                }
                else if (spec.Type == Dax.Analyzer.ParamType.Scalar)
                {
                    if (expectedParamType.HasAnyFlag(ParamType.Scalar))
                        yield return GetACItem(udfParam);
                }
                else if (spec.Type == Dax.Analyzer.ParamType.Expr)
                {
                    // Expr parameters are offered only in table, filter or date slots.
                    if (expectedParamType.HasAnyFlag(ParamType.Dates | ParamType.Table | ParamType.Filter))
                        yield return GetACItem(udfParam);
                }
                else if (spec.Type == Dax.Analyzer.ParamType.AnyRef)
                {
                    if (expectedParamType.HasAnyFlag(ParamType.AnyNonRefExpression))
                        yield return GetACItem(udfParam);
                }
                else if (spec.Kind == EvalKind.Block)
                {
                    // Block-kind parameters are offered regardless of the expected parameter type.
                    yield return GetACItem(udfParam);
                }
                else if (expectedParamType.HasAnyFlag(ParamType.AnyNonRefExpression))
                    yield return GetACItem(udfParam);
            }
        }

        /// <summary>
        /// No Priority is set, so UDF parameter items keep the AutoCompleteItem default; the
        /// tooltip description is built from the node with the editor's token stream.
        /// </summary>
        private AutoCompleteItem GetACItem(UdfParamDefinitionNode udfParam)
        {
            var param = udfParam.Parameter;
            var item = new AutoCompleteItem
            {
                DisplayText = param.Name,
                ReplaceText = param.Name,
                OrderText = param.Name,
                ItemType = AutoCompleteItemType.Variable,
                TooltipTitle = udfParam.GetTooltipTitle(),
                TooltipDescription = udfParam.GetTooltipDescription(tokens, false),
                Tag = udfParam
            };

            return item;
        }

        /// <summary>
        /// Determines the editing context's visual calculation mode.
        /// <paramref name="visualShape"/> receives the visual shape of the enclosing query column declaration, if any.
        /// </summary>
        private VisualCalculationMode GetVisualCalcMode(out VisualShapeNode visualShape)
        {
            // Cleared first so every return path leaves the out value assigned, and the UDF path
            // never reports a shape.
            visualShape = null;
            //Check if we are inside a UDF declaration with explicit visual calc mode
            //If a VC mode was set explicitly in UDF metadata, ignore outer-scoped things such as query visual shapes, etc
            var udf = openerNode.GetFirstAncestor<UdfDefinitionNode>(true);
            // An enclosing UDF's own mode wins, even outside query mode and even if it sits inside
            // a query column with a visual shape.
            if (udf != null) return udf.VisualCalculationMode;
            //If inside a DAX query check if element attached to a visual shape
            else if (editor.Mode == DaxEditMode.Query)
            {
                // Only column declarations in a query can be attached to a visual shape; other
                // query positions fall through to None.
                var colDecl = openerNode.GetFirstAncestor<ColumnDeclarationNode>(true);
                if (colDecl != null)
                {
                    visualShape = colDecl.TableDeclaration?.VisualShape;
                    // A column whose table declaration is missing or has no visual shape is
                    // treated as ordinary DAX.
                    if (visualShape == null) return VisualCalculationMode.None;
                    else return VisualCalculationMode.VisualCalc;
                }
            }
            // Reached when not in query mode, or in a query outside any column declaration.
            return VisualCalculationMode.None;
        }

        private bool IsAllowedAt(Dax.Analyzer.Util.FunctionMetadata function, DaxBaseNode node)
        {
            // No caret node means no placement context, so the function is allowed.
            if (node is null) return true;
            // Otherwise FILTER and the filter-table modifiers get a second chance via the
            // filter-table slot test at the caret position.
            if (FunctionNode.IsPlacementAllowed(function.Token, node)) return true;
            // FILTER and the filter-table modifiers are still allowed when the caret sits in a filter-table slot
            return (function.Token == DaxFunction.FILTER
                || FunctionNode.FilterTableModifiers.Contains(function.Token))
                && FunctionNode.IsCaretInFilterTableSlotOf(node, pos, FunctionNode.GroupCrossApplyHosts);
        }

        /// <summary>
        /// Functions of the requested <paramref name="resultType"/>: built-in DAX functions
        /// (except VISUAL) plus the UDFs available for completion. Built-in functions are filtered by
        /// settings (not-recommended / deprecated), placement at <paramref name="node"/> and
        /// visual-calc context.
        /// </summary>
        /// <param name="resultType">Accepted return type set -- see <see cref="ResultType"/> flags.</param>
        /// <param name="node">The caret node; used to gate functions by their located AST context.</param>
        private IEnumerable<AutoCompleteItem> GetACItemsForFunctions(ResultType resultType, int priority, DaxBaseNode node)
        {
            // UDFs come pre-filtered by GetAutoCompleteUdfs; unlike built-ins they are not checked
            // for placement or the not-recommended/deprecated setting.
            var udfMetadata = GetAutoCompleteUdfs();

            // A UDF passes when any requested flag matches its return kind, so Numeric|String
            // accepts UDFs returning either.
            var udfFilter = udfMetadata.Where(
                u => (resultType.HasFlag(ResultType.Table) && u.ReturnsTable()) ||
                        (resultType.HasFlag(ResultType.Numeric) && u.ReturnsNumeric()) ||
                        (resultType.HasFlag(ResultType.String) && u.ReturnsText()) ||
                        (resultType.HasFlag(ResultType.Date) && u.ReturnsDate())
            );

            // All functions on which we can filter
            var daxFilter = Dax.Analyzer.Util.DaxMetadata.Functions.Values.Where(
                f => f.Token != DaxFunction.VISUAL &&
                    ((resultType.HasFlag(ResultType.Table) && f.ReturnsTable()) ||
                    (resultType.HasFlag(ResultType.Numeric) && f.ReturnsNumeric()) ||
                    (resultType.HasFlag(ResultType.String) && f.ReturnsText()) ||
                    (resultType.HasFlag(ResultType.Date) && f.ReturnsDate())) &&
                        (settings.ShowNotRecommendedFunctions || (!f.NotRecommended && !f.Deprecated)) && IsAllowedAt(f, node));

            //If no UDF ancestor, and we are in a DAX query, and not inside a visual calculation,
            //remove functions that are only valid in visual calculations
            if (openerNode.GetFirstAncestor<UdfDefinitionNode>(true) == null
                && editor.Mode == DaxEditMode.Query
                && GetVisualCalcMode(out var _) == VisualCalculationMode.None)
            {
                // In a plain query column (no UDF, no visual shape), visual-calculation-only
                // built-ins are removed.
                daxFilter = daxFilter.Where(f => !f.VisualCalculationOnly);
            }
            //When editing a model object other than a function, visual-calculation-only functions do not apply
            if (editor.Object?.TomObject is not (null or Function))
            {
                // A separate rule: when the edited object is a model object that is not a
                // function, visual-calc-only built-ins are removed regardless of query state.
                daxFilter = daxFilter.Where(f => !f.VisualCalculationOnly);
            }

            // Built-ins precede UDFs in the combined sequence passed to the item-building
            // overload.
            return GetACItemsForFunctions(priority, daxFilter.Concat(udfFilter));
        }

        /// <summary>
        /// The UDFs available for completion: those without errors that are visible in autocomplete,
        /// excluding the function being edited or defined, and filtered by the visual-calc context.
        /// </summary>
        private IEnumerable<Dax.Analyzer.Util.FunctionMetadata> GetAutoCompleteUdfs()
        {
            // Errored UDFs are dropped. The pattern keeps a UDF that has no entry in
            // model.Functions (Find returns null); one that does must be visible in autocomplete.
            var udfs = editor.ModelMetadataProvider.GetAllUDFs()
                .Where(u => !u.HasError)
                .Where(u => model.Functions.Find(u.Name) is not { } modelFunction || modelFunction.IsVisibleInAutoComplete());

            // The function being edited is not offered as a completion
            if (editor.Object?.TomObject is Function editedFunction)
                udfs = udfs.Where(u => !Dax.Analyzer.Util.DaxObjectNameComparison.EqualsI(u.Name, editedFunction.Name));

            // Inside a UDF body, the UDF's explicit mode decides which UDFs fit; a mode other than
            // None or VisualCalc applies no filter.
            var udfAncestor = openerNode.GetFirstAncestor<UdfDefinitionNode>(true);
            if (udfAncestor != null)
            {
                // Exclude the function whose body is being written
                if (udfAncestor.Parent is IUdfDeclarationNode udfDecl)
                    udfs = udfs.Where(u => !Dax.Analyzer.Util.DaxObjectNameComparison.EqualsI(u.Name, udfDecl.FunctionName));

                if (udfAncestor.VisualCalculationMode == VisualCalculationMode.None)
                    udfs = udfs.Where(u => !u.VisualCalculationOnly);
                else if (udfAncestor.VisualCalculationMode == VisualCalculationMode.VisualCalc)
                    udfs = udfs.Where(u => u.VisualCalculationOnly);
            }
            else if (editor.Mode == DaxEditMode.Query)
            {
                // In a query outside any UDF, the caret's visual-calc mode picks visual-calc-only
                // UDFs or excludes them.
                var mode = GetVisualCalcMode(out var _);
                if (mode == VisualCalculationMode.VisualCalc)
                    udfs = udfs.Where(u => u.VisualCalculationOnly);
                else if (mode == VisualCalculationMode.None)
                    udfs = udfs.Where(u => !u.VisualCalculationOnly);
            }

            // As with built-ins, editing a non-function model object excludes visual-calc-only
            // UDFs.
            if (editor.Object?.TomObject is not (null or Function))
                udfs = udfs.Where(u => !u.VisualCalculationOnly);

            return udfs;
        }

        private IEnumerable<AutoCompleteItem> GetACItemsForInfoFunction(IEnumerable<DaxColumn> columns)
        {
            // Column names are inserted as DAX string literals with a fixed priority of 10; no
            // OrderText or Tag is set.
            return columns.Select(c => new AutoCompleteItem
            {
                DisplayText = c.Name,
                ItemType = AutoCompleteItemType.Keyword,
                ReplaceText = "\"" + c.Name + "\"",
                Priority = 10
            });
        }

        private IEnumerable<AutoCompleteItem> GetACItemsForCalendars(DaxFunction function, int priority)
        {
            // Every table's calendars are scanned and only those compatible with the given
            // function are offered; the tooltip uses the calendar description, or a generic label
            // when it is empty.
            return model.Tables.SelectMany(t => t.Calendars)
                .Where(c => c.IsCalendarFunctionCompatible(function))
                .Select(c => new AutoCompleteItem
                {
                    DisplayText = c.Name,
                    ReplaceText = FormattingUtil.GetRef(c, formatOptions),
                    OrderText = c.Name,
                    ItemType = AutoCompleteItemType.Calendar,
                    Priority = priority,
                    TooltipTitle = string.IsNullOrEmpty(c.Description) ? Strings.Calendar : c.Description,
                    Tag = c
                });
        }
    }
}
