/*
 * A field record owned by an ITableLike and carrying a data type. The table can be attached after
 * construction through init, and reading Table before that throws ArgumentException. Equality and
 * the hash use only the base object's values and DataType, so the owning table does not affect
 * them.
 */
using System;
using WelriTia.SemanticBridge.AbstractModel.Interfaces;

namespace WelriTia.SemanticBridge.AbstractModel
{
    public record Field : BaseModelObject, IField
    {
        private readonly ITableLike _table = null;
        private readonly DataType _dataType;

        public Field(string name, string technicalName, string description, ITableLike table, DataType dataType) : base(name, technicalName, description)
        {
            _table = table;
            _dataType = dataType;
        }

        public ITableLike Table {
            get
            {
                // Reached when the field was constructed with a null table that was never set
                // through init.
                if (_table == null) throw new ArgumentException(Strings.Field_Table_Cannot_access_table_before_it_is_set_);
                return _table;
            }
            init => _table = value;
        }
        public DataType DataType => _dataType;

        public virtual bool Equals(Field other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (base.Equals(other) is false)
                return false;

            if (DataType != other.DataType) return false;
            return true;
        }

        public override int GetHashCode() => HashCode.Combine(base.GetHashCode(), DataType);

        public TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor) => visitor.Visit(this);
    }
}
