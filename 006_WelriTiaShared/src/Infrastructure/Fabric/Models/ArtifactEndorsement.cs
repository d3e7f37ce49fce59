/*
 * Internal positional record of an artifact's ids, publish time and numeric stage, status and type
 * codes; only WorkspaceObjectId may be null.
 */
using System;

namespace WelriTia.Shared.Infrastructure.Fabric.Models;

record ArtifactEndorsement
    (
    long ArtifactId,
    Guid ArtifactObjectId,
    long OrganizationalGalleryItemId,
    Guid OrganizationalGalleryItemObjectId,
    DateTimeOffset PublishTime,
    long Stage,
    long Status,
    long ArtifactType,
    string? WorkspaceObjectId,
    long WorkspaceType
    );
