/*
 * Links a Fact to a Dimension through an IRelationship, as a record whose three links can be
 * replaced in with-expressions through their init accessors. Equality and hashing use the base
 * values, the dimension and the relationship but not the fact. As a result, references from
 * different facts to the same dimension over an equal relationship are equal. Deconstruct returns
 * all six values in constructor order.
 */
using System;
using System.Collections.Generic;
using WelriTia.SemanticBridge.AbstractModel.Interfaces;

namespace WelriTia.SemanticBridge.AbstractModel
{
    public record DimensionReference : BaseModelObject, IAbstractModelVisitable
    {
        private readonly Fact _fact;
        private readonly Dimension _dimension;
        private readonly IRelationship _relationship;

        public DimensionReference(string Name, string TechnicalName, string Description, Fact Fact, Dimension Dimension, IRelationship Relationship) : base(Name, TechnicalName, Description)
        {
            _fact = Fact;
            _dimension = Dimension;
            _relationship = Relationship;
        }

        public Fact Fact
        {
            get => _fact;
            init => _fact = value;
        }

        public Dimension Dimension
        {
            get => _dimension;
            init => _dimension = value;
        }

        public IRelationship Relationship
        {
            get => _relationship;
            init => _relationship = value;
        }

        public virtual bool Equals(DimensionReference other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (base.Equals(other) is false)
                return false;

            // The default comparer accepts null on either side, so two references that both have a
            // null dimension or relationship compare equal here.
            if (!EqualityComparer<Dimension>.Default.Equals(Dimension, other.Dimension)) return false;
            if (!EqualityComparer<IRelationship>.Default.Equals(Relationship, other.Relationship)) return false;

            return true;
        }

        /// <summary>
        /// GetHashCode is called directly on Dimension and Relationship, so both must be non-null
        /// whenever the record is hashed, for example as a dictionary or set key.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(HashCode.Combine(base.GetHashCode(), Dimension.GetHashCode()), Relationship.GetHashCode());

        public TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor) => visitor.Visit(this);

        public void Deconstruct(out string Name, out string TechnicalName, out string Description, out Fact Fact, out Dimension Dimension, out IRelationship Relationship)
        {
            Name = this.Name;
            TechnicalName = this.TechnicalName;
            Description = this.Description;
            Fact = this.Fact;
            Dimension = this.Dimension;
            Relationship = this.Relationship;
        }
    }
}
