using Dax.Analyzer.Ast;
using System;
using System.Linq;
using Dax.Analyzer;

namespace WelriTia.Shared.Services.Messages;

/// <summary>
/// The stable identity of a model diagnostic. It tells whether two diagnostics in a before and
/// an after snapshot are "the same".
/// </summary>
/// <remarks>
/// <para>
/// <c>ModelMessage.Source</c> may be a <see cref="ReferencingObject"/>. In that case the key holds
/// its owner and its DAX property. Otherwise the key holds the source itself, or the message when
/// there is no source.
/// </para>
/// <para>
/// Keys also carry the severity and the occurrence number. The text is null for cascading issues,
/// so a change in their wording does not change their identity.
/// </para>
/// </remarks>
internal sealed partial class ModelDiagnosticKey : IEquatable<ModelDiagnosticKey>
{
    private readonly object owner;
    private readonly DaxProperty? property;
    private readonly MessageType severity;
    private readonly string text;
    private readonly System.Collections.Generic.IReadOnlyList<ReferencingObject> rootCauses;
    private readonly int occurrence;

    private ModelDiagnosticKey(
        object owner,
        DaxProperty? property,
        MessageType severity,
        string text,
        System.Collections.Generic.IReadOnlyList<ReferencingObject> rootCauses,
        int occurrence)
    {
        this.owner = owner;
        this.property = property;
        this.severity = severity;
        this.text = text;
        this.rootCauses = rootCauses;
        this.occurrence = occurrence;
    }

    internal static ModelDiagnosticKey For(ModelMessage message)
    {
        // A reference resolves to its owner plus DAX property, so two references from one owner's
        // property collapse to one identity; the occurrence number set later keeps them apart.
        var referenceSource = message.Source as ReferencingObject;
        return new ModelDiagnosticKey(
            owner: referenceSource?.Owner ?? message.Source ?? message,
            property: referenceSource?.DaxProperty,
            severity: message.MessageType,
            text: message.IsCascading ? null : message.Message,
            rootCauses: message.RootCauses,
            occurrence: 0);
    }

    /// <summary>
    /// A copy of this key that counts as a distinct diagnostic. For reconciling a set where
    /// two diagnostics share an identity and neither may be dropped.
    /// </summary>
    internal ModelDiagnosticKey WithOccurrence(int occurrence)
        => new(owner, property, severity, text, rootCauses, occurrence);

    public override bool Equals(object obj) => Equals(obj as ModelDiagnosticKey);

    /// <summary>
    /// The owner and the root causes compare by reference; the other parts by value.
    /// </summary>
    public bool Equals(ModelDiagnosticKey other)
        => other is not null
            && ReferenceEquals(owner, other.owner)
            && property == other.property
            && severity == other.severity
            && text == other.text
            && occurrence == other.occurrence
            && (ReferenceEquals(rootCauses, other.rootCauses)
                || (rootCauses is not null && other.rootCauses is not null
                    && rootCauses.Count == other.rootCauses.Count
                    && rootCauses.Zip(other.rootCauses, ReferenceEquals).All(same => same)));

    /// <summary>
    /// The owner is hashed by reference, not by its own GetHashCode, so objects that compare equal
    /// by content still hash apart unless they are the same instance.
    /// </summary>
    public override int GetHashCode()
        => HashCode.Combine(System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(owner), property, severity, text, occurrence);
}
