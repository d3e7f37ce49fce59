/*
 * Lets the property grid pick a Format.NumberFormats value from a dropdown that leaves out None,
 * while None itself is shown as an empty string rather than its name. All other conversions are
 * left to EnumConverter.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using WelriTia.TOMWrapper.Utils;

namespace WelriTia.PropertyGridUI.Converters
{
    internal class NumberFormatConverter : EnumConverter
    {

        public NumberFormatConverter(Type type) : base(type) { }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var values = Enum.GetValues(typeof(Format.NumberFormats))
                .OfType<Format.NumberFormats>()
                .Where(nf => nf != Format.NumberFormats.None)
                .ToArray();
            return new StandardValuesCollection(values);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Checked before the base call, which would otherwise render the name None.
            if (destinationType == typeof(string) && (Format.NumberFormats)value == Format.NumberFormats.None) return "";

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
