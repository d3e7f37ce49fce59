/*
 * Represents function values during analysis and evaluates calls to them. MFunctionResult holds
 * the name and parameter list and has two virtual entry points, both returning Any unless
 * overridden: Invoke for call expressions and InvokeTransformation for applying a function to a
 * single value. MCustomFunctionResult evaluates a user-written body by pushing each argument as a
 * visitor variable, visiting the body under its own token list, then popping in reverse.
 * MBuiltInFunctionResult checks arguments with VerifyArgs, returns Any if any argument is Any, and
 * then calls a delegate through DynamicInvoke, optionally with the visitor and call context in
 * front.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;

namespace M.Analyzer
{
    public class MFunctionResult : MResult
    {
        public string? FunctionName { get; protected set; }

        /// <summary>
        /// Reads one parsed parameter: with no "as" clause the type is Any; otherwise only the
        /// primitive type's start token is converted, so "optional y as nullable number" is stored
        /// as optional with the number type, and the nullable marker is not carried into Type.
        /// </summary>
        public MFunctionParameter AddParameter(MParser.ParameterContext parameter, bool isOptional)
        {
            var fp = new MFunctionParameter();
            fp.Name = parameter.parameterName().GetText()!;
            var nullablePrimitiveType = parameter.parameterType()?.assertion().nullablePrimitiveType();
            fp.Type = nullablePrimitiveType == null ? MType.Any : TypeHelper.GetMTypeFromToken(nullablePrimitiveType.primitiveType().Start.Type);
            fp.Optional = isOptional;
            this.Parameters.Add(fp);
            return fp;
        }

        /// <summary>
        /// True when any parameter reports IsDiscard; false when there are no parameters.
        /// </summary>
        public bool HasDiscardParameter => this.Parameters.Any(p => p.IsDiscard);

        public List<MFunctionParameter> Parameters { get; } = new List<MFunctionParameter>();

        /// <summary>
        /// Used by MResult.FromType to create a bare function placeholder with no name or
        /// parameters.
        /// </summary>
        internal MFunctionResult() : base(MTypes.Function) { }

        // Parse.ParameterNameToken Parse.ParameterType?
        // (x as number, optional y as nullable number, optional z) => x + y

        internal virtual MResult Invoke(MVisitor visitor, MParser.InvokeExprContext invokeContext)
        {
            // Default for functions whose behavior is not modelled: the call result is the shared
            // AnyResult.
            return Analyzer.MResult.AnyResult;
        }

        /// <summary>
        /// Default for applying a function to one value; it also yields AnyResult.
        /// </summary>
        internal virtual MResult InvokeTransformation(MVisitor visitor, MParser.ExpressionContext invokeContext, MResult args)
        {
            return Analyzer.MResult.AnyResult;
        }

        // Assumes all function expectedArgTypes are required (not optional)
        protected bool VerifyArgs(MVisitor visitor, MParser.InvokeExprContext invokeContext, int minimumArgCount, MTypeResult[] expectedArgTypes, out MResult[] args, out MErrorResult? error)
        {
            // Returns true when verification failed, so callers branch on true to bail out; the
            // first reported message is kept through ??= in the checks below.
            error = null;

            // A call with no argument list, such as f(), is treated as zero arguments.
            var actualArgs = invokeContext.argumentList()?._args ?? new List<MParser.ExpressionContext>();

            // Sized to the larger count: with 3 expected types and 1 actual argument, the array
            // has length 3 and slots 1 and 2 stay null; with 4 actual arguments and 3 expected,
            // all 4 are stored.
            args = new MResult[Math.Max(expectedArgTypes.Length, actualArgs.Count)];

            if (minimumArgCount > 0 && actualArgs.Count < minimumArgCount)
            {
                error = error ?? visitor.Error("Function '{0}' expects at least {1} parameter(s).", invokeContext, this.FunctionName!, minimumArgCount);
            }

            if (actualArgs.Count > expectedArgTypes.Length)
            {
                error = error ?? visitor.Error("Function '{0}' expects at most {1} parameter(s).", invokeContext, this.FunctionName!, expectedArgTypes.Length);
            }

            for (int i = 0; i < actualArgs.Count; i++)
            {
                // Every actual argument is visited, including extras beyond the expected types, so
                // problems inside them are still reported; extras are then skipped for type
                // checks.
                args[i] = visitor.Visit(actualArgs[i]);
                if (i >= expectedArgTypes.Length)
                {
                    continue;
                }

                // An argument that already evaluated to an error sets error to the shared
                // MResult.Error without a new message, replacing any error set earlier.
                if (args[i] is MErrorResult)
                {
                    // already reported, means verification error for all expected results
                    error = MResult.Error;
                    continue;
                }

                if (!TypeHelper.IsOfType(args[i], expectedArgTypes[i]))
                {
                    error = error ?? visitor.Error("Function '{0}' expected an expression of type '{1}' as parameter number {2}.", actualArgs[i], this.FunctionName!, expectedArgTypes[i], i + 1);
                }
            }

            // True means "has error", not "verified".
            return error != null;
        }

        // Assumes all function expectedArgTypes are required (not optional)
        protected bool VerifyArgs(MVisitor visitor, MParser.ExpressionContext functionContext, int minimumArgCount, MTypeResult[] expectedArgTypes, MResult[] actualArgs, out MErrorResult? error)
        {
            // Same rules as the overload above, but for arguments that are already evaluated;
            // every message is reported against the whole function expression rather than a single
            // argument node.
            error = null;

            if (minimumArgCount > 0 && actualArgs.Length < minimumArgCount)
            {
                error = error ?? visitor.Error("Function '{0}' expects at least {1} parameter(s).", functionContext, this.FunctionName!, minimumArgCount);
            }

            if (actualArgs.Length > expectedArgTypes.Length)
            {
                error = error ?? visitor.Error("Function '{0}' expects at most {1} parameter(s).", functionContext, this.FunctionName!, expectedArgTypes.Length);
            }

            for (int i = 0; i < actualArgs.Length; i++)
            {
                // Extra arguments beyond the expected types have already caused the "at most"
                // error and are not type-checked.
                if (i >= expectedArgTypes.Length)
                {
                    continue;
                }

                if (actualArgs[i] is MErrorResult)
                {
                    // already reported, means verification error for all expected results
                    error = MResult.Error;
                    continue;
                }

                if (!TypeHelper.IsOfType(actualArgs[i], expectedArgTypes[i]))
                {
                    error = error ?? visitor.Error("Function '{0}' expected an expression of type '{1}' as parameter number {2}.", functionContext, this.FunctionName!, expectedArgTypes[i], i + 1);
                }
            }

            return error != null;
        }
    }

    /// <summary>
    /// Function defined in source: Root is its body and tokens is the token stream of the code it
    /// came from.
    /// </summary>
    public class MCustomFunctionResult : MFunctionResult
    {
        private readonly IList<IToken> tokens;
        public MParser.ExpressionContext Root { get; }

        public MCustomFunctionResult(MParser.ExpressionContext root, IList<IToken> tokens)
        {
            this.Root = root;
            this.tokens = tokens;
        }

        internal override MResult Invoke(MVisitor visitor, MParser.InvokeExprContext invokeContext)
        {
            // A call with no argument list counts as zero arguments.
            var args = invokeContext.argumentList()?._args ?? new List<MParser.ExpressionContext>();

            if (args.Count > this.Parameters.Count)
            {
                Err(visitor, "Function expects at most {0} parameter(s).", invokeContext, this.Parameters.Count);
            }

            // Binds parameters in order: for (x, optional y) called as f(1), x is bound to the
            // visited 1 and y to a new MNullResult; each argument is visited before its own type
            // check and push.
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                var result = i >= args.Count ? new MNullResult() : visitor.Visit(args[i]);
                // A required parameter with no argument ends the call with an error before its
                // type is checked.
                if (i >= args.Count && !this.Parameters[i].Optional)
                {
                    return Err(visitor, "Function expects at least {0} parameter(s).", invokeContext, this.Parameters.Count);
                }

                // A parameter declared without a type accepts any value.
                if (!TypeHelper.IsOfType(result, this.Parameters[i].Type ?? MType.Any))
                {
                    return Err(visitor, "Function expected an expression of type '{0}' as parameter number {1}.", args[i], this.Parameters[i].Type, i + 1);
                }

                // Arguments become named variables on the visitor, so references inside Root
                // resolve to them.
                visitor.PushVariable(this.Parameters[i].Name!, result);
            }

            // The body is visited with this function's own tokens in place and the previous list
            // is restored right after.
            visitor.PushTokenList(this.tokens);
            var retVal = visitor.Visit(Root);
            visitor.PopTokenList();

            // One pop per parameter, matching the pushes above in count.
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                visitor.PopVariable();
            }

            return retVal;
        }

        /// <summary>
        /// Thin wrapper so every error here goes through the visitor with the given context.
        /// </summary>
        private MErrorResult Err(MVisitor visitor, string anonymousErrorString, ParserRuleContext context, params object?[] args)
        {
            return visitor.Error(anonymousErrorString, context, args);
        }

        /// <summary>
        /// Applies the function to a single value: only the first parameter is bound, and any
        /// further parameters are left unbound for the body.
        /// </summary>
        internal override MResult InvokeTransformation(MVisitor visitor, MParser.ExpressionContext invokeContext, MResult arg)
        {
            if (this.Parameters.Count < 1)
            {
                return Err(visitor, "Function expects at least {0} parameter(s).", invokeContext, 1);
            }

            visitor.PushVariable(this.Parameters[0].Name!, arg);

            // If we are pushing a row access, push the discard result so that index accesses later in the function can return it
            var recordArg = this.Parameters[0].Name == "_" ? arg as MRecordResult : null;
            if (recordArg != null)
            {
                visitor.PushDiscardResult(recordArg);
            }
            var retVal = visitor.Visit(this.Root);
            if (recordArg != null)
            {
                // Popped before the variable so the two stacks unwind in reverse push order.
                visitor.PopDiscardResult();
            }

            visitor.PopVariable();

            return retVal;
        }
    }

    /// <summary>
    /// Function implemented in C#: arguments are checked against fixed types, then passed
    /// positionally to a delegate.
    /// </summary>
    internal class MBuiltInFunctionResult : MFunctionResult
    {
        /// <summary>
        /// Number of leading arguments a call must supply; 0 disables the "at least" check.
        /// </summary>
        private readonly int minimumArgCount = 0;
        /// <summary>
        /// One entry per accepted argument; its length is also the maximum argument count.
        /// </summary>
        private readonly MTypeResult[] expectedArgTypes;
        /// <summary>
        /// Called through DynamicInvoke, so its parameter list must match the array built in Invoke
        /// or InvokeTransformation.
        /// </summary>
        private readonly Delegate invoker;
        /// <summary>
        /// When true, the delegate takes the visitor and the parse context as its first two
        /// parameters.
        /// </summary>
        private readonly bool includeVisitor;

        internal MBuiltInFunctionResult(string name, int minimumArgCount, MTypeResult[] expectedArgTypes, Delegate invoker, bool includeVisitor = false)
        {
            this.FunctionName = name;
            this.minimumArgCount = minimumArgCount;
            this.expectedArgTypes = expectedArgTypes;
            this.invoker = invoker;
            this.includeVisitor = includeVisitor;
        }

        internal override MResult Invoke(MVisitor visitor, MParser.InvokeExprContext invokeContext)
        {
            // VerifyArgs returns true on failure, and that error becomes the call's result.
            if (this.VerifyArgs(visitor, invokeContext, minimumArgCount, this.expectedArgTypes, out var args, out var error))
            {
                return error!;
            }

            // The spec says short-circuit on any arg type,
            // but our implementations assume it takes all arg types
            if (args.Any(a => a != null && a.IsAny))
            {
                // One Any argument makes the whole call Any; null slots for missing optional
                // arguments are skipped.
                return Analyzer.MResult.AnyResult;
            }

            // But null is treated as a constant argument
            for (int i = 0; i < args.Length; i++)
            {
                // An M null argument becomes a C# null, so delegates see missing and null
                // arguments the same way.
                if (args[i] is MNullResult)
                {
                    args[i] = null!;
                }
            }

            if (this.includeVisitor)
            {
                // Shifts arguments by two: for two arguments a0 and a1, the array is [visitor,
                // context, a0, a1].
                var args2 = new object[args.Length + 2];
                System.Array.Copy(args, 0, args2, 2, args.Length);
                args2[0] = visitor;
                args2[1] = invokeContext;
                // A delegate return value that is not an MResult turns into null through the as
                // cast.
                return (this.invoker.DynamicInvoke(args2) as MResult)!;
            }

            return (this.invoker.DynamicInvoke(args) as MResult)!;
        }

        internal override MResult InvokeTransformation(MVisitor visitor, MParser.ExpressionContext invokeContext, MResult arg)
        {
            // The single value is checked as a one-element argument list against the expected
            // types and minimum count.
            if (this.VerifyArgs(visitor, invokeContext, minimumArgCount, this.expectedArgTypes, [arg], out var error))
            {
                return error!;
            }

            // The spec says short-circuit on any arg type,
            // but our implementations assume it takes all arg types
            if (arg.IsAny)
            {
                return Analyzer.MResult.AnyResult;
            }

            if (this.includeVisitor)
            {
                // The value goes in the first argument slot and the slots after it stay null: with
                // 3 expected types, the array is [visitor, context, arg, null, null].
                var args = new object[this.expectedArgTypes.Length + 2];
                args[0] = visitor;
                args[1] = invokeContext;
                args[2] = arg;
                return (this.invoker.DynamicInvoke(args) as MResult)!;
            }

            // The array has one slot per expected type, with the value first and the rest null.
            var argArray = new object[this.expectedArgTypes.Length];
            argArray[0] = arg;
            return (this.invoker.DynamicInvoke(argArray) as MResult)!;
        }
    }
}
