/*
 * Relational options add navigation-property defaults on top of the timeout defaults.
 */
using M.Analyzer.DictionaryUtils;

namespace M.Analyzer;


public abstract class MRelationalDataSourceOptions : MTimeoutDataSourceOptions
{
    /// <summary>
    /// Virtual, with a true fallback that matches the stored default.
    /// </summary>
    public virtual bool CreateNavigationProperties => GetBool("CreateNavigationProperties", true);

    /// <summary>
    /// Null unless the stored value is an MFunctionResult; a value of any other type reads as null.
    /// </summary>
    public MFunctionResult? NavigationPropertyNameGenerator => this["NavigationPropertyNameGenerator"] as MFunctionResult;

    protected internal MRelationalDataSourceOptions(ServerType serverType)
        : base(serverType)
    { }

    protected internal MRelationalDataSourceOptions(ServerType serverType, IDictionary<string, object> options)
        : base(serverType, options)
    { }

    /// <summary>
    /// Storing HierarchicalNavigation as false lets ToMRecordString and the non-default checks see
    /// it as a known key.
    /// </summary>
    protected override Dictionary<string, object> GetDefaults()
       => base.GetDefaults()
           .Set("CreateNavigationProperties", true)
           .Set("HierarchicalNavigation", false)
           .Set("NavigationPropertyNameGenerator", null);

}
