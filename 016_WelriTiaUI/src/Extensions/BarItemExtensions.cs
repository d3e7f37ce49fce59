using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraBars;

namespace WelriTia.UI.Extensions
{
    internal static class BarItemExtensions
    {
        /// <summary>
        /// The telemetry properties of a click on a bar item: the item's name and, when the click came through
        /// a link, the toolbar or menu that holds it.
        /// </summary>
        [Localizable(false)]
        public static IDictionary<string, string> GetEventProperties(this BarItem item, BarItemLink? link)
        {
            var properties = new Dictionary<string, string> { ["Item"] = item.Name };
            var source = link?.Bar?.BarName ?? (link?.LinkedObject as BarItem)?.Name;
            if (source != null) properties["Source"] = source;
            return properties;
        }
    }
}
