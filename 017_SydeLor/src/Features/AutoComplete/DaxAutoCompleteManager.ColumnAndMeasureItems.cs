/*
 * Builds autocomplete suggestions for DAX editing and shows them in the popup.
 * AddItemsForParamType is the entry point: it looks at the token that opened the completion and
 * the expected parameter type, then appends items to the caller's list. The item sources are
 * relationship columns, row-context columns, query-declared measures and the AND/OR keywords. The
 * helper methods turn tabular-model columns and measures, analyzer columns and query measure
 * declarations into AutoCompleteItem values, each with display, replace and sort text and a
 * priority. Most helpers return nothing in DAX visual calculation mode, and the analyzer-column
 * helper switches to unqualified bracket references when a visual shape is active.
 * ShowAutoCompleteInternal takes a deduplicated snapshot of the shared items list under its lock
 * and shows the popup on the editor's thread.
 */
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Util;
using SydeLor.Configuration;
using SydeLor.Contracts;
using SydeLor.Features.Calltips;
using Microsoft.AnalysisServices.Tabular;

namespace SydeLor.Features.AutoComplete
{
    public partial class DaxAutoCompleteManager : IAutoCompleteManager<AutoCompleteItem>
    {
        /// <summary>
        /// Appends suggestions to items and never clears it. Two cases return early: an identifier
        /// opener (table-name context), and a relationship-column parameter inside a cross-filter
        /// call. In every other case the expected type may first gain the Filter flag, and then it
        /// drives each later source.
        /// </summary>
        private void AddItemsForParamType(DaxBaseNode node, IToken opener, CalltipInfo calltipInfo, ParamType expectedParamType, List<AutoCompleteItem> items)
        {

            // An identifier opener means a table name was just typed, so the only possible
            // suggestions are a column's variations. No other item source is consulted.
            if (opener.Type == DaxLexer.ID)
            {
                // Trying to intellisense after a table name in a variant of a calculation group's column
                // e.g. 'table'[]
                if (node is ColumnRefNode cNode)
                {
                    // The null-conditional chain yields null for a column with no model-backed
                    // column, so nothing is added in that case.
                    var variations = cNode.Column?.TomColumn?.GetVariations();
                    if (variations != null && variations.Count > 0)
                    {
                        // Variations get priority 0, the lowest priority used in this method.
                        items.AddRange(GetACItemsForVariations(variations, 0));
                    }
                }

                // Clear out intellisense if you're typing a table reference and we don't have a match
                expectedParamType = ParamType.None;
                return;
            }
            else if (expectedParamType == ParamType.RelationshipColumn)
            {
                // Without a cross-filter ancestor, this branch falls through to the general logic
                // below instead of returning.
                if (DaxNodeHelper.GetFirstAncestor<CrossFilterNode>(node) is CrossFilterNode sn)
                {
                    // The column already present in the other argument decides the candidates:
                    // while editing argument 0, Column2 is the partner, and otherwise Column1 is.
                    var existingColumn = calltipInfo.CurrentParamIndex == 0 ? sn.Column2 : sn.Column1;
                    var relationships = model.Relationships.Cast<SingleColumnRelationship>();

                    if (existingColumn is null)
                    {
                        // With no partner column yet, every column on either end of any
                        // relationship is offered once. Distinct removes a column that takes part
                        // in several relationships.
                        items.AddRange(GetACItemsForColumns(relationships.Select(r => r.FromColumn).Concat(relationships.Select(r => r.ToColumn)).Distinct(), 1));
                    }
                    else
                    {
                        // With a partner column, only the columns across a relationship from it
                        // are offered, whichever end the partner sits on. Example: for a
                        // relationship Sales[Key] to Dim[Key] with the partner Dim[Key], the list
                        // is Sales[Key].
                        items.AddRange(GetACItemsForColumns(relationships.Where(r => r.ToColumn == existingColumn).Select(r => r.FromColumn).Concat(relationships.Where(r => r.FromColumn == existingColumn).Select(r => r.ToColumn)).Distinct(), 1));
                    }

                    // This returns even when the candidate sequence is empty, so no general
                    // suggestions are mixed in.
                    return;
                }
            }

            // Add column intellisense if it seems appropriate
            if (node?.EvaluationRule?.Type == Dax.Analyzer.EvaluationRuleType.Filter && !expectedParamType.HasFlag(ParamType.Dates) && expectedParamType != ParamType.CrossFilter
                && expectedParamType != ParamType.ColumnRef && expectedParamType != ParamType.TableRef && calltipInfo?.FunctionToken is not (DaxFunction.RELATED or DaxFunction.RELATEDTABLE))
            {
                // In a filter evaluation context the Filter flag widens the expected type. The
                // flag is not added for date, cross-filter, column-ref or table-ref parameters, or
                // inside RELATED and RELATEDTABLE. The widened value also affects the operator and
                // row-context checks below.
                expectedParamType |= ParamType.Filter;
            }

            // The widened flags go to GetACItemsByParamTypes, which is the main source of
            // type-based suggestions.
            items.AddRange(GetACItemsByParamTypes(expectedParamType, calltipInfo, node));

            if (editor.Mode == DaxEditMode.Query && expectedParamType.HasAnyFlag(ParamType.Scalar))
            {
                // The ancestor lookup starts from the node at the caret, so it finds the query
                // that encloses it.
                var queryNode = DaxNodeHelper.GetFirstAncestor<QueryNode>(node);
                var query = queryNode.MeasureDeclarations;
                // This calls the MeasureDeclarationNode overload, which adds the query's own
                // measures at priority 9 whether or not they have errors.
                items.AddRange(GetACItemsForMeasures(query, 9));
            }

            // Add Intellisense for operators on scalar tokens.
            if (expectedParamType.HasAnyFlag(ParamType.AnyNonRefExpression) && IsAutoCompleteOpener(opener) && !expectedParamType.HasAnyFlagX(ParamType.NumericColumnRef | ParamType.ColumnRef | ParamType.TableRef | ParamType.Name | ParamType.Logical | ParamType.CrossFilter
                | ParamType.Type | ParamType.Interval | ParamType.Order | ParamType.Ties | ParamType.PathType | ParamType.EndBehavior | ParamType.DynamicSeriesSelectionCriteria | ParamType.Extension | ParamType.Truncation
                | ParamType.NameOfComponent | ParamType.NameOfEscaped | ParamType.AssociatedColumnsBehaviour | ParamType.TextSearchMatchMode)
                && !IsGroupByIteratorTable(node))
            {
                // AND is offered only for expression-like parameters. It is not offered for
                // reference or enumeration-style parameters, or for the table argument of an
                // iterator nested in GROUPBY.
                items.Add(generator.Keyword(DaxLexer.AND, AutoCompleteItem.AND_PRIORITY));

                if (calltipInfo == null || expectedParamType.HasAnyFlagX(ParamType.Filter, ParamType.Logical))
                {
                    // OR also needs either no surrounding function call or a parameter that
                    // accepts filters or logical values.
                    items.Add(generator.Keyword(DaxLexer.OR, AutoCompleteItem.OR_PRIORITY));
                }
            }

            // Row-context columns are added only outside filter contexts and only when the
            // evaluation engine reports an active row context, such as inside an iterator.
            if (expectedParamType.HasAnyFlag(ParamType.Scalar) && node?.EvaluationContext != null && node.EvaluationContext.HasActiveRowContext && node.EvaluationRule.Type != Dax.Analyzer.EvaluationRuleType.Filter)
            {
                // Add intellisense for columns using active row context

                // Intellisense made for calculated columns. Using active row context from evaluation engine
                if (expectedParamType.HasAllFlags(ParamType.Scalar))
                {
                    // When every scalar flag is set, all columns of every active iterator are
                    // offered with no type filter.
                    items.AddRange(GetACItemsForColumns(node.EvaluationContext.ActiveRowContexts.SelectMany(sm => sm.Iterator.Columns), 1, false));
                }
                else
                {
                    // Intellisense made for measures. Using active row context from evaluation engine

                    if (expectedParamType.HasFlag(ParamType.Number))
                    {
                        // Numeric parameters accept date columns too, because IsDateOrNumeric is
                        // used here. A DateTime column can therefore also be added by the Date
                        // branch below; duplicate texts are removed later when the popup snapshot
                        // is taken.
                        items.AddRange(GetACItemsForColumns(node.EvaluationContext.ActiveRowContexts.SelectMany(sm => sm.Iterator.Columns).Where(c => c.DataType.IsDateOrNumeric()), 1, false));
                    }

                    if (expectedParamType.HasFlag(ParamType.Date))
                    {
                        items.AddRange(GetACItemsForColumns(node.EvaluationContext.ActiveRowContexts.SelectMany(sm => sm.Iterator.Columns).Where(c => c.DataType == DataType.DateTime), 1, false));
                    }

                    if (expectedParamType.HasFlag(ParamType.Text))
                    {
                        items.AddRange(GetACItemsForColumns(node.EvaluationContext.ActiveRowContexts.SelectMany(sm => sm.Iterator.Columns).Where(c => c.DataType == DataType.String), 1, false));
                    }
                }
            }
        }

