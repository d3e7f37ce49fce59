/*
 * Offers a fixed list of date and time pattern strings as dropdown suggestions in the property
 * grid. Since StringConverter does not mark these values as exclusive, a user can still type a
 * pattern that is not in the list.
 */
using System.ComponentModel;

namespace WelriTia.PropertyGridUI.Converters
{
    internal class DateFormatConverter : StringConverter
    {
        /// <summary>
        /// Months are written mm and minutes nn, as in yyyy-mm-dd hh:nn:ss.
        /// </summary>
        private static readonly string[] dateTimePatterns = [
            "dd-mm-yyyy",
            "dd/mm/yyyy",
            "yyyy-mm-dd",
            "yyyy-mm",
            "d. mmmm yyyy",
            "dd-mm-yy",
            "yyyy mm dd",
            "mmmm yyyy",
            "d. mmmm",
            "yy",
            "yyyy",
            "yyyy-mm-dd hh:nn:ss",
            "yyyy-mm-dd h:nn:ss",
            "yyyy-mm-dd hh:nn",
            "yyyy-mm-dd h:nn",
            "dd-mm-yyyy hh:nn:ss",
            "dd-mm-yyyy h:nn:ss",
            "dd-mm-yyyy hh:nn",
            "dd-mm-yyyy h:nn",
            "dd-mm-yy hh:nn:ss",
            "dd-mm-yy h:nn:ss",
            "dd-mm-yy hh:nn",
            "dd-mm-yy h:nn",
            "hh:nn:ss",
            "h:nn:ss",
            "hh:nn",
            "h:n"
            ];
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(dateTimePatterns);
        }
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
