/*
 * ODBC options built from the relational defaults plus SqlCompatibleWindowsAuth true and a
 * 15-second ConnectionTimeout; with no GetProviderProperty override, GetProviderOptions is empty
 * for ODBC.
 */
namespace M.Analyzer;

using M.Analyzer.DictionaryUtils;

public class MOdbcOptions : MRelationalDataSourceOptions
{
    /// <summary>
    /// Falls back to true, matching the stored default, when the key is absent or unreadable.
    /// </summary>
    public bool SqlCompatibleWindowsAuth => GetBool("SqlCompatibleWindowsAuth", true);

    protected internal MOdbcOptions()
        : base(ServerType.Odbc)
    { }

    protected internal MOdbcOptions(IDictionary<string, object> options)
        : base(ServerType.Odbc, options)
    { }

    protected override Dictionary<string, object> GetDefaults()
       => base.GetDefaults()
           .Set("SqlCompatibleWindowsAuth", true)
           .Set("ConnectionTimeout", TimeSpan.FromSeconds(15));   // ODBC defaults to 15 sec. Other defaults are consistent.

    public static new MOdbcOptions Default { get; } = new();
}
