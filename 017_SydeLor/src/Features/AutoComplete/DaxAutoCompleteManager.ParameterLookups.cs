using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Ast.Visitor;
using Dax.Analyzer.Parser;
using SydeLor.Contracts;
using SydeLor.Features.Calltips;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DaxColumn = Dax.Analyzer.DaxColumn;

namespace SydeLor.Features.AutoComplete;

public partial class DaxAutoCompleteManager : IAutoCompleteManager<AutoCompleteItem>
{
    // Collects the table and all tables reachable over active relationships in a depth-first manner.
    IEnumerable<Table> GetExpandedTables(Table table)
    {
        // Only active single-column relationships count, keyed by their many side, so expansion
        // follows the from-to direction and never walks back to the from table.
        var map = table.Model.Relationships
            .OfType<SingleColumnRelationship>()
            .Where(r => r.IsActive)
            .GroupBy(r => r.FromTable)
            .ToDictionary(r => r.Key, r => r.ToList());

        HashSet<Table> visited = new();
        Stack<Table> stack = new();
        stack.Push(table);

        while (stack.Count > 0)
        {
            table = stack.Pop();
            // A table reached over more than one relationship path, or through a cycle, is
            // expanded once; the duplicate pop is skipped here, which also stops the loop on
            // circular relationships.
            if (!visited.Add(table)) continue; // Hashset always checks Contains() before Add(). So it returns true if object is added.

            if (map.TryGetValue(table, out var list))
            {
                foreach (var r in list) stack.Push(r.ToTable);
            }
        }

        // The result includes the start table itself, and the order follows the set rather than
        // the traversal.
        return visited;
    }

    string GetTableFromParameter(CalltipInfo calltipInfo, int parameterIndex, out Table tomTable)
    {
        tomTable = null;
        var token = calltipInfo.GetParam(parameterIndex);
        if (!DaxParserHelper.IsMaybeTableRef(token)) return null;

        var next = DaxParserHelper.GetNext(token, tokens);
        // The parameter counts as a table only when the token right after the name is a comma;
        // otherwise nothing is suggested from it.
        if (next.Type != TokenComma) return null;

        string tableName = token.Text;

        // The referenced table is a physical table (usage in DAX queries are limited, but still valid).
        if ((tomTable = model.Tables.Find(tableName)) is not null) return tableName;

        // The referenced table is a query-scoped table (a variable containing a table value).
        if (queryNode is not null)
            queryNode.TableDeclarations.Contains(tableName);

        // Fallback: return table name as-is.
        return tableName;
    }

    DaxColumn GetBaseColumnFromParameter(CalltipInfo calltipInfo, int parameterIndex)
    {
        var token = calltipInfo.GetParam(parameterIndex);
        var next = DaxParserHelper.GetNext(token, tokens);
        var next2 = DaxParserHelper.GetNext(next, tokens);
        // A column reference is accepted only as a table name, a [column] token, then a comma;
        // any other shape returns null.
        if (!DaxParserHelper.IsMaybeTableRef(token) || next.Type != DaxLexer.COLUMN_REF || next2.Type != TokenComma) return null;

        string tableName = token.Text;
        // The name is looked up as a physical table first, so a model table shadows a query-scoped
        // table with the same name.
        var tomTable = model.Tables.Find(tableName);

        // The referenced table is a physical table.
        if (tomTable is not null
            && tomTable.Columns.Find(next.Text) is var baseCol and not null)
            return new(baseCol);

        // The referenced column is a query-scoped column.
        if (tomTable is not null && queryNode is not null
            && queryNode.ColumnDeclarations.Get(tomTable, next.Text, out var declCol))
            return new(declCol, false);

        // The referenced table is a query-scoped table.
        if (tomTable is null && queryNode is not null
            && queryNode.TableDeclarations.Get(tableName, out var declTable))
            return declTable.Columns.FindFirst(next.Text);

        return null;
    }

