/*
 * Popup list contract: the base offers visibility, hiding, key handling and filtering, while the
 * generic form adds Show with items at a position and the typed selection.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SydeLor.Contracts;

public interface IAutoCompletePopup
{
    bool Visible { get; }

    void Hide();

    bool HandleKey(KeyEventArgs key);

    void FilterItems(string filterString);
}

public interface IAutoCompletePopup<T> : IAutoCompletePopup
{
    void Show(int position, IReadOnlyList<T> items, string filterString);

    T SelectedItem { get; }
}
