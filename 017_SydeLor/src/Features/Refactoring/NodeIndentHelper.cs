using System;
using System.Linq;
using Dax.Analyzer.Ast;
using SydeLor.Configuration;
using SydeLor.Contracts;

namespace SydeLor.Features.Refactoring;

public static class NodeIndentHelper
{
    public static NodeIndentDetails GetNodeIndentDetails(string dax, DaxBaseNode node, IDaxFormattingOptions options)
    {
        // The line index is the number of '\n' characters before the node.
        var newlineCount = dax.Take(node.FromChar).Count(c => c == '\n');
        var lines = dax.Split('\n');
        var line = lines[newlineCount];

        // Count how many characters were on the previous lines (each newline counts for 1 since it represents the \n in .Split())
        var charsOnPreviousLines = lines.Take(newlineCount).Sum(l => l.Length + 1);

        // Spaces and tabs each count as one.
        var indentSpaces = line.TakeWhile(char.IsWhiteSpace).Count(c => c == ' ' || c == '\t');

        // The node is first on the line if it starts at the same position as the indentation of its line
        var isFirstOnLine = node.FromChar <= charsOnPreviousLines + indentSpaces;
        // Integer division drops any remainder, e.g. 10 spaces with an indent width of 4 gives
        // level 2.
        var indentLevel = indentSpaces / options.IndentWidth;

        return new NodeIndentDetails(indentLevel, isFirstOnLine);
    }

    public static NodeIndentDetails GetNodeIndentDetails(ITextEditor daxscilla, DaxBaseNode node, IDaxFormattingOptions options)
    {
        var nodeLineNumber = daxscilla.LineFromPosition(node.FromChar);
        var nodeLine = daxscilla.GetLine(nodeLineNumber);
        var isFirstOnLine = node.FromChar <= nodeLine.Position + nodeLine.Indentation;
        var indentLevel = nodeLine.Indentation / options.IndentWidth;
        return new NodeIndentDetails(indentLevel, isFirstOnLine);
    }
}
