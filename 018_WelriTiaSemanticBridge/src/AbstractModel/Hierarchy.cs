/*
 * A hierarchy whose levels are dimension attributes, with a flag marking it as ragged. Equality
 * compares the levels in order, while the hash combines them with an unordered hash. These still
 * agree, because equal sequences contain the same elements and so hash alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelriTia.SemanticBridge.AbstractModel.Interfaces;
using WelriTia.SemanticBridge.Util;

namespace WelriTia.SemanticBridge.AbstractModel
{
    public record Hierarchy : BaseModelObject, IAbstractModelVisitable
    {
        private readonly IList<DimensionAttribute> _levels;
        private readonly bool _isRagged;

        public Hierarchy(string name, string technicalName, string description, IEnumerable<DimensionAttribute> levels, bool isRagged) : base(name, technicalName, description)
        {
            // The levels are copied into a new list, so later changes to the caller's sequence do
            // not reach this hierarchy, and a null levels argument makes AddRange throw.
            var l = new List<DimensionAttribute>();
            l.AddRange(levels);
            _levels = l;
            _isRagged = isRagged;
        }

        //Ordered
        public IList<DimensionAttribute> Levels => _levels;
        public bool IsRagged => _isRagged;

        public virtual bool Equals(Hierarchy other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (base.Equals(other) is false)
                return false;

            if (IsRagged != other.IsRagged) return false;
            if (Levels.SequenceEqual(other.Levels) is false) return false;

            return true;
        }

        public override int GetHashCode() => HashCode.Combine(HashCode.Combine(base.GetHashCode(), IsRagged.GetHashCode()), CollectionEquality.GetUnorderedHashCode(Levels));

        public TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor) => visitor.Visit(this);
    }
}
