/*
 * Runs the optimizer client end to end against the local service that ServiceFixture starts. The
 * first test uses only the licensing API; the others connect to the runtime API through
 * _fixture.ConnectRuntimeAsync and then work with workspaces, models, VPAX uploads and jobs. Each
 * model is created under a contract granted for the fixture's username, because creating a model
 * without one is refused with 403, as the last test shows. The job tests unzip the file that
 * GetJobFileAsync returns into a ModelAnalysis, and one of them restores real names from a
 * dictionary that it writes to a temp file and reads back.
 */
using System.IO.Compression;
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Licensing;
using Dax.Optimizer.Client.Runtime.Api;
using Dax.Optimizer.Contracts;
using Dax.Vpax.Obfuscator.Common;
using Xunit;

namespace Dax.Optimizer.Client.Tests;

/// <summary>One test per job, against the service stand-in.</summary>
public class JobTests : IClassFixture<ServiceFixture>
{
    /// <summary>
    /// A class fixture is one instance for every test in this class, so models and uploads made by
    /// one test stay in the service for the others.
    /// </summary>
    private readonly ServiceFixture _fixture;

    public JobTests(ServiceFixture fixture) => _fixture = fixture;

    [Fact]
    public async Task ConnectsWithPersonalAccessToken()
    {
        // Only the licensing API is connected here, with the fixture's personal access token, and
        // the account is read from that side.
        var client = new DaxOptimizerLicensingClient(ServiceFixture.Token());
        await client.ConnectAsync(_fixture.Licensing);

        var account = await client.Account.GetAccountAsync();

        Assert.Equal(ServiceFixture.Username, account.Username);
        // The account that the fixture added is expected to come back as verified.
        Assert.Equal(Dax.Optimizer.Client.Licensing.Api.AccountStatus.Verified, account.Status);
    }

    [Fact]
    public async Task ListsWorkspacesAndModels()
    {
        var runtime = await _fixture.ConnectRuntimeAsync();
        // The granted contract's id is what CreateModelAsync needs; a contract id that was never
        // granted gets a 403 instead.
        var contractId = _fixture.Service.GrantContract(ServiceFixture.Username, null);
        var model = await runtime.Model.CreateModelAsync(contractId, new CreateModelRequest { Name = "Listed" });

        // Single expects exactly one workspace, the personal one, no matter how many models
        // earlier tests have put into it.
        var workspace = (await runtime.Workspace.GetWorkspacesAsync()).Data.Single();
        var models = await runtime.Workspace.GetWorkspaceModelsAsync(workspace.Id);

        Assert.Equal(WorkspaceType.Personal, workspace.Type);
        // Contains is used rather than a count, because other tests in this class add their models
        // to the same workspace.
        Assert.Contains(models.Data, m => m.Id == model.Id && m.Name == "Listed" && m.ContractId == contractId);
    }

    [Fact]
    public async Task UploadsVpax()
    {
        var runtime = await _fixture.ConnectRuntimeAsync();
        var model = await runtime.Model.CreateModelAsync(_fixture.Service.GrantContract(ServiceFixture.Username, null), new CreateModelRequest { Name = "Upload" });
        var file = ServiceFixture.Vpax();

        // The file name, name and description given here are the values that the listed entry must
        // echo back.
        var vpax = await runtime.Vpax.CreateVpaxAsync(model.WorkspaceId, model.Id, new CreateVpaxRequest { File = file, FileName = "m.v1.vpax", Name = "v1", Description = "first" });

        // Single holds because each test creates its own model, so this model has only the one
        // upload.
        var listed = (await runtime.Vpax.GetVpaxsAsync(model.WorkspaceId, model.Id)).Data.Single();
        Assert.Equal((vpax.Id, "v1", "first", "m.v1.vpax"), (listed.Id, listed.Name, listed.Description, listed.FileName));
        using var stored = new MemoryStream();
        (await runtime.Vpax.GetVpaxFileAsync(model.WorkspaceId, model.Id, vpax.Id)).CopyTo(stored);
        Assert.Equal(file, stored.ToArray());
    }

