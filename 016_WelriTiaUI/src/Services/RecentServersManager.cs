/*
 * Keeps a user's recent server connection profiles, pinned server names and the last-used profile
 * in one JSON file, and strips passwords from connection strings before they are kept or written.
 * The constructor loads the file once. Each mutating method changes the in-memory
 * RecentServersObject and then rewrites the whole file through Save. Load also converts an older
 * format whose history held plain strings, drops null and duplicate entries, and saves again only
 * if that cleanup changed anything. Server names are matched with EqualsI after sanitizing.
 */
using System.ComponentModel;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelriTia.Shared.Services;
using WelriTia.UI.Dialogs;

namespace WelriTia.UI.Services;

internal class RecentServersManager : IRecentServersManager
{
    [Localizable(false)]
    private const string RecentServersFileName = "RecentServers.json";

    private readonly string _filePath;
    private readonly IPreferencesProvider _preferencesProvider;
    /// <summary>
    /// Holds the whole state. Load replaces it, and every other member reads or mutates it in
    /// place.
    /// </summary>
    private RecentServersObject _current = new();

    /// <summary>
    /// The default path to the file where the user's recent servers are stored.
    /// </summary>
    public static string DefaultFilePath => System.IO.Path.Combine(
        PreferencesService.TE3AppDataPath,
        RecentServersFileName);

    /// <summary>
    /// Creates a new instance of the RecentServersManager that uses the default storage path.
    /// </summary>
    /// <param name="preferencesProvider">Provides defaults, such as PBIP default auth mode.</param>
    /// <seealso cref="DefaultFilePath"/>
    public RecentServersManager(IPreferencesProvider preferencesProvider) : this(preferencesProvider, null)
    {
    }
    
    /// <summary>
    /// Creates a new instance of the RecentServersManager that uses the specified path.
    /// </summary>
    /// <param name="preferencesProvider">Provides defaults, such as PBIP default auth mode.</param>
    /// <param name="filePath">
    /// The path to the file where the user's recent servers are stored.
    /// If not specified, the default file path is used. We must specify a filePath for unit testing purposes.
    /// </param>
    /// <seealso cref="DefaultFilePath"/>
    internal RecentServersManager(IPreferencesProvider preferencesProvider, string? filePath)
    {
        _preferencesProvider = preferencesProvider;
        _filePath = filePath ?? DefaultFilePath;
        // The file is read only here, so a later change to it on disk is not seen by this
        // instance.
        Load();
    }

    public IReadOnlyList<ConnectionProfile> RecentHistory => _current.RecentHistory;

    public ConnectionProfile? Recent => _current.Recent;

    /// <summary>
    /// Pinned names count even when no history entry exists for them.
    /// </summary>
    public bool HasAnyServers =>
        _current.RecentHistory.Count > 0 || _current.Pinned.Count > 0 || _current.Recent is not null;

    public bool IsPinned(string serverName)
    {
        // The input is sanitized so that a name with a password still matches pinned names, which
        // are stored sanitized.
        string key = SanitizeConnectionString(serverName);
        return _current.Pinned.Any(pinned => pinned.EqualsI(key));
    }

    public void Add(ConnectionProfile profile)
    {
        ConnectionProfile sanitized = SanitizeConnectionProfile(profile);

        _current.Recent = sanitized;
        // Removing and then appending moves an existing server to the end, so the end of the list
        // is the most recently added entry.
        _current.RecentHistory.RemoveAll(i => i.ServerName.EqualsI(sanitized.ServerName));
        _current.RecentHistory.Add(sanitized);

        Save();
    }

    public void Update(ConnectionProfile profile)
    {
        ConnectionProfile sanitized = SanitizeConnectionProfile(profile);
        // Update only replaces an existing entry. For an unknown server it adds nothing and does
        // not save.
        int index = _current.RecentHistory.FindIndex(i => i.ServerName.EqualsI(sanitized.ServerName));
        if (index < 0)
        {
            return;
        }

        _current.RecentHistory[index] = sanitized;

        if (_current.Recent is not null && _current.Recent.ServerName.EqualsI(sanitized.ServerName))
        {
            _current.Recent = sanitized;
        }

        Save();
    }

    public void Remove(string serverName)
    {
        string key = SanitizeConnectionString(serverName);
        // Both sides are sanitized, so a stored name and the argument match even if only one of
        // them carried a password.
        _current.RecentHistory.RemoveAll(profile => SanitizeConnectionString(profile.ServerName).EqualsI(key));
        _current.Pinned.RemoveAll(pinned => pinned.EqualsI(key));

        if (_current.Recent is not null && SanitizeConnectionString(_current.Recent.ServerName).EqualsI(key))
        {
            // Falls back to the last remaining history entry, which is the most recently added
            // one, or null when the history is empty.
            _current.Recent = _current.RecentHistory.LastOrDefault();
        }

        Save();
    }

