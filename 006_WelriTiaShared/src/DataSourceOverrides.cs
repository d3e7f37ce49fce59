/*
 * Holds optional data source settings that can be saved as JSON and then laid over a model's data
 * source or used to answer credential and blob key prompts. Empty strings and the default
 * impersonation mode mean "not set": the ShouldSerialize methods leave them out of the JSON, and
 * the Apply overloads never write them. Connection strings and passwords go through
 * EncryptedStringSerializer when read or written. Each Apply returns true only when it applied
 * something.
 */
using Newtonsoft.Json;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Utils;

namespace WelriTia.Shared
{
    public class DataSourceOverrides
    {
        /// <summary>
        /// ImpersonateAccount is the default, so it is left out of the JSON the same way empty
        /// strings are, and Apply treats it as unset.
        /// </summary>
        public bool ShouldSerializeImpersonationMode() { return ImpersonationMode != ImpersonationMode.ImpersonateAccount; }

        public string Username { get; set; }
        public bool ShouldSerializeUsername() { return !string.IsNullOrEmpty(Username); }

        [JsonConverter(typeof(EncryptedStringSerializer))]
        public string ConnectionString { get; set; }
        public bool ShouldSerializeConnectionString() { return !string.IsNullOrEmpty(ConnectionString); }

        [JsonConverter(typeof(EncryptedStringSerializer))]
        public string Password { get; set; }
        public bool ShouldSerializePassword() { return !string.IsNullOrEmpty(Password); }

        public string AccountKey { get; set; }
        public bool ShouldSerializeAccountKey() { return !string.IsNullOrEmpty(AccountKey); }

        public string PrivacySetting { get; set; }
        public bool ShouldSerializePrivacySetting() { return !string.IsNullOrEmpty(PrivacySetting); }

        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ImpersonationMode ImpersonationMode { get; set; } = ImpersonationMode.ImpersonateAccount;

        /// <summary>
        /// Only StructuredDataSource and ProviderDataSource are handled. Any other data source type
        /// is left untouched and gives false.
        /// </summary>
        public bool Apply(DataSource dataSource)
        {
            if (dataSource is StructuredDataSource sds)
            {
                if (!string.IsNullOrEmpty(ConnectionString)) sds.ConnectionString = ConnectionString;
                if (!string.IsNullOrEmpty(Username)) sds.Username = Username;
                if (!string.IsNullOrEmpty(Password)) sds.Password = Password;
                if(!string.IsNullOrEmpty(PrivacySetting)) sds.PrivacySetting = PrivacySetting;
                // The account key is stored in the credential under "Key", not in a property.
                if (!string.IsNullOrEmpty(AccountKey)) sds.Credential["Key"] = AccountKey;

                // ImpersonationMode is not used for structured sources, so an override that sets
                // only ImpersonationMode returns false here.
                return !string.IsNullOrEmpty(ConnectionString) || !string.IsNullOrEmpty(Username) || !string.IsNullOrEmpty(Password) || !string.IsNullOrEmpty(PrivacySetting) || !string.IsNullOrEmpty(AccountKey);
            }

            if (dataSource is ProviderDataSource ldp)
            {
                if (!string.IsNullOrEmpty(ConnectionString)) ldp.ConnectionString = ConnectionString;
                // For provider sources the username goes into Account. PrivacySetting and
                // AccountKey are ignored on this path.
                if (!string.IsNullOrEmpty(Username)) ldp.Account = Username;
                if (!string.IsNullOrEmpty(Password)) ldp.Password = Password;
                if (ImpersonationMode != ImpersonationMode.ImpersonateAccount) ldp.ImpersonationMode = ImpersonationMode;

                return !string.IsNullOrEmpty(ConnectionString) || !string.IsNullOrEmpty(Username) || !string.IsNullOrEmpty(Password) || ImpersonationMode != ImpersonationMode.ImpersonateAccount;
            }

            return false;
        }

        public bool Apply(CredentialPromptEventArgs e)
        {
            // A privacy setting alone does not answer the prompt. Without a username or password
            // this returns false, and PrivacySetting is not applied.
            if (string.IsNullOrEmpty(Password) && string.IsNullOrEmpty(Username)) return false;
            if (!string.IsNullOrEmpty(Password)) e.Password = Password;
            if (!string.IsNullOrEmpty(Username)) e.Username = Username;
            if (!string.IsNullOrEmpty(PrivacySetting)) e.PrivacySetting = PrivacySetting;
            return true;
        }
        public bool Apply(BlobKeyPromptEventArgs e)
        {
            // Only an account key answers this prompt. PrivacySetting is passed along only when a
            // key is present.
            if (string.IsNullOrEmpty(AccountKey)) return false;
            if (!string.IsNullOrEmpty(AccountKey)) e.AccountKey = AccountKey;
            if (!string.IsNullOrEmpty(PrivacySetting)) e.PrivacySetting = PrivacySetting;
            return true;
        }
    }
}
