/*
 * Picks the autocomplete items to offer at the caret in a DAX editor and then shows them.
 * DetermineItemsAndShow looks at the trigger token, the parse node under the caret and the editor
 * mode (DMV, Query or DDL). It takes one branch of a chain: declaration keywords such as MEASURE
 * or COLUMN, DDL object properties, VAR/RETURN, ORDER BY columns, or items matched to an expected
 * parameter type. In Query mode it then adds statement keywords when the caret is at an open spot,
 * adds UDF parameter-spec keywords and parameter names, and drops items that point back at the
 * declaration being edited. It uses the class's shared items list, the token fields and
 * filterString/replaceFrom, and calls ShowAutoCompleteInternal last.
 */
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using SydeLor.Contracts;
using SydeLor.Features.Calltips;
using System;
using System.Collections.Generic;
using System.Linq;
using static Dax.Analyzer.Parser.DaxParserHelper;
using static SydeLor.Features.Calltips.CalltipInfo;

namespace SydeLor.Features.AutoComplete
{
    public partial class DaxAutoCompleteManager : IAutoCompleteManager<AutoCompleteItem>
    {
        // the lexer's keyword and symbol types, by name (the numbers written here were another
        // grammar's: 14 and 15 made DEFINE and EVALUATE items read START and AT)
        private const int TokenMParameter = DaxLexer.MPARAMETER;
        private const int TokenMeasure = DaxLexer.MEASURE;
        private const int TokenColumn = DaxLexer.COLUMN;
        private const int TokenTable = DaxLexer.TABLE;
        private const int TokenCreate = DaxLexer.CREATEORREPLACE;
        private const int TokenFunction = DaxLexer.FUNCTION;
        private const int TokenDefine = DaxLexer.DEFINE;
        private const int TokenEvaluate = DaxLexer.EVALUATE;
        private const int TokenOrder = DaxLexer.ORDER;
        private const int TokenBy = DaxLexer.BY;
        private const int TokenStart = DaxLexer.START;
        private const int TokenAt = DaxLexer.AT;
        private const int TokenReturn = DaxLexer.RETURN;
        private const int TokenVar = DaxLexer.VAR;
        private const int TokenOpenBracket = DaxLexer.COLUMN_REF;
        private const int TokenComma = DaxLexer.COMMA;
        private const int TokenColon = DaxLexer.COLON;

        /// <summary>
        /// These are fixed literals, unlike the lexer-derived token constants above;
        /// AddUdfParamSpecKeywords passes them to generator.ParamSpecKeyword as they stand.
        /// </summary>
        private const int ParamSpecString = 45;
        private const int ParamSpecNumeric = 46;
        private const int ParamSpecDouble = 47;
        private const int ParamSpecInt64 = 48;
        private const int ParamSpecVariant = 49;
        private const int ParamSpecColumn = 71;
        private const int ParamSpecTable = 72;
        private const int ParamSpecAnyRef = 73;
        private const int ParamSpecAnyValue = 74;
        private const int ParamSpecAnyVal = 75;
        private const int ParamSpecAny = 76;
        private const int ParamSpecScalar = 77;
        private const int ParamSpecPrimitiveVal = 78;
        private const int ParamSpecScalarVal = 79;
        private const int ParamSpecBoolean = 80;
        private const int ParamSpecExpr = 82;
        private const int ParamSpecVal = 83;
        private const int ParamSpecMeasureRef = 123;

