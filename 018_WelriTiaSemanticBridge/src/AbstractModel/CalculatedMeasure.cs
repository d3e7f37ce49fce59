/*
 * A measure record that adds a map of string expressions keyed by string. Equality and hashing
 * extend the base measure's comparison with a content comparison of that map through the
 * CollectionEquality helpers, and Accept sends visitors to their CalculatedMeasure overload of
 * Visit.
 */
using System;
using System.Collections.Generic;
using WelriTia.SemanticBridge.AbstractModel.Interfaces;
using WelriTia.SemanticBridge.Util;

namespace WelriTia.SemanticBridge.AbstractModel
{
    public record CalculatedMeasure : Measure, IEquatable<CalculatedMeasure>
    {
        private readonly IReadOnlyDictionary<string, string> _expressions = new Dictionary<string, string>();

        public CalculatedMeasure(string name, string technicalName, string description, string format, DataType dataType, IReadOnlyDictionary<string, string> expressions) : base(name, technicalName, description, format, dataType)
        {
            // A null expressions argument becomes an empty read-only map, so Expressions is not
            // null after this constructor and the dictionary helpers in Equals and GetHashCode get
            // a map to walk.
            _expressions = expressions ?? new Dictionary<string, string>().AsReadOnly();
        }

        public IReadOnlyDictionary<string, string> Expressions => _expressions;

        public virtual bool Equals(CalculatedMeasure other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return base.Equals(other) && CollectionEquality.DictionaryEqual(Expressions, other.Expressions);
        }

        public override int GetHashCode() => HashCode.Combine(base.GetHashCode(), CollectionEquality.GetDictionaryHashCode(Expressions));

        public override TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor) => visitor.Visit(this);
    }
}
