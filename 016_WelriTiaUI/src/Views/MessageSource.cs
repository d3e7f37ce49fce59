/*
 * Carries diagnostics from a poster to its listeners. Each Message records its source, text,
 * position, character span and type, and MessagesChangedEventArgs wraps a read-only list of them.
 * A second constructor builds a Message from an analyzer DocumentMessage, using the editor's
 * Scintilla control to turn the start offset into a line and column.
 */
using DevExpress.Utils.About;
using ScintillaNET;
using System;
using System.Collections.Generic;
using WelriTia.UI.Controls;

namespace WelriTia.UI.Views
{
    public class MessagesChangedEventArgs : EventArgs
    {
        public IReadOnlyList<Message> Messages { get; private set; }
        public MessagesChangedEventArgs(IReadOnlyList<Message> messages)
        {
            Messages = messages;
        }
    }

    public class Message
    {
        public IMessagePoster Source { get; private set; }
        public string Text { get; private set; }
        public int Line { get; private set; }
        public int Column { get; private set; }
        public int FromChar { get; private set; }
        public int ToChar { get; private set; }
        public MessageType Type { get; private set; }

        public Message(IMessagePoster source, string text, int line, int column, int fromChar, int toChar, MessageType type)
        {
            Source = source;
            Text = text;
            Line = line;
            Column = column;
            FromChar = fromChar;
            ToChar = toChar;
            Type = type;
        }

        /// <summary>
        /// Line and column are both derived from FromChar, so they mark the start of the span. The
        /// type is cast by numeric value, so the analyzer's type numbers must line up with
        /// MessageType's 0, 1 and 2.
        /// </summary>
        public Message(DaxEditor editor, Dax.Analyzer.Ast.DocumentMessage message) : this(editor, message.Message, editor.daxscilla.LineFromPosition(message.FromChar), editor.daxscilla.GetColumn(message.FromChar), message.FromChar, message.ToChar, (MessageType)message.Type) { }
    }
}
