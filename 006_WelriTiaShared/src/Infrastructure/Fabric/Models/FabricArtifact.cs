#region

using WelriTia.Shared.Localization;

#endregion

namespace WelriTia.Shared.Infrastructure.Fabric.Models;

/// <summary>
///     Represents a Fabric artifact.
/// </summary>
/// <param name="ArtifactObjectId">The id of the artifact.</param>
/// <param name="DisplayName">The name of the artifact.</param>
/// <param name="WorkspaceObjectId">The id of the workspace.</param>
/// <param name="WorkspaceName">The name of the workspace.</param>
/// <param name="ArtifactType">The type of the artifact.</param>
/// <param name="TdsEndpoint">The TDS endpoint of the artifact.</param>
/// <param name="User">The user which created the artifact.</param>
/// <param name="LastRefreshTime">The last refresh time of the artifact.</param>
internal record FabricArtifact(
    Guid ArtifactObjectId,
    string DisplayName,
    Guid WorkspaceObjectId,
    string WorkspaceName,
    ArtifactType ArtifactType,
    string TdsEndpoint,
    string User,
    DateTime? LastRefreshTime)
{
    /// <summary>
    ///     Gets the type name of the artifact.
    /// </summary>
    public string TypeName => ArtifactType.GetName();

    /// <inheritdoc />
    public override string ToString()
    {
        // Uses the enum member name rather than the localized TypeName, so the text is the same in
        // every UI culture, e.g. "(Warehouse) Sales.Orders".
        return $"({ArtifactType}) {WorkspaceName}.{DisplayName}";
    }
}


internal static class ArtifactTypeExtensions
{
    /// <summary>
    /// Every ArtifactType member needs its own case and string resource. Any value not listed
    /// throws NotSupportedException, while Unknown maps to its own display string.
    /// </summary>
    public static string GetName(this ArtifactType type)
    {
        return type switch
        {
            ArtifactType.Warehouse => Strings.Warehouse,
            ArtifactType.Lakehouse => Strings.Lakehouse,
            ArtifactType.Datamart => Strings.Datamart,
            ArtifactType.SqlDatabase => Strings.SQLDatabase,
            ArtifactType.SemanticModel => Strings.SemanticModel,
            ArtifactType.SemanticModelDefault => Strings.DefaultSemanticModel,
            ArtifactType.SqlAnalyticsEndpoint => Strings.SQLAnalyticsEndpoint,
            ArtifactType.MirroredDatabase => Strings.MirroredDatabase,
            ArtifactType.MirroredAzureDatabricksCatalog => Strings.MirroredAzureDatabricksCatalog,
            ArtifactType.Unknown => Strings.UnknownFabricArtifactType,
            _ => throw new NotSupportedException()
        };
    }
}
