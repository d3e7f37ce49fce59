/*
 * Maps tabular column data types to the keywords written in scripted DataType lines.
 * IsValidAsKeyword should be checked first, because ToKeyword throws NotSupportedException for any
 * type outside its six cases.
 */
using System;
using Microsoft.AnalysisServices.Tabular;

namespace SydeLor
{
    internal static class DaxScripterExtension
    {
        public static bool IsValidAsKeyword(this DataType dataType)
        {
            return dataType != DataType.Automatic && dataType != DataType.Binary && dataType != DataType.Unknown && dataType != DataType.Variant;
        }

        public static string ToKeyword(this DataType dataType)
        {
            switch (dataType)
            {
                case DataType.Boolean:
                    return "BOOLEAN";
                case DataType.DateTime:
                    return "DATETIME";
                case DataType.Decimal:
                    return "DECIMAL";
                case DataType.Double:
                    return "DOUBLE";
                case DataType.Int64:
                    // Int64 is the only case whose keyword is not the enum name in upper case.
                    return "INTEGER";
                case DataType.String:
                    return "STRING";
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