        /// <summary>
        /// Determines the autocomplete items for the context at the given position and shows them.
        /// </summary>
        /// <param name="node">the node where the trigger char was found</param>
        /// <param name="opener">the trigger char that caused this to pop up</param>
        /// <param name="position">the base position where this was triggered</param>
        /// <param name="showPopup">true to always show this, false to show only if the list has something</param>
        private void DetermineItemsAndShow(
            DaxBaseNode node,
            IToken opener,
            int position,
            bool showPopup
        )
        {

            // items is a class-level list reused by every call, so it must be emptied before the
            // branches below append to it.
            items.Clear();
            object currentItem = null;
            if (editor.Mode == DaxEditMode.DMV || editor.Mode == DaxEditMode.Query)
            {
                // Picks the nearest enclosing declaration, trying measure, then column, then
                // table, then DDL object. It stays null outside DMV and Query modes, and
                // RemoveCircularReferenceItems uses it at the end to drop self-references.
                currentItem =
                    (object)node.GetFirstAncestor<MeasureDeclarationNode>(isInclusive: true) ??
                    node.GetFirstAncestor<ColumnDeclarationNode>(isInclusive: true) ??
                    (object)node.GetFirstAncestor<TableDeclarationNode>(isInclusive: true) ??
                    node.GetFirstAncestor<DdlObjectNode>(isInclusive: true);
            }

            ParamType expectedPType = ParamType.None;

            // When IsVariableDeclaration holds, the popup is closed and nothing is suggested.
            if (IsVariableDeclaration())
            {
                Close();
                return;
            }
            else if (editor.Mode != DaxEditMode.DMV && opener.Type == TokenMeasure)
            {
                // Each table item becomes "Table[New Measure] = ". The suffix is 16 characters, so
                // 15 back from its end lands just after '[' and 4 back lands just before "] = ".
                // The two offsets therefore bracket the text "New Measure".
                items.AddRange(GetACItemsForTables(10).Select(aci => {
                    aci.ReplaceText = aci.ReplaceText + "[New Measure] = ";
                    aci.AfterInsertionAnchor = -15;
                    aci.AfterInsertionCaret = -4;
                    return aci;
                }));
                // Existing measures are offered too. Picking one inserts its name followed by " =
                // " and its current expression.
                items.AddRange(GetACItemsForMeasures(11, true, false).Select(aci => {
                    var item = aci.Tag;
                    var m = item as Microsoft.AnalysisServices.Tabular.Measure;
                    if (m != null)
                    {
                        // The anchor sits right after " = ", at the start of the copied
                        // expression. For a ReplaceText of "[Sales]" (7 characters) it is 10.
                        aci.Insertion = (i) => new AutoCompleteInsertionDetails
                        {
                            ReplaceText = i.ReplaceText + " = " + m.Expression,
                            AfterInsertionAnchor = i.ReplaceText.Length + 3
                        };
                    }
                    return aci;
                }));
            }
            else if (editor.Mode != DaxEditMode.DMV && opener.Type == TokenColumn)
            {
                // Same pattern as the measure case. "[New Column] = " is 15 characters, so -14
                // lands after '[' and -4 lands before "] = ", bracketing "New Column".
                items.AddRange(GetACItemsForTables(10).Select(aci => {
                    aci.ReplaceText = aci.ReplaceText + "[New Column] = ";
                    aci.AfterInsertionAnchor = -14;
                    aci.AfterInsertionCaret = -4;
                    return aci;
                }));
            }
            else if (editor.Mode == DaxEditMode.Query && opener.Type == TokenMParameter)
            {
                // Only Query mode offers M parameters after this keyword.
                items.AddRange(GetACItemsForMParameters(10));
            }
            else if (editor.Mode != DaxEditMode.DMV && opener.Type == TokenTable)
            {
                // Returns without adding items and without calling ShowAutoCompleteInternal; the
                // FUNCTION case below does the same.
                return;
            }
            else if (editor.Mode != DaxEditMode.DMV && opener.Type == TokenFunction)
            {
                return;
            }
            else if (node is DdlObjectNode own && string.IsNullOrEmpty(own.Name) && !string.IsNullOrEmpty(own.TableName))
            {
                // Reached for a DDL object that has a table name but no object name yet. It offers
                // that table's measures (unqualified) or columns, and adds nothing if the model
                // has no such table.
                var table = model.Tables.Find(own.TableName);
                if (table != null)
                {
                    if (own.ObjectType == Microsoft.AnalysisServices.Tabular.ObjectType.Measure)
                    {
                        items.AddRange(GetACItemsForMeasures(table.Measures, 0, fullyQualified: false, namedParameter: false));
                    }
                    else if (own.ObjectType == Microsoft.AnalysisServices.Tabular.ObjectType.Column)
                    {
                        items.AddRange(GetACItemsForColumns(table.Columns, 0));
                    }
                }
            }
            else if (editor.Mode == DaxEditMode.DDL && !(node is UdfParamDefinitionNode)
                && (opener.Type==-1 || !IsAutoCompleteOpener(opener))) /*On text change is fired when no opener exists (in this context). On + sign Opener shows as -1*/
            {
                AddDdlObjectProps(opener, node);
            }
            else if (editor.Mode == DaxEditMode.DDL && (
                node is DdlObjectPropertyNode
                || ((node is DdlNode || node is DdlCalcItemNode) && IsAutoCompleteOpener(opener)))) // hitting F3 in CREATE should not try to insert
            {
                // Reached in DDL mode when the node is a property node, or when a DDL or
                // calculation-item node was reached through a real opener.
                AddDdlObjectProps(opener, node);
            }
            else if (editor.Mode == DaxEditMode.DMV
                 || (HasBefore(x => x.Type == TokenOrder || x.Type == TokenEvaluate
                     || x.Type == TokenMParameter || x.Type == TokenMeasure
                     || x.Type == TokenColumn || x.Type == TokenTable || x.Type == TokenFunction
                     || x.Type == TokenCreate || x.Type == TokenVar)))
            {
                //Var 
                if (
                    !IsAutoCompleteOpener(opener)
                    && (
                        IsIn<VariableDeclarationNode>(node)
                        || (node is VariableDeclarationBlockNode vdbn && vdbn.ReturnExpression is UnknownNode))
                    )
                {
                    // In Query mode VAR and RETURN are offered only once an EVALUATE appears
                    // earlier. This branch returns straight after showing, so the query keywords
                    // and the circular-reference filter below are skipped.
                    if (editor.Mode != DaxEditMode.Query || HasBefore(x => x.Type == TokenEvaluate))
                    {
                        items.Add(generator.Keyword(TokenVar, 1));
                        items.Add(generator.Keyword(TokenReturn, 1));

                        ShowAutoCompleteInternal(position, showPopup);
                        return;
                    }
                }
                else if (IsPlaceholder(node)
                    &&
                  (node.Parent is VariableDeclarationBlockNode vdbn2 && vdbn2.ReturnExpression == node
                  && opener.Type != TokenReturn //Fires after "RETURN "
                  ))
                {
                    // Covers an empty RETURN slot of a VAR block reached by some token other than
                    // RETURN itself. It has the same Query-mode rule and early return as the
                    // branch above.
                    if (editor.Mode != DaxEditMode.Query || HasBefore(x => x.Type == TokenEvaluate))
                    {
                        items.Add(generator.Keyword(TokenVar, 1));
                        items.Add(generator.Keyword(TokenReturn, 1));

                        ShowAutoCompleteInternal(position, showPopup);
                        return;
                    }
                }

                // An empty root node in a function's editor, and a UDF definition with an empty
                // body, both deliberately add nothing here.
                if (node is UnknownNode && node.GetRootNode() == node
                    && editor.Object is ReferencingObject ro
                    && ro.Owner?.ObjectType == Microsoft.AnalysisServices.Tabular.ObjectType.Function)
                {
                    // nothing to suggest here
                }
                else if (node is UdfDefinitionNode udf && udf.Body is UnknownNode)
                {
                    //DAX UDF Definition Window
                }
                else if (node.Parent is OrderByNode o && o.Parent is EvaluateNode gobal)
                {
                    //"ORDER By * (**)" or "EVALUATE [EMail] ORDER BY * " -will try  to suggest columns 
                    if (opener.Type == TokenBy
                        || (HasBefore(x => x.Type == TokenBy) && !HasBefore(x => x.Type == TokenAt) && opener.Type == TokenComma))
                    {
                        // Suggests the EVALUATE result columns not yet in ORDER BY. With "EVALUATE
                        // T ORDER BY T[A]," the comma (after BY, with no AT) offers every result
                        // column except T[A].
                        items.AddRange(
                            GetACItemsForColumns(
                            gobal.Expression.Result.Columns.Except(
                                ((EvaluateNode)o.Parent).OrderBy.Select(o => o.Column)
                            ), 1, false));
                    }
                }
                else if (IsAutoCompleteOpener(opener))
                {
                    // The enclosing construct fixes the expected type: EVALUATE and table
                    // declarations want a table, table constructors want a scalar, and variable
                    // declarations want a value. Otherwise the type is worked out from the calltip
                    // at the caret.
                    expectedPType = IsOn<EvaluateNode>(node) ? ParamType.Table
                        : IsOn<TableConstructorNode>(node) ? ParamType.Scalar
                        : IsOn<VariableDeclarationNode>(node) ? ParamType.Value
                        : IsOn<TableDeclarationNode>(node) ? ParamType.Table
                        : DetermineExpectedParamTypes(node, opener, position, calltipInfo);
                    AddItemsForParamType(node, opener, calltipInfo, expectedPType, items);

                    // After '[' the list is cut down to what can follow a bracket.
                    if (opener.Type == TokenOpenBracket)
                    {
                        // If the preceding token may be a table name, only that table's columns
                        // and all measures stay. After 'Date'[, a column is kept only if its
                        // display text starts with "'Date'[".
                        if (Dax.Analyzer.Parser.DaxParserHelper.IsMaybeTableRef(prevNonWsToken)
                            && !string.IsNullOrEmpty(prevNonWsToken.Text))
                        {
                            var tableName = prevNonWsToken.Text + "[";
                            //Only COLUMNS for the prev Table name, and Measures
                            ///CALCULATE(CALCULATETABLE('Date'[], ALL('Date'[]),
                            items.RemoveAll(aci =>
                                (aci.ItemType != AutoCompleteItemType.Column ||
                                !aci.DisplayText.StartsWith(tableName))
                            && aci.ItemType != AutoCompleteItemType.Measure
                            );
                        }
                        else
                        {
                            //Only Measures / Columns
                            ///CALCULATE(CALCULATETABLE('Date', []
                            items.RemoveAll(aci =>
                                aci.ItemType != AutoCompleteItemType.Column &&
                                aci.ItemType != AutoCompleteItemType.Measure
                            );
                        }
                    }
                }
            }


            // Statement-level keywords are considered only in Query mode with a parsed query, and
            // only when no specific argument type is expected, or a table is expected before any
            // EVALUATE.
            if (editor.Mode == DaxEditMode.Query && queryNode != null)
            {
                if (expectedPType == ParamType.Order
                    || expectedPType == ParamType.None
                    || (expectedPType == ParamType.Table && !HasBefore(x => x.Type == TokenEvaluate))
                    )
                {
                    // Uses the enclosing EVALUATE or, failing that, the last EVALUATE starting at
                    // or before the caret. It may be null.
                    var stmt = node.GetFirstAncestor<EvaluateNode>(isInclusive: true)
                        ?? queryNode.EvaluateStatements.LastOrDefault(n => n.FromChar <= position);

                    var hasEvaluate = HasBefore(x => x.Type == TokenEvaluate);
                    var hasDefine = HasBefore(x => x.Type == TokenDefine);

                    // isInOpenExpr is false right after an opener, comma or BY, and right after a
                    // name following VAR. It is also false inside a table constructor that ends at
                    // or after pos, in a UDF parameter, and in an empty UDF body. In those spots a
                    // new statement keyword cannot start.
                    var prevTkn = lastNonWsToken.GetPrev(tokens);
                    var isInOpenExpr = (!FormattingUtil.IsOpener(lastNonWsToken)
                        && prevTkn.Type != TokenVar
                        && lastNonWsToken.Type != TokenComma && lastNonWsToken.Type != TokenBy
                        && !node.HasAncestor(n => n is TableConstructorNode && n.ToChar >= pos)
                        && !(node is UdfParamDefinitionNode)
                        && !(node is UdfDefinitionNode udf && udf.Body is UnknownNode));
                    if (isInOpenExpr)
                    {
                        // True when the caret directly follows a DEFINE-section keyword, where a
                        // name is expected rather than another keyword.
                        var afterDefineKeyword = lastNonWsToken.Type == TokenMParameter
                            || lastNonWsToken.Type == TokenMeasure
                            || lastNonWsToken.Type == TokenColumn
                            || lastNonWsToken.Type == TokenTable
                            || lastNonWsToken.Type == TokenFunction;

                        if (expectedPType == ParamType.Order)
                        {
                            items.AddRange(generator.OrderKeywords);
                        }

                        if (!HasBefore(n => true)) // if it's the first statement, add "DEFINE" unconditionally
                        {
                            items.Add(generator.Keyword(TokenDefine, 50));
                        }

                        // EVALUATE is offered when there is no statement or the current one is
                        // complete, but never straight after DEFINE or a DEFINE-section keyword.
                        if (stmt == null || IsComplete(stmt))
                        {
                            if (!afterDefineKeyword && lastNonWsToken.Type != TokenDefine)
                            {
                                items.Add(generator.Keyword(TokenEvaluate, 50));
                            }
                        }

                        // ORDER is offered while the statement has no ORDER BY, and START once
                        // ORDER BY exists without START AT.
                        if (stmt != null && !stmt.HasError)
                        {
                            if (stmt.OrderBy == null)
                            {
                                // If the last token ends right at the caret, it counts as the
                                // typed prefix. A token "ORD" spanning 20–22 with the caret at 23
                                // gives filterString "ORD" and replaceFrom 20. Otherwise the
                                // filter is empty and replacement starts at the caret.
                                filterString = lastNonWsToken.StopIndex == position - 1 ? lastNonWsToken.Text : string.Empty;
                                replaceFrom = lastNonWsToken.StopIndex == position - 1 ? lastNonWsToken.StartIndex : position;
                                items.Add(generator.Keyword(TokenOrder, 55));
                            }
                            else if (stmt.StartAt == null)
                            {
                                items.Add(generator.Keyword(TokenStart, 55));
                            }
                        }

                        // DEFINE-section keywords are offered only before any EVALUATE, after a
                        // DEFINE, and not straight after another such keyword.
                        if (!hasEvaluate)
                        {
                            if (hasDefine && !afterDefineKeyword)
                            {
                                items.Add(generator.Keyword(TokenMeasure, 50));
                                // COLUMN and TABLE need AsVersion of at least 2022. MPARAMETER
                                // also needs a shared expression with a ParameterValuesColumn, and
                                // FUNCTION needs compatibility level 1702 or higher.
                                if (editor.SemanticEngineFeatures.AsVersion >= 2022)
                                {
                                    items.Add(generator.Keyword(TokenColumn, 50));
                                    items.Add(generator.Keyword(TokenTable, 50));

                                    if (model.Expressions.Any(sharedExpr => sharedExpr.ParameterValuesColumn != null))
                                    {
                                        items.Add(generator.Keyword(TokenMParameter, 50));
                                    }
                                }
                                if (model.Database.CompatibilityLevel >= 1702)
                                {
                                    items.Add(generator.Keyword(TokenFunction, 50));
                                }

                                // The check on display text keeps VAR from being listed twice when
                                // an earlier branch already added it.
                                if (!items.Any(acItem => acItem.DisplayText == "VAR"))
                                {
                                    items.Add(generator.Keyword(TokenVar, 1));
                                }
                            }
                        }
                    }
                }
            }

            //Inside Udf Param Definition UdfParamSpec Keywords
            AddUdfParamSpecKeywords(node);
            if (!(node is UdfParamDefinitionNode))
            {
                // Outside a parameter definition, if the caret is inside a UDF whose body has
                // content, the UDF's own parameters are offered, filtered by the expected type.
                var pUDfBody = node.GetFirstAncestor<UdfDefinitionNode>(isInclusive: true);
                if (pUDfBody != null && !(pUDfBody.Body is UnknownNode))
                {//Inside Udf Body
                    AddUdfParamItems(pUDfBody, expectedPType);
                }
            }

            // This must run after all additions so that self-referencing items added by any branch
            // are removed.
            RemoveCircularReferenceItems(items, currentItem);

            ShowAutoCompleteInternal(position, showPopup);
        }

