/*
 * Turns a boxed primitive or string into C# literal source text with Roslyn's SyntaxFactory;
 * strings come out quoted and escaped.
 */
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.CSharp;
using System;

namespace WelriTia.Shared
{
    internal static class ScriptUtils
    {
        public static string ToLiteral(object input)
        { 
            // SyntaxFactory.Literal has no bool overload, so true and false are built as keyword
            // literal expressions.
            if (input is bool boolValue)
                return SyntaxFactory.LiteralExpression(boolValue ? SyntaxKind.TrueLiteralExpression : SyntaxKind.FalseLiteralExpression).ToFullString();

            // Any other type, including null, falls to the discard arm and throws
            // NotSupportedException.
            return (input switch
            {
                byte b => SyntaxFactory.Literal(b),
                sbyte b => SyntaxFactory.Literal(b),
                char c => SyntaxFactory.Literal(c),
                decimal d => SyntaxFactory.Literal(d),
                double d => SyntaxFactory.Literal(d),
                float f => SyntaxFactory.Literal(f),
                int i => SyntaxFactory.Literal(i),
                uint u => SyntaxFactory.Literal(u),
                nint n => SyntaxFactory.Literal(n),
                nuint n => SyntaxFactory.Literal(n),
                long l => SyntaxFactory.Literal(l),
                ulong u => SyntaxFactory.Literal(u),
                short s => SyntaxFactory.Literal(s),
                ushort u => SyntaxFactory.Literal(u),
                string s => SyntaxFactory.Literal(s),
                _ => throw new NotSupportedException()
            }).ToFullString();
        }
    }
}
