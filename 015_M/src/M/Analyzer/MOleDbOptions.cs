/*
 * OLE DB options: queryable relational options whose defaults turn on both
 * SqlCompatibleWindowsAuth and HierarchicalNavigation, overriding the false HierarchicalNavigation
 * set for relational sources.
 */
namespace M.Analyzer;

using M.Analyzer.DictionaryUtils;

public class MOleDbOptions : MQueryableDataSourceOptions
{
    public bool SqlCompatibleWindowsAuth => GetBool("SqlCompatibleWindowsAuth", true);

    /// <summary>
    /// The stored default and this fallback are both true, so the result is false only when a
    /// caller supplies a false value.
    /// </summary>
    public override bool HierarchicalNavigation => GetBool("HierarchicalNavigation", true);

    protected internal MOleDbOptions()
        : base(ServerType.OleDb)
    { }

    protected internal MOleDbOptions (IDictionary<string, object> options)
        : base(ServerType.OleDb, options)
    { }

    protected override Dictionary<string, object> GetDefaults()
       => base.GetDefaults()
           .Set("SqlCompatibleWindowsAuth", true)
           .Set("HierarchicalNavigation", true);

    public static new MOleDbOptions Default { get; } = new();
}
