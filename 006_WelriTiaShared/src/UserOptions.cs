/*
 * Holds per-user options that are saved as indented JSON: the workspace connection, deployment
 * target settings, per-data-source overrides and table import settings. Converters encrypt
 * passwords, keys and connection-string credentials with Windows DPAPI in CurrentUser scope, so
 * only the same Windows user can read them back. Each ShouldSerialize method keeps an empty or
 * default member out of the file. After loading, ResolveOrUpdateDataSources binds the saved
 * entries to the model's data sources and re-keys renamed ones. ApplyDataSourceOverrides then
 * writes the override values onto the model inside one BeginUpdate/EndUpdate block.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Utils;
using WelriTia.Utils;
using WelriTia.Utils.Serialization;

#endregion

namespace WelriTia.Shared;

internal class UserOptions
{
    /// <summary>
    /// Runtime-only flag and never saved.
    /// </summary>
    [JsonIgnore] public bool CanSave { get; set; } = true;
    public bool? UseWorkspace { get; set; }

    /// <summary>
    /// Usernames and passwords inside this connection string are split out and encrypted on save,
    /// and put back on load.
    /// </summary>
    [JsonConverter(typeof(UserEncryptedConnectionStringSerializer))]
    public string WorkspaceConnection { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    [Obsolete("The auth mode should be implicit from the connection string properties")]
    public AuthenticationMode WorkspaceConnectionAuthMode { get; set; }

    public string WorkspaceDatabase { get; set; }
    public UserOptionsDeploymentPreferences Deployment { get; set; }

    /// <summary>
    /// Keys compare case-insensitively, so "Sales" and "sales" are the same entry; the converter
    /// receives each value's Ignore flag, which DataSourceOverride ties to DataSourceRemoved.
    /// </summary>
    [JsonConverter(typeof(DictionaryConditionalValueSerializationConverter<string, DataSourceOverride>))]
    public Dictionary<string, DataSourceOverride> DataSourceOverrides { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    [JsonConverter(typeof(DictionaryConditionalValueSerializationConverter<string, TableImportSettings>))]
    public Dictionary<string, TableImportSettings> TableImportSettings { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Works on a ToList snapshot because entries can be removed and re-added while looping. For
    /// each entry it binds the entry to a model data source with the same name. It then reads the
    /// bound data source back through getDataSource. If the entry sits under a different name, it
    /// is moved to that name. Entries with no bound data source, or with a removed one, are handed
    /// to removeDataSource.
    /// </summary>
    private void ResolveOrUpdateDataSources<T>(Model model, IDictionary<string, T> dataSources, Func<T, DataSource> getDataSource, Action<T, DataSource> updateDataSource, Action<T> removeDataSource)
    {
        // If any DataSourceOverrides exist, they must be keyed by data source name. However, the user may have
        // renamed the data source since last time the user options were saved. So here we update any mismatched names (based on unique ID):
        foreach (var kvp in dataSources.ToList())
        {
            var ds = model.DataSources.FindByName(kvp.Key);
            if (ds != null)
            {
                updateDataSource(kvp.Value, ds);
            }

            var itemDataSource = getDataSource(kvp.Value);

            // Example: an entry keyed "SQL" was bound earlier, and the data source has since been
            // renamed "SQL2". FindByName("SQL") finds nothing, the bound object's Name is "SQL2",
            // so the entry moves to key "SQL2".
            if (itemDataSource != null && itemDataSource.Name != kvp.Key)
            {
                dataSources.Remove(kvp.Key);
                // The indexer overwrites any entry already stored under the new name.
                dataSources[itemDataSource.Name] = kvp.Value;
            }

            if (itemDataSource == null || itemDataSource.IsRemoved)
            {
                removeDataSource(kvp.Value);
            }
        }
    }

    public void ResolveOrUpdateDataSources(Model model)
    {
        // Binding an override also copies the data source's IsRemoved state, and an unresolved
        // override is marked removed so that its Ignore flag becomes true.
        ResolveOrUpdateDataSources(model,
            DataSourceOverrides,
            v => v.DataSource,
            (v, ds) =>
            {
                v.DataSource = ds;
                v.DataSourceRemoved = ds.IsRemoved;
            },
            v => { v.DataSourceRemoved = true; });

        // Binding a table import setting creates its VirtualDataSource when missing, and the
        // remove action does nothing, so unresolved settings stay in the dictionary.
        ResolveOrUpdateDataSources(model,
            TableImportSettings,
            v => v.VirtualDataSource?.ExplicitDataSource,
            (v, ds) =>
            {
                if (v.VirtualDataSource == null)
                {
                    v.VirtualDataSource = new VirtualDataSource { ExplicitDataSource = ds };
                }
                else
                {
                    v.VirtualDataSource.ExplicitDataSource = ds;
                }
            },
            v => { });
    }


    /// <summary>
    /// Json.NET looks up ShouldSerializeX methods by name; here an unset nullable is left out of
    /// the file.
    /// </summary>
    public bool ShouldSerializeUseWorkspace()
    {
        return UseWorkspace.HasValue;
    }

    public bool ShouldSerializeWorkspaceConnection()
    {
        return WorkspaceConnection != null;
    }

    [Obsolete]
    public bool ShouldSerializeWorkspaceConnectionAuthMode()
    {
        // The Windows mode is the one value that is never written.
        return WorkspaceConnectionAuthMode != AuthenticationMode.Windows;
    }

    public bool ShouldSerializeWorkspaceDatabase()
    {
        return WorkspaceDatabase != null;
    }

    public bool ShouldSerializeDeployment()
    {
        return Deployment != null;
    }

    /// <summary>
    /// The property converters decrypt their values during this call.
    /// </summary>
    internal static UserOptions Deserialize(string userOptionsJson)
    {
        return JsonConvert.DeserializeObject<UserOptions>(userOptionsJson);
    }

    public bool ShouldSerializeDataSourceOverrides()
    {
        return DataSourceOverrides.Count > 0;
    }

    public bool ShouldSerializeTableImportSettings()
    {
        return TableImportSettings.Count > 0;
    }

    /// <summary>
    /// The property converters encrypt their values during this call.
    /// </summary>
    internal string Serialize()
    {
        return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns before BeginUpdate when there are no overrides. Otherwise it looks up each model
    /// data source by its current name in the case-insensitive dictionary, applies any match, and
    /// ignores what Apply returns.
    /// </summary>
    public void ApplyDataSourceOverrides(ITabularModelHandler modelHandler)
    {
        if (DataSourceOverrides.Count == 0)
        {
            return;
        }

        modelHandler.BeginUpdate();
        foreach (var dataSource in modelHandler.Model.DataSources)
        {
            if (DataSourceOverrides.TryGetValue(dataSource.Name, out var @override))
            {
                @override.Apply(dataSource);
            }
        }

        modelHandler.EndUpdate();
    }
}

/// <summary>
/// Saved credentials and settings for one data source, with the secret fields encrypted by
/// EncryptedStringSerializer.
/// </summary>
internal class DataSourceOverride : IDictionaryConditionalValueSerializable
{
    /// <summary>
    /// Bound at runtime by ResolveOrUpdateDataSources and never saved.
    /// </summary>
    [JsonIgnore] internal DataSource DataSource { get; set; }
    [JsonIgnore] internal bool DataSourceRemoved { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public ImpersonationMode ImpersonationMode { get; set; } = ImpersonationMode.Default;

    public string Username { get; set; }

    [JsonConverter(typeof(EncryptedStringSerializer))]
    public string ConnectionString { get; set; }

    [JsonConverter(typeof(EncryptedStringSerializer))]
    public string Password { get; set; }

    [JsonConverter(typeof(EncryptedStringSerializer))]
    public string AccountKey { get; set; }

    public string PrivacySetting { get; set; }

    /// <summary>
    /// Reports a removed or unresolved data source as ignorable to the dictionary converter.
    /// </summary>
    bool IDictionaryConditionalValueSerializable.Ignore => DataSourceRemoved;

    public bool ShouldSerializeImpersonationMode()
    {
        return ImpersonationMode != ImpersonationMode.Default;
    }

    public bool ShouldSerializeUsername()
    {
        return !string.IsNullOrEmpty(Username);
    }

    public bool ShouldSerializeConnectionString()
    {
        return !string.IsNullOrEmpty(ConnectionString);
    }

    public bool ShouldSerializePassword()
    {
        return !string.IsNullOrEmpty(Password);
    }

    public bool ShouldSerializeAccountKey()
    {
        return !string.IsNullOrEmpty(AccountKey);
    }

    public bool ShouldSerializePrivacySetting()
    {
        return !string.IsNullOrEmpty(PrivacySetting);
    }

    /// <summary>
    /// Each non-empty field overwrites the matching model property, and an empty field leaves the
    /// model's value alone. Structured sources take the account key as Credential["Key"] but ignore
    /// ImpersonationMode. Provider sources ignore PrivacySetting and AccountKey. Returns true only
    /// if at least one value was written; any other data source type returns false.
    /// </summary>
    public bool Apply(DataSource dataSource)
    {
        switch (dataSource)
        {
            case StructuredDataSource sds:
                if (!string.IsNullOrEmpty(ConnectionString))
                {
                    sds.ConnectionString = ConnectionString;
                }

                if (!string.IsNullOrEmpty(Username))
                {
                    sds.Username = Username;
                }

                if (!string.IsNullOrEmpty(Password))
                {
                    sds.Password = Password;
                }

                if (!string.IsNullOrEmpty(PrivacySetting))
                {
                    sds.PrivacySetting = PrivacySetting;
                }

                if (!string.IsNullOrEmpty(AccountKey))
                {
                    sds.Credential["Key"] = AccountKey;
                }

                return !string.IsNullOrEmpty(ConnectionString) || !string.IsNullOrEmpty(Username) || !string.IsNullOrEmpty(Password) || !string.IsNullOrEmpty(PrivacySetting) || !string.IsNullOrEmpty(AccountKey);
            case ProviderDataSource pds:
                if (!string.IsNullOrEmpty(ConnectionString))
                {
                    pds.ConnectionString = ConnectionString;
                }

                if (!string.IsNullOrEmpty(Username))
                {
                    pds.Account = Username;
                }

                if (!string.IsNullOrEmpty(Password))
                {
                    pds.Password = Password;
                }

                if (ImpersonationMode != ImpersonationMode.Default)
                {
                    pds.ImpersonationMode = ImpersonationMode;
                }

                return !string.IsNullOrEmpty(ConnectionString) || !string.IsNullOrEmpty(Username) || !string.IsNullOrEmpty(Password) || ImpersonationMode != ImpersonationMode.Default;
        }

        return false;
    }

    /// <summary>
    /// Returns false when neither a username nor a password is saved, so a privacy setting alone
    /// does not answer a credential prompt.
    /// </summary>
    public bool Apply(CredentialPromptEventArgs e)
    {
        if (string.IsNullOrEmpty(Password) && string.IsNullOrEmpty(Username))
        {
            return false;
        }

        if (!string.IsNullOrEmpty(Password))
        {
            e.Password = Password;
        }

        if (!string.IsNullOrEmpty(Username))
        {
            e.Username = Username;
        }

        if (!string.IsNullOrEmpty(PrivacySetting))
        {
            e.PrivacySetting = PrivacySetting;
        }

        return true;
    }

    /// <summary>
    /// Answers a storage-key prompt only when an account key is saved, adding the privacy setting
    /// if one is present.
    /// </summary>
    public bool Apply(BlobKeyPromptEventArgs e)
    {
        if (string.IsNullOrEmpty(AccountKey))
        {
            return false;
        }

        if (!string.IsNullOrEmpty(AccountKey))
        {
            e.AccountKey = AccountKey;
        }

        if (!string.IsNullOrEmpty(PrivacySetting))
        {
            e.PrivacySetting = PrivacySetting;
        }

        return true;
    }
}

internal class UserOptionsDeploymentPreferences : DeploymentPreferences
{
    [JsonConverter(typeof(UserEncryptedConnectionStringSerializer))]
    public string TargetConnectionString { get; set; }

    public string TargetDatabase { get; set; }

    [JsonConverter(typeof(CredentialsSerializer))]
    public Credentials TargetCredentials { get; set; }

    /// <summary>
    /// Written only when both UserName and Password are set.
    /// </summary>
    public bool ShouldSerializeTargetCredentials()
    {
        return TargetCredentials != null && TargetCredentials.UserName != null && TargetCredentials.Password != null;
    }
}

/// <summary>
/// Password is the plain runtime value and is never written directly; CredentialsSerializer stores
/// it encrypted instead.
/// </summary>
internal class Credentials
{
    public string UserName { get; set; }

    public string EncryptedPassword { get; set; }

    [JsonIgnore] public string Password { get; set; }

    public bool ShouldSerializeEncryptedPassword()
    {
        return Password != null;
    }
}

/// <summary>
/// Encrypts the password with DPAPI, using the username plus a fixed suffix as entropy, so
/// decryption needs the exact username it was saved with.
/// </summary>
internal class CredentialsSerializer : JsonConverter<Credentials>
{
    private class EncryptedCredentials
    {
        public string EncryptedPassword { get; set; }
        public string UserName { get; set; }

        private static byte[] GetEntropy(string userName)
        {
            return System.Text.Encoding.Unicode.GetBytes($"{userName}<credentials-entropy-placeholder>");
        }

        public Credentials GetUnencrypted()
        {
            return new Credentials
            {
                UserName = UserName,
                Password = System.Text.Encoding.Unicode.GetString(System.Security.Cryptography.ProtectedData.Unprotect(Convert.FromBase64String(EncryptedPassword), GetEntropy(UserName), System.Security.Cryptography.DataProtectionScope.CurrentUser))
            };
        }

        public static EncryptedCredentials Encrypt(string userName, string unencryptedPassword)
        {
            return new EncryptedCredentials
            {
                UserName = userName,
                EncryptedPassword = Convert.ToBase64String(System.Security.Cryptography.ProtectedData.Protect(System.Text.Encoding.Unicode.GetBytes(unencryptedPassword), GetEntropy(userName), System.Security.Cryptography.DataProtectionScope.CurrentUser))
            };
        }
    }

    /// <summary>
    /// Every JSON object is treated as encrypted credentials. Any exception, such as decryption by
    /// a different Windows user or a changed UserName, yields null instead of failing the whole
    /// load.
    /// </summary>
    public override Credentials ReadJson(JsonReader reader, Type objectType, Credentials existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        try
        {
            var jtoken = JToken.Load(reader);

            if (jtoken.Type == JTokenType.Object)
            {
                return jtoken.ToObject<EncryptedCredentials>(serializer).GetUnencrypted();
            }

            return jtoken.ToObject<Credentials>();
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Credentials without a password are written as-is, and those with one are written in
    /// encrypted form.
    /// </summary>
    public override void WriteJson(JsonWriter writer, Credentials value, JsonSerializer serializer)
    {
        if (value.Password != null)
        {
            serializer.Serialize(writer, EncryptedCredentials.Encrypt(value.UserName, value.Password));
        }
        else
        {
            serializer.Serialize(writer, value);
        }
    }
}

/// <summary>
/// Uses the JSON path being written or read as DPAPI entropy. A value saved at
/// DataSourceOverrides.X.Password only decrypts when read back at that same path.
/// </summary>
internal class EncryptedStringSerializer : JsonConverter<string>
{
    private class EncryptedStringObject
    {
        /// <summary>
        /// Written alongside the ciphertext; reading never checks it.
        /// </summary>
        public string Encryption { get; set; } = "UserKey";
        public string EncryptedString { get; set; }

        /// <summary>
        /// Static, and set just before each encrypt or decrypt, so the path must be assigned
        /// immediately before the ProtectedData call that uses it.
        /// </summary>
        [JsonIgnore]
        public static byte[] Entropy { get; set; }

        public string GetUnencryptedString()
        {
            return System.Text.Encoding.Unicode.GetString(System.Security.Cryptography.ProtectedData.Unprotect(Convert.FromBase64String(EncryptedString), Entropy, System.Security.Cryptography.DataProtectionScope.CurrentUser));
        }

        public static EncryptedStringObject Encrypt(string unencryptedString)
        {
            return new EncryptedStringObject
            {
                EncryptedString = Convert.ToBase64String(System.Security.Cryptography.ProtectedData.Protect(System.Text.Encoding.Unicode.GetBytes(unencryptedString), Entropy, System.Security.Cryptography.DataProtectionScope.CurrentUser))
            };
        }
    }

    /// <summary>
    /// An object is decrypted and any other token is returned as text. Any failure, including a
    /// path mismatch or another Windows user, yields an empty string, not null.
    /// </summary>
    public override string ReadJson(JsonReader reader, Type objectType, string existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        try
        {
            var jtoken = JToken.Load(reader);

            if (jtoken.Type == JTokenType.Object)
            {
                EncryptedStringObject.Entropy = System.Text.Encoding.Unicode.GetBytes(reader.Path);
                return jtoken.ToObject<EncryptedStringObject>(serializer).GetUnencryptedString();
            }

            return jtoken.ToString();
        }
        catch
        {
            return string.Empty;
        }
    }

    public override void WriteJson(JsonWriter writer, string value, JsonSerializer serializer)
    {
        EncryptedStringObject.Entropy = System.Text.Encoding.Unicode.GetBytes(writer.Path);
        serializer.Serialize(writer, EncryptedStringObject.Encrypt(value));
    }
}

/// <summary>
/// Keeps the connection string readable in the file with credential keys removed, and stores those
/// credentials as a DPAPI-encrypted JSON blob.
/// </summary>
internal class UserEncryptedConnectionStringSerializer : JsonConverter<string>
{
    private class ConnectionStringWithEncryptedCredentials
    {
        public string ConnectionString { get; set; }
        public string EncryptedCredentials { get; set; }

        /// <summary>
        /// The saved plain connection string is the entropy, so editing it in the file makes
        /// decryption fail and the read return an empty string.
        /// </summary>
        private byte[] GetEntropy()
        {
            return System.Text.Encoding.Unicode.GetBytes(ConnectionString);
        }

        public string GetUnencryptedConnectionString()
        {
            var decryptedString = System.Text.Encoding.Unicode.GetString(System.Security.Cryptography.ProtectedData.Unprotect(Convert.FromBase64String(EncryptedCredentials), GetEntropy(), System.Security.Cryptography.DataProtectionScope.CurrentUser));
            var credentials = JsonConvert.DeserializeObject<Credentials>(decryptedString);

            // Adds the decrypted username and password back under their original keys.
            return credentials.Apply(ConnectionString);
        }

        /// <summary>
        /// Example: "Data Source=srv;User ID=bob;Password=x" is split into a string with only the
        /// Data Source part and credentials Username "bob" (key "User ID") and Password "x" (key
        /// "Password"). Those credentials are serialized to JSON and encrypted against the
        /// sanitized string.
        /// </summary>
        public static ConnectionStringWithEncryptedCredentials Encrypt(string connectionStringWithSensitive)
        {
            var connectionString = new ConnectionStringWithEncryptedCredentials();

            Credentials.FromConnectionString(connectionStringWithSensitive, out var credentials, out var sanitizedConnectionString);
            connectionString.ConnectionString = sanitizedConnectionString;

            var serializedCredentials = JsonConvert.SerializeObject(credentials);

            connectionString.EncryptedCredentials = Convert.ToBase64String(System.Security.Cryptography.ProtectedData.Protect(System.Text.Encoding.Unicode.GetBytes(serializedCredentials), connectionString.GetEntropy(), System.Security.Cryptography.DataProtectionScope.CurrentUser));

            return connectionString;
        }
    }

    private class Credentials
    {
        /// <summary>
        /// Candidate keys are tried in this order; a later match overwrites an earlier one.
        /// </summary>
        private static readonly string[] usernameKeys = new[] { "UserID", "User ID", "UID", "UserName", "User Name" };
        private static readonly string[] passwordKeys = new[] { "Password", "PWD", "Secret", "SecretKey", "Secret Key" };

        public string Username { get; set; }
        public string Password { get; set; }

        public string UsernameKey { get; set; }

        public string PasswordKey { get; set; }

        public bool ShouldSerializeUsername()
        {
            return Username != null;
        }

        public bool ShouldSerializePassword()
        {
            return Password != null;
        }

        /// <summary>
        /// Tied to Username, because ExtractUsername always sets the value and its key together.
        /// </summary>
        public bool ShouldSerializeUsernameKey()
        {
            return Username != null;
        }

        public bool ShouldSerializePasswordKey()
        {
            return Password != null; // If Password is here, we know PasswordKey can't be null either.
        }

        /// <summary>
        /// A string that cannot be parsed comes back unchanged without credentials; otherwise each
        /// stored key is added back with its value.
        /// </summary>
        public string Apply(string sanitizedConnectionString)
        {
            var csb = new DbConnectionStringBuilder();
            try
            {
                csb.ConnectionString = sanitizedConnectionString;
            }
            catch (ArgumentException)
            {
                return sanitizedConnectionString; // Credentials could not be applied anyway...
            }

            if (UsernameKey != null)
            {
                csb.Add(UsernameKey, Username);
            }

            if (PasswordKey != null)
            {
                csb.Add(PasswordKey, Password);
            }

            return csb.ToString();
        }

        /// <summary>
        /// Only password keys are checked, so a connection string with just a username is saved as
        /// plain text. An unparseable string also counts as having nothing sensitive.
        /// </summary>
        public static bool HasSensitive(string connectionString)
        {
            var csb = new DbConnectionStringBuilder();
            try
            {
                csb.ConnectionString = connectionString;
            }
            catch (ArgumentException)
            {
                return false;
            }

            foreach (var key in passwordKeys)
            {
                if (csb.ContainsKey(key))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false with the original string when parsing fails. It also returns false when
        /// both the username and password are missing or blank, even though the credentials object
        /// is still produced.
        /// </summary>
        public static bool FromConnectionString(string connectionString, out Credentials credentials, out string sanitizedConnectionString)
        {
            var csb = new DbConnectionStringBuilder();
            try
            {
                csb.ConnectionString = connectionString;
            }
            catch (ArgumentException)
            {
                credentials = null;
                sanitizedConnectionString = connectionString;

                return false;
            }

            credentials = new Credentials();

            credentials.ExtractUsername(csb, usernameKeys);
            credentials.ExtractPassword(csb, passwordKeys);

            // The sanitized string, with every matched key removed, is used only when a username
            // or password has real content.
            if (!string.IsNullOrWhiteSpace(credentials.Username) || !string.IsNullOrWhiteSpace(credentials.Password))
            {
                sanitizedConnectionString = csb.ToString();
                return true;
            }

            sanitizedConnectionString = connectionString;

            return false;
        }

        /// <summary>
        /// Does not stop at the first match: with "UID=a;User Name=b", both keys are removed and
        /// "User Name" = "b" is kept, so only that pair is restored on load.
        /// </summary>
        private void ExtractUsername(DbConnectionStringBuilder csb, params string[] usernameKeys)
        {
            foreach (var key in usernameKeys)
            {
                if (!csb.ContainsKey(key))
                {
                    continue;
                }

                Username = csb[key].ToString();
                UsernameKey = key;
                csb.Remove(key);
            }
        }

        /// <summary>
        /// Same as ExtractUsername: every matching password key is removed, and the last match in
        /// list order wins.
        /// </summary>
        private void ExtractPassword(DbConnectionStringBuilder csb, params string[] passwordKeys)
        {
            foreach (var key in passwordKeys)
            {
                if (!csb.ContainsKey(key))
                {
                    continue;
                }

                Password = csb[key].ToString();
                PasswordKey = key;
                csb.Remove(key);
            }
        }
    }

    /// <summary>
    /// An object holds encrypted credentials to merge back, and a plain string is returned as-is.
    /// Any failure yields an empty string.
    /// </summary>
    public override string ReadJson(JsonReader reader, Type objectType, string existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        try
        {
            var jtoken = JToken.Load(reader);

            if (jtoken.Type == JTokenType.Object)
            {
                return jtoken.ToObject<ConnectionStringWithEncryptedCredentials>(serializer).GetUnencryptedConnectionString();
            }

            return jtoken.ToString();
        }
        catch
        {
            return string.Empty;
        }
    }


    /// <summary>
    /// Only strings with a password key are split and encrypted; all others are written as plain
    /// strings.
    /// </summary>
    public override void WriteJson(JsonWriter writer, string value, JsonSerializer serializer)
    {
        if (Credentials.HasSensitive(value))
        {
            var stringToWrite = ConnectionStringWithEncryptedCredentials.Encrypt(value);
            serializer.Serialize(writer, stringToWrite);
            return;
        }

        serializer.Serialize(writer, value);
    }
}
