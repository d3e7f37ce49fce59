/*
 * Answers which parameter kinds permit which forms: subtypes for ValAnyType, ValScalarType and
 * ValTableType; a value for those three plus ValColumnType; and an expression for every type
 * except ValTableType.
 */
using Dax.Analyzer;

namespace SydeLor
{
    internal static class UdfParamTypeExtensions
    {
        public static bool IsSubTypesAllowed(this ParamType type)
        {
            return type == ParamType.ValAnyType || type == ParamType.ValTableType || type == ParamType.ValScalarType;
        }

        public static bool IsValAllowed(this ParamType type)
        {
            return type == ParamType.ValAnyType
                || type == ParamType.ValScalarType
                || type == ParamType.ValTableType
                || type == ParamType.ValColumnType;
        }

        public static bool IsExprAllowed(this ParamType type)
        {
            return type != ParamType.ValTableType;
        }
    }
}
