/*
 * A measure that aggregates one field of one table, identified by field and table name. It carries
 * an aggregation type, an additivity setting and the dimensions over which it is additive.
 * Equality extends the base measure's comparison with each of these values and treats the
 * additive-over dimensions as an unordered collection. The hash folds the same values, with the
 * matching unordered hash, so equal measures hash alike.
 */
using System;
using System.Collections.Generic;
using WelriTia.SemanticBridge.AbstractModel.Interfaces;
using WelriTia.SemanticBridge.Util;

namespace WelriTia.SemanticBridge.AbstractModel
{
    public record SimpleMeasure : Measure, IEquatable<SimpleMeasure>
    {
        private readonly string _fieldName;
        private readonly string _tableName;
        private readonly Additivity _additivity;
        private readonly IReadOnlyCollection<Dimension> _additiveOverDimensions = Array.Empty<Dimension>();
        private readonly AggregationType _aggregationType;

        public SimpleMeasure(string name, string technicalName, string description, string format, DataType dataType, string fieldName, string tableName, Additivity additive, IReadOnlyCollection<Dimension> additiveOverDimensions, AggregationType aggregationType) : base(name, technicalName, description, format, dataType)
        {
            _fieldName = fieldName;
            _tableName = tableName;
            _additivity = additive;
            // A null additiveOverDimensions becomes an empty array, so the collection helpers in
            // Equals and GetHashCode receive a collection rather than null.
            _additiveOverDimensions = additiveOverDimensions ?? Array.Empty<Dimension>();
            _aggregationType = aggregationType;
        }

        public string FieldName => _fieldName;
        public string TableName => _tableName;
        public Additivity Additive => _additivity;
        public IReadOnlyCollection<Dimension> AdditiveOverDimensions => _additiveOverDimensions;
        public AggregationType AggregationType => _aggregationType;


        public virtual bool Equals(SimpleMeasure other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (base.Equals(other) is false)
                return false;

            if (FieldName != other.FieldName) return false;
            if (TableName != other.TableName) return false;
            if (Additive != other.Additive) return false;
            if (AggregationType != other.AggregationType) return false;
            // Unordered comparison means dimensions listed as A, B on one measure and B, A on
            // another still leave the measures equal, and the unordered hash in GetHashCode keeps
            // them consistent.
            if (CollectionEquality.SequenceEqualUnordered(AdditiveOverDimensions, other.AdditiveOverDimensions) is false) return false;

            return true;
        }

        public override int GetHashCode() => HashCode.Combine(HashCode.Combine(HashCode.Combine(HashCode.Combine(HashCode.Combine(base.GetHashCode(), FieldName), TableName), Additive), AggregationType), CollectionEquality.GetUnorderedHashCode(AdditiveOverDimensions));

        public override TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor) => visitor.Visit(this);
    }
}
