/*
 * Holds a case-insensitive, immutable set of data-source options built from a subclass's
 * GetDefaults and overlaid with caller values, and reads them back as typed values. Subclasses add
 * defaults by overriding GetDefaults and expose provider connection names through
 * GetProviderProperty, while From and GetDefault pick the subclass by ServerType.
 * GetProviderOptions, HasNonDefault and ToMRecordString compare each option with the per-type
 * Default instance and, unless told otherwise, emit only the options that differ. The typed
 * getters turn unreadable values into null instead of throwing, and their overloads substitute a
 * fallback.
 */
using M.Analyzer.DictionaryUtils;
using System.Collections.Immutable;

namespace M.Analyzer;


public abstract class MDataSourceOptions : IReadOnlyDictionary<string, object>
{
    /// <summary>
    /// Built once in a constructor and never changed afterwards, so every read sees the defaults
    /// plus the constructor input.
    /// </summary>
    readonly IImmutableDictionary<string, object> _options;

    /// <summary>
    /// Missing keys and null values both give defaultIfNull because the indexer returns null for
    /// absent keys; anything else goes through ConvertToString.
    /// </summary>
    public string GetString(string key, string defaultIfNull = null)
    {
        var value = this[key];

        if (value is null)
        {
            return defaultIfNull;
        }

        return ConvertToString(value);
    }

    /// <summary>
    /// Produces the plain-text form used for provider properties; GetString uses it as well.
    /// </summary>
    string ConvertToString(object optionValue)
    {
        if (optionValue is null)
        {
            return null;
        }

        if (optionValue is string s)
        {
            return s;
        }

        if (optionValue is TimeSpan s2)
        {
            // The cast truncates, so a 90.7-second span becomes "90".
            return ((long)s2.TotalSeconds).ToString();
        }

        if (optionValue is bool b)
        {
            // Lower-cased, giving "true" rather than .NET's "True".
            return b.ToString().ToLowerInvariant();
        }

        return optionValue.ToString();
    }

    /// <summary>
    /// Renders a value as M source text for ToMRecordString, e.g. the string a"b becomes "a""b" and
    /// ten minutes becomes #duration(0,0,10,0); milliseconds are dropped.
    /// </summary>
    string ConvertToMString(object optionValue)
    {
        if (optionValue is null)
        {
            return null;
        }

        if (optionValue is string s)
        {
            return "\"" + s.Replace("\"", "\"\"") + "\"";
        }

        if (optionValue is TimeSpan timeSpan)
        {
            return $"#duration({timeSpan.Days},{timeSpan.Hours},{timeSpan.Minutes},{timeSpan.Seconds})";
        }
        if (optionValue is bool b)
        {
            return b.ToString().ToLowerInvariant();
        }

        return optionValue.ToString();
    }

    /// <summary>
    /// Accepts a TimeSpan, a string of whole seconds, a string in TimeSpan format (tried next) or
    /// as other seconds, or a number taken as seconds; anything unconvertible yields null instead
    /// of throwing.
    /// </summary>
    protected TimeSpan? GetTimeSpan(string key)
    {
        var value = this[key];

        if (value is null)
        {
            return null;
        }

        if (value is TimeSpan ts)
        {
            return ts;
        }

        if (value is string s)
        {
            // Order matters: "90" parses here as 90 seconds, whereas TimeSpan.TryParse would read
            // a bare integer as 90 days.
            if (long.TryParse(s, out var wholeSeconds))
            {
                return TimeSpan.FromSeconds(wholeSeconds);
            }
            else if (TimeSpan.TryParse(s, out var parsed))
            {
                return parsed;
            }
            else  if (double.TryParse(s, out var d))
            {
                return TimeSpan.FromSeconds(d);
            }

            return null;
        }

        try
        {
            return TimeSpan.FromSeconds(Convert.ToDouble(value));
        }
        catch
        { /* Covered by null return */ }

        return null;

    }

    protected TimeSpan GetTimeSpan(string key, TimeSpan defaultIfNull)
    {
        var value = GetTimeSpan(key);

        return value ?? defaultIfNull;
    }


    /// <summary>
    /// String values never reach Convert.ToBoolean, so "1" or "yes" give null, while a boxed number
    /// converts with non-zero meaning true.
    /// </summary>
    protected bool? GetBool(string key)
    {
        var value = this[key];

        if (value is null)
        {
            return null;
        }

        if (value is bool b)
        {
            return b;
        }

        if (value is string s)
        {
            if (bool.TryParse(s, out var parsed))
            {
                return parsed;
            }

            return null;
        }

        try
        {
            return Convert.ToBoolean(value);
        }
        catch
        { /* Covered by null return */ }

        return null;

    }

