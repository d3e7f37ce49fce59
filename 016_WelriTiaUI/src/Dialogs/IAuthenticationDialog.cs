using WelriTia.Shared.Services;

namespace WelriTia.UI.Dialogs
{
    /// <summary>
    /// A source's own connection dialog: shown on the source's import settings, it writes what the
    /// user entered back to them (<see cref="Apply"/>) once accepted.
    /// </summary>
    internal interface IAuthenticationDialog<TSettings>
    {
        DialogResult ShowDialog(TSettings settings, ConnectionPromptConfiguration configuration, Form owner);
        void Apply(TSettings settings);
    }

    internal static class SnowflakeAuthenticatorNames
    {
        /// <summary>The authenticator's name as the connect dialog lists it (the program holds no translated names for them).</summary>
        public static string GetLocalizedName(this SnowflakeAuthenticator authenticator) => authenticator.ToString();
    }
}
