/*
 * Evaluates a parsed M expression tree statically, turning each node into an MResult and recording
 * semantic errors instead of stopping at the first one. Let and record bindings live on a variable
 * stack, and the bare [field] shorthand reads from a separate record stack. Every child visit goes
 * back through the overridden Visit, so each node's result is checked there: table results may
 * trigger the schema event, and implicit data sources are collected. Identifiers that the visitor
 * cannot bind are offered to a ResolveIdentifier handler. The Push and Pop methods must be called
 * in pairs around any nested evaluation so the shared stacks stay balanced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using M.Analyzer.Constants;
using M.Analyzer;
using M;
using System.Runtime;
using System.Globalization;
using System.Text;

namespace M.Analyzer
{
    public class MVisitor : MParserBaseVisitor<MResult>
    {
        /// <summary>
        /// Token stream whose indices match the SourceInterval of the contexts being visited.
        /// VisitFieldName indexes into it directly, and function results capture it, so it must
        /// belong to the tree currently being visited.
        /// </summary>
        private IList<IToken> tokens;
        /// <summary>
        /// Cleared at the start of every Visit and set only by a successful variable lookup.
        /// VisitInvokeExpr uses it just to name the variable in its error message.
        /// </summary>
        private MVariable lastAccessedVariable;

        private readonly Stack<IList<IToken>> previousTokens = new Stack<IList<IToken>>();

        /// <summary>
        /// Saves the current token list and switches to another. A matching PopTokenList is needed
        /// to restore it; otherwise later field names would be read from the wrong token stream.
        /// </summary>
        internal void PushTokenList(IList<IToken> tokens)
        {
            previousTokens.Push(this.tokens);
            this.tokens = tokens;
        }

        internal void PopTokenList()
        {
            this.tokens = previousTokens.Pop();
        }

        /// <summary>
        /// Filled both from Visit and from function invocation results, and kept free of duplicates
        /// per connection group by AddImplicitDataSource.
        /// </summary>
        public List<IImplicitDataSource> ImplicitDataSources = new List<IImplicitDataSource>();
        /// <summary>
        /// Bindings from let expressions and record fields. Enumerating a Stack starts at the most
        /// recent push, which is what makes inner names shadow outer ones.
        /// </summary>
        private readonly Stack<MVariable> variables = new Stack<MVariable>();
        /// <summary>
        /// Records that the bare [field] shorthand reads from; only the top entry is consulted.
        /// </summary>
        private readonly Stack<MRecordResult> discardResult = new Stack<MRecordResult>();

        public List<MSemanticError> Errors { get; } = new List<MSemanticError>();

        internal MVisitor(IList<IToken> tokens)
        {
            this.tokens = tokens;
        }

        /// <summary>
        /// Raises RequestDatabaseSchema only while the result has no schema yet. It returns false
        /// only when a handler marks the event Handled and leaves a non-empty ErrorMessage. An
        /// unhandled event, or a result that already has its schema, counts as success with a null
        /// message.
        /// </summary>
        public bool OnDatabaseRequestSchema(MDataTableResult result, out string errorMessage, out bool errorHandled)
        {
            if (!result.SchemaObtained)
            {
                var args = new RequestDatabaseSchemaEventArgs(result);
                RequestDatabaseSchema?.Invoke(this, args);
                if (args.Handled)
                {
                    errorMessage = args.ErrorMessage;
                    errorHandled = args.ErrorHandled;
                    return String.IsNullOrEmpty(errorMessage);
                }
            }
            errorMessage = null;
            errorHandled = false;
            return true;
        }

        /// <summary>
        /// Same contract as the data table overload, for native query results.
        /// </summary>
        public bool OnDatabaseRequestSchema(MDatabaseNativeQueryResult result, out string errorMessage, out bool errorHandled)
        {
            if (!result.SchemaObtained)
            {
                var args = new RequestDatabaseSchemaEventArgs(result);
                RequestDatabaseSchema?.Invoke(this, args);
                if (args.Handled)
                {
                    errorMessage = args.ErrorMessage;
                    errorHandled = args.ErrorHandled;
                    return String.IsNullOrEmpty(errorMessage);
                }
            }
            errorMessage = null;
            errorHandled = false;
            return true;
        }

        public event EventHandler<RequestDatabaseSchemaEventArgs> RequestDatabaseSchema;
        public event EventHandler<ResolveIdentifierEventArgs> ResolveIdentifier;

        /// <summary>
        /// Returns whatever the handlers left in args.Result. VisitIdentifierExpr treats null as
        /// unresolved and goes on to its own errors.
        /// </summary>
        protected virtual MResult OnResolveIdentifier(string identifier)
        {
            var args = new ResolveIdentifierEventArgs(identifier);
            ResolveIdentifier?.Invoke(this, args);
            return args.Result;
        }

        public override MResult Visit([NotNull] IParseTree tree)
        {
            // Reset here so that a stale variable from an earlier visit is never blamed in an
            // invocation error.
            lastAccessedVariable = null;

            var obj = base.Visit(tree);

            // A failed schema request replaces the node's whole result with an error located at
            // this tree.
            if (obj is MDataTableResult mdtr && !OnDatabaseRequestSchema(mdtr, out string mdtrErrorMessage, out bool mdtrErrorHandled))
                return Error(mdtrErrorMessage, mdtrErrorHandled, tree);

            if (obj is MDatabaseNativeQueryResult mdnr && !OnDatabaseRequestSchema(mdnr, out string mdnrErrorMessage, out bool mdnrErrorHandled))
                return Error(mdnrErrorMessage, mdnrErrorHandled, tree);

            if (obj is IImplicitDataSource implicitDataSource)
            {
                AddImplicitDataSource(implicitDataSource);
            }

            return obj;
        }

        /// <summary>
        /// Non-implicit sources are ignored. A source without a database, or a data table result,
        /// is added only if its connection group is not yet present. Otherwise, entries in the same
        /// group that lack a database or name the same database are replaced. Example: an existing
        /// {G1, no database} is removed when {G1, Sales} arrives. A later {G1, HR} removes nothing
        /// and is added alongside. A later {G1, no database} is skipped.
        /// </summary>
        private void AddImplicitDataSource(IImplicitDataSource dataSource)
        {
            if (!dataSource.Options.Implicit) return;

            // Take no Chances and remove the additional bloat now:
            if (String.IsNullOrEmpty(dataSource.Database) || dataSource is MDataTableResult)
            {
                if (ImplicitDataSources.All(i => i.ConnectionGroup != dataSource.ConnectionGroup))
                {
                    ImplicitDataSources.Add(dataSource);
                }
            }
            else
            {
                ImplicitDataSources.RemoveAll(i => i.ConnectionGroup == dataSource.ConnectionGroup && (String.IsNullOrEmpty(i.Database) || i.Database == dataSource.Database));
                ImplicitDataSources.Add(dataSource);
            }
        }


        public override MResult VisitLiteralExpression([NotNull] MParser.LiteralExpressionContext context)
        {
            // Chooses the result kind from the literal's first token.
            switch (context.Start.Type)
            {
                case MParser.TRUE:
                    return new MLogicalResult { Value = true };
                case MParser.FALSE:
                    return new MLogicalResult { Value = false };
                case MParser.HEXINTEGERLITERAL:
                    var s = context.GetText();
                    // NumberStyles.Any with the invariant culture; if parsing fails, the result is
                    // a number whose value is unknown rather than an error.
                    return double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out double result) ? new MNumberResult(result) 
                        : new MNumberResult((double?)null);
                case MParser.INTEGERLITERAL:
                    // Convert.ToInt64 throws for integer literals beyond the Int64 range instead
                    // of producing an error result.
                    return new MNumberResult { IntValue = Convert.ToInt64(context.GetText(), CultureInfo.InvariantCulture) };
                case MParser.REALLITERAL:
                    return new MNumberResult { DoubleValue = Convert.ToDouble(context.GetText(), CultureInfo.InvariantCulture) };
                case MParser.TEXTLITERAL:
                    // Built from the literal's source text unchanged.
                    return new MTextResult(context.GetText());
                case MParser.NULL:
                    return new MNullResult();
            }
            // Any other token type falls back to the base visitor, which visits the children.
            return base.VisitLiteralExpression(context);
        }
        /// <summary>
        /// Only the left operand is evaluated; the metadata operand is not visited.
        /// </summary>
        public override MResult VisitMetaExpr([NotNull] MParser.MetaExprContext context)
        {
            return Visit(context.left);
        }

        /// <summary>
        /// Creates the function without evaluating its body, capturing the body and the current
        /// token list for later invocation. Required parameters are added before optional ones, so
        /// parameter order is all required first, then all optional.
        /// </summary>
        public override MResult VisitFunctionExpression([NotNull] MParser.FunctionExpressionContext context)
        {
            var result = new MCustomFunctionResult(context.functionBody, tokens);
            var paramList = context.parameterList();
            if (paramList != null)
            {
                foreach (var paramCtx in paramList._params)
                {
                    result.AddParameter(paramCtx, false);
                }
                foreach (var paramCtx in paramList._optionalParams)
                {
                    result.AddParameter(paramCtx, true);
                }
            }

            return result;
        }

        public override MResult VisitListExpression([NotNull] MParser.ListExpressionContext context)
        {
            var list = new MListResult();
            // A list with no item list yields an empty list. Items are visited in order, and an
            // error in one item stays in the list as an error result.
            var items = context.itemList()?._items;
            if (items != null)
                list.Items.AddRange(items.Select(i => Visit(i)));
            return list;
        }

        public override MResult VisitEachExpression([NotNull] MParser.EachExpressionContext context)
        {
            // An each expression becomes a one-parameter function whose single Any-typed parameter
            // is named "_".
            var result = new MCustomFunctionResult(context.functionBody, tokens)
            {
                Parameters = { new MFunctionParameter { Type = MType.Any, Name = "_" } }
            };

            return result;
        }

        /// <summary>
        /// Rebuilds the field name from raw tokens, including the hidden channel, so inner spaces
        /// survive: tokens "Order", " ", "Date" give "Order Date". A quoted identifier must be the
        /// only token. Whitespace may contain only space characters. Once a comment is seen, any
        /// later token, even a space, is an error, while trailing comments are dropped.
        /// </summary>
        public override MResult VisitFieldName([NotNull] MParser.FieldNameContext context)
        {
            var sb = new StringBuilder();
            bool dontAllowComments = false;

            for (int i = context.SourceInterval.a; i <= context.SourceInterval.b; i++)
            {
                if (tokens[i].Type == MParser.QUOTED_IDENTIFIER)
                {
                    var span = context.SourceInterval;
                    // Interval length counts tokens, so a quoted identifier sharing the name with
                    // anything else is rejected.
                    if (span.Length != 1) return Error(Strings.SyntaxError, context, tokens[i].Line + 1, Strings.MoreThanOneQuotedIdentifierInFieldName);
                    // Substring(2, Length - 3) drops two leading characters and one trailing one;
                    // a 10-character token yields 7 characters starting at index 2.
                    var text = tokens[i].Text;
                    // Strip the prefix and suffix
                    return new MTextResult(text.Substring(2, text.Length - 1 - 2));
                }
                switch (tokens[i].Channel)
                {
                    case MLexer.HIDDEN: // Whitespace
                        // 32 is the space character, so tabs or line breaks inside a name are
                        // errors.
                        if (tokens[i].Text.Any(c => c != 32))
                            return Error(Strings.SyntaxError, context, tokens[i].Line + 1, Strings.NonSpaceWhitespaceInFieldName);
                        break;
                    case MLexer.COMMENTS: // Comments
                        dontAllowComments = true;
                        // Skips appending the comment and also skips the check below, so the error
                        // fires only on a token that follows it.
                        continue;
                }
                if (dontAllowComments) return Error(Strings.SyntaxError, context, tokens[i].Line + 1, Strings.CommentBetweenFieldNameParts);

                sb.Append(tokens[i].Text);
            }

            return new MTextResult(sb.ToString());
        }

        public override MResult VisitFieldAccessExpr([NotNull] MParser.FieldAccessExprContext context)
        {
            // A field name that failed to parse has already logged its error, so it is returned as
            // is.
            var fieldNameResult = VisitFieldName(context.fieldSelector().fieldName());
            if (fieldNameResult is MErrorResult) return fieldNameResult;
            var fieldName = (fieldNameResult as MTextResult)?.Value;

            if (context.primaryExpression() == null)
            {
                // Without a source expression, [field] reads from the innermost discard record if
                // one is pushed.
                if (discardResult.Count > 0)
                    return discardResult.Peek().Get(fieldName) ?? Error("Unknown field [{0}].", context, fieldName);

                return Error("Unknown field [{0}]. Did you use the [field] shorthand for a _[field] outside of an 'each' expression?", context, fieldName);
            }

            var result = Visit(context.primaryExpression());

            // Error results are passed through without logging a second error for the same
            // problem.
            if (result.Type == MTypes.Error) return result;
            if (result is MErrorResult) return MResult.Error;
            if (!(result is MRecordResult rResult)) return Error("Field access is not possible when the source is not a record.", context.primaryExpression());

            return rResult.Get(fieldName) ?? Error("Unknown field [{0}]. Did you use the [field] shorthand for a _[field] outside of an 'each' expression?", context, fieldName);
        }

        /// <summary>
        /// The key expression is expected to be a record, as in a table followed by a braced [Key =
        /// value] record. A non-record key becomes null before being handed to GetRecord. The key
        /// is visited only after the table expression has been checked for an error type.
        /// </summary>
        public override MResult VisitItemAccessExpr([NotNull] MParser.ItemAccessExprContext context)
        {
            var result = Visit(context.primaryExpression());
            if (result.Type == MTypes.Error) return result;
            var keyResult = Visit(context.expression()) as MRecordResult;
            if (result is MErrorResult) return MResult.Error;
            if (!(result is MTableResult tResult)) return Error("Row access is not possible when the source is not a table.", context.primaryExpression());
            if (!(tResult.GetRecord(keyResult) is MRecordResult key)) return Error("The key didn't match any rows in the table.", context.expression());

            return key;
        }

        public override MResult VisitRecordExpression([NotNull] MParser.RecordExpressionContext context)
        {
            // Field names are case-insensitive. A repeated name, even with different case, is
            // reported and the first value is kept.
            var result = new Dictionary<string, MResult>(StringComparer.OrdinalIgnoreCase);

            var fields = context._fields;
            // A record with no fields becomes a record with a null field map.
            if (fields == null)
                return new MRecordResult(null);

            foreach (var field in fields)
            {
                var fieldNameResult = VisitFieldName(field.fieldName());

                if (fieldNameResult is MTextResult name)
                {
                    var expr = Visit(field.expression());
                    // Each field is pushed as a variable right after it is evaluated, so later
                    // fields can refer to earlier ones by name. Duplicates are pushed as well,
                    // which keeps the pop count equal to fields.Count.
                    PushVariable(name.Value, expr);
                    // The Error call only logs; its return value is discarded so evaluation
                    // continues.
                    if (result.ContainsKey(name.Value)) Error("A field named '{0}' already exists in the record.", field, name.Value);
                    else result.Add(name.Value, expr);
                }
                else if (fieldNameResult is MErrorResult error) return error;
                else return Error("Syntax error at line {0}: invalid field name definition", context, context._field.Start.Line + 1);
            }

            // Pop them all off at once, to prevent order of processing to affect result:
            for (int i = 0; i < fields.Count; i++)
            {
                PopVariable();
            }
            return new MRecordResult(result);
        }

        public override MResult VisitTypeExpr([NotNull] MParser.TypeExprContext context)
        {
            return base.VisitTypeExpr(context);
        }

        /// <summary>
        /// Fields whose type does not evaluate to an MTypeResult, or whose name is not text, are
        /// skipped without an error of their own.
        /// </summary>
        private MColumnList GetTableSchema(MParser.TableTypeContext context)
        {
            var result = new MColumnList();
            var fields = context.rowType()?.fieldSpecList()?._fields;
            if (fields != null)
                foreach (var field in fields)
                {
                    var fieldNameResult = VisitFieldName(field.fieldName());
                    var typeMember = Visit(field.fieldTypeSpec()) as MTypeResult;
                    if (typeMember is null) continue;
                    if (!(fieldNameResult is MTextResult name)) continue;
                    result.Add(name.Value, typeMember);
                }
            return result;
        }

        /// <summary>
        /// Facet types such as Int64.Type get their own custom MTypeResult keyed by CustomType. The
        /// core types map to the shared MTypes instances. Dictionary.Add throws on a repeated key,
        /// so every name must be distinct. It runs once, from the static field initializer.
        /// </summary>
        private static Dictionary<string, MTypeResult> LoadBuiltInTypes()
        {
            var customTypes = new[]
            {
                new MTypeResult("Byte.Type"),
                new MTypeResult("Character.Type"),
                new MTypeResult("Currency.Type"),
                new MTypeResult("Day.Type"),
                new MTypeResult("Decimal.Type"),
                new MTypeResult("Double.Type"),
                new MTypeResult("Guid.Type"),
                new MTypeResult("Int8.Type"),
                new MTypeResult("Int16.Type"),
                new MTypeResult("Int32.Type"),
                new MTypeResult("Int64.Type"),
                new MTypeResult("Percentage.Type"),
                new MTypeResult("Single.Type")
            }.ToDictionary(t => t.CustomType, t => t);

            customTypes.Add("Any.Type", MTypes.Any);
            customTypes.Add("Binary.Type", MTypes.Binary);
            customTypes.Add("Date.Type", MTypes.Date);
            customTypes.Add("DateTime.Type", MTypes.DateTime);
            customTypes.Add("DateTimeZone.Type", MTypes.DateTimeZone);
            customTypes.Add("Duration.Type", MTypes.Duration);
            customTypes.Add("Function.Type", MTypes.Function);
            customTypes.Add("List.Type", MTypes.List);
            customTypes.Add("Logical.Type", MTypes.Logical);
            customTypes.Add("Null.Type", MTypes.Null);
            customTypes.Add("Number.Type", MTypes.Number);
            customTypes.Add("Record.Type", MTypes.Record);
            customTypes.Add("Table.Type", MTypes.Table);
            customTypes.Add("Text.Type", MTypes.Text);
            customTypes.Add("Time.Type", MTypes.Time);
            customTypes.Add("Type.Type", MTypes.Type);

            return customTypes;
        }

        public override MResult VisitPrimaryType([NotNull] MParser.PrimaryTypeContext context)
        {
            if (context.primitiveType() != null)
            {
                // Maps the last token, or the first if there is no Stop token, to a type; in
                // "nullable number" that last token is the number keyword.
                return new MTypeResult(TypeHelper.GetMTypeFromToken((context.Stop ?? context.Start).Type));
            }
            if (context.recordType() != null)
            {
                // Record, list and function types carry no detail; only table types keep a column
                // schema.
                return MTypes.Record;
            }
            if (context.listType() != null)
            {
                return MTypes.List;
            }
            if (context.functionType() != null)
            {
                return MTypes.Function;
            }
            if (context.tableType() != null)
            {
                return MTypes.TableWithSchema(GetTableSchema(context.tableType()));
            }
            if (context.nullableType() != null)
            {
                return new MTypeResult(TypeHelper.GetMTypeFromToken((context.Stop ?? context.Start).Type));
            }
            if (context.identifier() != null)
            {
                // Named types are looked up by the first token's text; unknown names, like
                // anything unmatched, become Any.
                if (BuiltInTypes.TryGetValue(context.Start.Text, out MTypeResult result)) return result;
            }
            return new MTypeResult(MType.Any);
        }

        /// <summary>
        /// Lookup order: variables from innermost outward, built-in functions, built-in constants,
        /// built-in types, then the ResolveIdentifier event. A name that is a known built-in but
        /// has no implementation sets UnsupportedFlag; anything else becomes "Unknown identifier".
        /// </summary>
        public override MResult VisitIdentifierExpr([NotNull] MParser.IdentifierExprContext context)
        {
            var identifier = context.GetText();

            // Variable will behave shadow any built-in stuff:
            var variable = variables.FirstOrDefault(v => v.GetResult(identifier) != null);
            if (variable != null)
            {
                lastAccessedVariable = variable;
                // GetResult is called again on the matched variable to return the bound value.
                return lastAccessedVariable.GetResult(identifier);
            }

            if (BuiltIn.Functions.TryGetValue(identifier, out MBuiltInFunctionResult result)) return result;
            if (BuiltIn.Constants.TryGetValue(identifier, out MResult constResult)) return constResult;
            if (BuiltInTypes.TryGetValue(identifier, out MTypeResult typeResult)) return typeResult;

            var resolvedResult = OnResolveIdentifier(identifier);
            if (resolvedResult != null) return resolvedResult;

            if (BuiltIn.AllBuiltIns.Contains(identifier))
            {
                UnsupportedFlag = true;
                return Error("WelriTia is not able to resolve Power Query expressions that use the '{0}' function.", context, identifier);
            }
            return Error("Unknown identifier '{0}'.", context, identifier);
        }

        /// <summary>
        /// Static, so the built-in tables are shared by all visitor instances.
        /// </summary>
        private static readonly BuiltInFunctionsCreator BuiltIn = new BuiltInFunctionsCreator();
        private static Dictionary<string, MTypeResult> BuiltInTypes = LoadBuiltInTypes();

        /// <summary>
        /// Only the built-ins that have implementations, which is narrower than AllBuiltIns.
        /// </summary>
        internal static IEnumerable<string> GetSupportedFunctions()
        {
            return BuiltIn.Functions.Keys;
        }

        /// <summary>
        /// Once set by an unsupported built-in it stays set for the life of the visitor.
        /// </summary>
        public bool UnsupportedFlag { get; private set; }

        internal void PushVariable(string name, MResult result)
        {
            variables.Push(new MVariable(name, result));
        }

        internal void PopVariable()
        {
            variables.Pop();
        }

        internal void PushDiscardResult(MRecordResult record)
        {
            discardResult.Push(record);
        }

        internal void PopDiscardResult()
        {
            discardResult.Pop();
        }

        /// <summary>
        /// Bindings are pushed in declaration order, and each value is evaluated with only the
        /// earlier ones in scope. In "let a = 1, b = a + 1 in b", b sees a as 1 and evaluates to 2,
        /// while a reference to a later binding falls through to the other lookups. The same number
        /// of bindings is popped after the body.
        /// </summary>
        public override MResult VisitLetExpression([NotNull] MParser.LetExpressionContext context)
        {
            var variables = context.variableList()._variables;
            foreach (var variable in variables)
            {
                PushVariable(variable.variableName.GetText(), Visit(variable.expression()));
            }

            var retVal = Visit(context.expression());

            for (int i = 0; i < variables.Count; i++)
            {
                PopVariable();
            }

            return retVal;
        }

        public override MResult VisitInvokeExpr([NotNull] MParser.InvokeExprContext context)
        {
            var result = Visit(context.primaryExpression());
            if (result is MFunctionResult f)
            {
                // The function receives this visitor and the invocation context, so it can
                // evaluate arguments and use the shared stacks.
                var retVal = f.Invoke(this, context);
                // Registered here as well as in Visit; AddImplicitDataSource's per-group rules
                // keep the list from holding duplicates.
                if (retVal is IImplicitDataSource implicitDataSource)
                {
                    AddImplicitDataSource(implicitDataSource);
                }
                return retVal;
            }
            else if (!(result is MErrorResult))
            {
                // Names the variable when the callee came from a variable lookup, otherwise
                // reports only the type.
                return (lastAccessedVariable != null)? Error("'{0}' is of type '{1}', which cannot be converted to a function.", context.primaryExpression(), lastAccessedVariable.Name, result.Type)
                    : Error("This expression is of type '{0}', which cannot be converted to a function.", context.primaryExpression(), result.Type);
            }
            // An error callee is returned without logging a new error.
            return result;
        }

        public MErrorResult Error(string errorMessage, IParseTree context, params object[] args)
        {
            return Error(errorMessage, false, context, args);
        }
        /// <summary>
        /// Always returns the shared MResult.Error. For rule contexts it records the text, start
        /// line and column, and the start index through the Stop token's stop index, using the
        /// Start token when Stop is null. Other trees get an empty error whose message is stored
        /// unformatted, with args ignored.
        /// </summary>
        public MErrorResult Error(string errorMessage, bool errorHandled, IParseTree context, params object[] args)
        {
            if (context is ParserRuleContext ruleContext)
            {
                Errors.Add(new MSemanticError(ruleContext.GetText(), ruleContext.Start.Line, ruleContext.Start.Column, string.Format(errorMessage, args), errorHandled, ruleContext.Start.StartIndex, (ruleContext.Stop ?? ruleContext.Start).StopIndex));
            }
            else
            {
                Errors.Add(MSemanticError.Empty with { Message = errorMessage, ErrorHandled = errorHandled });
            }
            return MResult.Error;
        }

        public override MResult VisitAdditiveExpr([NotNull] MParser.AdditiveExprContext context)
        {
            // Both operands are always visited before either is checked, so errors on both sides
            // get logged.
            var left = Visit(context.left);
            var right = Visit(context.right);
            // Either operand being Any makes the whole result Any, without a type check.
            if (left.IsAny || right.IsAny) return MResult.AnyResult;

            switch (context.op.Type)
            {
                case MParser.CONCAT:
                    if (left is MTextResult lt && right is MTextResult rt)
                        return new MTextResult(lt.Value != null && rt.Value != null ? lt.Value + rt.Value : null);
                    if (left is MListResult ll && right is MListResult rl)
                    {
                        return new MListResult(ll.Items.Concat(rl.Items));
                    }
                    break;
                case MParser.ADD:
                    if (left is MNumberResult lAdd && right is MNumberResult rAdd)
                        return lAdd.Add(rAdd);
                    break;
                case MParser.SUB:
                    if (left is MNumberResult lSub && right is MNumberResult rSub)
                        return lSub.Subtract(rSub);
                    break;
            }
            // Any unmatched operator and type pair, including Error operands, logs this message.
            return Error("Cannot apply operator '{0}' to types {1} and {2}", context, context.op.Text, left.Type, right.Type);
        }

        public override MResult VisitMultiplicativeExpr([NotNull] MParser.MultiplicativeExprContext context)
        {
            var left = Visit(context.left);
            var right = Visit(context.right);
            if (left.IsAny || right.IsAny) return MResult.AnyResult;

            switch (context.op.Type)
            {
                case MParser.MUL:
                    if (left is MNumberResult lMul && right is MNumberResult rMul)
                        return lMul.Multiply(rMul);
                    break;
                case MParser.DIV:
                    if (left is MNumberResult lDiv && right is MNumberResult rDiv)
                    {
                        // Divides only when neither part of the divisor equals zero and at least
                        // one has a value. For 1/0, IntValue is 0, so the condition fails and
                        // Infinity is returned.
                        if (rDiv.IntValue != 0 && rDiv.DoubleValue != 0 && (rDiv.IntValue.HasValue || rDiv.DoubleValue.HasValue))
                            return lDiv.DivideBy(rDiv);
                        // Just return Infinity directly; this should really return error...
                        return new MNumberResult { Infinity = true };
                    }
                    break;
            }
            return Error("Cannot apply operator '{0}' to types {1} and {2}", context, context.op.Text, left.Type, right.Type);
        }

        /// <summary>
        /// Both sides are visited so their errors are logged, and a logical result is returned
        /// without computing a value.
        /// </summary>
        public override MResult VisitEqualityExpr(MParser.EqualityExprContext context)
        {
            var left = Visit(context.left);
            var right = Visit(context.right);

            return new MLogicalResult();
        }

        /// <summary>
        /// Like equality: operands are visited only for their errors, and the result is a logical
        /// with no value computed.
        /// </summary>
        public override MResult VisitRelationalExpr(MParser.RelationalExprContext context)
        {
            var left = Visit(context.left);
            var right = Visit(context.right);

            return new MLogicalResult();
        }

        /// <summary>
        /// No short-circuit: both sides are visited. If either value is unknown the result is
        /// unknown; otherwise it is a plain Boolean and.
        /// </summary>
        public override MResult VisitLogicalAndExpr([NotNull] MParser.LogicalAndExprContext context)
        {
            var left = Visit(context.left);
            var right = Visit(context.right);
            if (left.IsAny || right.IsAny) return MResult.AnyResult;

            if (left is MLogicalResult l && right is MLogicalResult r)
            {
                return new MLogicalResult { Value = l.Value == null || r.Value == null ? null : (bool?)(l.Value.Value && r.Value.Value) };
            }
            return Error("Cannot apply operator '{0}' to types {1} and {2}", context, "and", left.Type, right.Type);
        }
        /// <summary>
        /// Same three-valued rule as and: true or unknown yields unknown, because nulls are checked
        /// first.
        /// </summary>
        public override MResult VisitLogicalOrExpr([NotNull] MParser.LogicalOrExprContext context)
        {
            var left = Visit(context.left);
            var right = Visit(context.right);
            if (left.IsAny || right.IsAny) return MResult.AnyResult;

            if (left is MLogicalResult l && right is MLogicalResult r)
            {
                return new MLogicalResult { Value = l.Value == null || r.Value == null ? null : (bool?)(l.Value.Value || r.Value.Value) };
            }
            return Error("Cannot apply operator '{0}' to types {1} and {2}", context, "or", left.Type, right.Type);
        }

        public override MResult VisitParenthesizedExpression([NotNull] MParser.ParenthesizedExpressionContext context)
        {
            // Parentheses are transparent and return the inner expression's result.
            return Visit(context.expression());
        }
    }
}