    [Fact]
    public async Task CreatesJobAndDownloadsResult()
    {
        var runtime = await _fixture.ConnectRuntimeAsync();
        var model = await runtime.Model.CreateModelAsync(_fixture.Service.GrantContract(ServiceFixture.Username, null), new CreateModelRequest { Name = "Job" });
        // Only the file content is given; the job needs no name or file name.
        var vpax = await runtime.Vpax.CreateVpaxAsync(model.WorkspaceId, model.Id, new CreateVpaxRequest { File = ServiceFixture.Vpax() });

        // The job is expected to be Completed as soon as it is created, so the result is
        // downloaded without polling.
        var job = await runtime.Job.CreateJobAsync(model.WorkspaceId, model.Id, vpax.Id);
        using var result = await runtime.Job.GetJobFileAsync(model.WorkspaceId, model.Id, vpax.Id, job.Id);
        // The job result is a zip archive, and DeserializeFrom reads the analysis out of it.
        using var archive = new ZipArchive(result);

        Assert.Equal(JobStatus.Completed, job.Status);
        var analysis = ModelAnalysis.DeserializeFrom(archive);
        // The uploaded model holds exactly one measure, so the analysis has a single object, still
        // carrying the coded names T1 and M1 from the upload.
        var measure = Assert.Single(analysis.ObjectAnalyses);
        Assert.Equal(("T1", "M1", ObjectType.MeasureExpression), (measure.TableName, measure.ObjectName, measure.ObjectType));
    }

    [Fact]
    public async Task ReadsReportAndDeobfuscatesIt()
    {
        var runtime = await _fixture.ConnectRuntimeAsync();
        var model = await runtime.Model.CreateModelAsync(_fixture.Service.GrantContract(ServiceFixture.Username, null), new CreateModelRequest { Name = "Report" });
        var vpax = await runtime.Vpax.CreateVpaxAsync(model.WorkspaceId, model.Id, new CreateVpaxRequest { File = ServiceFixture.Vpax() });
        var job = await runtime.Job.CreateJobAsync(model.WorkspaceId, model.Id, vpax.Id);
        ModelAnalysis analysis;
        // The archive is disposed before names are restored, so the analysis must keep its own
        // copy of the data it read.
        using (var archive = new ZipArchive(await runtime.Job.GetJobFileAsync(model.WorkspaceId, model.Id, vpax.Id, job.Id)))
        {
            analysis = ModelAnalysis.DeserializeFrom(archive);
        }

        // GetTempFileName already creates the file, which is why the write below passes overwrite:
        // true.
        var path = Path.GetTempFileName();
        new ObfuscationDictionary("d1", new[] { new ObfuscationText("Sales", "T1"), new ObfuscationText("Total", "M1"), new ObfuscationText("Amount", "C1") }).WriteTo(path, overwrite: true);
        analysis.Deobfuscate(ObfuscationDictionary.ReadFrom(path));

        Assert.Equal(("Sales", "Total"), (analysis.ObjectAnalyses[0].TableName, analysis.ObjectAnalyses[0].ObjectName));
        // The expression SUM ( T1[C1] ) is rewritten token by token into SUM ( Sales[Amount] ).
        Assert.Equal("SUM ( Sales[Amount] )", analysis.ObjectAnalyses[0].Dax);
    }

    [Fact]
    public async Task ContractCheckRefusesWithoutContract()
    {
        var runtime = await _fixture.ConnectRuntimeAsync();

        // A random GUID stands for a contract that was never granted.
        var error = await Assert.ThrowsAsync<ApiException<ProblemDetails>>(
            () => runtime.Model.CreateModelAsync(Guid.NewGuid().ToString(), new CreateModelRequest { Name = "Unpaid" }));

        Assert.Equal(403, error.StatusCode);
        // The error body is parsed as ProblemDetails, and its title tells why the call was
        // refused.
        Assert.Equal("No active contract", error.Result.Title);
    }
}