    DaxColumn GetColumnFromParameter(DaxBaseNode node, int parameterIndex)
    {
        var function = node.GetFirstAncestor<FunctionNode>();
        if (function is null) return null;

        // An argument the parser has not produced yet, such as one still being typed, yields null
        // rather than an index error.
        if (parameterIndex >= function.Args.Length) return null;

        return (function.Args[parameterIndex] as ColumnRefNode)?.Column;
    }

    IEnumerable<AutoCompleteItem> GetACItemsByParamTypes(ParamType paramTypes, CalltipInfo calltipInfo, DaxBaseNode node)
    {
        // Filter parameters get only filter items; the measure, KPI and per-flag suggestions below
        // are never offered for them.
        if (paramTypes.HasFlag(ParamType.Filter))
        {
            foreach (var item in GetACItemsForFilter(node))
                yield return item;
        }
        else
        {
            // ParamType.MeasureRef contains flag ParamType.Scalar.
            if (paramTypes.HasAnyFlag(ParamType.Scalar) && !paramTypes.HasFlag(ParamType.MeasureRef))
            {
                foreach (var item in GetACItemsForMeasures(9, false, false))
                    yield return item;

                foreach (var item in GetACItemsForKpis(11))
                    yield return item;
            }

            // Each flag set in the combined value is expanded separately, so a parameter accepting
            // several kinds gets the union of their items; None is skipped because every value
            // carries it.
            foreach (ParamType pt in Enum.GetValues(typeof(ParamType)))
            {
                if (paramTypes.HasFlag(pt) && pt != ParamType.None)
                    foreach (var item in GetACItemsBySingleParamType(pt, calltipInfo, node))
                        yield return item;
            }
        }
    }

    /// <summary>
    /// Returns whether the caret is at variable declaration location (statement begin).
    /// </summary>
    bool IsVariableDeclaration()
    {
        if (lastNonWsToken is not null)
        {
            // Variable definition begin.
            if (lastNonWsToken.Type == TokenVar && lastNonWsToken.StopIndex < pos) return true; // Caret may be on the left side of complete token.

            // Variable name entry.
            if (DaxParserHelper.GetPrev(lastNonWsToken, tokens)?.Type == TokenVar) return true; // Caret may be on the right side of complete token.
        }

        return false;
    }

    /// <summary>
    /// Returns whether caret is directly on the immediate left of the node or identifier
    /// (not only on immediate left parenthesis token).
    /// </summary>
    bool IsOn<T>(DaxBaseNode node)
    {
        if (node is T) return true;
        // A placeholder or a node with a parse error is judged by its parent, except function and
        // data-table nodes, which keep their own identity even when incomplete.
        if (IsPlaceholder(node) || (node.HasError && node is not FunctionNode and not DataTableNode))
            return node.Parent is T; // Current node may be a placeholder.
        return false;
    }

    bool IsIn<T>(DaxBaseNode node) where T : DaxBaseNode
    {
        if (node is T) return true;
        return DaxNodeHelper.HasAncestor<T>(node);
    }

    bool IsIn<T>(DaxBaseNode node, Func<T, bool> predicate) where T : DaxBaseNode
        => node?.GetFirstAncestor(predicate, isInclusive: true) != null;

