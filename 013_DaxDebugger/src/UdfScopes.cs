using System;
using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Syntax;

namespace Dax.Debugger;

/// Disambiguates UDF parameters that share a name with an enclosing
/// expression's variable, so the re-executed fragment cannot capture that variable.
/// Argument variables are renamed once, at the argument's definition site; every
/// use then follows automatically by its resolved variable.
internal sealed class UdfScopes : DaxSyntaxRewriter
{
    /// <summary>
    /// Prepended to a clashing argument variable's name; the depth suffix completes it, so the
    /// label for depth 2 of x reads __te3_x_2.
    /// </summary>
    public const string Prefix = "__te3_";

    private UdfScopes()
    {
    }

    /// <summary>
    /// Stateless, so one shared instance serves every rewrite.
    /// </summary>
    public static readonly UdfScopes Instance = new();

    public static DaxExpression Apply(DaxExpression syntax)
    {
        return (DaxExpression)Instance.Visit(syntax);
    }

    protected override DaxSyntaxNode Rewrite(DaxSyntaxNode node)
    {
        if (node is DaxVariableRef reference)
        {
            // A reference to a UDF parameter is replaced by the argument expression itself, so
            // this check must come before the plain variable case.
            if (reference.Analysis?.ParamRefNode is { } argument)
                return Substitute(reference, argument);

            if (reference.Analysis is VariableRefNode { Variable: { } variable })
                return Renamed(reference, variable, reference.Analysis);

            return node;
        }

        // Declarations are renamed here, at the definition site, so references resolving to the
        // same variable receive the same name through Renamed.
        if (node is DaxVarDeclaration { Analysis: VariableDeclarationNode { Variable: { } declared } analysis } declaration)
        {
            var name = NameOf(declared, analysis);
            // The original node is returned when nothing changes, so unchanged subtrees keep their
            // identity.
            return name == declaration.Name ? declaration : declaration with { Name = name };
        }

        return node;
    }

    /// Binds the reference to its variable: the variable's name is used.
    private static DaxSyntaxNode Renamed(DaxVariableRef reference, DaxVariable variable, DaxBaseNode analysis)
    {
        var name = NameOf(variable, analysis);
        return name == reference.Name ? reference : reference with { Name = name };
    }

    /// Binds the reference to its argument expression, which re-binds lexically
    /// against the shallower scope (the shallower binding by construction).
    private DaxSyntaxNode Substitute(DaxVariableRef reference, DaxBaseNode argument)
    {
        // Only an argument that is itself the reference is checked for self-binding; any other
        // expression is rewritten recursively through base.Visit.
        var expression = DaxSyntaxBuilder.BuildArgument(argument).Root;

        if (expression is DaxVariableRef innerReference && ReferenceEquals(expression.Analysis, argument))
        {
            // An argument that is a variable spelled after its name would re-bind to
            // its own parameter (self-reference), so bind it to its variable instead.
            if (innerReference.Analysis is VariableRefNode { Variable: { } variable })
                return Renamed(innerReference, variable, argument);

            // Not resolved to a variable: kept as written.
            return innerReference;
        }

        return base.Visit(expression);
    }

    /// Arguments of the invocation not passed by reference, each captured in a LET
    /// variable under its scoped name.
    public static IEnumerable<DaxVarDeclaration> Parameters(UdfInvocationNode invocation, Func<DaxBaseNode, DaxExpression> syntax)
    {
        // By-reference parameters and those with no expression are skipped, so they get no LET
        // variable.
        return invocation.Parameters
            .Where(p => !p.PassByRef && p.Expression is not null)
            .Select(p => DaxSyntaxFactory.Var(NameOf(p, invocation), syntax(p.Expression!)));
    }

    /// <summary>
    /// The name a variable takes in debugger output: unchanged, unless it is the
    /// argument variable of the UDF currently under inspection and shares a name
    /// with an enclosing invocation's argument variable (the exact variable the
    /// transform disambiguates). Other parameters pass through unchanged.
    /// </summary>
    public static string NameOf(DaxVariable variable, DaxBaseNode node)
    {
        // A parameter is located from the node outwards, while any other variable is located from
        // its declaring node.
        UdfInvocationNode? current = variable is UdfParamVariable parameter
            ? InvocationOf(parameter, node)
            : InvocationOf(variable.DeclaringNode);

        // Names are compared case-insensitively, so x and X count as a clash.
        if (current is null || !ArgumentVariables(current).Contains(variable.Name))
            return variable.Name;

        // Uniform, so the label itself shows the depth.
        return $"{Prefix}{variable.Name}_{Depth(current)}";
    }

    /// The innermost invocation, from the node outwards, that declares the parameter.
    internal static UdfInvocationNode? InvocationOf(UdfParamVariable parameter, DaxBaseNode node)
    {
        // Walks to the root and returns null when no ancestor invocation lists the parameter.
        for (var current = node; current is not null; current = current.Parent)
        {
            if (current is UdfInvocationNode invocation && invocation.Parameters.Contains(parameter))
                return invocation;
        }
        return null;
    }

    /// The invocation whose body the node is within.
    private static UdfInvocationNode? InvocationOf(DaxBaseNode node)
    {
        var child = node;
        var parent = node?.Parent;
        while (parent is not null)
        {
            // Only the Body edge counts, so a node inside an invocation's arguments belongs to the
            // outer invocation.
            if (parent is UdfInvocationNode { Body: var body } invocation && ReferenceEquals(body, child))
                return invocation;
            child = parent;
            parent = parent.Parent;
        }
        return null;
    }

    private static int Depth(UdfInvocationNode invocation)
    {
        // The outermost invocation has depth 1, and each enclosing body adds one, so the third
        // nested level is 3.
        var depth = 1;
        for (var current = InvocationOf(invocation); current is not null; current = InvocationOf(current))
            depth++;
        return depth;
    }

    /// <summary>
    /// Null arguments are skipped; every variable reference anywhere in an argument counts.
    /// </summary>
    private static HashSet<string> ArgumentVariables(UdfInvocationNode invocation) => invocation.Args
        .Where(a => a is not null)
        .SelectMany(a => DaxNodeHelper.Dfs(a, false))
        .OfType<VariableRefNode>()
        .Where(r => r.Variable is not null)
        .Select(r => r.Variable.Name)
        .ToHashSet(StringComparer.OrdinalIgnoreCase);
}
