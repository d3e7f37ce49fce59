/*
 * Lists the known Power BI API host URLs. Builds a PowerBIClient from an access token the caller
 * already has and the base URL stored in preferences.
 */
using System;
using System.Net.Http.Headers;
using Microsoft.PowerBI.Api;
using Microsoft.PowerBI.Api.Models;
using WelriTia.Shared.Services;

namespace WelriTia.Shared.Infrastructure;

internal static class PowerBIClientHelper
{
    public static readonly string[] AvailableEndpoints = [
        "https://api.powerbi.com",
        "https://api.powerbigov.us",
        "https://api.high.powerbigov.us",
        "https://api.mil.powerbigov.us",
        "https://api.powerbi.de",
        "https://api.powerbi.cn"
    ];

    public static PowerBIClient GetClient(string accessToken, IPreferencesProvider preferences)
    {
        // The preference must be an absolute URI or the Uri constructor throws. It is not checked
        // against AvailableEndpoints.
        var url = new Uri(preferences.Current.PbiEndpointBaseUrl);

        var client = new PowerBIClient(accessToken, url);

        return client;
    }
}
