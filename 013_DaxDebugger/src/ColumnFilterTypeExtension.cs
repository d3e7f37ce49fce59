/*
 * Maps each ColumnFilterType to the text shown for it. GetName returns the list keywords for In
 * and NotIn and hands every other type to GetOperatorSymbol, which covers the six comparison
 * operators and throws NotSupportedException for anything else.
 */
using System;

namespace Dax.Debugger
{
    static class ColumnFilterTypeExtension
    {
        public static string GetName(this ColumnFilterType filterType)
        {
            switch (filterType)
            {
                case ColumnFilterType.In:
                    return "IN";
                case ColumnFilterType.NotIn:
                    return "NOT IN";
            }

            // A type handled by neither switch reaches the throw in GetOperatorSymbol, so GetName
            // never returns null.
            return filterType.GetOperatorSymbol();
        }
        public static string GetOperatorSymbol(this ColumnFilterType filterType)
        {
            switch (filterType)
            {
                case ColumnFilterType.Equal:
                    return "=";
                case ColumnFilterType.GreaterThan:
                    return ">";
                case ColumnFilterType.LessThan:
                    return "<";
                case ColumnFilterType.GreaterThanOrEqual:
                    return ">=";
                case ColumnFilterType.LessThanOrEqual:
                    return "<=";
                case ColumnFilterType.NotEqual:
                    // DAX writes not-equal as <>.
                    return "<>";
            }

            throw new NotSupportedException();
        }
    }
}
