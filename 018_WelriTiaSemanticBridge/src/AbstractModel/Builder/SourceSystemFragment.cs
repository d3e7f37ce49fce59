/*
 * Builds each source system as a Databricks source system from a host and an HTTP path; it has no
 * resolution step and reports no errors.
 */
using WelriTia.SemanticBridge.AbstractModel.SourceSystems;

namespace WelriTia.SemanticBridge.AbstractModel.Builder;

public class SourceSystemFragment : BaseFragment
{
    public string? Host { get; set; }
    public string? HttpPath { get; set; }

    public override IEnumerable<BuildError> Resolve()
    {
        return [];
    }

    /// <summary>
    /// Host and HttpPath are passed through even when null, the client credentials are left null,
    /// and the result is always Success.
    /// </summary>
    public override BuildResultKind Build(out IModelObject? modelObject, out IEnumerable<BuildError> errors)
    {
        errors = [];
        modelObject = new DatabricksSourceSystem(
            Name: Name,
            TechnicalName: TechnicalName ?? Name,
            Description: Description ?? string.Empty,
            ServerHostname: Host,
            HttpPath: HttpPath,
            client_id: null,
            client_secret: null
        );
        return BuildResultKind.Success;
    }
}
