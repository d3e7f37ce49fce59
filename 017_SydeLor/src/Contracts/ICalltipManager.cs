/*
 * Calltip controller contract, fed by the editor's character, key and UI-update events, that
 * exposes its popup.
 */
using System.Windows.Forms;

namespace SydeLor.Contracts;

public interface ICalltipManager
{
    ICalltipPopup Popup { get; }

    bool HidePopup();

    void UpdateCalltipInfo();

    void HandleCharAdded(char? c);

    bool HandleKeyDown(KeyEventArgs e);

    void HandleUpdateUI(UpdateChange change);

    void ShowCalltip();
}
