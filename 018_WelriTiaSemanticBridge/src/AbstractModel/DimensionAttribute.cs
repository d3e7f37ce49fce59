/*
 * A dimension attribute record built either from explicit values or around an existing IField. In
 * the second case it copies that field's name, technical name, description and data type, and uses
 * its technical name as the source field. The owning Dimension may be supplied later through the
 * init accessor, and reading it, or Table, which returns it, throws until it is set. Equality and
 * the hash ignore the dimension and compare only the runtime type of the wrapped field, not the
 * field itself.
 */
using System;
using WelriTia.SemanticBridge.AbstractModel.Interfaces;

namespace WelriTia.SemanticBridge.AbstractModel
{
    public record DimensionAttribute : BaseModelObject, IField
    {
        private readonly Dimension _dimension = null;
        private readonly DataType _dataType;
        private readonly string _sourceField;
        private readonly bool _isKey;
        private readonly IField _underlyingField;


        public DimensionAttribute(string name, string technicalName, string description, Dimension dimension, string sourceField, DataType dataType, bool isKey) : base(name, technicalName, description)
        {
            _dimension = dimension;
            _sourceField = sourceField;
            _dataType = dataType;

            _isKey = isKey;
            _underlyingField = null;
        }

        /// <summary>
        /// The field argument must be non-null, since its members are read in the base constructor
        /// call before the body runs.
        /// </summary>
        public DimensionAttribute(IField field, Dimension dimension, bool isKey = false) : base(field.Name, field.TechnicalName, field.Description)
        {
            _dimension = dimension;
            _sourceField = field.TechnicalName;
            _dataType = field.DataType;

            _isKey = isKey;
            _underlyingField = field;
        }

        public Dimension Dimension { 
            get
            {
                // Throws when the attribute was built with a null dimension that was never set
                // through init.
                if (_dimension == null) throw new ArgumentException(Strings.DimensionAttribute_Dimension_Cannot_access_dimension_before_it_is_set_);
                return _dimension;
            }
            init => _dimension = value;
        }

        public ITableLike Table => Dimension;
        public DataType DataType => _dataType;
        public string SourceField => _sourceField;
        public bool IsKey => _isKey;
        internal IField UnderlyingField => _underlyingField;

        public virtual bool Equals(DimensionAttribute other)
        {

            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (base.Equals(other) is false)
                return false;

            if (DataType != other.DataType) return false;
            if (SourceField != other.SourceField) return false;
            if (IsKey != other.IsKey) return false;
            // Only runtime types are compared, so two attributes wrapping different Field
            // instances with the same values are equal, and two attributes with no wrapped field
            // also match.
            if (UnderlyingField?.GetType() != other.UnderlyingField?.GetType()) return false;

            return true;
        }

        public override int GetHashCode() => HashCode.Combine(
                HashCode.Combine(
                    HashCode.Combine(
                        HashCode.Combine(base.GetHashCode(),
                        DataType),
                    SourceField),
                IsKey),
            UnderlyingField?.GetType()
        );

        public TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor) => visitor.Visit(this);
    }
}