    protected bool GetBool(string key, bool defaultIfNull)
    {
        var value = GetBool(key);

        return value ?? defaultIfNull;
    }

    /// <summary>
    /// A boxed int is not a long, so it goes through Convert.ToInt64, which rounds a double such as
    /// 2.5 to 2; the string "2.5" gives null.
    /// </summary>
    protected long? GetInt64(string key)
    {
        var value = this[key];

        if (value is null)
        {
            return null;
        }

        if (value is long l)
        {
            return l;
        }

        if (value is string s)
        {
            if (long.TryParse(s, out var parsed))
            {
                return parsed;
            }

            return null;
        }

        try
        {
            return Convert.ToInt64(value);
        }
        catch
        { /* Covered by null return */ }

        return null;
    }

    protected long GetInt64(string key, long defaultIfNull)
    {
        var value = GetInt64(key);

        return value ?? defaultIfNull;
    }

    /// <summary>
    /// Falls back to false when the key is absent or unreadable; several subclasses override this.
    /// </summary>
    public virtual bool HierarchicalNavigation => GetBool("HierarchicalNavigation", false);

    /// <summary>
    /// Emits an option only if GetProviderProperty maps its name and its value differs from the
    /// per-type default, using ConvertToString, e.g. an MSqlOptions CommandTimeout of five minutes
    /// becomes "Command Timeout"="300". A mapped key that the defaults lack is always included.
    /// </summary>
    public IDictionary<string, string> GetProviderOptions()
    {
        var builder = ImmutableDictionary.CreateBuilder<string, string>();    

        var defaults = GetDefault(ServerType);

        foreach (var kv in _options)
        {
            if (GetProviderProperty(kv.Key) is string key)
            {
                if (!defaults.TryGetValue(kv.Key, out var defaultValue) || !Equals(defaultValue, kv.Value))
                {
                    builder.Add(key, ConvertToString(kv.Value));
                }
            }
        }

        return builder.ToImmutable();
    }

    /// <summary>
    /// The base maps nothing, so GetProviderOptions stays empty unless a subclass overrides this.
    /// </summary>
    protected virtual string? GetProviderProperty(string mProperty) => null;

    public bool Implicit { get; set; } = true;

    public ServerType ServerType { get; }

    protected MDataSourceOptions(ServerType serverType)
    {
        // GetDefaults is a virtual call made from the base constructor, so overrides run before
        // any subclass constructor body and must not rely on subclass instance state.
        _options = GetDefaults().ToImmutableDictionary(keyComparer: StringComparer.OrdinalIgnoreCase);
        ServerType = serverType;
    }
    protected MDataSourceOptions(ServerType serverType, IDictionary<string, object>? options)
    {
        var defaultOptions = GetDefaults();

        if (options is not null)
        {
            foreach (var kv in options)
            {
                // For a key whose default is non-null and of a different type, the value is
                // converted to the default's type, e.g. int 30 for MaxDegreeOfParallelism becomes
                // 30L. A failed conversion drops the value and keeps the default: an int 600 for
                // CommandTimeout cannot become a TimeSpan, so ten minutes remains.
                if (defaultOptions.TryGetValue(kv.Key, out var defaultValue) &&
                    defaultValue is not null &&
                    kv.Value is not null &&
                    kv.Value.GetType() != defaultValue.GetType())
                {
                    try
                    { 
                        var converted = Convert.ChangeType(kv.Value, defaultValue.GetType());
                        defaultOptions[kv.Key] = converted;
                        continue; // Skip assignment below since we've handled it
                    }
                    catch
                    {
                        continue;
                    }
                }

                // Keys with no default, or a null default, are stored exactly as given.
                defaultOptions[kv.Key] = kv.Value;
            }
        }

        _options = defaultOptions.ToImmutableDictionary(keyComparer: StringComparer.OrdinalIgnoreCase);
        ServerType = serverType;
    }

    /// <summary>
    /// Returns the per-type instance that the non-default checks compare against; unlisted server
    /// types throw ArgumentException.
    /// </summary>
    public static MDataSourceOptions GetDefault(ServerType serverType) => serverType switch
    {
        ServerType.Odbc => MOdbcOptions.Default,
        ServerType.OleDb => MOleDbOptions.Default,
        ServerType.Sql => MSqlOptions.Default,
        ServerType.Oracle => MOracleOptions.Default,
        ServerType.Snowflake => MSnowflakeOptions.Default,
        ServerType.Dataflow => MDataflowOptions.Default,
        ServerType.Databricks => MDatabricksOptions.Default,
        ServerType.OneLake => MDataLakeOptions.Default,
        _ => throw new ArgumentException($"Unknown server type: {serverType}")
    };


