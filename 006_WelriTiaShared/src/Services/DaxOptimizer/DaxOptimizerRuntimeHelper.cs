/*
 * Converts a licensing Environment into the settings object that the optimizer runtime uses.
 */
using System;
using Dax.Optimizer.Client.Core;
using Environment = Dax.Optimizer.Client.Licensing.Api.Environment;

namespace WelriTia.Shared.Services.DaxOptimizer;

internal static class DaxOptimizerRuntimeHelper
{
    public static DaxOptimizerEnvironment ToOptimizerEnvironment(this Environment environment)
    {
        // The scope is built by appending "/Model.Optimize" to the resource id, so a resource id R
        // gives R/Model.Optimize. The redirect is always localhost.
        return new DaxOptimizerEnvironment
        {
            ClientId = environment.ClientId,
            AuthorityUri = environment.AuthorityUri,
            RedirectUri = "http://localhost",
            Scopes = new []{ environment.ResourceId + "/Model.Optimize" },
            ServiceUri = environment.ServiceUri,
        };
    }
}
