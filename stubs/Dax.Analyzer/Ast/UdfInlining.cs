// Stands in for the Dax.Analyzer library: what a call of a user-defined function knows about the
// function it calls, for inlining: the function's parameters as variables and a copy of its body in
// which each expression (EXPR) parameter is replaced by the argument of the call, and each value
// (VAL) parameter is a reference to its parameter variable.
using System;
using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer.Internal;

namespace Dax.Analyzer.Ast
{
    /// <summary>How a parameter takes its argument: a scalar value, any value (table or scalar), or the expression itself.</summary>
    public enum EvalKind { Scalar, Anything, Block }

    /// <summary>
    /// The type hints of a user-defined function's parameter: its type (SCALAR, TABLE, COLUMNREF...),
    /// the scalar sub-type (INT64, STRING...) and how it takes its argument (VAL or EXPR).
    /// </summary>
    public class UdfParamSpec
    {
        public UdfParamSpec(EvalKind kind) { Kind = kind; }
        public EvalKind Kind { get; }
        public ParamType Type { get; private set; } = ParamType.Anything;
        public ParamSubType SubType { get; private set; } = ParamSubType.Anything;
        /// <summary>True when the parameter names EXPR, false for VAL, null when neither is written.</summary>
        public bool? IsExpr { get; private set; }

        internal static UdfParamSpec Of(UdfParamDefinitionNode p) => Of(p.TypeWords, p.PassByRef);

        internal static UdfParamSpec Of(IReadOnlyList<string> words, bool passByRef)
        {
            var spec = new UdfParamSpec(
                passByRef ? EvalKind.Block
                : words.Any(t => t.Equals("TABLE", StringComparison.OrdinalIgnoreCase) || t.Equals("ANYVAL", StringComparison.OrdinalIgnoreCase)) ? EvalKind.Anything
                : EvalKind.Scalar);
            foreach (var word in words.Select(w => w.ToUpperInvariant()))
            {
                switch (word)
                {
                    case "ANYVAL": spec.Type = ParamType.AnyVal; break;
                    case "SCALAR": spec.Type = ParamType.Scalar; break;
                    case "TABLE": spec.Type = ParamType.Table; break;
                    case "ANYREF": spec.Type = ParamType.AnyRef; break;
                    case "COLUMNREF": spec.Type = ParamType.ColumnRef; break;
                    case "TABLEREF": spec.Type = ParamType.TableRef; break;
                    case "MEASUREREF": spec.Type = ParamType.MeasureRef; break;
                    case "CALENDARREF": spec.Type = ParamType.CalendarRef; break;
                    case "VARIANT": spec.SubType = ParamSubType.Variant; break;
                    case "INT64": case "INTEGER": spec.SubType = ParamSubType.Int64; break;
                    case "DECIMAL": case "CURRENCY": spec.SubType = ParamSubType.Decimal; break;
                    case "DOUBLE": spec.SubType = ParamSubType.Double; break;
                    case "STRING": spec.SubType = ParamSubType.String; break;
                    case "DATETIME": spec.SubType = ParamSubType.DateTime; break;
                    case "BOOLEAN": spec.SubType = ParamSubType.Boolean; break;
                    case "NUMERIC": spec.SubType = ParamSubType.Numeric; break;
                    case "VAL": spec.IsExpr = false; break;
                    case "EXPR": spec.IsExpr = true; break;
                }
            }
            // A sub-type alone implies a scalar.
            if (spec.Type == ParamType.Anything && spec.SubType != ParamSubType.Anything) spec.Type = ParamType.Scalar;
            return spec;
        }

        public override string ToString() => string.Join(" ", new[] { Type == ParamType.Anything ? null : Type.ToString().ToUpperInvariant(),
            SubType == ParamSubType.Anything ? null : SubType.ToString().ToUpperInvariant(), IsExpr == null ? null : IsExpr.Value ? "EXPR" : "VAL" }.Where(w => w != null));
    }

    /// <summary>A parameter of the called function, seen as a variable of its body, bound to the call's argument.</summary>
    public class UdfParamVariable : UdfParamAbstract
    {
        public UdfParamVariable(string name, int index, UdfParamSpec spec, UdfParamDefinitionNode definition = null, DaxBaseNode argument = null)
            : base(name, definition) { Index = index; ParamSpec = spec; Argument = argument; }
        /// <summary>Position among the parameters (and the call's arguments).</summary>
        public int Index { get; }
        public UdfParamSpec ParamSpec { get; }
        /// <summary>How often the body refers to the parameter.</summary>
        public int References { get; internal set; }
        /// <summary>The call's argument for the parameter (null when the call leaves it out).</summary>
        public DaxBaseNode Argument { get; }
        public override DaxBaseNode Expression => Argument;
        public override bool PassByRef => ParamSpec.Kind == EvalKind.Block;
    }