    public void Pin(string serverName)
    {
        string key = SanitizeConnectionString(serverName);
        // The key is null only when serverName is null. A duplicate pin returns without saving.
        if (key is null || _current.Pinned.Any(pinned => pinned.EqualsI(key)))
        {
            return;
        }

        _current.Pinned.Add(key);
        Save();
    }

    public void Unpin(string serverName)
    {
        string key = SanitizeConnectionString(serverName);
        _current.Pinned.RemoveAll(pinned => pinned.EqualsI(key));

        Save();
    }

    /// <summary>
    /// Pinned entries come first, sorted by name with no cap, followed by the last cap unpinned
    /// entries, also sorted by name. For example, with unpinned history A, D, B, C and cap 2, the
    /// result is B, C. A cap of 0 or less yields no unpinned entries.
    /// </summary>
    public IReadOnlyList<ConnectionProfile> GetOrdered(int cap)
    {
        return _current.RecentHistory
            .Where(profile => IsPinned(profile.ServerName))
            .OrderBy(profile => profile.ServerName)
            .Concat(_current.RecentHistory
                .Where(profile => !IsPinned(profile.ServerName))
                .TakeLast(cap)
                .OrderBy(profile => profile.ServerName))
            .ToList();
    }

    public void Clear()
    {
        // Pinned history entries survive, and the Pinned list itself is left untouched.
        _current.RecentHistory.RemoveAll(profile => !IsPinned(profile.ServerName));
        if (_current.Recent is not null && !IsPinned(_current.Recent.ServerName))
        {
            _current.Recent = null;
        }

        Save();
    }

    private void Load()
    {
        if (!File.Exists(_filePath))
        {
            return;
        }

        try
        {
            string json = File.ReadAllText(_filePath);
            var jObj = JObject.Parse(json);

            var historyArray = jObj["RecentHistory"] as JArray;
            // The older format is recognised by a string in the first history element, so an empty
            // array goes through normal deserialization.
            bool needsMigration = historyArray is not null
                && historyArray.Count > 0
                && historyArray.First!.Type == JTokenType.String;

            if (needsMigration)
            {
                // Migration does not set Pinned; the null check after the try block covers it if
                // it comes out null.
                string? currentString = jObj["Recent"]?.ToString();
                _current = new RecentServersObject
                {
                    RecentHistory = historyArray!
                        .Select(token => CreateDefaultConnectionProfileFromName(token.ToString()))
                        .ToList(),
                    Recent = currentString is null ? null : CreateDefaultConnectionProfileFromName(currentString),
                };
            }
            else
            {
                _current = jObj.ToObject<RecentServersObject>();
            }
        }
        catch
        {
            // A parse failure yields empty state. The cleanup below then finds nothing changed, so
            // the unreadable file stays on disk until the next mutation saves.
            _current = new RecentServersObject();
        }

        _current ??= new RecentServersObject();
        _current.RecentHistory ??= [];
        _current.Pinned ??= [];

        // Nulls are removed before RemoveStoredPasswords, because sanitizing reads each profile's
        // ServerName.
        _current.RecentHistory.RemoveAll(profile => profile is null);
        _current.Pinned.RemoveAll(pinned => pinned is null);

        RemoveStoredPasswords();
    }

    private void RemoveStoredPasswords()
    {
        // A serialized snapshot taken before cleanup lets the method save only when something
        // actually changed.
        string stateBefore = JsonConvert.SerializeObject(_current);
        StringComparer comparer = StringComparer.InvariantCultureIgnoreCase;

        // ToList followed by the generic Reverse selects the LINQ Reverse, since List.Reverse
        // returns nothing. Reversing, taking DistinctBy and reversing back keeps the last
        // occurrence of each name. For example, A, B, a becomes B, a.
        _current.RecentHistory = _current.RecentHistory
            .Select(SanitizeConnectionProfile)
            .ToList()
            .Reverse<ConnectionProfile>()
            .DistinctBy(profile => profile.ServerName, comparer)
            .Reverse()
            .ToList();

        _current.Recent = _current.Recent is null ? null : SanitizeConnectionProfile(_current.Recent);

        // Duplicate pinned names collapse to their first occurrence, ignoring case.
        _current.Pinned = _current.Pinned
            .Select(SanitizeConnectionString)
            .Distinct(comparer)
            .ToList();

        string stateAfter = JsonConvert.SerializeObject(_current);
        if (stateBefore != stateAfter)
        {
            Save();
        }
    }

