using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dax.Debugger
{
    /// <summary>
    /// Represents a single local item (DAX expression) that the user can select in the Locals List.
    /// </summary>
    internal class LocalItem : DebugItem
    {
        /// <summary>
        /// The id field is inherited from DebugItem; the "_L" prefix keeps local item ids apart
        /// from other debug item ids built from the same counter.
        /// </summary>
        public override string Id => $"_L{id}";

        /// <summary>
        /// The display name of the expression
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The full DAX definition for the local item. Usually the same as Name, but for variables declared in the actual query this will be the fully qualified VAR name.
        /// </summary>
        public string Expression { get; }

        internal DaxExpression Syntax { get; }

        /// <summary>
        /// The type of the current item.
        /// </summary>
        public LocalItemType ItemType { get; private init; }

        /// <summary>
        /// Indicates whether this item is the current expression.
        /// </summary>
        public bool IsCurrent { get; }

        /// <summary>
        /// Indicates whether this item is the inner expression of a call to a function that takes a scalar predicate, such as SUMX(X,Y).
        /// </summary>
        public bool IsScalarPredicateInnerExpression { get; }

        internal DaxBaseNode Node { get; }

        internal bool IsParameter { get; private init; }

        internal bool BoundAtCallSite { get; private init; }

        // Concrete-call detail shown for function parameters.
        public string Detail { get; private init; }

        /// <summary>
        /// Variables are referenced by their scope-qualified name, so two VARs with the same name
        /// in different UDF call scopes produce different expressions.
        /// </summary>
        public LocalItem(DaxVariable daxVariable, bool isCurrent = false)
            : this(daxVariable.DeclaringNode, daxVariable.Name, DaxSyntaxFactory.VarRef(UdfScopes.NameOf(daxVariable, daxVariable.DeclaringNode)), isCurrent)
        {
        }

        // A function parameter, scoped to its own call site. Pass-by-ref parameters reference the
        // argument expression directly; all other parameters reference the scoped variable name
        // that is bound at the call site.
        public static LocalItem Parameter(UdfParamVariable parameter, UdfInvocationNode invocation,
            Func<DaxBaseNode, DaxExpression> syntax, string argumentText) => new LocalItem(
            parameter.Expression,
            parameter.Name,
            parameter.PassByRef ? syntax(parameter.Expression) : DaxSyntaxFactory.VarRef(UdfScopes.NameOf(parameter, invocation))) {
            // Parameters are always shown as variables, whatever node kind the argument expression
            // is.
            IsParameter = true,
            BoundAtCallSite = !parameter.PassByRef,
            ItemType = LocalItemType.Variable,
            Detail = CallTreeFactory.Abbreviate(argumentText, 60),
        };

        public LocalItem(ColumnRefNode columnRef, bool isCurrent = false)
            : this(columnRef,
                   columnRef.Column.GetSourceColumnRef(),
                   new DaxColumnRef(!columnRef.Column.IsExtensionColumn || columnRef.Column.ShouldBeFullyQualified ? columnRef.Column.TableName : null, columnRef.Column.Name),
                   isCurrent)
        {
        }

        /// <summary>
        /// Without explicit syntax, the node's syntax is built with the display name as the text
        /// fallback.
        /// </summary>
        public LocalItem(DaxBaseNode node, string name, bool isCurrent = false) : this(node, name, DebugSyntax.Of(node, _ => name), isCurrent)
        {
        }

        public LocalItem(DaxBaseNode node, string name, DaxExpression syntax, bool isCurrent = false, bool isScalarPredicateInnerExpression = false)
        {
            Node = node;
            Name = name;
            Syntax = syntax;
            // Expression is always emitted from Syntax, so the two never disagree.
            Expression = DebugSyntax.Emit(syntax);

            ItemType = DetermineItemType(node);
            // The inner expression of a scalar-predicate function is evaluated per row, so a table
            // result is shown as Other rather than as a table calculation.
            if (isScalarPredicateInnerExpression && ItemType == LocalItemType.TableCalc)
                ItemType = LocalItemType.Other;
            IsCurrent = isCurrent;
            IsScalarPredicateInnerExpression = isScalarPredicateInnerExpression;
        }

        private static LocalItemType DetermineItemType(DaxBaseNode node)
        {
            switch (node)
            {
                case VariableDeclarationNode _:
                    return LocalItemType.Variable;
                case ColumnRefNode _:
                    return LocalItemType.Column;
                case MeasureRefNode _:
                    return LocalItemType.Measure;
                case IFunctionNode func:
                    // RELATED and RELATEDTABLE are classed as columns before the general function
                    // case.
                    if (func.Function == DaxFunction.RELATED || func.Function == DaxFunction.RELATEDTABLE)
                        return LocalItemType.Column; // Because they behave just like a column reference from the client side perspective.
                    return LocalItemType.Function;
                case TableRefNode _:
                case TableConstructorNode _:
                    return LocalItemType.Table;
                default:
                    // Could be a function name (e.g. SUMX), date, number, string, or other non-measure/column reference:
                    return node.Result.IsTable ? LocalItemType.TableCalc : LocalItemType.Other;
            }
        }
    }
}
