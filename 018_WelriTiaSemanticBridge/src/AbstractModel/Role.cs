/*
 * Models a role as a named model object holding row rules, object rules and member names. Its
 * equality covers all three collections through the Util unordered helpers, and Accept passes the
 * role to a visitor.
 */
using System;
using System.Collections.Generic;
using WelriTia.SemanticBridge.AbstractModel.Interfaces;
using WelriTia.SemanticBridge.Util;

namespace WelriTia.SemanticBridge.AbstractModel;

public record Role : BaseModelObject, IAbstractModelVisitable, IEquatable<Role>
{
    /// <summary>
    /// The base record equality compares this contract, so a Role never equals an object that
    /// reports a different contract.
    /// </summary>
    protected override Type EqualityContract => typeof(Role);

    private readonly IReadOnlyCollection<ObjectRule> _objectRules
        = Array.Empty<ObjectRule>();

    private readonly IReadOnlyCollection<string> _members
        = Array.Empty<string>();

    public Role(
        string name
        , string? technicalName
        , string? description
        , IReadOnlyCollection<RowRule> rowRules
        , IReadOnlyCollection<ObjectRule> objectRules
        , IReadOnlyCollection<string> members)
        : base(name, technicalName, description)
    {
        // The collections are stored as passed, not copied, so a mutable source changed later by
        // the caller alters this role's equality and hash.
        _rowRules = rowRules;
        _objectRules = objectRules;
        _members = members;
    }

    private readonly IReadOnlyCollection<RowRule> _rowRules;

    public IReadOnlyCollection<RowRule> RowRules => _rowRules;

    public IReadOnlyCollection<ObjectRule> ObjectRules => _objectRules;

    public IReadOnlyCollection<string> Members => _members;

    public virtual bool Equals(Role? other)
    {
        if (other is null) return false;
        if (ReferenceEquals(this, other)) return true;
        // Compares the base name fields and contract before the collection comparisons.
        if (!base.Equals(other)) return false;
        return RowRules.SequenceEqualUnordered(other.RowRules) &&
               ObjectRules.SequenceEqualUnordered(other.ObjectRules) &&
               Members.SequenceEqualUnordered(other.Members);
    }

    public override int GetHashCode()
    {
        // Must cover the same members as Equals so that equal roles hash alike; a new field needs
        // adding to both.
        return HashCode.Combine(
            HashCode.Combine(
                HashCode.Combine(
                    base.GetHashCode(),
                    RowRules.GetUnorderedHashCode()),
                ObjectRules.GetUnorderedHashCode()),
            Members.GetUnorderedHashCode());
    }

    public TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor)
    {
        return visitor.Visit(this);
    }
}
