using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.PowerBI.Api.Models;
using WelriTia.Shared.Services.Connectivity.Models;
using Dataflow = Microsoft.PowerBI.Api.Models.Dataflow;

namespace WelriTia.Shared.Services.Connectivity.Dataflows;

/// <summary>
/// The methods take no workspace argument and use WorkspaceId instead, so set it and AccessToken
/// before calling them. Dataflows are found by Guid, but columns need the entity name as well. Each
/// call comes in a blocking and an async form.
/// </summary>
internal interface IDataflowsConnection : IAsyncDbConnection
{
    /// <summary>
    /// Gets/sets the access token used for authentication.
    /// </summary>
    string AccessToken { get; set; }

    /// <summary>
    /// Gets/sets the ID of the Workspace in which to look for Dataflows.
    /// </summary>
    Guid WorkspaceId { get; set; }

    /// <summary>
    /// Gets the details about the PowerBI Workspace.
    /// </summary>
    /// <returns>A <see cref="Group"/> object.</returns>
    Task<Group> GetWorkspaceAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets list of all available Dataflows for a given Workspace.
    /// </summary>
    IReadOnlyList<Dataflow> GetDataflows();

    /// <summary>
    /// Gets list of all available Dataflows for a given Workspace.
    /// </summary>
    Task<IReadOnlyList<Dataflow>> GetDataflowsAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets list of available Entities for a given Dataflow.
    /// </summary>
    IList<Entity> GetEntitiesByDataflow(Guid dataflowId);

    /// <summary>
    /// Gets list of available Entities for a given Dataflow.
    /// </summary>
    Task<IList<Entity>> GetEntitiesByDataflowAsync(Guid dataflowId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets list of available columns for a given Dataflow name and Entity name.
    /// </summary>
    IList<SourceColumnInfo> GetColumnsByDataflow(Guid dataflowId, string entityName);

    /// <summary>
    /// Gets list of available columns for a given Dataflow name and Entity name.
    /// </summary>
    Task<IList<SourceColumnInfo>> GetColumnsByDataflowAsync(Guid dataflowId, string entityName, CancellationToken cancellationToken = default);
}
