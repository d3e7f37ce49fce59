using System.Collections.Generic;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services;

/// <summary>
/// Service interface for showing dialogs.
/// </summary>
internal interface IDialogService
{
    /// <summary>
    /// Shows a dialog with a search field above a listview allowing the user to
    /// select an item from the list.
    /// </summary>
    /// <param name="initialItem">The item to preselect.</param>
    /// <param name="allowClear">If this is true, the clear button will be enabled.</param>
    T SelectItem<T>(IEnumerable<T> items, out bool cancel, T initialItem = null, bool allowClear = true, string caption = null)
        where T : TabularNamedObject;

    /// <summary>
    /// Multi-select form of SelectItem; cancel is set when the dialog is cancelled.
    /// </summary>
    IList<T> SelectItems<T>(IEnumerable<T> items, out bool cancel, IEnumerable<T> initialItems = null, string caption = null)
        where T : TabularNamedObject;
}
