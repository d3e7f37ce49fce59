/*
 * Declares dialog calls that let the user pick one or several named model objects, reporting
 * cancellation through an out flag.
 */
using System.Collections.Generic;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services
{
    public interface IDialogService
    {
        T SelectItem<T>(IEnumerable<T> items, out bool cancel, T initialItem = default(T), bool allowClear = true, string caption = null) where T : TabularNamedObject;
        IList<T> SelectItems<T>(IEnumerable<T> items, out bool cancel, IEnumerable<T> initialItems = null, string caption = null) where T : TabularNamedObject;
    }
}
