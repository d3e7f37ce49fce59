/*
 * Declares an empty internal class MLexer with no members or behavior.
 */
namespace M.Analyzer.Antlr;

internal class MLexer { }
