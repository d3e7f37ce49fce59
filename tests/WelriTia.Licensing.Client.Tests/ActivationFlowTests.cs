/*
 * Exercises the activation flow against a local server from the class fixture, and that server
 * refuses every request. Each test gets a new ActivationFlow over a real LicenseService and the
 * registry store. The constructor resets the flow first, so values left behind by an earlier test
 * are cleared. Tests drive the flow's states and check both flow.State and what reached the store.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WelriTia.Licensing.Client.Tests;

/// <summary>
/// The activation jobs as the program joins them (ActivationFlow over LicenseService and the HKCU
/// LicenseRegistryService), against the licence server stand-in, which refuses everything.
/// </summary>
public class ActivationFlowTests : IClassFixture<LicenseServerFixture>
{
    static readonly Version AppVersion = new Version(3, 0, 0);
    readonly LicenseServerFixture server;
    readonly LicenseRegistryService registry = new LicenseRegistryService();
    readonly ActivationFlow flow;

    public ActivationFlowTests(LicenseServerFixture server)
    {
        this.server = server;
        flow = new ActivationFlow(AppVersion, new LicenseService(), registry);
        // Reset is async and xUnit constructors cannot await, so Wait blocks until the stored
        // values are cleared.
        flow.Reset().Wait();
    }

    [Fact]
    public async Task RunAsync_WithoutValidKey_IsNotActivated()
    {
        Assert.Equal(ActivationState.NeedsLicenseKey, await flow.RunAsync());

        // Setting LicenseKey on the flow writes it straight through to the store. This key has the
        // right shape but fails the key check, so RunAsync reports LicenseInvalid and nothing is
        // activated.
        flow.LicenseKey = "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY";
        Assert.Equal("ABCDE-FGHIJ-KLMNO-PQRST-UVWXY", registry.LicenseKey);
        Assert.Equal(ActivationState.LicenseInvalid, await flow.RunAsync());
        Assert.Null(flow.ActivationInfo);
        Assert.Null(registry.Activation);
    }

    [Fact]
    public async Task RequestTrialAsync_IsRefusedByServer()
    {
        await flow.RequestTrialAsync();
        Assert.Equal(ActivationState.NeedsUserMail, flow.State);

        flow.UserMail = "someone@localhost";
        await flow.RequestTrialAsync();
        // The server's refusal leaves the flow waiting for manual activation, with the error kept
        // in LastError and no key or activation stored.
        Assert.Equal(ActivationState.ManualActivationRequired, flow.State);
        Assert.IsType<UpgradeNeededException>(flow.LastError); // TrialNotAvailable is no error reason the flow maps
        Assert.Null(flow.LicenseKey);
        Assert.Null(registry.Activation);
    }

    [Fact]
    public async Task ManualActivationAsync_RejectsRefusalAndForgedKey()
    {
        // The server's refusal carries no activation key.
        await flow.ManualActivationAsync("{\"Status\":\"Error\",\"Reason\":\"InvalidLicenseKey\"}");
        Assert.Equal(ActivationState.ManualActivationRequired, flow.State);

        // A well-formed key whose signature does not match its payload.
        var payload = new JObject { ["v"] = 2, ["b"] = AppVersion.ToString(), ["t"] = "Enterprise", ["z"] = MachineInfo.GetMachineHash(), ["x"] = DateTime.UtcNow.AddYears(1), ["c"] = DateTime.UtcNow.AddYears(1) };
        // The forged key is a 128-byte signature block in base64 followed by the base64 of the
        // UTF-16 payload JSON. GetActivationInfo throws on it, and the flow stays in manual
        // activation.
        var forged = Convert.ToBase64String(new byte[128]) + Convert.ToBase64String(Encoding.Unicode.GetBytes(payload.ToString()));
        Assert.Throws<ActivationFailedException>(() => ActivationManager.GetActivationInfo(forged));
        await flow.ManualActivationAsync(forged);
        Assert.Equal(ActivationState.ManualActivationRequired, flow.State);
        Assert.Null(flow.ActivationInfo);
        Assert.Null(registry.Activation);
    }

    [Fact]
    public async Task GetManualActivationUrlAsync_CarriesEncryptedInstallation()
    {
        flow.LicenseKey = "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY";
        flow.UserMail = "someone@localhost";
        // The URL targets the ActivateLicense path on the fixture server and carries the key, the
        // mail and an encrypted installation record as query values.
        var url = new Uri(await flow.GetManualActivationUrlAsync());

        Assert.Equal(server.BaseUrl + "/ActivateLicense", url.GetLeftPart(UriPartial.Path));
        var query = System.Web.HttpUtility.ParseQueryString(url.Query);
        Assert.Equal("ABCDE-FGHIJ-KLMNO-PQRST-UVWXY", query["licenseKey"]);
        Assert.Equal("someone@localhost", query["userMail"]);
        // installationKey is base64 over the UTF-8 bytes of the cipher text. It is decoded twice:
        // from base64 to text, then through StringCipher to JSON holding the machine hash, version
        // and installation date.
        var encrypted = Encoding.UTF8.GetString(Convert.FromBase64String(query["installationKey"]));
        var installation = JObject.Parse(StringCipher.Decrypt(encrypted, new string('\0', 32)));
        Assert.Equal(MachineInfo.GetMachineHash(), (string)installation["h"]);
        Assert.Equal(AppVersion.ToString(), (string)installation["t"]);
        Assert.Equal(registry.InstallationDate, (long)installation["d"]);
    }

    [Fact]
    public async Task Reset_ClearsTheStore()
    {
        flow.LicenseKey = "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY";
        flow.UserMail = "someone@localhost";
        // A stale activation is put in the store so the test shows that Reset clears it along with
        // the key and the user.
        registry.Activation = "stale";

        await flow.Reset();

        Assert.Equal(ActivationState.NotChecked, flow.State);
        Assert.Null(registry.LicenseKey);
        Assert.Null(registry.User);
        Assert.Null(registry.Activation);
    }

    [Fact]
    public async Task LicenseService_EveryEndpointRefuses()
    {
        var service = new LicenseService();
        const string key = "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY";
        var install = await flow.GetInstallationKeyAsync();

        // Every endpoint answers with its own refusal shape: an invalid licence, an error status
        // with no key, a licence that is not valid, no tax info added, and an error with no code.
        Assert.False((await service.CheckLicense(key)).IsValid);
        var activation = await service.Activate(key, install);
        Assert.Equal(ActivationStatus.Error, activation.Status);
        Assert.Null(activation.ActivationKey);
        Assert.False((await service.CheckIn(key, install)).LicenseValid);
        Assert.False((await service.TaxInfo(key, "someone@localhost", null, null, "DK")).TaxInfoAdded);
        var code = await service.GetRedemptionCode(key, "someone@localhost", ThirdPartyService.DaxOptimizer);
        Assert.Equal(RedemptionCodeStatus.Error, code.Status);
        Assert.Null(code.RedemptionCode);
    }
}
