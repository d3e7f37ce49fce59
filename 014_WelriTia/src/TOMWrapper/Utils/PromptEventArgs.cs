using System;

namespace WelriTia.TOMWrapper.Utils
{
    /// <summary>
    /// Asks for the credentials of a data source: the handler (a prompt, or the stored overrides of
    /// the user options) fills them in.
    /// </summary>
    public class CredentialPromptEventArgs : EventArgs
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string PrivacySetting { get; set; }
    }

    /// <summary>
    /// Asks for the account key of a storage data source.
    /// </summary>
    public class BlobKeyPromptEventArgs : EventArgs
    {
        public string AccountKey { get; set; }
        public string PrivacySetting { get; set; }
    }
}
