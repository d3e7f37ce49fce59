/*
 * Maps the six tabular DataType values that have a DAX script keyword to that keyword, and reports
 * whether a type has one.
 */
using System;
using System.ComponentModel;
using Microsoft.AnalysisServices.Tabular;

namespace SydeLor
{
    [Localizable(false)]
    internal static class DaxScripterExtension
    {
        public static bool IsValidAsKeyword(this DataType dataType)
        {
            return
                (dataType == DataType.Boolean) ||
                (dataType == DataType.DateTime) ||
                (dataType == DataType.Decimal) ||
                (dataType == DataType.Double) ||
                (dataType == DataType.Int64) ||
                (dataType == DataType.String);
        }

        /// <summary>
        /// Decimal is written as CURRENCY and Int64 as INTEGER. Any type that IsValidAsKeyword
        /// rejects throws NotSupportedException, so callers check that first.
        /// </summary>
        public static string ToKeyword(this DataType dataType)
        {
            if (dataType == DataType.Boolean) return "BOOLEAN";
            if (dataType == DataType.DateTime) return "DATETIME";
            if (dataType == DataType.Decimal) return "CURRENCY";
            if (dataType == DataType.Double) return "DOUBLE";
            if (dataType == DataType.Int64) return "INTEGER";
            if (dataType == DataType.String) return "STRING";
            throw new NotSupportedException();
        }
    }
}
