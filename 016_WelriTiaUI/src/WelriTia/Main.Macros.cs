using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.Services.Actions;

namespace WelriTia
{
    public partial class Main
    {
        /// <summary>Once the window shows, the user's macros are loaded and their menu items created.</summary>
        protected override async void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (Program.DesignMode) return;
            try
            {
                await macrosService.LoadAsync(Program.DI<IActionCreator>());
            }
            catch (Exception ex)
            {
                Program.DI<IMessageDialogService>().ShowError(Strings.MacroValidationFailedTitle, ex.Message, ex);
            }
        }
    }
}