        /// <summary>
        /// Does nothing for a UDF with null or empty Parameters.
        /// </summary>
        private void AddUdfParamItems(UdfDefinitionNode udf, ParamType expectedParamType)
        {
            if (udf.Parameters == null || udf.Parameters.Count == 0)
            { return; }

            items.AddRange(GetACItemsForUdfParameters(udf.Parameters, expectedParamType));
        }
        private void AddUdfParamSpecKeywords(DaxBaseNode node)
        {
            var udfParam = node as UdfParamDefinitionNode;
            if (udfParam != null)
            {
                // Spec keywords are offered only right after a colon or a keyword in a parameter
                // definition.
                if (prevNonWsToken.Type != TokenColon
                    && !prevNonWsToken.IsKeyword())
                {
                    return;
                }
                // Only scalar specs get keywords. EXPR and VAL depend on what the type allows, and
                // the subtype keywords need an unrestricted subtype. The reference and table kinds
                // need both type and subtype unrestricted.
                var paramSpec = udfParam.Parameter.ExactParamSpec;
                if (paramSpec != null && paramSpec.Kind == EvalKind.Scalar)
                {
                    if (paramSpec.Type.IsExprAllowed())
                    { items.Add(generator.ParamSpecKeyword(ParamSpecExpr, 5)); }
                    if (paramSpec.Type.IsValAllowed())
                    { items.Add(generator.ParamSpecKeyword(ParamSpecVal, 5)); }
                    if (paramSpec.SubType == ParamSubType.Anything && paramSpec.Type.IsSubTypesAllowed())
                    {
                        items.Add(generator.ParamSpecKeyword(ParamSpecVariant, 4));
                        items.Add(generator.ParamSpecKeyword(ParamSpecPrimitiveVal, 4));
                        items.Add(generator.ParamSpecKeyword(ParamSpecScalarVal, 4));
                        items.Add(generator.ParamSpecKeyword(ParamSpecString, 4));
                        items.Add(generator.ParamSpecKeyword(ParamSpecNumeric, 4));
                        items.Add(generator.ParamSpecKeyword(ParamSpecInt64, 4));
                        items.Add(generator.ParamSpecKeyword(ParamSpecDouble, 4));
                        items.Add(generator.ParamSpecKeyword(ParamSpecBoolean, 4));
                    }
                    if (paramSpec.Type == Dax.Analyzer.ParamType.Anything && paramSpec.SubType == ParamSubType.Anything)
                    {
                        items.Add(generator.ParamSpecKeyword(ParamSpecColumn, 3));
                        items.Add(generator.ParamSpecKeyword(ParamSpecTable, 3));
                        items.Add(generator.ParamSpecKeyword(ParamSpecMeasureRef, 3));
                        items.Add(generator.ParamSpecKeyword(ParamSpecAnyRef, 3));
                        items.Add(generator.ParamSpecKeyword(ParamSpecAny, 3));
                        items.Add(generator.ParamSpecKeyword(ParamSpecAnyValue, 3));
                        items.Add(generator.ParamSpecKeyword(ParamSpecAnyVal, 3));
                        items.Add(generator.ParamSpecKeyword(ParamSpecScalar, 3));
                    }
                }
            }
        }
        /// <summary>
        /// A statement counts as complete when it has no error, any START AT parts have no error or
        /// UnknownNode, and any ORDER BY parts have no error.
        /// </summary>
        private static bool IsComplete(EvaluateNode node)
        {
            return !node.HasError && (node.StartAt == null || !node.StartAt.Any(n => n.HasError || n is UnknownNode))
                && (node.OrderBy == null || !node.OrderBy.Any(n => n.HasError)); // we don't need to check the first arg, as it must be fully typed before we get here
        }


        private void RemoveCircularReferenceItems(List<AutoCompleteItem> items, object currentItem)
        {
            if (currentItem != null)
            {
                if (currentItem is MeasureDeclarationNode md && !string.IsNullOrEmpty(md.MeasureName))
                {
                    // Closing brackets are doubled to match the escaped form, so a measure named
                    // A]B becomes "[A]]B]". Any measure item whose ReplaceText ends with that
                    // text, ignoring case, is removed, along with the item tagged with the
                    // declaration itself.
                    var measureName = "[" + md.MeasureName.Replace("]", "]]") + "]"; // just making sure it's escaped
                    items.RemoveAll(i => i.Tag == currentItem || (i.ItemType == AutoCompleteItemType.Measure
                        && i.ReplaceText.EndsWith(measureName, StringComparison.OrdinalIgnoreCase)));
                }
                else
                {
                    // Other declarations are removed only by matching their Tag object.
                    items.RemoveAll(i => i.Tag == currentItem);
                }
            }
        }
    }
}
