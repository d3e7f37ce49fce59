using WelriTia.Shared;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Utils
{
    internal static class TabularObjectTreeHelper
    {
        /// <summary>
        /// Makes the object visible where the explorer looks: it joins each perspective the explorer
        /// is filtered by (an object pasted there would otherwise not show).
        /// </summary>
        public static void Vis(ITabularPerspectiveObject obj)
        {
            foreach (var perspective in SharedApp.Instance?.ActivePerspectives ?? []) obj.InPerspective[perspective.Name] = true;
        }
    }
}
