/*
 * Options for the Dataflow server type, which adds no defaults or typed accessors beyond the base
 * class.
 */
namespace M.Analyzer;

public class MDataflowOptions : MDataSourceOptions
{
    protected internal MDataflowOptions()
        : base(ServerType.Dataflow)
    { }

    protected internal MDataflowOptions(IDictionary<string, object> options)
        : base(ServerType.Dataflow, options)
    { }
    public static new MDataflowOptions Default { get; } = new();
}