    /// <summary>
    /// Flattens the M record with ToValues first.
    /// </summary>
    public static MDataSourceOptions From(ServerType serverType, MRecordResult options) => From(serverType, options.ToValues());

    /// <summary>
    /// Creates the subclass that matches ServerType, mirroring GetDefault; the subclass
    /// constructors are protected internal, so code outside the assembly comes through here.
    /// </summary>
    public static MDataSourceOptions From(ServerType serverType, IDictionary<string, object> options) => serverType switch
    {
        ServerType.Odbc => new MOdbcOptions(options),
        ServerType.OleDb => new MOleDbOptions(options),
        ServerType.Sql => new MSqlOptions(options),
        ServerType.Oracle => new MOracleOptions(options),
        ServerType.Snowflake => new MSnowflakeOptions(options),
        ServerType.Dataflow => new MDataflowOptions(options),
        ServerType.Databricks => new MDatabricksOptions(options),
        ServerType.OneLake => new MDataLakeOptions(options),
        _ => throw new ArgumentException($"Unknown server type: {serverType}")
    };

    #region IReadOnlyDictionary
    public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _options.GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

    public bool ContainsKey(string key) => _options.ContainsKey(key);

    public bool TryGetValue(string key, out object value) => _options.TryGetValue(key, out value!);

    /// <summary>
    /// Returns null for a missing key instead of throwing, which lets the typed getters treat
    /// absent and null alike.
    /// </summary>
    public object this[string key] => _options.TryGetValue(key, out var value)
        ? value
        : null;

    public IEnumerable<string> Keys => _options.Keys;

    public IEnumerable<object> Values => _options.Values;

    public int Count => _options.Count;

    #endregion // IReadOnlyDictionary

    #region Serialization helpers

    internal int GetNonDefaultCount() => Keys.Count(IsNonDefault);

    /// <summary>
    /// Uses plain ToString rather than ConvertToString, so a bool comes out as "True" and a
    /// TimeSpan as "00:10:00".
    /// </summary>
    public Dictionary<string, string> GetNonDefaultOptions() => NonDefaultKeys.ToDictionary(k => k, k => this[k].ToString());

    public bool HasNonDefault() => GetDefault(ServerType).Keys.Any(IsNonDefault) || // If anything in the default options doesn't match
                                      Keys.Except(GetDefault(ServerType).Keys).Any(); // Or if there are extra keys beyond our default set

    /// <summary>
    /// Walks only the default's keys, so options with no default never appear, and the key order
    /// follows the immutable dictionary's enumeration; e.g. MSqlOptions with OmitSRID true gives
    /// [OmitSRID=true].
    /// </summary>
    public string ToMRecordString(string prefix = "", bool includeDefaults = false, bool nullIfEmpty = false)
    {
        var list = new List<string>();

        foreach (var key in GetDefault(ServerType).Keys)
        {
            if (includeDefaults || IsNonDefault(key))
            {
                var value = this[key];
                list.Add($"{key}={(value != null ? ConvertToMString(value) : "null")}");
            }
        }

        if (list.Count == 0)
        {
            return nullIfEmpty ? prefix + "null" : string.Empty;
        }

        return prefix + "[" + string.Join(",", list) + "]";
    }


    /// <summary>
    /// Compares boxed values with object.Equals, so an int 0 does not equal a long 0; for a key the
    /// default lacks, its indexer yields null, so any non-null value counts as non-default.
    /// </summary>
    private bool IsNonDefault(string key) => !Equals(GetDefault(ServerType)[key], this[key]);

    internal IEnumerable<string> NonDefaultKeys => Keys.Where(IsNonDefault);

    internal bool IsNonDefaultValue(string key) => this[key] is not null && IsNonDefault(key);
    #endregion // Serialization helpers

    #region Defaults and type-specific options 
    /// <summary>
    /// The base returns an empty set; each override chains on base.GetDefaults(), so defaults build
    /// up down the hierarchy.
    /// </summary>
    protected virtual Dictionary<string, object> GetDefaults() => new(StringComparer.OrdinalIgnoreCase);

    #endregion // Defaults and type-specific options 
}
