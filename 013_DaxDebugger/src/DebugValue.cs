/*
 * Wraps one debugger result as an info, error, scalar or table value, with its display string
 * built once at construction. Each constructor fills only what its kind uses. Message kinds put
 * the text in both Value and FormattedValue. Scalars keep the raw value and a formatted string.
 * Tables keep their counts and a sample string. TypeName and TypeDescription turn the kind into
 * short and long labels, and Clone rebuilds the value through the constructor for the same kind.
 */
using System;
using Microsoft.AnalysisServices;
using Microsoft.AnalysisServices.Tabular;
using WelriTia.Utils;

namespace Dax.Debugger
{
    internal class DebugValue
    {
        public string TypeName
        {
            get
            {
                switch (Type)
                {
                    case DebugValueType.Info:
                        return "(No value)";
                    case DebugValueType.Error:
                        return "(Error)";
                    case DebugValueType.Scalar:
                        return "Scalar (" + DataTypeName + ")";
                    default:
                        // Any other kind, Table included, shows counts with singular or plural
                        // words; for example, 1 row and 3 columns gives "Table (1 row × 3
                        // columns)".
                        return $"Table ({RowCount} row{(RowCount==1 ? "" : "s")} × {ColumnCount} column{(ColumnCount==1 ? "" : "s")})";
                }
            }
        }

        public string TypeDescription
        {
            get
            {
                switch (Type)
                {
                    case DebugValueType.Info:
                        return "This expression does not produce a value";
                    case DebugValueType.Error:
                        return "The expression could not be evaluated";
                    case DebugValueType.Scalar:
                        // A Variant scalar that holds a value also reports the runtime type of
                        // Value, mapped through TypeHelper.ConvertFrom. Blank values are excluded
                        // because Value.GetType() would throw on null.
                        if (DataType == DataType.Variant && !IsBlank)
                        {
                            return $"A scalar value of type {DataType} (current evaluation of type {TypeHelper.ConvertFrom(Value.GetType(), DataType.Unknown)})";
                        }
                        else
                        {
                            return $"A scalar value of type {DataType}";
                        }
                    default:
                        return $"A table with {RowCount} row{(RowCount == 1 ? "" : "s")} and {ColumnCount} column{(ColumnCount == 1 ? "" : "s")}";
                }
            }
        }

        public DebugValueType Type { get; }
        public int ColumnCount { get; }
        public long RowCount { get; }
        public DataType DataType { get; }

        /// <summary>
        /// Uses the same Variant rule: a non-blank Variant shows as "Variant/" followed by the
        /// converted runtime type; every other case shows only the DataType name.
        /// </summary>
        public string DataTypeName => DataType == DataType.Variant && !IsBlank ? $"{DataType}/{TypeHelper.ConvertFrom(Value.GetType(), DataType.Unknown)}" : $"{DataType}";


        public object Value { get; }
        public string FormattedValue { get; }

        public bool IsBlank => Value == null;

        public override string ToString()
        {
            return FormattedValue;
        }

        /// <summary>
        /// The message goes into Value as well, so IsBlank is false unless the message itself is
        /// null.
        /// </summary>
        public DebugValue(string errorMessage, bool isInfo = false)
        {
            Type = isInfo ? DebugValueType.Info : DebugValueType.Error;
            Value = errorMessage;
            FormattedValue = errorMessage;
        }

        public DebugValue(DataType dataType, object scalarValue)
        {
            Type = DebugValueType.Scalar;
            DataType = dataType;
            Value = scalarValue;
            if (scalarValue == null)
            {
                FormattedValue = "(Blank)";
            }
            else
            {
                switch(dataType)
                {
                    case DataType.Decimal:
                        // Formatting follows the current culture. Decimal shows as currency, Int64
                        // gets group separators and no decimals, and Double uses general format;
                        // for example, Int64 1234 gives "1,234" under en-US.
                        FormattedValue = string.Format("{0:c}", scalarValue);
                        break;
                    case DataType.Int64:
                        FormattedValue = string.Format("{0:n0}", scalarValue);
                        break;
                    case DataType.Double:
                        FormattedValue = string.Format("{0:g}", scalarValue);
                        break;
                    default:
                        FormattedValue = scalarValue.ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// Stores the sample text as both Value and FormattedValue, and leaves DataType at its
        /// default.
        /// </summary>
        public DebugValue(int columnCount, long rowCount, string sampleDataString)
        {
            Type = DebugValueType.Table;
            ColumnCount = columnCount;
            RowCount = rowCount;
            Value = sampleDataString;
            FormattedValue = sampleDataString;
        }

        /// <summary>
        /// Clones a debug value, using the constructor that matches the type of the current value.
        /// </summary>
        public DebugValue Clone()
        {
            // Info and Error are rebuilt from FormattedValue, which their constructor set to the
            // message text.
            if (Type == DebugValueType.Info) return new DebugValue(FormattedValue, true);
            if (Type == DebugValueType.Error) return new DebugValue(FormattedValue, false);
            if (Type == DebugValueType.Scalar) return new DebugValue(DataType, Value);
            return new DebugValue(ColumnCount, RowCount, FormattedValue);
        }
    }
}
