/*
 * Wraps a DAX Optimizer runtime client with helpers that collect full lists from paged endpoints,
 * download and import a VPAX file, and look up the newest analysis job for a VPAX. Each list
 * helper first calls with no page filter, then calls again with the previous page's continuation
 * token until that token is null or empty, appending each page's Data in order. Recommendations
 * are converted to the app's own view-model record as they are collected. GetJobAsync pages
 * through the jobs, takes the newest, unzips its result file when it has completed, and returns
 * the status and analysis together as an AnalysisJob.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;
using WelriTia.Shared.ViewModels.DaxOptimizer;
using Dax.Optimizer.Client.Runtime;
using Dax.Optimizer.Client.Runtime.Api;
using Dax.Vpax.Tools;
using System.IO.Compression;
using Contract = Dax.Optimizer.Client.Runtime.Api.Contract;
using Workspace = Dax.Optimizer.Client.Runtime.Api.Workspace;
using WorkspaceModel = Dax.Optimizer.Client.Runtime.Api.WorkspaceModel;

namespace WelriTia.Shared.Services.DaxOptimizer;

// Inside the namespace, so it wins over WelriTia.Shared.Services.JobStatus (the refresh queue's).
using JobStatus = Dax.Optimizer.Client.Runtime.Api.JobStatus;

/// <summary>
/// Extension methods on DaxOptimizerRuntimeClient, so callers invoke them as if they were members
/// of the client.
/// </summary>
internal static class DaxOptimizerRuntimeClientExtension
{
    /// <summary>
    /// Downloads one VPAX by workspace, model and VPAX id and imports it into VpaxContent.
    /// </summary>
    public static async Task<VpaxTools.VpaxContent> GetVpaxAsync(this DaxOptimizerRuntimeClient runtimeClient, string workspaceId, string modelId, string vpaxId, CancellationToken cancellationToken = default)
    {
        // The download stream is disposed when this method returns, so ImportVpax has to finish
        // reading it before then.
        using var vpaxStream = await runtimeClient.Vpax.GetVpaxFileAsync(workspaceId, modelId, vpaxId, cancellationToken).ConfigureAwait(false);
        return VpaxTools.ImportVpax(vpaxStream, false);
    }

    /// <summary>
    /// Returns every model in the workspace, in the order the pages arrive.
    /// </summary>
    public static async Task<List<WorkspaceModel>> GetModelsAsync(this DaxOptimizerRuntimeClient runtimeClient, string workspaceId, CancellationToken cancellationToken = default)
    {
        var models = new List<WorkspaceModel>();
        // A null filter asks for the first page.
        var modelsPage = await runtimeClient.Workspace.GetWorkspaceModelsAsync(workspaceId, null, cancellationToken).ConfigureAwait(false);
        models.AddRange(modelsPage.Data);
        // Each request depends on the token from the one before it, so pages are fetched one after
        // another and never in parallel.
        while (!string.IsNullOrEmpty(modelsPage.ContinuationToken))
        {
            // Only the continuation token is set in the filter; the first argument stays null.
            modelsPage = await runtimeClient.Workspace.GetWorkspaceModelsAsync(workspaceId, new Dax.Optimizer.Client.Core.PageFilter(null, modelsPage.ContinuationToken), cancellationToken).ConfigureAwait(false);
            models.AddRange(modelsPage.Data);
        }
        return models;
    }

    /// <summary>
    /// Same paging loop as GetModelsAsync, over the account's memberships, with no workspace scope.
    /// </summary>
    public static async Task<List<VirtualMembership>> GetAccountMembershipsAsync(this DaxOptimizerRuntimeClient runtimeClient, CancellationToken cancellationToken = default)
    {
        var accountMemberships = new List<VirtualMembership>();
        var accountMembershipsPage = await runtimeClient.Account.GetAccountMembershipsAsync(null, cancellationToken).ConfigureAwait(false);
        accountMemberships.AddRange(accountMembershipsPage.Data);
        while (!string.IsNullOrEmpty(accountMembershipsPage.ContinuationToken))
        {
            accountMembershipsPage = await runtimeClient.Account.GetAccountMembershipsAsync(new Dax.Optimizer.Client.Core.PageFilter(null, accountMembershipsPage.ContinuationToken), cancellationToken).ConfigureAwait(false);
            accountMemberships.AddRange(accountMembershipsPage.Data);
        }
        return accountMemberships;
    }

    /// <summary>
    /// Same paging loop, over all workspaces the client can list.
    /// </summary>
    public static async Task<List<Workspace>> GetWorkspacesAsync(this DaxOptimizerRuntimeClient runtimeClient, CancellationToken cancellationToken = default)
    {
        var workspaces = new List<Workspace>();
        var workspacesPage = await runtimeClient.Workspace.GetWorkspacesAsync(null, cancellationToken).ConfigureAwait(false);
        workspaces.AddRange(workspacesPage.Data);
        while (!string.IsNullOrEmpty(workspacesPage.ContinuationToken))
        {
            workspacesPage = await runtimeClient.Workspace.GetWorkspacesAsync(new Dax.Optimizer.Client.Core.PageFilter(null, workspacesPage.ContinuationToken), cancellationToken).ConfigureAwait(false);
            workspaces.AddRange(workspacesPage.Data);
        }
        return workspaces;
    }

    /// <summary>
    /// Same paging loop, over contracts.
    /// </summary>
    public static async Task<List<Contract>> GetContractsAsync(this DaxOptimizerRuntimeClient runtimeClient, CancellationToken cancellationToken = default)
    {
        var contracts = new List<Contract>();
        var contractsPage = await runtimeClient.Contract.GetContractsAsync(null, cancellationToken).ConfigureAwait(false);
        contracts.AddRange(contractsPage.Data);
        while (!string.IsNullOrEmpty(contractsPage.ContinuationToken))
        {
            contractsPage = await runtimeClient.Contract.GetContractsAsync(new Dax.Optimizer.Client.Core.PageFilter(null, contractsPage.ContinuationToken), cancellationToken).ConfigureAwait(false);
            contracts.AddRange(contractsPage.Data);
        }
        return contracts;
    }

    /// <summary>
    /// Same paging loop, over the VPAX files stored for one model in one workspace.
    /// </summary>
    public static async Task<List<Vpax>> GetVpaxsAsync(this DaxOptimizerRuntimeClient runtimeClient, string workspaceId, string modelId, CancellationToken cancellationToken = default)
    {
        var vpaxs = new List<Vpax>();
        var vpaxsPage = await runtimeClient.Vpax.GetVpaxsAsync(workspaceId, modelId, null, cancellationToken).ConfigureAwait(false);
        vpaxs.AddRange(vpaxsPage.Data);
        while (!string.IsNullOrEmpty(vpaxsPage.ContinuationToken))
        {
            vpaxsPage = await runtimeClient.Vpax.GetVpaxsAsync(workspaceId, modelId, new Dax.Optimizer.Client.Core.PageFilter(null, vpaxsPage.ContinuationToken), cancellationToken).ConfigureAwait(false);
            vpaxs.AddRange(vpaxsPage.Data);
        }
        return vpaxs;
    }

    /// <summary>
    /// Same paging loop, but each recommendation is converted with ToClientRecommendation before it
    /// is added, so the result holds view-model records only.
    /// </summary>
    public static async Task<List<WelriTia.Shared.ViewModels.DaxOptimizer.Recommendation>> GetRecommendationsAsync(this DaxOptimizerRuntimeClient runtimeClient, string workspaceId, string modelId, CancellationToken cancellationToken = default)
    {
        var recommendations = new List<WelriTia.Shared.ViewModels.DaxOptimizer.Recommendation>();
        var recommendationsPage = await runtimeClient.Recommendation.GetRecommendationsAsync(workspaceId, modelId, null, cancellationToken).ConfigureAwait(false);
        recommendations.AddRange(recommendationsPage.Data.Select(ToClientRecommendation));
        while (!string.IsNullOrEmpty(recommendationsPage.ContinuationToken))
        {
            recommendationsPage = await runtimeClient.Recommendation.GetRecommendationsAsync(workspaceId, modelId, new Dax.Optimizer.Client.Core.PageFilter(null, recommendationsPage.ContinuationToken), cancellationToken).ConfigureAwait(false);
            recommendations.AddRange(recommendationsPage.Data.Select(ToClientRecommendation));
        }
        return recommendations;
    }

    /// <summary>
    /// Copies ETag, Fingerprint and FixedVpaxId across unchanged and turns the two nullable flags
    /// into plain booleans.
    /// </summary>
    public static WelriTia.Shared.ViewModels.DaxOptimizer.Recommendation ToClientRecommendation(this Dax.Optimizer.Client.Runtime.Api.Recommendation recommendation)
    {
        // A null flag becomes false through GetValueOrDefault; for example IsFixed null and
        // IsIgnored true give isFixed false and isIgnored true.
        bool? isIgnored = recommendation.IsIgnored;
        bool? isFixed = recommendation.IsFixed;
        return new WelriTia.Shared.ViewModels.DaxOptimizer.Recommendation(recommendation.ETag, recommendation.Fingerprint, isFixed.GetValueOrDefault(), isIgnored.GetValueOrDefault(), recommendation.FixedVpaxId);
    }

    /// <summary>
    /// Reads every job for the VPAX, keeps only the newest, and turns it into an AnalysisJob with a
    /// status and, when the result can be read, the parsed analysis.
    /// </summary>
    public static async Task<AnalysisJob> GetJobAsync(this DaxOptimizerRuntimeClient runtimeClient, string workspaceId, string modelId, string vpaxId, CancellationToken cancellationToken = default)
    {
        var jobs = new List<Job>();
        var jobsPage = await runtimeClient.Job.GetJobsAsync(workspaceId, modelId, vpaxId, null, cancellationToken).ConfigureAwait(false);
        jobs.AddRange(jobsPage.Data);
        while (!string.IsNullOrEmpty(jobsPage.ContinuationToken))
        {
            jobsPage = await runtimeClient.Job.GetJobsAsync(workspaceId, modelId, vpaxId, new Dax.Optimizer.Client.Core.PageFilter(null, jobsPage.ContinuationToken), cancellationToken).ConfigureAwait(false);
            jobs.AddRange(jobsPage.Data);
        }
        // The newest job is chosen by CreatedOn; with no jobs this is null. OrderByDescending is
        // stable, so among jobs with equal CreatedOn the first one listed wins.
        var latestJob = jobs.OrderByDescending(j => j.CreatedOn).FirstOrDefault();
        if (latestJob != null)
        {
            JobStatus? status = latestJob.Status;
            // Only a completed job has a result file to download; every other status goes straight
            // to the status mapping at the end.
            if (status == JobStatus.Completed)
            {
                var stream = await runtimeClient.Job.GetJobFileAsync(workspaceId, modelId, vpaxId, latestJob.Id, false, cancellationToken).ConfigureAwait(false);
                // Disposes the downloaded stream once the archive that reads from it has been
                // disposed.
                using (stream)
                {
                    using var archive = new ZipArchive(stream, ZipArchiveMode.Read);
                    // The analysis is read from the DaxOptimizer.json entry of the zip. If that
                    // entry is absent, control falls through to the final return, which reports
                    // Analyzed with a null Analysis.
                    var entry = archive.GetEntry("DaxOptimizer.json");
                    if (entry != null)
                    {
                        using (var entryStream = entry.Open())
                        {
                            // Returning from inside the using blocks still disposes the entry
                            // stream, the archive and the download stream.
                            var analysis = Dax.Optimizer.Contracts.ModelAnalysis.DeserializeFrom(entryStream, false);
                            AnalysisJob analysisJob = new AnalysisJob(VersionStatus.Analyzed, analysis);
                            return analysisJob;
                        }
                    }
                }
            }
        }
        // Maps the newest job to a version status with no analysis: no job gives NotYetAnalyzed,
        // Completed gives Analyzed (reached only when the result entry was missing), Failed gives
        // Failed, Queued gives AnalysisInProgress, and any other value gives Failed.
        return new AnalysisJob(latestJob == null ? VersionStatus.NotYetAnalyzed : latestJob.Status.GetValueOrDefault() == JobStatus.Completed ? VersionStatus.Analyzed : latestJob.Status.GetValueOrDefault() == JobStatus.Failed ? VersionStatus.Failed : latestJob.Status.GetValueOrDefault() == JobStatus.Queued ? VersionStatus.AnalysisInProgress : VersionStatus.Failed, (Dax.Optimizer.Contracts.ModelAnalysis)null);
    }
}

/// <summary>
/// Pairs a version status with the parsed analysis; Analysis is non-null only when a completed
/// job's DaxOptimizer.json was read.
/// </summary>
internal record AnalysisJob(VersionStatus Status, Dax.Optimizer.Contracts.ModelAnalysis Analysis);
