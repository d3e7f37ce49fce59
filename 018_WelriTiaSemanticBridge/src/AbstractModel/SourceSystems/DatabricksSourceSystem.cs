namespace WelriTia.SemanticBridge.AbstractModel.SourceSystems;

/// <summary>
/// A Databricks SQL warehouse, reached by server host name and HTTP path.
/// </summary>
public record DatabricksSourceSystem(string Name, string TechnicalName, string Description, string? ServerHostname, string? HttpPath, string? client_id, string? client_secret)
    : BaseModelObject(Name, TechnicalName, Description), ISourceSystem
{
    public string SystemIdentifier => $"{ServerHostname}{HttpPath}";
}
