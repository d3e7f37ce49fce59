/*
 * Pulls the ProblemDetails payload out of the runtime or licensing client API exceptions and
 * returns it through an out parameter.
 */
using System;
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Licensing.Api;
using ProblemDetails = Dax.Optimizer.Client.Core.ProblemDetails;

namespace WelriTia.Shared.Services.DaxOptimizer;

internal static class DaxOptimizerExceptionHelper
{
    public static bool HasDetails(this Exception ex, out ProblemDetails details)
    {
        if (ex is Dax.Optimizer.Client.Runtime.Api.ApiException<ProblemDetails> runtimeApiException)
        {
            details = runtimeApiException.Result;
            return true;
        }

        if (ex is Dax.Optimizer.Client.Licensing.Api.ApiException<ProblemDetails> licensingApiException)
        {
            details = licensingApiException.Result;
            return true;
        }

        // Any other exception type, including a null reference, returns false and sets details to
        // null.
        details = null;
        return false;
    }
}
