/*
 * Models the values an M expression analysis produces, one result class per M type, together with
 * the type descriptors and table column lists they carry. Each result passes an MTypeResult to its
 * base class, and most of those come from the shared instances in MTypes, so comparing types means
 * comparing those descriptors. Numbers keep integer, double or decimal storage, and their
 * arithmetic picks integer or floating math from that storage. Tables hold an MColumnList keyed by
 * column name, from which records and table type schemas are built. MTypes also maps .NET result
 * classes back to M types through a cache that is filled on first use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Antlr4.Runtime;
using System.Collections.ObjectModel;
using M.Analyzer.Utils;

namespace M.Analyzer
{
    /// <summary>
    /// A numeric value that holds at most one kind of storage: a long, a double or a decimal. The
    /// constructor chosen also sets the type descriptor, so 5L is tagged WholeNumber, 5.0 Number
    /// and 5m Currency.
    /// </summary>
    public class MNumberResult : MResult
    {
        public double? DoubleValue { get; init; }
        public decimal? DecimalValue { get; init; }
        public long? IntValue { get; init; }
        public bool Infinity { get; init; }
        public bool NaN { get; init; }

        /// <summary>
        /// Reads the storage fields in a fixed order, double before decimal before integer, and
        /// only then the Infinity and NaN flags; null comes back when nothing is set.
        /// </summary>
        public object Value
        {
            get
            {
                if (DoubleValue != null) return DoubleValue.Value;
                if (DecimalValue != null) return DecimalValue.Value;
                if (IntValue != null) return IntValue.Value;
                if (Infinity) return double.PositiveInfinity;
                if (NaN) return double.NaN;
                return null;
            }
        }

        public MNumberResult() : base(MTypes.Number)
        {
        }

        /// <summary>
        /// A custom type name is wrapped in a new MTypeResult, which also sets its primitive type
        /// to Number.
        /// </summary>
        public MNumberResult(string customType) : this(new MTypeResult(customType))
        {
        }

        public MNumberResult(MTypeResult CustomType) : base(CustomType)
        {
        }

        public MNumberResult(long value) : this(MTypes.WholeNumber)
        {
            this.IntValue = value;
        }

        public MNumberResult(double value) : this(MTypes.Number)
        {
            this.DoubleValue = value;
        }

        public MNumberResult(double? value) : this(MTypes.Number)
        {
            this.DoubleValue = value;
        }

        public MNumberResult(decimal value) : this(MTypes.Currency)
        {
            this.DecimalValue = value;
        }

        /// <summary>
        /// The Infinity and NaN flags are checked before Value, so a set flag wins over any stored
        /// number.
        /// </summary>
        public override string ToString()
        {
            if (Infinity) return "(infinity)";
            if (NaN) return "(NaN)";
            return Value?.ToString() ?? "(null)";
        }

        /// <summary>
        /// Two integers stay integral, so 2 + 3 gives IntValue 5. The object initializer runs the
        /// parameterless constructor, so the result is typed Number, not WholeNumber. Any other mix
        /// falls back to double? math; a missing operand gives a null DoubleValue.
        /// </summary>
        public MNumberResult Add(MNumberResult other)
        {
            if (this.IntValue != null && other.IntValue != null) 
                return new MNumberResult { IntValue = this.IntValue + other.IntValue };

            return new MNumberResult((IntValue ?? DoubleValue) + (other.IntValue ?? other.DoubleValue));
        }

        /// <summary>
        /// There is no integer branch, because long? ?? double? widens to double?. 7 / 2 therefore
        /// gives DoubleValue 3.5, not 3.
        /// </summary>
        public MNumberResult DivideBy(MNumberResult other)
        {
            return new MNumberResult((IntValue ?? DoubleValue) / (other.IntValue ?? other.DoubleValue));
        }

        public MNumberResult Multiply(MNumberResult other)
        {
            if (this.IntValue != null && other.IntValue != null)
                return new MNumberResult { IntValue = this.IntValue * other.IntValue };

            return new MNumberResult((IntValue ?? DoubleValue) * (other.IntValue ?? other.DoubleValue));
        }

        public MNumberResult Subtract(MNumberResult other)
        {
            if (this.IntValue != null && other.IntValue != null)
                return new MNumberResult { IntValue = this.IntValue - other.IntValue };

            return new MNumberResult((IntValue ?? DoubleValue) - (other.IntValue ?? other.DoubleValue));
        }
    }

    #region M types
    /// <summary>
    /// Describes an M type: either a primitive MType, or a custom name carried on top of a
    /// primitive, plus an optional table column schema.
    /// </summary>
    public class MTypeResult : MResult, IEquatable<MTypeResult>
    {
        public MType? PrimitiveType { get; set; }
        public string CustomType { get; set; }
        public MColumnList Schema { get; set; } = null;
        /// <summary>
        /// An empty column list counts as having no schema.
        /// </summary>
        public bool HasSchema => Schema != null && Schema.Count > 0;

        internal MTypeResult(MType primitiveType) : base(MTypes.Type)
        {
            this.PrimitiveType = primitiveType;
        }

        /// <summary>
        /// Custom types such as Int64.Type also carry PrimitiveType Number, so code that only
        /// checks the primitive treats them as numbers.
        /// </summary>
        internal MTypeResult(string customType) : base(MTypes.Type)
        {
            this.CustomType = customType;
            this.PrimitiveType = MType.Number;
        }

        public override bool Equals(object? obj)
        {
            return Equals(obj as MTypeResult);
        }

        /// <summary>
        /// Only the primitive and custom parts are compared, and Schema is ignored, so a table type
        /// with a schema equals MTypes.Table. WholeNumber does not equal Number, because their
        /// custom names differ.
        /// </summary>
        public bool Equals(MTypeResult? other)
        {
            return other is not null
                && PrimitiveType == other?.PrimitiveType
                && CustomType == other?.CustomType;
        }

        /// <summary>
        /// The hash uses the same two fields as Equals, so equal descriptors hash alike whatever
        /// their schema.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = -1867370492;
            hashCode = hashCode * -1521134295 + EqualityComparer<MType?>.Default.GetHashCode(PrimitiveType);
            hashCode = hashCode * -1521134295 + EqualityComparer<string?>.Default.GetHashCode(CustomType);
            return hashCode;
        }

        /// <summary>
        /// Goes through the default comparer, so null operands compare without throwing, and two
        /// nulls are equal.
        /// </summary>
        public static bool operator ==(MTypeResult result1, MTypeResult result2)
        {
            return EqualityComparer<MTypeResult>.Default.Equals(result1, result2);
        }

        public static bool operator !=(MTypeResult result1, MTypeResult result2)
        {
            return !(result1 == result2);
        }

        /// <summary>
        /// PrimitiveType is set on custom types as well, so WholeNumber prints as Number. The
        /// custom name prints only when the primitive is null.
        /// </summary>
        public override string ToString()
        {
            return PrimitiveType?.ToString() ?? CustomType;
        }
    }

    public class MRecordResult : MResult
    {
        /// <summary>
        /// A missing field name returns null instead of throwing. Lookups ignore case, so "Name"
        /// finds a field stored as "name".
        /// </summary>
        public virtual MResult Get(string fieldName)
        {
            this.Fields.TryGetValue(fieldName, out var record);
            return record;
        }

        public IReadOnlyDictionary<string, MResult> Fields { get; protected init; } = null;

        /// <summary>
        /// Fields keep their insertion order and are matched by OrdinalIgnoreCase.
        /// </summary>
        internal MRecordResult(IEnumerable<KeyValuePair<string, MResult>> initValues = null) : base(MTypes.Record)
        {
            Fields = ImmutableOrderedDictionary.ToImmutableOrderedDictionary(initValues, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Each column becomes a field in column order. A column with no stored Result gets a value
        /// built from its declared type.
        /// </summary>
        public static MRecordResult FromTable(MTableResult table)
        {
            return new MRecordResult(table.Columns.Select(k => new KeyValuePair<string, MResult>(k.Name, k.Result ?? MResult.FromType(k.Type))));
        }
    }

    public class MTextResult : MResult
    {
        public string Value { get; init; }

        internal MTextResult() : base(MTypes.Text) { }

        internal MTextResult(string value) : this()
        {
            this.Value = value;
        }

        public override string ToString() => Value ?? "(null)";
    }

    public class MListResult : MResult
    {
        public List<MResult> Items { get; init; } = new List<MResult>();

        internal MListResult() : base(MTypes.List) { }

        /// <summary>
        /// The items are copied into a new list, so later changes to the source sequence do not
        /// reach this result.
        /// </summary>
        internal MListResult(IEnumerable<MResult> items) : this()
        {
            this.Items = items.ToList();
        }
    }

    public class MBinaryResult : MResult
    {
        public byte[] Value { get; init; }
        internal MBinaryResult() : base(MTypes.Binary) { }

    }

    public class MDateResult : MResult
    {
        public DateTime Value { get; init; }

        internal MDateResult() : base(MTypes.Date) { }
    }

    public class MDateTimeResult : MResult
    {
        public DateTime Value { get; init; }

        internal MDateTimeResult() : base(MTypes.DateTime) { }
    }

    public class MDateTimeZoneResult : MResult
    {

        internal MDateTimeZoneResult() : base(MTypes.DateTimeZone) { }
    }

    public class MDurationResult : MResult
    {
        public TimeSpan Value { get; init; }

        internal MDurationResult() : base(MTypes.Duration) { }

        /// <summary>
        /// Every part must carry an IntValue, because casting a null long? to int throws. TimeSpan
        /// carries overflow between units, so 0 days, 0 hours, 90 minutes and 0 seconds becomes
        /// 1:30:00.
        /// </summary>
        internal MDurationResult(MNumberResult days, MNumberResult hours, MNumberResult minutes, MNumberResult seconds) : this()
        {
            this.Value = new TimeSpan((int)days.IntValue, (int)hours.IntValue, (int)minutes.IntValue, (int)seconds.IntValue);

        }
    }

    public class MTimeResult : MResult
    {
        public DateTime Value { get; init; }

        internal MTimeResult() : base(MTypes.Time) { }
    }

    public class MLogicalResult : MResult
    {
        internal MLogicalResult() : base(MTypes.Logical) { }

        public bool? Value { get; set; }

        internal MLogicalResult(bool value) : this()
        {
            this.Value = value;
        }
    }

    public class MNullResult : MResult
    {
        internal MNullResult() : base(MTypes.Null) { }
    }

    public class MTableResult : MResult
    {
        internal MTableResult() : base(MTypes.Table) { }

        public MColumnList Columns { get; } = new MColumnList();

        /// <summary>
        /// The access record is not used: the record always comes from this table's columns.
        /// </summary>
        internal virtual MRecordResult GetRecord(MRecordResult accessRecord)
        {
            return MRecordResult.FromTable(this);
        }

        /// <summary>
        /// The other table's MColumn objects are added themselves, not copies, so both tables share
        /// them. A name that is already present makes the keyed collection throw.
        /// </summary>
        internal void PopulateFrom(MTableResult otherTable)
        {
            foreach (var column in otherTable.Columns)
            {
                Columns.Add(column);
            }
        }
    }

    internal static class MTableResultExtension
    {
        /// <summary>
        /// Reports a duplicate name through the visitor and leaves the table unchanged, instead of
        /// letting the keyed collection throw. The check uses ordinal ==, the same comparison the
        /// column list uses for its keys.
        /// </summary>
        public static void AddColumn(this MTableResult table, MVisitor visitor, ParserRuleContext context, string columnName, MTypeResult columnType)
        {
            if (table.Columns.Any(c => c.Name == columnName))
            {
                visitor.Error("A column named '{0}' already exists in the table.", context, columnName);
                return;
            }

            table.Columns.Add(columnName, columnType);
        }
    }

    public class MColumn
    {
        public string Name { get; set; }
        public MTypeResult Type { get; set; }
        internal MResult Result { get; set; }

        internal MColumn(string name, MTypeResult type)
        {
            this.Name = name;
            this.Type = type;
        }
    }

    public class MColumnList : KeyedCollection<string, MColumn>
    {
        public void Add(string columnName, MTypeResult columnType)
        {
            this.Add(new MColumn(columnName, columnType));
        }

        /// <summary>
        /// Returns null for an unknown name, where the indexer would throw KeyNotFoundException.
        /// </summary>
        public MColumn FindColumn(string columnName)
        {
            if (!Contains(columnName))
                return null;

            return this[columnName];
        }

        /// <summary>
        /// Columns are keyed by Name. Renaming a column after it has been added does not update the
        /// collection's key.
        /// </summary>
        protected override string GetKeyForItem(MColumn item)
        {
            return item.Name;
        }
    }

    /// <summary>
    /// Shared type descriptors. Results built with these can be compared by value through
    /// MTypeResult equality.
    /// </summary>
    public static class MTypes
    {
        public static readonly MTypeResult Type = new MTypeResult(MType.Type);
        public static readonly MTypeResult Error = new MTypeResult(MType.Error);
        public static readonly MTypeResult Record = new MTypeResult(MType.Record);
        public static readonly MTypeResult List = new MTypeResult(MType.List);
        public static readonly MTypeResult Table = new MTypeResult(MType.Table);
        public static readonly MTypeResult Function = new MTypeResult(MType.Function);
        public static readonly MTypeResult Binary = new MTypeResult(MType.Binary);
        public static readonly MTypeResult Date = new MTypeResult(MType.Date);
        public static readonly MTypeResult DateTime = new MTypeResult(MType.DateTime);
        public static readonly MTypeResult DateTimeZone = new MTypeResult(MType.DateTimeZone);
        public static readonly MTypeResult Duration = new MTypeResult(MType.Duration);
        public static readonly MTypeResult Logical = new MTypeResult(MType.Logical);
        public static readonly MTypeResult Null = new MTypeResult(MType.Null);
        public static readonly MTypeResult Number = new MTypeResult(MType.Number);
        public static readonly MTypeResult Text = new MTypeResult(MType.Text);
        public static readonly MTypeResult Time = new MTypeResult(MType.Time);
        public static readonly MTypeResult WholeNumber = new MTypeResult("Int64.Type");
        public static readonly MTypeResult Percentage = new MTypeResult("Percentage.Type");
        public static readonly MTypeResult Currency = new MTypeResult("Currency.Type");
        public static readonly MTypeResult Any = new MTypeResult(MType.Any);

        /// <summary>
        /// Built lazily by GetType and then reused for every later lookup.
        /// </summary>
        private static Dictionary<Type, MTypeResult> mtypeCache = null;
        private static Dictionary<Type, MTypeResult> LoadTypeCache() => new Dictionary<Type, MTypeResult>
        {
            { typeof(MTypeResult), Type },
            { typeof(MErrorResult), Error },
            { typeof(MRecordResult), Record },
            { typeof(MListResult), List },
            { typeof(MTableResult), Table },
            { typeof(MFunctionResult), Function },
            { typeof(MBinaryResult), Binary },
            { typeof(MDateResult), Date },
            { typeof(MDateTimeResult), DateTime },
            { typeof(MDateTimeZoneResult), DateTimeZone },
            { typeof(MDurationResult), Duration },
            { typeof(MLogicalResult), Logical },
            { typeof(MNumberResult), Number },
            { typeof(MTextResult), Text },
            { typeof(MTimeResult), Time },
            { typeof(MNullResult), Null },
            { typeof(MResult), Any }
        };

        /// <summary>
        /// The lookup matches the exact class only, so a subclass that is not listed, like an
        /// unknown class, falls back to Any.
        /// </summary>
        internal static MTypeResult GetType(Type type)
        {
            mtypeCache ??= LoadTypeCache();
            if (mtypeCache.TryGetValue(type, out var result)) return result;
            return Any;
        }

        internal static MTypeResult GetMType<T>() where T : MResult { return GetType(typeof(T)); }
        /// <summary>
        /// The array keeps the order of the type arguments, so GetMTypes&lt;MTextResult,
        /// MNumberResult&gt;() gives [Text, Number].
        /// </summary>
        internal static MTypeResult[] GetMTypes<T1>() where T1 : MResult { return [GetMType<T1>()]; }
        internal static MTypeResult[] GetMTypes<T1, T2>() where T1 : MResult where T2 : MResult { return [GetMType<T1>(), GetMType<T2>()];}
        internal static MTypeResult[] GetMTypes<T1, T2, T3>() where T1 : MResult where T2 : MResult where T3 : MResult { return [GetMType<T1>(), GetMType<T2>(), GetMType<T3>()];}
        internal static MTypeResult[] GetMTypes<T1, T2, T3, T4>() where T1 : MResult where T2 : MResult where T3 : MResult where T4 : MResult { return [GetMType<T1>(), GetMType<T2>(), GetMType<T3>(), GetMType<T4>()];}
        internal static MTypeResult[] GetMTypes<T1, T2, T3, T4, T5>() where T1 : MResult where T2 : MResult where T3 : MResult where T4 : MResult where T5 : MResult { return [GetMType<T1>(), GetMType<T2>(), GetMType<T3>(), GetMType<T4>(), GetMType<T5>()];}
        internal static MTypeResult[] GetMTypes<T1, T2, T3, T4, T5, T6>() where T1 : MResult where T2 : MResult where T3 : MResult where T4 : MResult where T5 : MResult where T6 : MResult { return [GetMType<T1>(), GetMType<T2>(), GetMType<T3>(), GetMType<T4>(), GetMType<T5>(), GetMType<T6>()];}
        internal static MTypeResult[] GetMTypes<T1, T2, T3, T4, T5, T6, T7>() where T1 : MResult where T2 : MResult where T3 : MResult where T4 : MResult where T5 : MResult where T6 : MResult where T7 : MResult { return [GetMType<T1>(), GetMType<T2>(), GetMType<T3>(), GetMType<T4>(), GetMType<T5>(), GetMType<T6>(), GetMType<T7>()];}
        internal static MTypeResult[] GetMTypes<T1, T2, T3, T4, T5, T6, T7, T8>() where T1 : MResult where T2 : MResult where T3 : MResult where T4 : MResult where T5 : MResult where T6 : MResult where T7 : MResult where T8 : MResult { return [GetMType<T1>(), GetMType<T2>(), GetMType<T3>(), GetMType<T4>(), GetMType<T5>(), GetMType<T6>(), GetMType<T7>(), GetMType<T8>()];}

        /// <summary>
        /// A new descriptor is created on each call. Because equality ignores Schema, it still
        /// equals MTypes.Table.
        /// </summary>
        public static MTypeResult TableWithSchema(MColumnList schema)
        {
            return new MTypeResult(MType.Table)
            {
                Schema = schema
            };
        }
    }
    #endregion

}
