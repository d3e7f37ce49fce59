/*
 * Public contract for a form that shows an object under a caption and can be reset.
 */
using System.Windows.Forms;
using WelriTia.PropertyGridUI;
using WelriTia.TOMWrapper;
using System.Collections.Concurrent;
using WelriTia.Shared.Services;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;

namespace WelriTia.Shared.Services
{
    public interface IScriptOutputForm
    {
        void ShowObject(object value, string caption);
        void Reset();
    }
}