    [Localizable(false)]
    void AddDdlObjectProps(IToken opener, DaxBaseNode node)
    {
        // Anything other than a comma as the opener means properties were already listed,
        // so each inserted property is prefixed with a comma separator.
        bool hasPrecedingItem = opener.Type != TokenComma; // Tokens before current caret location.
        var calcItem = node as DdlCalcItemNode;

        // Context is liberal calc item.
        if (calcItem is not null && calcItem.Name is null && calcItem.Parent is DdlObjectNode ddlObject && ddlObject.CalculationItems.Count == 1)
            node = ddlObject;

        // When the caret is in "CALCULATIONITEM AS new() [|]" expr, the last object is DdlNode.
        if (node is DdlNode && node.Children.Any())
            node = node.Children.Last();

        var calc = node.GetFirstAncestor<DdlCalcItemNode>(true);
        if (calc is not null)
        {
            // When the caret is in "CALCULATIONITEM AS new([|])" expr, an unnamed DdlCalcItemNode follows the one being edited.
            if (calc.Name is null &&
                calc.Parent is DdlObjectNode parentObject &&     // Caret was between ( ) .
                parentObject.CalculationItems.Count >= 2)
                calc = parentObject.CalculationItems[parentObject.CalculationItems.Count - 2];

            // Only properties the calc item does not yet define are offered, so the list shrinks
            // as the definition is completed.
            if (!calc.Ordinal.HasValue) items.Add(generator.GetKeywordItem("Ordinal", (hasPrecedingItem ? ", " : "") + "Ordinal = ", 2));
            if (calc.Description is null) items.Add(generator.GetKeywordItem("Description", (hasPrecedingItem ? ", " : "") + "Description = \"\"", 2, -1)); // Move caret into the ""
            if (calc.FormatStringExpression is null) items.Add(generator.GetKeywordItem("FormatString", (hasPrecedingItem ? ", " : "") + "FormatString = ", 2));

            // If the first token after the opener is WITH token, inject the WITH keyword.
            var firstRightToken = tokens.Where(t => t.Channel == TokenConstants.DefaultChannel).SkipWhile(t => t.TokenIndex <= opener.TokenIndex).FirstOrDefault();
            // Once a WITH follows, only that keyword is offered and the closing keywords below are
            // skipped.
            if (firstRightToken is not null && firstRightToken.Type == DaxLexer.WITH)
            {
                items.Add(generator.Keyword(DaxLexer.WITH, 3));
                return;
            }
        }
        else
        {
            var ddlObjectNode = node.GetFirstAncestor<DdlObjectNode>(n => n.ObjectType is ObjectType.Table or ObjectType.CalculationGroup);

            if (ddlObjectNode is not null)
            {
                // The data category property is never suggested for tables or calculation groups.
                foreach (var prop in DdlObjectNode.GetDdlObjectProperties(ddlObjectNode.ObjectType).Where(p => p.Key != DdlPropertyTokens.DataCategory))
                {
                    // Description takes a string value, so quotes are inserted and the caret
                    // moves back one character into them.
                    if (prop.Key == DdlPropertyTokens.Description)
                        items.Add(generator.GetKeywordItem(prop.Value, (hasPrecedingItem ? ", " : "") + prop.Value + " = \"\"", 2, -1)); // " = \"\"
                    else
                        items.Add(generator.GetKeywordItem(prop.Value, (hasPrecedingItem ? ", " : "") + prop.Value + " = ", 2));
                }

                // A calculation group offers only WITH after its properties and none of the
                // closing keywords below.
                if (ddlObjectNode.ObjectType == ObjectType.CalculationGroup)
                {
                    items.Add(generator.Keyword(DaxLexer.WITH, 3));
                    return;
                }
            }
        }

        if (hasPrecedingItem)
        {
            items.Add(generator.Keyword(TokenMeasure, 5));
            items.Add(generator.Keyword(TokenColumn, 5));
            items.Add(generator.Keyword(TokenTable, 5));

            // A model without a database is treated as level 1500, so these keywords are still
            // offered.
            var ver = model.Database?.CompatibilityLevel ?? 1500;
            if (ver is >= 1500)
            {
                items.Add(generator.Keyword(10, 6));

                if (IsIn<DdlObjectNode>(node, n => n.ObjectType == ObjectType.Table))
                    items.Add(generator.Keyword(DaxLexer.WITH, 3));
            }

            // The default here is 1702, so without a database this keyword is offered too.
            if ((model.Database?.CompatibilityLevel ?? 1702) is >= 1702)
                items.Add(generator.Keyword(12, 5));
        }
    }
}
