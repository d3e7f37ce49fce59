/*
 * Holds a node's indentation level and whether it starts its line.
 */
namespace SydeLor.Features.Refactoring;

public record struct NodeIndentDetails(int IndentLevel, bool FirstOnLine);
