// Stand-in for the product's licence server (the licensing API that WelriTia.Licensing.Client calls),
// which can't be had here. It listens on 127.0.0.1, answers the GET endpoints the client calls with
// the JSON shapes the client reads, and ALWAYS refuses: its licence store is empty, so no key is
// valid, no trial is granted and no activation key is ever made.
// Start: dotnet run --project stubs/LicenseServer [-- http://127.0.0.1:5081/]
// Point the client at it: TE3_LicensingApiUrl=http://127.0.0.1:5081
using System.Net;
using System.Text;
using System.Text.Json;

namespace LicenseServer;

public static class Program
{
    public static void Main(string[] args)
    {
        var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5081/";
        using var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Console.WriteLine($"Licence server stand-in listening on {prefix} (refuses every request)");
        while (true)
        {
            var context = listener.GetContext();
            var (status, body) = Answer(context.Request.HttpMethod, context.Request.Url!.AbsolutePath, context.Request.QueryString);
            Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery} -> {status}");
            var bytes = Encoding.UTF8.GetBytes(body is null ? "" : JsonSerializer.Serialize(body));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }
    }

    // The endpoints and the parameters each one requires.
    static readonly Dictionary<string, string[]> Required = new(StringComparer.OrdinalIgnoreCase)
    {
        ["/CheckLicense"] = ["licenseKey"],
        ["/ActivateLicense"] = ["licenseKey", "requestId", "installationKey"],
        ["/RequestTrial"] = ["installationKey", "userMail"],
        ["/CheckIn"] = ["licenseKey", "requestId", "installationKey"],
        ["/Deactivate"] = ["installationKey"],
        ["/UpdateTaxInfo"] = ["licenseKey", "userMail", "country"],
        ["/GetRedemptionCode"] = ["licenseKey", "userMail", "thirdPartyService"],
    };

    public static (int Status, object? Body) Answer(string method, string path, System.Collections.Specialized.NameValueCollection query)
    {
        if (method != "GET") return (405, null);
        if (!Required.TryGetValue(path, out var required)) return (404, null);
        if (required.Any(p => string.IsNullOrEmpty(query[p]))) return (400, null);

        // The licence store is empty: every key and installation is unknown.
        return path.ToLowerInvariant() switch
        {
            "/checklicense" => (200, new { IsValid = false, IsMultiUser = false }),
            "/activatelicense" => (200, new { Status = "Error", Reason = "InvalidLicenseKey" }),
            "/requesttrial" => (200, new { Status = "Error", Reason = "TrialNotAvailable" }),
            "/checkin" => (200, new { LicenseValid = false }),
            "/deactivate" => (200, new { Status = "Error", Reason = "InvalidInstallationKey" }),
            "/updatetaxinfo" => (200, new { TaxInfoAdded = false, TaxInfoValidationError = "Other", TaxInfoValidationErrorMessage = "Unknown license key." }),
            _ => (200, new { ThirdPartyService = query["thirdPartyService"], RedemptionCode = (string?)null, Status = "Error", Reason = "InvalidLicenseKey" }),
        };
    }
}
