/*
 * Options for the OneLake server type with no defaults of its own, so BlockSize, RequestSize and
 * ConcurrentRequests are null unless a caller supplies boxed int values.
 */
namespace M.Analyzer;

public class MDataLakeOptions : MDataSourceOptions
{
    public MDataLakeOptions() : base(ServerType.OneLake)
    { }

    public MDataLakeOptions(IDictionary<string, object> options) : base(ServerType.OneLake, options)
    { }

    public static new MDataLakeOptions Default { get; } = new();

	public int? BlockSize => this["BlockSize"] as int?;

	public int? RequestSize => this["RequestSize"] as int?;

	public int? ConcurrentRequests => this["ConcurrentRequests"] as int?;
}
