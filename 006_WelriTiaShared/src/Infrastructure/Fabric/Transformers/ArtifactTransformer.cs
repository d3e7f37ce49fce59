/*
 * Turns one Datahub artifact response into a FabricArtifact. Most fields are copied as they are.
 * The workspace name, artifact type, TDS endpoint, owner name and last refresh time are worked out
 * from numeric codes, nested JSON strings and a "/Date(ms)/" timestamp. Each parse helper returns
 * null or a fallback instead of throwing when its input cannot be read.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using WelriTia.Shared.Infrastructure.Fabric.Models;
using WelriTia.Shared.Localization;

namespace WelriTia.Shared.Infrastructure.Fabric.Transformers;

internal static class ArtifactTransformer
{
    public static FabricArtifact ToFabricArtifact(this ArtifactResponse artifactResponse)
    {
        var id = artifactResponse.ArtifactObjectId;
        var name = artifactResponse.DisplayName;
        var workspaceId = artifactResponse.WorkspaceObjectId;
        // Workspace type 0 shows the localized personal-workspace label instead of the name in the
        // response.
        var workspaceName = artifactResponse.WorkspaceType == 0 ? Strings.MyWorkspace : artifactResponse.WorkspaceName;
        var type = GetArtifactType(artifactResponse);
        var tdsEndpoint = GetTdsEndpoint(artifactResponse);
        // string.Join treats null parts as empty strings. A given name "A" with no family name
        // gives "A " and then "A" after Trim. If both parts are null, the result is an empty
        // string.
        var ownerName = string.Join(" ", [artifactResponse.OwnerUser?.GivenName, artifactResponse.OwnerUser?.FamilyName]).Trim();
        var lastRefreshTime = ParseDateTime(artifactResponse.LastRefreshTime);

        return new FabricArtifact(id, name, workspaceId, workspaceName, type, tdsEndpoint, ownerName, lastRefreshTime);
    }

    [Localizable(false)]
    static DateTime? ParseDateTime(string input)
    {
        // The slice [6..^2] removes the six-character "/Date(" prefix and the two-character ")/"
        // suffix. For example, "/Date(86400000)/" leaves 86400000 ms, which is one day after the
        // Unix epoch in UTC. Any other shape, or text that is not a number, returns null.
        if (input.StartsWith("/Date(") && input.EndsWith(")/") && long.TryParse(input[6..^2], out var milliseconds))
        {
            var dateTimeOffset = DateTimeOffset.FromUnixTimeMilliseconds(milliseconds);
            var dateTime = dateTimeOffset.UtcDateTime;

            // Results before 1900 count as "no refresh time". A Unix epoch value of 0 falls in
            // 1970, so it is kept.
            if (dateTime.Year < 1900)
                return null;

            return dateTime;
        }

        return null;
    }

    [Localizable(false)]
    static ArtifactType GetArtifactType(ArtifactResponse artifactResponse)
    {
        // The numeric type code decides first. Code 3 uses the package type, and code 11 uses the
        // datamart type. The nested string subtype is read only for other codes.
        var type = artifactResponse.ArtifactType;
        var subType = artifactResponse.Artifact.ArtifactType;

        // SemanticModel
        if (type == 3)
            return artifactResponse.Artifact.PackageType == 11 ? ArtifactType.SemanticModelDefault : ArtifactType.SemanticModel;

        // Datamart / Warehouse
        if (type == 11)
            return artifactResponse.Artifact.DatamartType == 1 ? ArtifactType.Datamart : ArtifactType.Warehouse;

        // A subtype this switch does not know maps to Unknown instead of throwing.
        return subType switch
        {
            "SQLDbNative" => ArtifactType.SqlDatabase,
            "Lakehouse" => ArtifactType.Lakehouse,
            "SqlAnalyticsEndpoint" => ArtifactType.SqlAnalyticsEndpoint,
            "Warehouse" => ArtifactType.Warehouse,
            "MountedRelationalDatabase" => ArtifactType.MirroredDatabase,
            "DatabricksCatalog" => ArtifactType.MirroredAzureDatabricksCatalog,
            _ => ArtifactType.Unknown,
        };
    }

    /// <summary>
    /// Sources are tried in this order: dwProperties, connectionInfo, warehouseProperties, then the
    /// plain TdsEndpoint, then DnsConnectionString. The first JSON string that deserializes wins,
    /// even if the endpoint property inside it is null.
    /// </summary>
    static string GetTdsEndpoint(ArtifactResponse artifactResponse)
    {
        // Null input, malformed JSON and a JSON null literal all return false. The exception is
        // swallowed, so the caller moves on to the next source.
        static bool TryDeserialize<T>(string? json, out T? result)
        {
            result = default;
            if (json == null)
                return false;

            try
            {
                result = JsonSerializer.Deserialize<T>(json, JsonHelper.DefaultSerializerOptions);
                return result != null;
            }
            catch
            {
                result = default;
                return false;
            }
        }

        // Try deserialization of dwProperties (SQLDbNative, Datamart, Warehouse)
        if (TryDeserialize<DwProperties>(artifactResponse.Artifact.ExtendedProperties?.DwProperties, out var dwProperties))
            return dwProperties!.TdsEndpoint!;

        // Try deserialization of connectionInfo (Lakehouse)
        if (TryDeserialize<ConnectionInfo>(artifactResponse.Artifact.ExtendedProperties?.ConnectionInfo, out var connectionInfo))
            return connectionInfo!.HostName!;

        // Try deserialization of warehouseProperties (Warehouse)
        if (TryDeserialize<DwProperties>(artifactResponse.Artifact.ExtendedProperties?.WarehouseProperties, out dwProperties))
            return dwProperties!.TdsEndpoint!;

        // If both fallbacks are absent, the method returns null.
        return artifactResponse.Artifact.TdsEndpoint ?? artifactResponse.Artifact.ExtendedProperties?.DnsConnectionString!;
    }
}
