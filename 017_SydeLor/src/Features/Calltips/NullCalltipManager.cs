/*
 * Implements ICalltipManager with no behavior: no popup, no key is ever reported handled, and
 * hiding reports false. CalltipInfo only stores whatever is assigned.
 */
using SydeLor.Contracts;
using System.Windows.Forms;

namespace SydeLor.Features.Calltips
{
    public class NullCalltipManager : ICalltipManager
    {
        public ICalltipPopup Popup => null;

        public CalltipInfo CalltipInfo { get; set; }

        public void HandleCharAdded(char? c)
        { }

        public bool HandleKeyDown(KeyEventArgs e)
        {
            return false;
        }

        public void HandleUpdateUI(UpdateChange change)
        {
            
        }

        public bool HidePopup()
        {
            return false;
        }

        public void ShowCalltip()
        {
            
        }

        public void UpdateCalltipInfo()
        {
            
        }
    }
}
