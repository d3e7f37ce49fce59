using Dax.Analyzer.Ast;
using System.Collections.Immutable;
using Dax.Analyzer;
using WelriTia.Shared.Services.Documents;
using WelriTia.Shared.Localization;
using WelriTia.TOMWrapper;
using WelriTia.Utils;

namespace WelriTia.Shared.Services.Messages;

/// <summary>
/// A diagnostic recording a problem with a DAX query or expression, with its severity
/// (<see cref="MessageType"/>), its position and, where known, the object and property
/// that was responsible for the erroneous expression.
/// </summary>
internal sealed class ModelMessage : IEquatable<ModelMessage>
{
    public string SourceName { get; init; }
    public string ObjectDetails { get; init; }
    public MessageType MessageType { get; init; }
    public string Message { get; init; }
    public int Line { get; init; }
    public int Column { get; init; }
    public int FromChar { get; init; }
    public int ToChar { get; init; }
    public object Source { get; init; }
    public ExpressionProperty? SourceProperty { get; init; }
    public IWorkDocumentView Document { get; init; }
    public bool IsServerError { get; init; }

    /// <summary>
    /// Gets a value indicating whether this message is a consequence of other errors
    /// (See: <see cref="RootCauses"/>).
    /// </summary>
    public bool IsCascading => RootCauses.Count > 0;
    public int DependentErrorCount { get; init; }
    /// <summary>
    /// The second argument is how many further root causes there are beyond the first, e.g. 3 root
    /// causes give 2.
    /// </summary>
    public string CausedBy => RootCauses.Count > 0
        ? Smart.Format(Strings.MessagesCausedBy, RootCauses[0].Description, RootCauses.Count - 1)
        : Smart.Format(Strings.MessagesDependentErrors, DependentErrorCount);

    /// <summary>
    /// If this message is a consequence of other errors, gets the collection of objects which are
    /// the root cause of this error. Otherwise, this collection is empty.
    /// </summary>
    public IReadOnlyList<ReferencingObject> RootCauses { get; init; } = [];
    public override bool Equals(object obj) => Equals(obj as ModelMessage);
    /// <summary>
    /// Content equality ignores Line, ToChar and RootCauses, so messages that differ only there
    /// compare equal.
    /// </summary>
    public bool Equals(ModelMessage other)
    {
        return other != null && MessageType == other.MessageType && Message == other.Message &&
            Column == other.Column && FromChar == other.FromChar && EqualityComparer<object>.Default.Equals(Source, other.Source) && SourceProperty == other.SourceProperty;
    }
    /// <summary>
    /// Hashes the same fields Equals compares, keeping equal messages in one hash bucket.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(MessageType, Message, Column, FromChar, Source, SourceProperty);
}
