/*
 * Fills the connect dialog from an optional preset configuration or from the current settings and
 * shows it modally. On OK, the dialog's authentication choice is mapped back to the settings'
 * AuthMode, and the user name and password are kept only for password sign-in. On cancel the
 * settings stay unchanged.
 */
#nullable enable
using WelriTia.Shared.Services;
using WelriTia.UI.Dialogs;

namespace WelriTia.UI.Services;

/// <summary>
/// Asks for a server connection in the connect dialog and writes what the user entered (server,
/// database, sign-in) into the settings.
/// </summary>
internal class ConnectionPromptService : IConnectionPromptService
{
    public bool ShowConnectionPrompt(TableImportSettings settings, ConnectionPromptConfiguration? config = null)
    {
        using var dialog = new ConnectAsDialog
        {
            ServerName = config?.PresetServerName ?? settings.Server,
            DatabaseName = settings.Database,
            UserName = settings.UserId,
            Password = settings.Password,
        };
        if (config?.CustomTitle != null) dialog.Text = config.CustomTitle;
        // A preset mode wins. Otherwise the stored mode is used only when the settings already
        // name a server, so settings that have never been connected keep the dialog's own default.
        if ((config?.PresetAuthenticationMode ?? (settings.Server != null ? settings.Authentication : null)) is { } authMode) dialog.AuthenticationMode = ToAuthenticationMode(authMode);
        if (dialog.ShowDialog(Form.ActiveForm) != DialogResult.OK) return false;

        settings.Server = dialog.ServerName;
        settings.Database = dialog.DatabaseName;
        // The two mappings do not round-trip. AadPassword is shown as Password but is written back
        // as Sql. Any other dialog mode, including Integrated, becomes WindowsIntegrated.
        settings.Authentication = dialog.AuthenticationMode switch
        {
            AuthenticationMode.Password => AuthMode.Sql,
            AuthenticationMode.MicrosoftEntraMFA => AuthMode.AadInteractive,
            _ => AuthMode.WindowsIntegrated
        };
        // For the other modes, the user name and password are cleared so earlier credentials do
        // not linger in the settings.
        settings.UserId = dialog.AuthenticationMode == AuthenticationMode.Password ? dialog.UserName : null;
        settings.Password = dialog.AuthenticationMode == AuthenticationMode.Password ? dialog.Password : null;
        return true;
    }

    private static AuthenticationMode ToAuthenticationMode(AuthMode authMode) => authMode switch
    {
        AuthMode.Sql or AuthMode.AadPassword => AuthenticationMode.Password,
        AuthMode.AadInteractive => AuthenticationMode.MicrosoftEntraMFA,
        _ => AuthenticationMode.Integrated
    };
}
