using SydeLor.Features.Calltips;
using SydeLor.Contracts;

namespace WelriTia.UI.Views.Editors
{
    /// <summary>
    /// A calltip manager with no behaviour. CalltipPopup is always null, and hiding or updating
    /// does nothing.
    /// </summary>
    class SimpleCalltipManager : ICalltipManager
    {
        public ICalltipPopup CalltipPopup { get; }

        public CalltipInfo CalltipInfo { get; set; }

        public void HidePopup()
        {
        }

        public void UpdateCalltipInfo()
        {
        }
    }
}
