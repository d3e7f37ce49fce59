/*
 * Holds a named security model with its roles, compares instances by value while ignoring the
 * order of roles, and lets visitors dispatch on it.
 */
using System;
using System.Collections.Generic;
using WelriTia.SemanticBridge.AbstractModel.Interfaces;
using WelriTia.SemanticBridge.Util;

#nullable enable

namespace WelriTia.SemanticBridge.AbstractModel;

/// <summary>
/// Represents the abstract model for security
/// </summary>
public record SecurityModel : BaseModelObject, IAbstractModelVisitable
{
    /// <summary>
    /// The constructor always assigns this field, so the empty-array default is replaced.
    /// </summary>
    private readonly IReadOnlyCollection<Role> roles = Array.Empty<Role>();

    public SecurityModel(string name, string technicalName, string description, IReadOnlyCollection<Role> roles)
    : base(name, technicalName, description)
    {
        this.roles = roles;
    }

    public IReadOnlyCollection<Role> Roles => roles;
    public virtual bool Equals(SecurityModel? other)
    {
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }
        // Roles are compared without regard to order, so roles listed as A, B equal B, A.
        return base.Equals(other) && CollectionEquality.SequenceEqualUnordered(Roles, other.Roles);
    }
    /// <summary>
    /// Uses an order-independent hash so models that compare equal hash alike.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(base.GetHashCode(), CollectionEquality.GetUnorderedHashCode(Roles));
    /// <summary>
    /// Double dispatch picks the visitor's SecurityModel overload.
    /// </summary>
    public TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor) => visitor.Visit(this);
}