        /// <summary>
        /// Detects the table argument of an iterator that is itself an argument of GROUPBY.
        /// Example: in GROUPBY(T, T[a], "x", SUMX(t, e)), SUMX has ArgIndex 3 under GROUPBY, and
        /// the node t has ArgIndex 0 under SUMX, so the result is true.
        /// </summary>
        private static bool IsGroupByIteratorTable(DaxBaseNode node)
        {
            if (node.Parent is FunctionNode p
                && node.ArgIndex == 0
                && p.Function.IsIterator()
                && p.ArgIndex >= 3
                && p.Parent is FunctionNode pp
                && pp.Function == DaxFunction.GROUPBY)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Nothing happens when items exist but showPopup is false or the popup is not visible.
        /// When items are empty, the popup is closed, unless an asynchronous operation is still
        /// running.
        /// </summary>
        private void ShowAutoCompleteInternal(int position, bool showPopup)
        {
            // Any is read without the lock, which is safe as the list is changed only on the UI
            // thread.
            if (items.Any())
            {
                if (showPopup && isVisible)
                {
                    IReadOnlyList<AutoCompleteItem> copiedItems;

                    // Distinct keeps the first item for each text, using
                    // AutoCompleteItemTextComparer, so items added earlier in a pass take
                    // precedence over later ones with the same text.
                    lock (items)
                    {
                        // The deduplicated snapshot is taken under the list's lock; the popup
                        // shows the snapshot, so a later rebuild of the list does not change it.
                        copiedItems = items.Distinct(AutoCompleteItemTextComparer.Instance).ToArray();
                    }

                    if (copiedItems.Any())
                    {
                        // BeginInvoke queues the display on the editor's thread and returns
                        // immediately.
                        editor.BeginInvoke(() =>
                        {
                            // Visibility is checked again because the popup may have been closed
                            // between queuing and running. filterString is read when the delegate
                            // runs, not when the snapshot was taken.
                            if (isVisible)
                            {
                                Popup.Show(position, copiedItems, filterString);
                            }
                        });
                    }
                }
            }
            else if (!asyncOpInProgress)
            {
                Close();
            }
        }

        /// <summary>
        /// Decides whether an analyzer column can be referenced inside the given visual shape. It
        /// returns false for columns backed by a model column, columns scoped to another visual
        /// shape, the densify column and row-group total columns.
        /// </summary>
        private bool ColumnInVisualShape(DaxColumn column, VisualShapeNode visualShape)
        {
            // Is DaxColumn or calc item column
            if (column.TomColumn != null)
                return false;

            // Is in scope of this visual shape
            if (column.QueryScopedTableDeclaration?.VisualShape != null && column.QueryScopedTableDeclaration?.VisualShape != visualShape)
                return false;

            // Is the density?
            if (visualShape.Densify != null && column.Name.EqualsI(visualShape.Densify.ColumnName))
                return false;

            // Is row grand total
            if (visualShape.Rows?.Groups?.Any(g => g.Total is not null && g.Total.Column.Equals(column)) == true)
                return false;

            return true;
        }

        // Highest number is shown up at the top of your list
        // Priority determines order items are shown in the box
        private IEnumerable<AutoCompleteItem> GetACItemsForColumns(IEnumerable<DaxColumn> columns, int priority, bool namedParameter = false)
        {
            // A null visualShape selects the standard, table-qualified formatting below. A
            // non-null shape selects bare [Name] references.
            GetVisualCalcMode(out var visualShape);
            // The enclosing column declaration of the opener is used to drop the extension column
            // currently being defined, so it is not suggested inside its own expression.
            var currentCol = DaxNodeHelper.GetFirstAncestor<ColumnDeclarationNode>(openerNode);

            // If dax visual calc mode is enabled, table qualification must be ommitted
            return visualShape == null
                // Standard logic for filters, etc
                ? columns.Where(c => c.ExtensionColumnExpression == null || c.ExtensionColumnExpression != currentCol).Select(c => new AutoCompleteItem() { DisplayText = FormattingUtil.GetDisplayRef(c, formatOptions), AdditionalDisplayText = c.DataType.ToString(), ReplaceText = (namedParameter ? "\"" + c.Name.Replace("\"", "\"\"") + "\", " : "") + FormattingUtil.GetRef(c, formatOptions), OrderText = c.TableName + "|" + c.Name, ItemType = AutoCompleteItemType.Column, Priority = priority, TooltipTitle = c.IsExtensionColumn ? Shared.Localization.Strings.ExtensionColumn : Shared.Localization.Strings.DaxColumn, Tag = c })
                // Dax visual calc logic
                : columns.Where(c => ColumnInVisualShape(c, visualShape) && (c.ExtensionColumnExpression == null || c.ExtensionColumnExpression != currentCol)).Select(c => new AutoCompleteItem() { DisplayText = $"[{c.Name}]", AdditionalDisplayText = c.DataType.ToString(), ReplaceText = (namedParameter ? "\"" + c.Name.Replace("\"", "\"\"") + "\", " : "") + $"[{c.Name.Replace("]", "]]")}]", OrderText = c.TableName + c.Name, ItemType = AutoCompleteItemType.Column, Priority = priority - 1, TooltipTitle = Shared.Localization.Strings.VisualColumn, Tag = c });
        }

        /// <summary>
        /// Offers model columns and inserts each one followed by a quoted total label, for example
        /// ReplaceText, "Sales total". In the insertion details, the 3 counts the comma, space and
        /// opening quote, so the anchor sits at the start of the label. The 9 is those 3 characters
        /// plus the six of " total", so the caret sits before the closing quote. Example: a
        /// ReplaceText of length 10 and the name Sales give anchor 13 and caret 24.
        /// </summary>
        private IEnumerable<AutoCompleteItem> GetACItemsForTotalColumns(IEnumerable<Column> columns)
        {
            // Dax visual calc logic does not have column projections. Columns become the row of the calc itself.
            if (GetVisualCalcMode(out _) is VisualCalculationMode.Dax)
            {
                return Enumerable.Empty<AutoCompleteItem>();
            }

            return columns.Select(c => new AutoCompleteItem()
            {
                DisplayText = FormattingUtil.GetDisplayRef(c, formatOptions),
                AdditionalDisplayText = c.DataType.ToString(),
                ReplaceText = FormattingUtil.GetRef(c, formatOptions),
                OrderText = c.Table.Name + "|" + c.Name,
                ItemType = AutoCompleteItemType.Column,
                Priority = 5,
                TooltipTitle = Shared.Localization.Strings.DaxColumn,
                Tag = c,
                Insertion = aci =>  new AutoCompleteInsertionDetails()
                {
                    ReplaceText = aci.ReplaceText + ", \"" + (aci.Tag as Column).Name + " total\"",
                    AfterInsertionAnchor = aci.ReplaceText.Length + 3,
                    AfterInsertionCaret = aci.ReplaceText.Length + (aci.Tag as Column).Name.Length + 9
                }
            });
        }

        private IEnumerable<AutoCompleteItem> GetACItemsForColumns(IEnumerable<Column> columns, int priority)
        {
            // Dax visual calc logic does not have column projections. Columns become the row of the calc itself.
            if (GetVisualCalcMode(out _) is VisualCalculationMode.Dax)
            {
                return Enumerable.Empty<AutoCompleteItem>();
            }

            // Row-number columns and columns hidden from autocomplete are dropped before mapping,
            // and the remaining items share the given priority.
            return columns.Where(c => c.Type != ColumnType.RowNumber && c.IsVisibleInAutoComplete())
                          .Select(c => GetACItemForColumn(c, priority));
        }

        /// <summary>
        /// Item for a model column. Unlike the analyzer-column sequence builder, it has no
        /// named-parameter prefix, and its tooltip title is always the plain column title.
        /// </summary>
        private AutoCompleteItem GetACItemForColumn(Column column, int priority)
        {
            return new AutoCompleteItem()
            {
                DisplayText = FormattingUtil.GetDisplayRef(column, formatOptions),
                AdditionalDisplayText = column.DataType.ToString(),
                ReplaceText = FormattingUtil.GetRef(column, formatOptions),
                OrderText = column.Table.Name + "|" + column.Name,
                ItemType = AutoCompleteItemType.Column,
                Priority = priority,
                TooltipTitle = Shared.Localization.Strings.DaxColumn,
                Tag = column
            };
        }


        /// <summary>
        /// The same item shape for an analyzer column, with the table taken from TableName rather
        /// than from a table object.
        /// </summary>
        private AutoCompleteItem GetACItemForColumn(DaxColumn column, int priority)
        {
            return new AutoCompleteItem()
            {
                DisplayText = FormattingUtil.GetDisplayRef(column, formatOptions),
                AdditionalDisplayText = column.DataType.ToString(),
                ReplaceText = FormattingUtil.GetRef(column, formatOptions),
                OrderText = column.TableName + "|" + column.Name,
                ItemType = AutoCompleteItemType.Column,
                Priority = priority,
                TooltipTitle = Shared.Localization.Strings.DaxColumn,
                Tag = column
            };
        }

        private IEnumerable<AutoCompleteItem> GetACItemsForMParameters(int priority)
        {
            // Only shared expressions that have a parameter-values column are offered. The query
            // is deferred and runs when the caller enumerates it.
            var result = model.Expressions
                   .Where(sharedExpr => sharedExpr.ParameterValuesColumn != null)
                   .Select(mp =>
                   {
                       // The replace text is the parameter's name as a table-style reference. When
                       // TryGetLiteralParameterValue succeeds, " = " and the value are appended,
                       // which gives a ready-made equality comparison.
                       return new AutoCompleteItem()
                       {
                           DisplayText = mp.Name,
                           ReplaceText = FormattingUtil.GetTableRef(mp.Name, false) + (TryGetLiteralParameterValue(mp.Expression, out string value) ? " = " + value : string.Empty),
                           OrderText = mp.Name,
                           ItemType = AutoCompleteItemType.Function,
                           Priority = priority,
                           TooltipTitle = Shared.Localization.Strings.MParameter,
                           TooltipDescription = mp.Expression,
                           Tag = mp
                       };
                   });

            return result;
        }

        private IEnumerable<AutoCompleteItem> GetACItemsForMeasures(int priority, bool fullyQualified = false, bool namedParameter = false)
        {
            // It's possible that the current model's measure is one of the returned measures from the above call.
            // If so, filter it out.
            Measure currentMeasure = editor.Mode == DaxEditMode.Model && editor.Object?.TomObject is Measure editedMeasure && editor.Object.DaxProperty == DaxProperty.Expression ? editedMeasure : null;

            // Get standard model measures

            var modelMeasures = model.Tables.SelectMany(t => t.Measures).Where(m => m != currentMeasure && m.IsVisibleInAutoComplete());

            // This queryNode is the field, not the local used in AddItemsForParamType.
            // Query-declared measures are appended after the model measures only when the field
            // holds declarations.
            if (queryNode != null && queryNode.MeasureDeclarations.Count > 0)
            {
                // Declarations with errors are skipped here, unlike the query-measure call in
                // AddItemsForParamType.
                return GetACItemsForMeasures(modelMeasures, priority, fullyQualified, namedParameter).Concat(
                       GetACItemsForMeasures(queryNode.MeasureDeclarations.Where(mdn => !mdn.HasError), priority, fullyQualified, namedParameter));
            }
            else
            {
                return GetACItemsForMeasures(modelMeasures, priority, fullyQualified, namedParameter);
            }
        }

        // Fully qualified will always need to be false for DAX visual calc mode
        private IEnumerable<AutoCompleteItem> GetACItemsForMeasures(IEnumerable<Measure> measures, int priority, bool fullyQualified = false, bool namedParameter = false)
        {
            // In DAX visual calculation mode, model measures are never offered, whatever list is
            // passed.
            if (GetVisualCalcMode(out _) is VisualCalculationMode.Dax)
            {
                return Enumerable.Empty<AutoCompleteItem>();
            }

            // It's possible that the current model's measure is one of the returned measures from the above call.
            // If so, filter it out.
            Measure currentMeasure = editor.Mode == DaxEditMode.Model && editor.Object?.TomObject is Measure editedMeasure && editor.Object.DaxProperty == DaxProperty.Expression ? editedMeasure : null;

            // The edited-measure and visibility filters apply to any list passed in, including one
            // built by callers other than the method above. The named-parameter prefix quotes the
            // name and doubles embedded quotes: My"M becomes "My""M", followed by a comma and a
            // space.
            return measures.Where(m => m != currentMeasure && m.IsVisibleInAutoComplete())
                   .Select(m => new AutoCompleteItem()
                   {
                       DisplayText = fullyQualified ? m.Table.Name + "[" + m.Name + "]" : "[" + m.Name + "]",
                       ReplaceText = (namedParameter ? "\"" + m.Name.Replace("\"", "\"\"") + "\", " : "") + FormattingUtil.GetRef(m, fullyQualified, formatOptions, ReferenceType.Measure),
                       OrderText = m.Name,
                       ItemType = AutoCompleteItemType.Measure,
                       Priority = priority,
                       TooltipTitle = Shared.Localization.Strings.DaxMeasure,
                       Tag = m
                   });
        }

        private IEnumerable<AutoCompleteItem> GetACItemsForMeasures(IEnumerable<MeasureDeclarationNode> measures, int priority, bool fullyQualified = false, bool namedParameter = false)
        {
            // In DAX visual calculation mode, query-declared measures are suppressed as well.
            if (GetVisualCalcMode(out _) is VisualCalculationMode.Dax)
            {
                return Enumerable.Empty<AutoCompleteItem>();
            }

            // The replace text escapes a closing bracket by doubling it, so a]b becomes [a]]b].
            // The fully qualified form puts the table reference from GetRef before the bracketed
            // name. No visibility or self-reference filter is applied to declarations.
            return measures.Select(m => new AutoCompleteItem()
            {
                DisplayText = fullyQualified ? m.Table.Name + "[" + m.MeasureName + "]" : "[" + m.MeasureName + "]",
                ReplaceText = (namedParameter ? "\"" + m.MeasureName.Replace("\"", "\"\"") + "\", " : "") + (fullyQualified ? m.Table.GetRef(formatOptions) + "[" + m.MeasureName.Replace("]", "]]")  + "]" : "[" + m.MeasureName.Replace("]", "]]") + "]"),
                OrderText = m.MeasureName,
                ItemType = AutoCompleteItemType.Measure,
                Priority = priority,
                TooltipTitle = Shared.Localization.Strings.DaxMeasure,
                Tag = m
            });
        }
    }
}
