/*
 * Declares an empty internal class MParser with no members or behavior.
 */
namespace M.Analyzer.Antlr;

internal class MParser { }
