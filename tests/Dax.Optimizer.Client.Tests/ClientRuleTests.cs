/*
 * Tests the runtime client's requests and error handling against a Recorder handler that answers
 * every call with one fixed response, so headers, URIs and exception types can be checked without
 * a network. Two tests instead use the shared ServiceFixture, which xUnit creates once for the
 * whole class, to check refusals coming from a running service: a wrong token and an expired
 * contract. Each client must be connected before its operations are called.
 */
using System.Net;
using System.Text;
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Runtime;
using Dax.Optimizer.Client.Runtime.Api;
using Xunit;

namespace Dax.Optimizer.Client.Tests;

/// <summary>The request and error rules the jobs rest on: sign-in header, impersonation, paging, errors.</summary>
public class ClientRuleTests : IClassFixture<ServiceFixture>
{
    private readonly ServiceFixture _fixture;

    public ClientRuleTests(ServiceFixture fixture) => _fixture = fixture;

    /// <summary>Answers every request with one fixed response and keeps the requests.</summary>
    private sealed class Recorder(HttpStatusCode status, string body, string mediaType = "application/json") : HttpMessageHandler
    {
        public List<HttpRequestMessage> Requests { get; } = new();

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Requests.Add(request);
            return Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body, Encoding.UTF8, mediaType) });
        }
    }

    private static async Task<DaxOptimizerRuntimeClient> ConnectAsync(Recorder recorder, string clientId = "id", string secret = "secret")
    {
        var client = new DaxOptimizerRuntimeClient(DaxOptimizerClientSettings.CreatePersonalAccessTokenSettings(clientId, secret), recorder);
        // Port 1 is never contacted: requests go to the recorder, and connecting sends none, as
        // the single recorded request in the next test shows.
        await client.ConnectAsync(new DaxOptimizerEnvironment { ServiceUri = "http://127.0.0.1:1/runtime/" });
        return client;
    }

    [Fact]
    public async Task SendsEscapedPersonalAccessTokenAsBasicHeader()
    {
        var recorder = new Recorder(HttpStatusCode.OK, "{}");
        var client = await ConnectAsync(recorder, "a:b", "pw");

        await client.Account.GetAccountAsync();

        var request = recorder.Requests.Single();
        // The trailing slash in the service URI keeps the runtime segment, with v1/account added
        // after it.
        Assert.Equal("http://127.0.0.1:1/runtime/v1/account", request.RequestUri.ToString());
        Assert.Equal("Basic", request.Headers.Authorization.Scheme);
        // The client id a:b is escaped to a%3Ab so its colon cannot be read as the separator,
        // giving a%3Ab:pw before Base64 encoding.
        Assert.Equal("a%3Ab:pw", Encoding.UTF8.GetString(Convert.FromBase64String(request.Headers.Authorization.Parameter)));
    }

    [Fact]
    public async Task ImpersonationKeyIsSentUntilUndone()
    {
        var recorder = new Recorder(HttpStatusCode.OK, "{}");
        var client = await ConnectAsync(recorder);

        client.Impersonate("key-1");
        await client.Account.GetAccountAsync();
        client.UndoImpersonate();
        await client.Account.GetAccountAsync();

        // The key goes on each request made while impersonating and is gone from those after
        // UndoImpersonate.
        Assert.Equal(new[] { "key-1" }, recorder.Requests[0].Headers.GetValues("X-Impersonation-Key"));
        Assert.False(recorder.Requests[1].Headers.Contains("X-Impersonation-Key"));
        Assert.Throws<ArgumentNullException>(() => client.Impersonate(null!));
    }

    [Fact]
    public async Task OperationBeforeConnectFails()
    {
        var client = new DaxOptimizerRuntimeClient(DaxOptimizerClientSettings.CreatePersonalAccessTokenSettings("id", "secret"), new Recorder(HttpStatusCode.OK, "{}"));

        // The client was never connected, so the call throws before any request is made.
        await Assert.ThrowsAsync<InvalidOperationException>(() => client.Account.GetAccountAsync());
    }

    [Fact]
    public async Task ErrorWithoutProblemDetailsIsPlainClientApiException()
    {
        var client = await ConnectAsync(new Recorder(HttpStatusCode.BadGateway, "<html>gateway</html>", "text/html"));

        var error = await Assert.ThrowsAsync<ClientApiException>(() => client.Account.GetAccountAsync());

        // An exact type check: a non-JSON error body gives the base ClientApiException, not a
        // problem-details subtype.
        Assert.IsType<ClientApiException>(error);
        Assert.Equal(502, error.StatusCode);
        // The body is kept verbatim along with the 502 status.
        Assert.Equal("<html>gateway</html>", error.Response);
    }

    [Fact]
    public async Task AcceptedJobVpaxExportGivesNoStreamButVpaxDownloadFails()
    {
        var client = await ConnectAsync(new Recorder(HttpStatusCode.Accepted, ""));

        // With 202 Accepted and an empty body, exporting the job's VPAX gives null, while
        // downloading a stored VPAX throws.
        Assert.Null(await client.Job.GetJobFileAsync("w", "m", "v", "j", exportVpax: true));
        await Assert.ThrowsAsync<ClientApiException>(() => client.Vpax.GetVpaxFileAsync("w", "m", "v"));
    }

    [Fact]
    public async Task PathSegmentsAreEscapedAndPagingGoesInTheQuery()
    {
        // One item with id v, plus the token t2 for the next page.
        var recorder = new Recorder(HttpStatusCode.OK, "{\"data\":[{\"id\":\"v\",\"createdOn\":\"2024-01-02T03:04:05+00:00\"}],\"continuationToken\":\"t2\"}");
        var client = await ConnectAsync(recorder);

        var page = await client.Vpax.GetVpaxsAsync("w/1", "m?2", new PageFilter(5, "t 1"));

        // w/1 becomes w%2F1 and m?2 becomes m%3F2, so each stays a single path segment, and
        // PageFilter(5, "t 1") becomes maxRows=5 and continuationToken=t%201.
        Assert.Equal("/runtime/v1/vpax/w%2F1/m%3F2?maxRows=5&continuationToken=t%201", recorder.Requests.Single().RequestUri.PathAndQuery);
        Assert.Equal(("v", "t2"), (page.Data.Single().Id, page.ContinuationToken));
    }

    [Fact]
    public async Task WrongTokenIsRefusedWithProblemDetails()
    {
        var client = new Dax.Optimizer.Client.Licensing.DaxOptimizerLicensingClient(ServiceFixture.Token("wrong"));
        await client.ConnectAsync(_fixture.Licensing);

        var error = await Assert.ThrowsAsync<Dax.Optimizer.Client.Licensing.Api.ApiException<ProblemDetails>>(() => client.Account.GetAccountAsync());

        // The licensing service refuses the token with 401 and a problem-details title of
        // Unauthorized.
        Assert.Equal((401, "Unauthorized"), (error.StatusCode, error.Result.Title));
    }

    [Fact]
    public async Task ExpiredContractRefusesJob()
    {
        var runtime = await _fixture.ConnectRuntimeAsync();
        // The contract runs out two seconds from now, so the model and VPAX are created within it
        // and the delay below passes its end by half a second.
        var contractId = _fixture.Service.GrantContract(ServiceFixture.Username, DateTimeOffset.UtcNow.AddSeconds(2));
        var model = await runtime.Model.CreateModelAsync(contractId, new CreateModelRequest { Name = "Expiring" });
        var vpax = await runtime.Vpax.CreateVpaxAsync(model.WorkspaceId, model.Id, new CreateVpaxRequest { File = ServiceFixture.Vpax() });
        await Task.Delay(2500);

        var error = await Assert.ThrowsAsync<ApiException<ProblemDetails>>(() => runtime.Job.CreateJobAsync(model.WorkspaceId, model.Id, vpax.Id));

        // Creating a job under the expired contract is refused with 403.
        Assert.Equal(403, error.StatusCode);
    }
}