    public partial class UdfInvocationNode
    {
        private bool expanded;
        private DaxBaseNode body;
        private List<UdfParamVariable> parameters = new List<UdfParamVariable>();

        /// <summary>The model's function that is called, when it is one.</summary>
        public Microsoft.AnalysisServices.Tabular.Function Udf => TomFunction;

        /// <summary>The DEFINE FUNCTION declaration that is called, when the text declares it.</summary>
        public FunctionDeclarationNode UdfDeclarationNode { get; internal set; }

        public IReadOnlyList<UdfParamVariable> Parameters { get { Expand(); return parameters; } }

        /// <summary>
        /// A copy of the function's body, positioned in the text of the function (model function) or
        /// of the document (declared function), with the parameters bound to this call's arguments.
        /// </summary>
        public DaxBaseNode Body { get { Expand(); return body; } }

        private void Expand()
        {
            if (expanded) return;
            expanded = true;
            var messages = new List<DocumentMessage>();
            UdfDefinitionNode definition = null;
            DaxSource source = null;
            if (UdfDeclarationNode != null && Root.Text != null)
            {
                definition = AstBuilder.Build(Root.Text, DaxLocale.English, Root is QueryNode, messages).Dfs().OfType<FunctionDeclarationNode>()
                    .FirstOrDefault(d => d.FromChar == UdfDeclarationNode.FromChar)?.Definition;
                source = UdfDeclarationNode.GetSource();
            }
            else if (Udf?.Expression != null)
            {
                definition = AstBuilder.Build(Udf.Expression, DaxLocale.English, false, messages, udf: true).Dfs().OfType<UdfDefinitionNode>().FirstOrDefault();
                source = new DaxSource(DaxSourceKind.Implicit, Udf.Expression, Udf, DaxProperty.Expression);
            }
            if (definition == null) return;
            var defs = definition.Parameters;
            parameters = defs.Select((p, i) => new UdfParamVariable(p.Name, i, UdfParamSpec.Of(p), p, Arg(i))).ToList();
            body = definition.Body;
            if (body == null) return;
            // The body hangs under the call (without being one of its children) and keeps the text it comes from.
            body.Parent = this;
            body.OwnSource = source ?? new DaxSource(DaxSourceKind.Implicit, body.Text, null, DaxProperty.Expression);
            foreach (var reference in body.Dfs().OfType<ParamRefNode>().ToList())
            {
                var parameter = parameters.FirstOrDefault(p => p.Name.Equals(reference.Name, StringComparison.OrdinalIgnoreCase));
                if (parameter == null) continue;
                parameter.References++;
                var argument = Arg(parameter.Index);
                reference.Param = parameter;
                reference.Argument = argument;
                var byExpression = parameter.ParamSpec.Kind == EvalKind.Block && argument != null;
                DaxBaseNode replacement = byExpression
                    ? CopyOfArgument(argument)
                    : new VariableRefNode(reference.Context, reference.Name) { Variable = parameter, FromChar = reference.FromChar, ToChar = reference.ToChar, Text = reference.Text };
                if (replacement == null) continue;
                replacement.ParamRefNode = byExpression ? reference : null;
                // A copy of the argument keeps the caller's text as its source.
                if (byExpression) replacement.OwnSource = argument.GetSource();
                if (reference.Parent == null || ReferenceEquals(reference, body)) { body = replacement; body.Parent = this; body.OwnSource ??= source; continue; }
                else reference.Parent.Children[reference.Parent.Children.IndexOf(reference)] = replacement;
                replacement.Parent = reference.Parent;
            }
        }

        /// <summary>A node of its own for the argument, parsed again from the caller's text.</summary>
        private DaxBaseNode CopyOfArgument(DaxBaseNode argument)
        {
            var root = argument.Root;
            if (root.Text == null) return null;
            var copies = AstBuilder.Build(root.Text, DaxLocale.English, root is QueryNode, new List<DocumentMessage>()).Dfs()
                .Where(n => n.FromChar == argument.FromChar && n.ToChar == argument.ToChar).ToList();
            return copies.FirstOrDefault(n => n.GetType() == argument.GetType()) ?? copies.FirstOrDefault();
        }
    }
}
