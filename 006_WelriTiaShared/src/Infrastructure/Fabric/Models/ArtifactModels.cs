/*
 * Positional records carry one artifact query, with type lists, paging, filters, ordering and two
 * integer settings, and each result, which pairs workspace fields with a nested Artifact, an owner
 * and an endorsement.
 */
using System;
using System.Collections.Generic;

namespace WelriTia.Shared.Infrastructure.Fabric.Models;

internal record ArtifactRequest(
    IList<string> SupportedTypes,
    IList<string> TridentSupportedTypes,
    int PageNumber,
    int PageSize,
    IList<object> Filters,
    string OrderBy,
    string OrderDirection,
    int GlobalPermissionsMask,
    int HostFamily
);

/// <summary>
/// LastRefreshTime stays a string, unlike Artifact.LastUpdatedDate, so it is not parsed as a date
/// here.
/// </summary>
internal record ArtifactResponse(
    Guid ArtifactObjectId,
    string DisplayName,
    int ArtifactType,
    Guid WorkspaceObjectId,
    string WorkspaceName,
    int WorkspaceType,
    Artifact Artifact,
    User OwnerUser,
    string LastRefreshTime,
    ArtifactEndorsement ArtifactEndorsement
);

/// <summary>
/// Every member except the strings can hold null, so a missing value reads as null rather than zero
/// or a default date.
/// </summary>
internal record Artifact(
    Guid? ObjectId,
    string ArtifactType,
    string Description,
    ExtendedProperties ExtendedProperties,
    DateTime? LastUpdatedDate,
    int? ModelFeatures,
    string ProvisionState,
    string DisplayName,
    string TdsEndpoint,
    int? DatamartType,
    int? PackageType
);
