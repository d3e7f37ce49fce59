/*
 * Adds ConnectionTimeout and CommandTimeout, both read through GetTimeSpan, so a TimeSpan, a
 * number of seconds or a TimeSpan string all work.
 */
using M.Analyzer.DictionaryUtils;

namespace M.Analyzer;


public abstract class MTimeoutDataSourceOptions : MDataSourceOptions
{
    public virtual TimeSpan? ConnectionTimeout => GetTimeSpan("ConnectionTimeout");
    public virtual TimeSpan? CommandTimeout => GetTimeSpan("CommandTimeout");

    protected internal MTimeoutDataSourceOptions(ServerType serverType)
        : base(serverType)
    { }

    protected internal MTimeoutDataSourceOptions(ServerType serverType, IDictionary<string, object> options)
        : base(serverType, options)
    { }

    /// <summary>
    /// The null ConnectionTimeout default lets the constructor store any input type as given,
    /// whereas the TimeSpan default for CommandTimeout makes it try to convert other types.
    /// </summary>
    protected override Dictionary<string, object> GetDefaults()
        => base.GetDefaults()
            .Set("ConnectionTimeout", null)
            .Set("CommandTimeout", TimeSpan.FromMinutes(10));

}
