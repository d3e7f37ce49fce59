using DevExpress.XtraEditors;
using WelriTia.Shared.Services;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Services
{
    /// <summary>Opens the preferences dialog of the Tools menu.</summary>
    internal interface IPreferencesDialogService
    {
        /// <summary>Shows the dialog; on OK the changes are written to the preferences and saved. Returns whether OK was chosen.</summary>
        bool Show();
    }

    /// <summary>
    /// Shows <see cref="PreferencesDialog"/> on the preferences in effect. OK writes the pages' values to
    /// them and saves both files (Preferences.json and UiPreferences.json), so they are read back on the
    /// next start, and tells the user when a changed language or UI font needs a restart; Cancel leaves them
    /// as they were.
    /// </summary>
    internal class PreferencesDialogService(IPreferencesService preferencesService, IPreferencesProvider preferencesProvider, IPolicies policies, IMessageDialogService messageDialogService) : IPreferencesDialogService
    {
        public bool Show()
        {
            var uiPrefs = UiPreferences.Current;
            var (language, fontFamily, fontScale) = (uiPrefs.Language, uiPrefs.UiFontFamily, uiPrefs.UiFontSizeScale);
            using var dialog = new PreferencesDialog(preferencesProvider.Current, uiPrefs, policies) { Dock = DockStyle.Fill };
            using var form = new XtraBaseForm
            {
                Text = Strings.ToolsMenuPreferencesCaption, StartPosition = FormStartPosition.CenterParent,
                MinimizeBox = false, ShowInTaskbar = false, Size = new Size(920, 660)
            };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var ok = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK, Name = "btnOk" };
            buttons.Controls.AddRange([new SimpleButton { Text = Strings.Cancel, DialogResult = DialogResult.Cancel, Name = "btnCancel" }, ok]);
            form.Controls.Add(dialog);
            form.Controls.Add(buttons);
            form.AcceptButton = ok;
            if (form.ShowDialog(Form.ActiveForm) != DialogResult.OK) return false;

            dialog.Apply();
            preferencesService.Save(PreferencesService.PreferencesFileName, preferencesProvider.Current);
            uiPrefs.Save(preferencesService);

            var languageChanged = uiPrefs.Language != language;
            var fontChanged = uiPrefs.UiFontFamily != fontFamily || uiPrefs.UiFontSizeScale != fontScale;
            if (languageChanged || fontChanged)
                messageDialogService.ShowInformation(Strings.RestartRequiredCaption,
                    languageChanged && fontChanged ? Strings.FontAndLanguageChangeRestartMessage
                    : languageChanged ? Strings.LanguageChangeRestartMessage : Strings.FontChangeRestartMessage);
            return true;
        }
    }
}
