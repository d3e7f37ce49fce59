using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using WelriTia.TOMWrapper;

namespace WelriTia.PropertyGridUI.Converters
{
    /// <summary>
    /// Converter of a property that refers to a column (sort by, key, source column): the standard values
    /// are the columns of the object's table (the model's columns for an object outside a table), the
    /// object itself left out; a column of the same table is shown by its name, any other by its full
    /// DAX name.
    /// </summary>
    internal class ColumnConverter : TypeConverter
    {
        public IEnumerable<Column> GetStandardColumns(ITypeDescriptorContext context)
        {
            var instance = context?.Instance;
            var table = TableOf(instance);
            var columns = table != null ? table.Columns : (instance as ITabularObject)?.Model?.Tables.SelectMany(t => t.Columns) ?? [];
            return columns.Where(c => !ReferenceEquals(c, instance));
        }

        private static Table TableOf(object instance) => instance switch
        {
            Column column => column.Table,
            Table table => table,
            _ => null
        };

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) =>
            new(new object[] { null }.Concat(GetStandardColumns(context)).ToArray());

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
            sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is not string text) return base.ConvertFrom(context, culture, value);
            if (string.IsNullOrWhiteSpace(text)) return null;
            return GetStandardColumns(context).FirstOrDefault(c => ConvertToString(context, c) == text || c.DaxObjectFullName == text)
                ?? throw new FormatException(text);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string)) return base.ConvertTo(context, culture, value, destinationType);
            if (value is not Column column) return string.Empty;
            return column.Table == TableOf(context?.Instance) ? column.Name : column.DaxObjectFullName;
        }
    }

    /// <summary>Converter of a data source's connection string (a string the property grid edits as text).</summary>
    internal class ConnectionStringConverter : StringConverter
    {
    }
}
