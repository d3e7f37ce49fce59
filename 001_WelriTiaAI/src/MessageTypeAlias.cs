// The messages the tools list carry the analyzer's message type (006's Message does the same).
global using MessageType = Dax.Analyzer.Ast.MessageType;
