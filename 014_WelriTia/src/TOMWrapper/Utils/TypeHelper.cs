/*
 * Maps a .NET type to the model data type that stores its values, unwrapping Nullable first and
 * returning the caller's default for any type the checks below do not list.
 */
using System;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.Utils
{
    /// <summary>The model data type that holds values of a .NET type.</summary>
    public static class TypeHelper
    {
        public static TOM.DataType ConvertFrom(Type type, TOM.DataType defaultType)
        {
            // For a type that is not Nullable the underlying type is null, so the type is kept as
            // is; int? therefore maps like int.
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(char)) return TOM.DataType.String;
            if (type == typeof(bool)) return TOM.DataType.Boolean;
            if (type == typeof(DateTime) || type == typeof(DateTimeOffset)) return TOM.DataType.DateTime;
            if (type == typeof(decimal)) return TOM.DataType.Decimal;
            if (type == typeof(double) || type == typeof(float)) return TOM.DataType.Double;
            // Every integer width, signed or unsigned, maps to Int64.
            if (type == typeof(long) || type == typeof(int) || type == typeof(short) || type == typeof(byte) || type == typeof(ulong) || type == typeof(uint) || type == typeof(ushort) || type == typeof(sbyte)) return TOM.DataType.Int64;
            if (type == typeof(byte[])) return TOM.DataType.Binary;
            return defaultType;
        }
    }
}
