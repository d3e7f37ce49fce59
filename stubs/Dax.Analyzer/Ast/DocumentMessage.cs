// Stands in for the Dax.Analyzer library: an error, warning or note about a DAX text, with its
// character positions.
using Microsoft.AnalysisServices.Tabular;

namespace Dax.Analyzer.Ast
{
    public enum MessageType { Error = 0, Warning = 1, Info = 2, Information = Info }

    public class DocumentMessage
    {
        public DocumentMessage(MessageType type, string message, int fromChar, int toChar)
        {
            Type = type;
            Message = message;
            FromChar = fromChar;
            ToChar = toChar;
        }

        public MessageType Type { get; }
        public string Message { get; }
        /// <summary>Position of the first character the message is about.</summary>
        public int FromChar { get; set; }
        /// <summary>Position of the last character the message is about.</summary>
        public int ToChar { get; set; }
        /// <summary>True when the text could not be parsed here.</summary>
        public bool SyntaxError { get; init; }
        /// <summary>The node the message is about, when there is one.</summary>
        public DaxBaseNode Node { get; init; }
        /// <summary>The model expression the message was found in.</summary>
        public ReferencingObject ReferencingObject { get; set; }
        /// <summary>For an error caused by an error in another expression (a measure it references), that expression.</summary>
        public ReferencingObject PropagatedFrom { get; set; }
        /// <summary>The model object a model-level message is about.</summary>
        public MetadataObject Object { get; set; }

        public int Length => ToChar - FromChar + 1;

        public override string ToString() => $"{Type} ({FromChar}-{ToChar}): {Message}";
    }
}