    private void Save()
    {
        // Save serializes a sanitized copy and leaves _current unchanged.
        string json = JsonConvert.SerializeObject(new RecentServersObject
        {
            Recent = _current.Recent is null ? null : SanitizeConnectionProfile(_current.Recent),
            RecentHistory = _current.RecentHistory.Select(SanitizeConnectionProfile).ToList(),
            Pinned = _current.Pinned.ToList(),
        }, Formatting.Indented);

        // Write failures are swallowed, so the in-memory state can differ from the file until a
        // later save succeeds.
        try
        {
            var fileInfo = new FileInfo(_filePath);
            // Creating the directory does nothing if it already exists. It is needed on first run,
            // before the folder exists.
            fileInfo.Directory!.Create();
            File.WriteAllText(_filePath, json);
        }
        catch
        {
            // ignored
        }
    }

    [Localizable(false)]
    private ConnectionProfile CreateDefaultConnectionProfileFromName(string serverName)
    {
        // Assume that if the server name contains "powerbi://" or "asazure://", it is a cloud server
        bool isPbiServer = serverName?.Contains("powerbi://", StringComparison.OrdinalIgnoreCase) == true
            || serverName?.Contains("asazure://", StringComparison.OrdinalIgnoreCase) == true;

        return new ConnectionProfile(
            serverName,
            isPbiServer ? _preferencesProvider.Current.PbiDefaultAuthMode : AuthenticationMode.Integrated,
            string.Empty,
            ModelAccessMode.ReadWrite,
            ConnectAsDialog.DefaultStatusBarColor);
    }

    /// <summary>
    /// The with expression copies the record and changes only ServerName.
    /// </summary>
    private static ConnectionProfile SanitizeConnectionProfile(ConnectionProfile profile) => profile with
    {
        ServerName = SanitizeConnectionString(profile.ServerName),
    };

    [Localizable(false)]
    private static readonly string[] PasswordKeys =
    [
        "Password",
        "Pwd"
    ];

    [Localizable(false)]
    private static string? SanitizeConnectionString(string? connectionString)
    {
        // If the Init Connection string consists of more than one segment make sure to only properly strip the password property
        // as in some cases we are unable to handle the syntax errors in the Data Source segment.
        // Additionally, we only want to parse the first segment as some servers we retrieve the password form contain illegal characters (',') in the user name.
        if (connectionString == null || !connectionString.Contains(';'))
        {
            return connectionString;
        }

        // Only the part before the first ';' decides how the string is parsed. For example, with
        // "localhost;Password=x" the first segment is "localhost", which has no '='.
        int firstSegmentEnd = connectionString.IndexOf(';');
        string firstSegment = connectionString[..firstSegmentEnd];
        int equalsIndex = firstSegment.IndexOf('=');
        int protocolIndex = firstSegment.IndexOf("://", StringComparison.Ordinal);

        // An '=' that appears before any "://" marks the first segment as a key/value pair, so the
        // whole string goes to RemovePassword. An '=' inside a URL, after its "://", leaves the
        // first segment treated as a bare server name.
        if (equalsIndex >= 0 && (protocolIndex < 0 || equalsIndex < protocolIndex))
        {
            // The first segment is a key/value pair rather than a bare server name
            return RemovePassword(connectionString);
        }

        string dataSource = firstSegment;
        // Only the remainder is parsed, so the server name is kept verbatim. In
        // "localhost;Password=x" the remainder becomes empty, and the method returns "localhost".
        string initialCatalog = RemovePassword(connectionString[(firstSegmentEnd + 1)..]);

        return initialCatalog.Length == 0 ? dataSource : $"{dataSource};{initialCatalog}";
    }

    [Localizable(false)]
    private static string RemovePassword(string connectionString)
    {
        try
        {
            // DbConnectionStringBuilder matches keys case-insensitively, and ToString rebuilds the
            // string, so spacing and quoting can differ from the input.
            var builder = new DbConnectionStringBuilder
            {
                ConnectionString = connectionString
            };

            foreach (string passwordKey in PasswordKeys)
            {
                _ = builder.Remove(passwordKey);
            }

            return builder.ToString();
        }
        catch (ArgumentException)
        {
            // When the string cannot be parsed, every segment from the first Password or Pwd key
            // onward is dropped, including any segments that follow it.
            IEnumerable<string> segments = connectionString
                .Split(';')
                .TakeWhile(segment => !PasswordKeys
                    .Any(key => key.EqualsI(segment.Split('=')[0].Trim())));

            return string.Join(";", segments);
        }
    }
}
