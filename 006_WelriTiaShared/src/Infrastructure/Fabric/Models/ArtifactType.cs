/*
 * Lists the kinds of data artifacts the code distinguishes, plus an Unknown member.
 */
namespace WelriTia.Shared.Infrastructure.Fabric.Models;

internal enum ArtifactType
{
    /// <summary>
    /// As the first member this is 0, so an uninitialized ArtifactType reads as SemanticModel, not
    /// Unknown.
    /// </summary>
    SemanticModel,
    SemanticModelDefault,
    Lakehouse,
    Warehouse,
    SqlAnalyticsEndpoint,
    Datamart,
    SqlDatabase,
    MirroredDatabase,
    MirroredAzureDatabricksCatalog,
    Unknown
}
