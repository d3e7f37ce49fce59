/*
 * Event payload that carries the current list of diagnostic messages. Each message holds its text,
 * a line and column, a character range, a type and an origin.
 */
using System;
using System.Collections.Generic;
using Dax.Analyzer.Ast;

namespace WelriTia.Shared.Services;

internal class MessagesChangedEventArgs : EventArgs {
    public MessagesChangedEventArgs(IReadOnlyList<Message> messages)
    {
        Messages = messages;
    }

    /// <summary>
    /// Assigned only by the constructor.
    /// </summary>
    public IReadOnlyList<Message> Messages { get; private set; }
}

internal class Message {
    /// <summary>
    /// Origin defaults to Editor when the caller leaves it out.
    /// </summary>
    public Message(string text, int line, int column, int fromChar, int toChar, MessageType type, MessageOrigin origin = MessageOrigin.Editor) {
        Text = text;
        Line = line;
        Column = column;
        FromChar = fromChar;
        ToChar = toChar;
        Type = type;
        Origin = origin;
    }

    public string Text { get; }
    public int Line { get; }
    public int Column { get; }
    public int FromChar { get; }
    public int ToChar { get; }
    public MessageType Type { get; }
    public MessageOrigin Origin { get; }
}
