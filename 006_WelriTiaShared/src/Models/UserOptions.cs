/*
 * Holds per-model user settings kept apart from the model metadata and round-trips them through
 * Json.NET, where ShouldSerialize methods keep unset values out of the file and converters protect
 * secrets. Deserialize and Serialize both add OverrideCollectionConverter, and after loading
 * OnDeserialized copies dictionary keys into refresh profiles. ResolveOrUpdateDataSources binds
 * data source overrides and table import settings to model data sources by name, following renames
 * and flagging removals, and ApplyDataSourceOverrides then writes override values into the model.
 * Secrets are DPAPI-protected for the current Windows user with entropy from a user name, a JSON
 * path or a sanitized connection string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using WelriTia.Shared.AdvancedRefresh;
using WelriTia.Shared.Permissions;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Serialization;
using WelriTia.TOMWrapper.Undo;
using WelriTia.TOMWrapper.Utils;
using WelriTia.Utils.Serialization;
using ImpersonationMode = Microsoft.AnalysisServices.Tabular.ImpersonationMode;

namespace WelriTia.Shared.Models
{
    /// <summary>
    /// Simply a container for User Options that are stored "outside" the model metadata
    /// </summary>
    internal class UserOptions
    {
        /// <summary>
        /// If true, a workspace connection will be used for the current file
        /// </summary>
        public bool? UseWorkspace { get; set; }

        /// <summary>
        /// AI consent state for this model.
        /// </summary>
        public ModelAIConsentState AIConsent { get; set; }

        /// <summary>
        /// Permissions for this model.
        /// </summary>
        public ModelPermissionState Permissions { get; set; } = new ModelPermissionState();

        /// <summary>
        /// Suppresses the long-path save confirmation for this model.
        /// </summary>
        public LongPathWarningState LongPathWarning { get; set; }

        /// <summary>
        /// Runtime-only flag: JsonIgnore keeps it out of the file, so it is true again after every
        /// Deserialize.
        /// </summary>
        [JsonIgnore]
        public bool CanSave { get; set; } = true;

        /// <summary>
        /// The full connection string of the workspace you want to use
        /// </summary>
        [JsonConverter(typeof(UserEncryptedConnectionStringSerializer))]
        public string WorkspaceConnection { get; set; }

        /// <summary>
        /// The authentication mode the workspace connection is set to be used with
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [Obsolete("The auth mode should be implicit from the connection string properties", false)]
        public AuthenticationMode WorkspaceConnectionAuthMode { get; set; } = 0;
        /// <summary>
        /// Json.NET calls this by name; the property is written only when it holds a non-zero enum
        /// value, so options that never set it omit it.
        /// </summary>
        [Obsolete(null, false)]
        public bool ShouldSerializeWorkspaceConnectionAuthMode() => WorkspaceConnectionAuthMode != 0;

        /// <summary>
        /// The workspace database you want to use
        /// </summary>
        public string WorkspaceDatabase { get; set; }

        /// <summary>
        /// Stays null until deployment preferences exist; ShouldSerializeDeployment then omits it
        /// from the file.
        /// </summary>
        public UserOptionsDeploymentPreferences Deployment { get; set; }

        /// <summary>
        /// Not persisted, so it is null after every Deserialize.
        /// </summary>
        [JsonIgnore]
        public bool? SaveWithSupportingFiles { get; set; }

        /// <summary>
        /// Omits RefreshOverrides from the JSON while the dictionary is empty.
        /// </summary>
        public bool ShouldSerializeRefreshOverrides() => RefreshOverrides.Count > 0;

        /// <summary>
        /// Preferences for configuring / customing connections to Data Sources by providing overrides for Account Name,
        /// Password, and/or connection string
        /// </summary>
        [JsonConverter(typeof(DictionaryConditionalValueSerializationConverter<string, DataSourceOverride>))]
        public Dictionary<string, DataSourceOverride> DataSourceOverrides { get; set; } = new(System.StringComparer.OrdinalIgnoreCase);

        // Settings for table import dialog
        [JsonConverter(typeof(DictionaryConditionalValueSerializationConverter<string, TableImportSettings>))]
        public Dictionary<string, TableImportSettings> TableImportSettings { get; set; } = new(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// After loading, OnDeserialized copies each key into its profile's ProfileName, so the key
        /// is the profile's name.
        /// </summary>
        public Dictionary<string, RefreshOverrideProfile> RefreshOverrides { get; set; } = new(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// This method is used by the Json.NET library to determine whether the property should be serialized
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeAIConsent() => AIConsent?.HasAnyConsent ?? false;
        /// <summary>
        /// Written only when a permission state exists and reports HasAny.
        /// </summary>
        public bool ShouldSerializePermissions() => Permissions?.HasAny ?? false;

        /// <summary>
        /// Written whenever a long-path baseline has been recorded.
        /// </summary>
        public bool ShouldSerializeLongPathWarning() => LongPathWarning != null;

        /// <summary>
        /// Records the report as the new LongPathWarning baseline and returns true when the user
        /// should be warned: a report exists and either there is no previous baseline (or
        /// newLocation discards it) or the count or longest length grew. Example: baseline Count 3
        /// and length 270; a report of 3 paths, longest 265, returns false; a report of 4 paths
        /// returns true. A null report clears the baseline and returns false.
        /// </summary>
        internal bool ShouldWarnAboutLongPaths(LongPathReport report, bool newLocation = false)
        {
            // Captured before the overwrite below; a new location compares against no baseline, so
            // any report warns.
            var oldWarning = newLocation ? null : LongPathWarning;
            // The baseline is replaced even when no warning results, so a shrinking report lowers
            // it and a later growth warns again.
            LongPathWarning = report is null ? null : new LongPathWarningState
            {
                Count = report.Count,
                LongestPathLength = report.Longest.Length
            };
            return report is not null && (oldWarning is null || report.Count > oldWarning.Count ||
                report.Longest.Length > oldWarning.LongestPathLength);
        }

        /// <summary>
        /// Runs after Json.NET fills the object and makes each dictionary key override whatever
        /// ProfileName the profile was read with.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Guards against RefreshOverrides being null after loading.
            if (RefreshOverrides is null) return;

            foreach (var kvp in RefreshOverrides) kvp.Value.ProfileName = kvp.Key;
        }

        /// <summary>
        /// Shared loop behind the public overload: for each entry it binds the model data source
        /// whose name equals the key, re-keys the entry when the bound data source now has another
        /// name, and calls removeDataSource when nothing is bound or the bound data source is
        /// removed. Example: an entry under Sales bound to a data source since renamed SalesDW,
        /// with no Sales left in the model, moves to key SalesDW.
        /// </summary>
        private void ResolveOrUpdateDataSources<T>(Model model,
            IDictionary<string, T> dataSources, Func<T,
            DataSource> getDataSource, Action<T, DataSource> updateDataSource, Action<T> removeDataSource)
        {
            // Iterates a snapshot because the loop removes and adds keys in dataSources.
            foreach (var item in dataSources.ToList())
            {
                var dataSourceByName = model.DataSources.FindByName(item.Key);

                // Binding by name runs first, so a data source that currently has the key's name
                // replaces any earlier binding.
                if (dataSourceByName is not null) updateDataSource(item.Value, dataSourceByName);

                // Read back after binding; this may be an earlier binding whose name no longer
                // matches the key.
                var dataSource = getDataSource(item.Value);

                if (dataSource is not null && dataSource.Name != item.Key)
                {
                    dataSources.Remove(item.Key);
                    // The indexer overwrites any entry already stored under the new name.
                    dataSources[dataSource.Name] = item.Value;
                }

                // Runs even after re-keying; an entry whose data source is gone stays in the
                // dictionary and is only marked by the callback.
                if (dataSource is null || dataSource.IsRemoved) removeDataSource(item.Value);
            }
        }

        /// <summary>
        /// For data source overrides the binding goes into DataSource and DataSourceRemoved, which
        /// also drives Ignore; table import settings keep the binding in
        /// VirtualDataSource.ExplicitDataSource and are left untouched when unresolved.
        /// </summary>
        public void ResolveOrUpdateDataSources(Model model)
        {
            ResolveOrUpdateDataSources(model,
                DataSourceOverrides,
                v => v.DataSource,
                (v, ds) => { v.DataSource = ds; v.DataSourceRemoved = ds.IsRemoved; },
                v => { v.DataSourceRemoved = true; }
            );

            ResolveOrUpdateDataSources(model,
                TableImportSettings,
                v => v.VirtualDataSource?.ExplicitDataSource,
                (v, ds) =>
                {
                    // Creates the VirtualDataSource on first binding so later reads of
                    // ExplicitDataSource find the data source.
                    if (v.VirtualDataSource is null)
                        v.VirtualDataSource = new VirtualDataSource { ExplicitDataSource = ds };
                    else
                        v.VirtualDataSource.ExplicitDataSource = ds;
                },
                v => { }
            );
        }

        /// <summary>
        /// This method is used by the Json.NET library to determine whether the property should be serialized
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeUseWorkspace() => UseWorkspace != null;
        /// <summary>
        /// These three omit their property while it is null, so unset workspace and deployment
        /// settings do not appear in the file.
        /// </summary>
        public bool ShouldSerializeWorkspaceConnection() => WorkspaceConnection != null;
        public bool ShouldSerializeWorkspaceDatabase() => WorkspaceDatabase != null;
        public bool ShouldSerializeDeployment() => Deployment != null;

        /// <summary>
        /// Parses the JSON with OverrideCollectionConverter; a null result falls back to a fresh
        /// UserOptions with default values.
        /// </summary>
        internal static UserOptions Deserialize(string userOptionsJson)
        {
            return JsonConvert.DeserializeObject<UserOptions>(userOptionsJson,
                        new OverrideCollectionConverter()) ?? new UserOptions();
        }

        /// <summary>
        /// This method is used by the Json.NET library to determine whether the property should be serialized
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeDataSourceOverrides() => DataSourceOverrides.Count > 0;
        /// <summary>
        /// Empty dictionaries are omitted, matching ShouldSerializeDataSourceOverrides above.
        /// </summary>
        public bool ShouldSerializeTableImportSettings() => TableImportSettings.Count > 0;
        /// <summary>
        /// Writes indented JSON with the same OverrideCollectionConverter that Deserialize uses, so
        /// both directions agree on the format.
        /// </summary>
        internal string Serialize() => JsonConvert.SerializeObject(
            this,
            Formatting.Indented,
            new OverrideCollectionConverter());

        /// <summary>
        /// Writes each stored override into the model data source found by TryGetValue on that data
        /// source's name.
        /// </summary>
        public void ApplyDataSourceOverrides(ITabularModelHandler modelHandler)
        {
            // Returns before BeginUpdate when there is nothing to apply, so no update is opened.
            if (DataSourceOverrides.Count == 0) return;

            // All Apply calls run between this BeginUpdate and the EndUpdate below, so the pair
            // must stay balanced.
            modelHandler.BeginUpdate(null, UndoGroup.NoGrouping);

            // Data sources without an override, and overrides without a matching data source, are
            // skipped; the bool returned by Apply is not used here.
            foreach (var ds in modelHandler.Model.DataSources)
                if (DataSourceOverrides.TryGetValue(ds.Name, out var dso))
                    dso.Apply(ds);

            modelHandler.EndUpdate(false, false, false);
        }
    }

    /// <summary>
    /// Snapshot of the last long-path report that ShouldWarnAboutLongPaths compares new reports
    /// against.
    /// </summary>
    internal sealed class LongPathWarningState
    {
        public int Count { get; set; }
        public int LongestPathLength { get; set; }
    }

    /// <summary>
    /// Per-data-source credential and connection overrides; secrets go through
    /// EncryptedStringSerializer and empty values are left out of the file.
    /// </summary>
    internal class DataSourceOverride : IDictionaryConditionalValueSerializable
    {
        /// <summary>
        /// An optional origin for a data source that can exist outside the current model.
        /// </summary>
        [JsonIgnore]
        internal DataSource DataSource { get; set; }

        /// <summary>
        /// Set by ResolveOrUpdateDataSources when the bound data source is missing or removed.
        /// </summary>
        [JsonIgnore]
        internal bool DataSourceRemoved { get; set; }

        /// <summary>
        /// Exposes DataSourceRemoved through IDictionaryConditionalValueSerializable, the interface
        /// the converter on DataSourceOverrides is typed for.
        /// </summary>
        bool IDictionaryConditionalValueSerializable.Ignore => DataSourceRemoved;

        /// <summary>
        /// Impersonation mode for data source.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ImpersonationMode ImpersonationMode { get; set; } = ImpersonationMode.Default;

        /// <summary>
        /// Omitted when left at Default, which is also the value Apply treats as no override.
        /// </summary>
        public bool ShouldSerializeImpersonationMode()
            => ImpersonationMode != ImpersonationMode.Default;

        /// <summary>
        /// The username to use for authenticating the data source
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Like the other ShouldSerialize methods in this class, null and empty strings are both
        /// omitted.
        /// </summary>
        public bool ShouldSerializeUsername() => !string.IsNullOrEmpty(Username);

        /// <summary>
        /// If set, this connection string will be used for the data source
        /// </summary>
        [JsonConverter(typeof(EncryptedStringSerializer))]
        public string ConnectionString { get; set; }

        public bool ShouldSerializeConnectionString() => !string.IsNullOrEmpty(ConnectionString);

        /// <summary>
        /// The password to use for authenticating the data source
        /// </summary>
        [JsonConverter(typeof(EncryptedStringSerializer))]
        public string Password { get; set; }

        public bool ShouldSerializePassword() => !string.IsNullOrEmpty(Password);

        /// <summary>
        /// The account key to use for authenticating the data source
        /// </summary>
        [JsonConverter(typeof(EncryptedStringSerializer))]
        public string AccountKey { get; set; }

        public bool ShouldSerializeAccountKey() => !string.IsNullOrEmpty(AccountKey);

        public string PrivacySetting { get; set; }

        public bool ShouldSerializePrivacySetting() => !string.IsNullOrEmpty(PrivacySetting);

        /// <summary>
        /// Copies each non-empty value onto the data source and returns true if any value applied.
        /// Structured data sources take connection string, username, password, privacy setting and
        /// account key; provider data sources take connection string, account, password and
        /// impersonation mode. Any other data source type returns false.
        /// </summary>
        public bool Apply(DataSource dataSource)
        {
            var sds = dataSource as StructuredDataSource;

            // Structured sources ignore ImpersonationMode; the return value considers only the
            // five fields they accept.
            if (sds is not null)
            {
                if (!string.IsNullOrEmpty(ConnectionString)) sds.ConnectionString = ConnectionString;
                if (!string.IsNullOrEmpty(Username)) sds.Username = Username;
                if (!string.IsNullOrEmpty(Password)) sds.Password = Password;
                if (!string.IsNullOrEmpty(PrivacySetting)) sds.PrivacySetting = PrivacySetting;

                // The account key is stored in the Credential entry named Key.
                if (!string.IsNullOrEmpty(AccountKey)) sds.Credential["Key"] = AccountKey;

                return !string.IsNullOrEmpty(ConnectionString) ||
                    !string.IsNullOrEmpty(Username) ||
                    !string.IsNullOrEmpty(Password) ||
                    !string.IsNullOrEmpty(PrivacySetting) ||
                    !string.IsNullOrEmpty(AccountKey);
            }

            // Provider sources ignore PrivacySetting and AccountKey, so an override holding only
            // those returns false here.
            var pds = dataSource as ProviderDataSource;
            if (pds is not null)
            {
                if (!string.IsNullOrEmpty(ConnectionString)) pds.ConnectionString = ConnectionString;
                if (!string.IsNullOrEmpty(Username)) pds.Account = Username;
                if (!string.IsNullOrEmpty(Password)) pds.Password = Password;
                if (ImpersonationMode != ImpersonationMode.Default)
                    pds.ImpersonationMode = ImpersonationMode;

                return
                    !string.IsNullOrEmpty(ConnectionString) ||
                    !string.IsNullOrEmpty(Username) ||
                    !string.IsNullOrEmpty(Password) ||
                    ImpersonationMode != ImpersonationMode.Default;
            }

            return false;
        }

        /// <summary>
        /// Fills a credential prompt; returns false without touching it when neither username nor
        /// password is set, so a privacy setting alone is never applied.
        /// </summary>
        public bool Apply(CredentialPromptEventArgs e)
        {
            if (string.IsNullOrEmpty(Password) && string.IsNullOrEmpty(Username)) return false;
            if (!string.IsNullOrEmpty(Password)) e.Password = Password;
            if (!string.IsNullOrEmpty(Username)) e.Username = Username;
            if (!string.IsNullOrEmpty(PrivacySetting)) e.PrivacySetting = PrivacySetting;

            return true;
        }

        /// <summary>
        /// Fills a blob key prompt only when an account key is stored; the privacy setting is
        /// carried along with it.
        /// </summary>
        public bool Apply(BlobKeyPromptEventArgs e)
        {
            if (string.IsNullOrEmpty(AccountKey)) return false;
            if (!string.IsNullOrEmpty(AccountKey)) e.AccountKey = AccountKey;
            if (!string.IsNullOrEmpty(PrivacySetting)) e.PrivacySetting = PrivacySetting;

            return true;
        }
    }

    /// <summary>
    /// Adds encrypted target connection and credential settings to the base deployment preferences.
    /// </summary>
    internal class UserOptionsDeploymentPreferences : DeploymentPreferences
    {
        /// <summary>
        /// A full connection string with would-be sensitive details, such as passwords, removed, and encrypted.
        /// If set, this connection string will be verifed against the current server.
        /// </summary>
        [JsonConverter(typeof(UserEncryptedConnectionStringSerializer))]
        public string TargetConnectionString { get; set; }

        /// <summary>
        /// If set, verification is skipped and this database overrides any InitialCatalog property in the connection string.
        /// However, if set to "*", a default database is chosen if multiple databases are available
        /// </summary>
        public string TargetDatabase { get; set; }

        /// <summary>
        /// A single username and encrypted password, which will be matched against the specific server in the connection string.
        /// Obsolete: Repurposed as AuthenticationMode setting within this connection string
        /// </summary>
        [JsonConverter(typeof(CredentialsSerializer))]
        public Credentials TargetCredentials { get; set; }

        /// <summary>
        /// Credentials are written only when both user name and plain password are present, so the
        /// serializer always has a password to encrypt.
        /// </summary>
        public bool ShouldSerializeTargetCredentials()
        {
            return TargetCredentials != null && TargetCredentials.UserName != null && TargetCredentials.Password != null;
        }
    }

    /// <summary>
    /// Plain credential pair; Password is never written directly, and EncryptedPassword is only
    /// written while Password is set.
    /// </summary>
    internal class Credentials
    {
        public string UserName { get; set; }
        public string EncryptedPassword { get; set; }

        [JsonIgnore]
        public string Password { get; set; }
        public bool ShouldSerializeEncryptedPassword()
        {
            return Password != null;
        }
    }

    /// <summary>
    /// Serializes / deserializes a Credentials object.
    /// On deserialization, null is returned if the object doesn't represent a valid credential.
    /// </summary>
    internal class CredentialsSerializer : JsonConverter<Credentials>
    {
        /// <summary>
        /// On-disk form of Credentials: the password is DPAPI-protected for the current Windows
        /// user and base64-encoded.
        /// </summary>
        private class EncryptedCredentials
        {
            public string EncryptedPassword { get; set; }
            public string UserName { get; set; }

            /// <summary>
            /// Entropy is the user name followed by a fixed suffix, so changing UserName in the
            /// file stops the password from decrypting.
            /// </summary>
            private static byte[] GetEntropy(string userName)
            {
                string s = userName + "ENTROPY_SALT_PLACEHOLDER";
                return System.Text.Encoding.Unicode.GetBytes(s);
            }
            /// <summary>
            /// Reverses Encrypt: base64 decode, unprotect with the same user-name entropy, then
            /// decode as UTF-16 because Encoding.Unicode produced the bytes.
            /// </summary>
            public Credentials GetUnencrypted()
            {
                byte[] encBytes = System.Convert.FromBase64String(EncryptedPassword);
                byte[] pwdBytes = System.Security.Cryptography.ProtectedData.Unprotect(encBytes, GetEntropy(UserName), System.Security.Cryptography.DataProtectionScope.CurrentUser);
                var result = new Credentials();
                result.UserName = UserName;
                result.Password = System.Text.Encoding.Unicode.GetString(pwdBytes);
                return result;
            }

            public static EncryptedCredentials Encrypt(string userName, string unencryptedPassword)
            {
                var pwdBytes = System.Text.Encoding.Unicode.GetBytes(unencryptedPassword);
                var encBytes = System.Security.Cryptography.ProtectedData.Protect(pwdBytes, GetEntropy(userName), System.Security.Cryptography.DataProtectionScope.CurrentUser);
                var result = new EncryptedCredentials();
                result.UserName = userName;
                result.EncryptedPassword = System.Convert.ToBase64String(encBytes);
                return result;
            }
        }

        /// <summary>
        /// An object token is treated as encrypted and decrypted; other tokens are mapped directly
        /// onto Credentials. Any failure, such as bad base64 or a password protected for another
        /// user, yields null.
        /// </summary>
        public override Credentials ReadJson(JsonReader reader, Type objectType, Credentials existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            try
            {
                var jEnc = Newtonsoft.Json.Linq.JToken.Load(reader);
                if (jEnc.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                {
                    // Encrypted object
                    var enc = jEnc.ToObject<EncryptedCredentials>(serializer);
                    return enc.GetUnencrypted();
                }
                else
                {
                    return jEnc.ToObject<Credentials>();
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Encrypts whenever a plain password is present; otherwise serializes the object normally,
        /// which writes only UserName because Password is ignored and EncryptedPassword follows
        /// Password.
        /// </summary>
        public override void WriteJson(JsonWriter writer, Credentials value, JsonSerializer serializer)
        {
            if (value.Password != null)
                serializer.Serialize(writer, EncryptedCredentials.Encrypt(value.UserName, value.Password));
            else
                serializer.Serialize(writer, value);
        }
    }

    /// <summary>
    /// Stores a string as a DPAPI-protected object whose entropy is the JSON path of the value, so
    /// it decrypts only for the same Windows user at the same path.
    /// </summary>
    internal class EncryptedStringSerializer : JsonConverter<string>
    {
        private class EncryptedStringObject
        {
            public string EncryptedString { get; set; }

            /// <summary>
            /// Static and shared by every call; ReadJson and WriteJson set it right before each
            /// Unprotect or Protect.
            /// </summary>
            [JsonIgnore]
            public static byte[] Entropy { get; set; }
            /// <summary>
            /// Written with each encrypted string; ReadJson does not check it and decides only on
            /// the token being an object.
            /// </summary>
            public string Encryption { get; set; } = "UserKey";

            public string GetUnencryptedString()
            {
                byte[] encBytes = System.Convert.FromBase64String(EncryptedString);
                byte[] pwdBytes = System.Security.Cryptography.ProtectedData.Unprotect(encBytes, Entropy, System.Security.Cryptography.DataProtectionScope.CurrentUser);
                return System.Text.Encoding.Unicode.GetString(pwdBytes);
            }

            public static EncryptedStringObject Encrypt(string unencryptedString)
            {
                var unencBytes = System.Text.Encoding.Unicode.GetBytes(unencryptedString);
                var encBytes = System.Security.Cryptography.ProtectedData.Protect(unencBytes, Entropy, System.Security.Cryptography.DataProtectionScope.CurrentUser);
                return new EncryptedStringObject
                {
                    EncryptedString = System.Convert.ToBase64String(encBytes)
                };
            }
        }

        /// <summary>
        /// Object tokens are decrypted with the reader's path as entropy; a plain JSON string is
        /// returned as is, so unencrypted values still load. Any failure, including a value moved
        /// to another path, returns an empty string.
        /// </summary>
        public override string ReadJson(JsonReader reader, Type objectType, string existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            try
            {
                var jEnc = Newtonsoft.Json.Linq.JToken.Load(reader);
                if (jEnc.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                {
                    EncryptedStringObject.Entropy = System.Text.Encoding.Unicode.GetBytes(reader.Path);
                    return jEnc.ToObject<EncryptedStringObject>(serializer).GetUnencryptedString();
                }
                else
                {
                    return jEnc.ToString();
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reached only for non-empty values, since DataSourceOverride omits empty secrets; the
        /// writer's current path becomes the entropy.
        /// </summary>
        public override void WriteJson(JsonWriter writer, string value, JsonSerializer serializer)
        {
            EncryptedStringObject.Entropy = System.Text.Encoding.Unicode.GetBytes(writer.Path);
            serializer.Serialize(writer, EncryptedStringObject.Encrypt(value));
        }
    }

    /// <summary>
    /// Serializes / deserializes a connection string, encrypting any credentials it contains.
    /// On deserialization, an empty string is returned if the value can't be read.
    /// </summary>
    internal class UserEncryptedConnectionStringSerializer : JsonConverter<string>
    {
        /// <summary>
        /// Credential parts lifted out of a connection string, remembering which key each came from
        /// so Apply can put them back.
        /// </summary>
        private class Credentials
        {
            public string Username { get; set; }
            public string Password { get; set; }
            public string UsernameKey { get; set; }
            public string PasswordKey { get; set; }

            public bool ShouldSerializeUsername() => Username != null;
            public bool ShouldSerializePassword() => Password != null;
            /// <summary>
            /// Key names are written exactly when their values are, so a decrypted object carries
            /// matching pairs.
            /// </summary>
            public bool ShouldSerializeUsernameKey() => Username != null;
            public bool ShouldSerializePasswordKey() => Password != null;

            /// <summary>
            /// Re-adds the stored username and password under their recorded key names to the
            /// sanitized string; an unparseable string is returned unchanged.
            /// </summary>
            public string Apply(string sanitizedConnectionString)
            {
                var csb = new System.Data.Common.DbConnectionStringBuilder();
                try
                {
                    csb.ConnectionString = sanitizedConnectionString;
                }
                catch (ArgumentException)
                {
                    return sanitizedConnectionString; // Invalid connection string
                }

                if (UsernameKey != null) csb.Add(UsernameKey, Username);
                if (PasswordKey != null) csb.Add(PasswordKey, Password);

                return csb.ToString();
            }

            /// <summary>
            /// DbConnectionStringBuilder matches these keys case-insensitively, and both lists are
            /// scanned in full.
            /// </summary>
            static readonly string[] usernameKeys = new[] { "UserID", "User ID", "UID", "UserName", "User Name" };
            static readonly string[] passwordKeys = new[] { "Password", "PWD", "Secret", "SecretKey", "Secret Key" };

            /// <summary>
            /// Only password-like keys count, so a connection string with a user name but no
            /// password is stored as plain text.
            /// </summary>
            public static bool HasSensitive(string connectionString)
            {
                var csb = new System.Data.Common.DbConnectionStringBuilder();
                try
                {
                    csb.ConnectionString = connectionString;
                }
                catch (ArgumentException)
                {
                    return false; // Invalid connection string
                }

                foreach (var key in passwordKeys) if (csb.ContainsKey(key)) return true;
                return false;
            }

            /// <summary>
            /// Removes every listed username and password key from the parsed string. Returns true
            /// with the stripped string when a non-blank value was found; otherwise returns false
            /// and the original string. Example: Data Source=x;User ID=u;Password=p yields Username
            /// u under key User ID, Password p under key Password, and a string holding only the
            /// data source.
            /// </summary>
            public static bool FromConnectionString(string connectionString, out Credentials credentials, out string sanitizedConnectionString)
            {
                var csb = new System.Data.Common.DbConnectionStringBuilder();
                try
                {
                    csb.ConnectionString = connectionString;
                }
                catch (ArgumentException)
                {
                    credentials = null;
                    sanitizedConnectionString = connectionString;
                    return false; // Invalid connection string
                }

                credentials = new Credentials();
                credentials.ExtractUsername(csb, usernameKeys);
                credentials.ExtractPassword(csb, passwordKeys);
                if (!string.IsNullOrWhiteSpace(credentials.Username) || !string.IsNullOrWhiteSpace(credentials.Password))
                {
                    sanitizedConnectionString = csb.ToString();
                    return true;
                }

                sanitizedConnectionString = connectionString;
                return false;
            }

            /// <summary>
            /// Every listed key present is removed; if several appear, the last one in list order
            /// sets Username and UsernameKey.
            /// </summary>
            private void ExtractUsername(System.Data.Common.DbConnectionStringBuilder csb, params string[] usernameKeys)
            {
                foreach (var usernameKey in usernameKeys)
                    if (csb.ContainsKey(usernameKey))
                    {
                        Username = csb[usernameKey].ToString();
                        UsernameKey = usernameKey;
                        csb.Remove(usernameKey);
                    }
            }

            private void ExtractPassword(System.Data.Common.DbConnectionStringBuilder csb, params string[] passwordKeys)
            {
                foreach (var passwordKey in passwordKeys)
                    if (csb.ContainsKey(passwordKey))
                    {
                        Password = csb[passwordKey].ToString();
                        PasswordKey = passwordKey;
                        csb.Remove(passwordKey);
                    }
            }
        }

        /// <summary>
        /// On-disk form of a connection string: credentials are stripped out, serialized to JSON,
        /// DPAPI-protected for the current user and base64-encoded, while the sanitized connection
        /// string stays readable.
        /// </summary>
        private class ConnectionStringWithEncryptedCredentials
        {
            public string ConnectionString { get; set; }
            public string EncryptedCredentials { get; set; }

            /// <summary>
            /// The sanitized connection string is the entropy, so editing it in the file stops the
            /// credentials from decrypting.
            /// </summary>
            private byte[] GetEntropy()
            {
                return System.Text.Encoding.Unicode.GetBytes(ConnectionString);
            }
            /// <summary>
            /// Decrypts the credentials JSON and merges it back into the sanitized string through
            /// Credentials.Apply.
            /// </summary>
            public string GetUnencryptedConnectionString()
            {
                byte[] encBytes = System.Convert.FromBase64String(EncryptedCredentials);
                byte[] pwdBytes = System.Security.Cryptography.ProtectedData.Unprotect(encBytes, GetEntropy(), System.Security.Cryptography.DataProtectionScope.CurrentUser);
                var credStr = System.Text.Encoding.Unicode.GetString(pwdBytes);

                return Newtonsoft.Json.JsonConvert.DeserializeObject<Credentials>(credStr).Apply(ConnectionString);
            }

            /// <summary>
            /// Called from WriteJson only after HasSensitive found a password key, which also means
            /// the string parsed successfully.
            /// </summary>
            public static ConnectionStringWithEncryptedCredentials Encrypt(string connectionStringWithSensitive)
            {
                var res = new ConnectionStringWithEncryptedCredentials();
                Credentials.FromConnectionString(connectionStringWithSensitive, out var credentials, out var csWithoutSensitive);
                res.ConnectionString = csWithoutSensitive;
                var credJson = Newtonsoft.Json.JsonConvert.SerializeObject(credentials);
                res.EncryptedCredentials = System.Convert.ToBase64String(System.Security.Cryptography.ProtectedData.Protect(System.Text.Encoding.Unicode.GetBytes(credJson), res.GetEntropy(), System.Security.Cryptography.DataProtectionScope.CurrentUser));
                return res;
            }
        }

        /// <summary>
        /// Object tokens are decrypted and reassembled; plain strings are returned as is; any
        /// failure returns an empty string.
        /// </summary>
        public override string ReadJson(JsonReader reader, Type objectType, string existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            try
            {
                var jEnc = Newtonsoft.Json.Linq.JToken.Load(reader);
                if (jEnc.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                {
                    // Encrypted object
                    var enc = jEnc.ToObject<ConnectionStringWithEncryptedCredentials>(serializer);
                    return enc.GetUnencryptedConnectionString();
                }
                else
                {
                    return jEnc.ToString();
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Only strings with a password-like key are split and encrypted; everything else is
        /// written as a plain value.
        /// </summary>
        public override void WriteJson(JsonWriter writer, string value, JsonSerializer serializer)
        {
            if (Credentials.HasSensitive(value))
            {
                var enc = ConnectionStringWithEncryptedCredentials.Encrypt(value);
                serializer.Serialize(writer, enc);
            }
            else serializer.Serialize(writer, value);
        }
    }
}
