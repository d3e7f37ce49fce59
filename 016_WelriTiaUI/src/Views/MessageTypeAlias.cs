// The message type the UI code names is the one 006's Message and ModelMessage carry (the analyzer's).
global using MessageType = Dax.Analyzer.Ast.MessageType;
