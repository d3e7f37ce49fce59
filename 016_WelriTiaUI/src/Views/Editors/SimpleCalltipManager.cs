using SydeLor.Features.Calltips;
using SydeLor.Contracts;
using System.Windows.Forms;

namespace WelriTia.UI.Views.Editors
{
    /// <summary>
    /// A calltip manager with no behaviour. Popup is always null, and hiding or updating
    /// does nothing.
    /// </summary>
    class SimpleCalltipManager : ICalltipManager
    {
        public ICalltipPopup Popup { get; }

        public CalltipInfo CalltipInfo { get; set; }

        public bool HidePopup()
        {
            return false;
        }

        public void UpdateCalltipInfo()
        {
        }

        public void HandleCharAdded(char? c)
        {
        }

        public bool HandleKeyDown(KeyEventArgs e)
        {
            return false;
        }

        public void HandleUpdateUI(UpdateChange change)
        {
        }

        public void ShowCalltip()
        {
        }
    }
}
