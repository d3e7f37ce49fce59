/*
 * Translates an M expression parse tree into the text of an SQL expression, so that a filter or
 * computed column can be handed to the data source. Each visit method builds its string from the
 * strings of its children. Anything without a translation throws CannotFoldException, and Visit
 * also turns a null result into that exception, so the caller gets either full text or an
 * exception. AllowLogical picks between predicate output and 1/0 value output. AccessedFields
 * gathers each field name met during the walk.
 */
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using System;
using System.Collections.Generic;

namespace M.Analyzer
{
    internal class QueryFoldingVisitor : MParserBaseVisitor<string>
    {
        public bool AllowLogical { get; set; }
        /// <summary>
        /// Collects every bare field name that was referenced, such as A from [A], with duplicates
        /// merged.
        /// </summary>
        public HashSet<string> AccessedFields { get; } = new HashSet<string>();

        public override string VisitLiteralExpression([NotNull] MParser.LiteralExpressionContext context)
        {
            switch (context.Start.Type)
            {
                // Booleans become the numbers 1 and 0, whatever AllowLogical says.
                case MParser.TRUE: return "1";
                case MParser.FALSE: return "0";
                case MParser.NULL: return "null";
                case MParser.INTEGERLITERAL:
                case MParser.REALLITERAL:
                case MParser.HEXINTEGERLITERAL:
                    return context.GetText();
                case MParser.TEXTLITERAL:
                    // The raw literal text has its single quotes doubled and is wrapped in single
                    // quotes, so O'Neil becomes 'O''Neil'.
                    return "'" + context.GetText().Replace("'", "''") + "'";
                default:
                    throw new CannotFoldException("Cannot fold literal: " + context.GetText());
            }
        }

        public override string VisitParenthesizedExpression([NotNull] MParser.ParenthesizedExpressionContext context)
        {
            return "(" + Visit(context.expression()) + ")";
        }

        public override string VisitFieldAccessExpr([NotNull] MParser.FieldAccessExprContext context)
        {
            var selector = context.fieldSelector();

            // Only a bare [Field] is supported. Access on some other expression, such as x[Field],
            // throws.
            if (context.primaryExpression() == null && selector != null)
            {
                var name = selector.fieldName().GetText();
                AccessedFields.Add(name);
                return "[" + name + "]";
            }

            throw new CannotFoldException("Cannot fold field access: " + context.GetText());
        }

        public override string Visit([NotNull] IParseTree tree)
        {
            var result = base.Visit(tree);
            if (result == null) throw new CannotFoldException("Cannot fold M Query syntax: " + tree.GetText());
            return result;
        }

        public override string VisitUnaryExpr([NotNull] MParser.UnaryExprContext context)
        {
            // A word operator needs a space before its operand (not x), while a symbol such as -
            // is joined directly.
            return context.op.Text + (context.op.Type == MParser.NOT ? " " : "") + Visit(context.expression());
        }

        public override string VisitMultiplicativeExpr([NotNull] MParser.MultiplicativeExprContext context)
        {
            return Visit(context.left) + context.op.Text + Visit(context.right);
        }

        public override string VisitAdditiveExpr([NotNull] MParser.AdditiveExprContext context)
        {
            if (context.op.Type == MParser.CONCAT)
            {
                return "CONCAT(" + Flatten(context) + ")";
            }

            return Flatten(context);

        }

        public override string VisitRelationalExpr([NotNull] MParser.RelationalExprContext context)
        {
            var result = Visit(context.left) + context.op.Text + Visit(context.right);
            // Without AllowLogical the comparison is turned into a 1/0 value: [A] > 3 becomes CASE
            // WHEN [A]>3 THEN 1 ELSE 0 END.
            return AllowLogical ? result : "CASE WHEN " + result + " THEN 1 ELSE 0 END";
        }

        public override string VisitEqualityExpr([NotNull] MParser.EqualityExprContext context)
        {
            var left = Visit(context.left);
            var right = Visit(context.right);
            // Equality with a null literal uses SQL null tests: [A] = null becomes [A] is null,
            // and null <> [B] becomes [B] is not null. Both sides are still visited first, so an
            // operand that cannot be folded throws even when the other side is null.
            var op = context.op.Type == MParser.EQUAL ? " is null" : " is not null";
            var result = context.left.Start.Type == MParser.NULL ? right + op
                : context.right.Start.Type == MParser.NULL ? left + op
                : left + context.op.Text + right;
            return AllowLogical ? result : "CASE WHEN " + result + " THEN 1 ELSE 0 END";
        }

        public override string VisitLogicalAndExpr([NotNull] MParser.LogicalAndExprContext context)
        {
            // With AllowLogical the operands are joined as predicates with AND. Otherwise they are
            // 1/0 values joined with &.
            return Visit(context.left) + (AllowLogical ? " AND " : " & ") + Visit(context.right);
        }

        public override string VisitLogicalOrExpr([NotNull] MParser.LogicalOrExprContext context)
        {
            return Visit(context.left) + (AllowLogical ? " OR " : " | ") + Visit(context.right);
        }

        /// <summary>
        /// Nested concatenations are spread into one argument list, so a &amp; b &amp; c gives
        /// a,b,c, which the caller wraps as CONCAT(a,b,c). A nested + or - node is joined with its
        /// operator and stays a single argument.
        /// </summary>
        private string Flatten(MParser.AdditiveExprContext context)
        {
            if (context.op.Type == MParser.CONCAT)
            {
                return
                    (context.left is MParser.AdditiveExprContext leftContext 
                        ? Flatten(leftContext)
                        : Visit(context.left))
                    + ","
                    + (context.right is MParser.AdditiveExprContext rightContext 
                        ? Flatten(rightContext)
                        : Visit(context.right));

            }

            return Visit(context.left) + context.op.Text + Visit(context.right);

        }
    }

    internal class CannotFoldException : Exception
    {
        public CannotFoldException(string message) : base(message)
        {
        }
    }
}
