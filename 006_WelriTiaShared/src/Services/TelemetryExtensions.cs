/*
 * Builds string-keyed telemetry properties that describe a loaded tabular model and its server,
 * and wraps user actions so their outcome is reported through a TrackUserAction overload that
 * takes an outcome-returning delegate. GetModelTelemetry fills in the model facts and, when a
 * server is attached, passes the same dictionary to AddServerTelemetry. Database and server names
 * go through Crypto.Hash rather than being sent as they are. The wrappers turn bool, void,
 * value-returning and async delegates into that outcome form and carry any result out through a
 * captured local.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AnalysisServices.Tabular;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services;

[System.ComponentModel.Localizable(false)]
internal static class TelemetryExtensions
{
	public static IDictionary<string, string> GetModelTelemetry(this ITabularModelHandler? handler, string? databaseNameOverride = null)
    {
        // With no handler only SourceType is reported, as NoModel, so callers still get a
        // dictionary back.
        if (handler == null)
        {
            return new Dictionary<string, string>
            {
                ["SourceType"] = "NoModel"
            };
        }

        // When databaseNameOverride is given it is hashed in place of the handler's database name;
        // FirstTimeModelLoad is the opposite of HasWelriTiaTag.
        var properties = new Dictionary<string, string>
        {
            ["CompatibilityLevel"] = handler.GetCompatibilityLevel().ToString(),
            ["CompatibilityMode"] = handler.Database.CompatibilityMode.ToString(),
            ["IsPbiDesktop"] = handler.IsPbiDesktop().ToString(),
            ["SourceType"] = handler.SourceType.ToString(),
            ["TableCount"] = handler.Model.Tables.Count.ToString(),
            ["FirstTimeModelLoad"] = (!handler.HasWelriTiaTag()).ToString(),
            ["DatabaseNameSHA256"] = Crypto.Hash(databaseNameOverride ?? handler.Database.Name, true)
        };

        // Server keys are added only when the database reports a server.
        if (handler.Database.Server is { } tom)
            AddServerTelemetry(tom, properties);

        return properties;
    }

    public static void AddServerTelemetry(this Microsoft.AnalysisServices.Tabular.Server server, IDictionary<string, string> telemetryProps)
    {
        // Writes into the caller's dictionary and overwrites any entries that already use these
        // keys.
        telemetryProps["ServerVersion"] = server.Version;
        telemetryProps["ServerLocation"] = server.ServerLocation.ToString();
        telemetryProps["ServerProductLevel"] = server.ProductLevel;
        telemetryProps["ServerProductName"] = server.ProductName;
        telemetryProps["ServerEdition"] = server.Edition.ToString();
        telemetryProps["ServerNameSHA256"] = Crypto.Hash(server.Name, true);
    }

    public static bool TrackCancellableAction(this ITelemetry? telemetry, string userAction, Func<bool> action,
        IDictionary<string, string>? properties = null)
    {
        // True maps to Success and false to Cancelled; the method returns true only when the
        // reported outcome is Success.
        return telemetry.TrackUserAction(userAction, () => action() ? UserActionOutcome.Success : UserActionOutcome.Cancelled, properties) == UserActionOutcome.Success;
    }

    public static void TrackUserAction(this ITelemetry? telemetry, string userAction, Action action,
        IDictionary<string, string>? properties = null)
    {
        // Once the action returns, the outcome is Success; exceptions are not caught here.
        telemetry.TrackUserAction(userAction, () => { action(); return UserActionOutcome.Success; }, properties);
    }

    public static T TrackUserAction<T>(this ITelemetry? telemetry, string userAction, Func<T> action,
        IDictionary<string, string>? properties = null)
    {
        // The lambda assigns result; if the delegate never runs, default(T) is returned.
        var result = default(T);
        telemetry.TrackUserAction(userAction, () => { result = action(); return UserActionOutcome.Success; }, properties);
        return result;
    }

    public static async Task<T> TrackUserActionAsync<T>(this ITelemetry? telemetry, string userAction, Func<CancellationToken, Task<T>> action,
        IDictionary<string, string>? properties = null, CancellationToken cancellationToken = default)
    {
        var result = default(T);
        await telemetry.TrackUserActionAsync(userAction, async ct => { result = await action(ct).ConfigureAwait(false); return UserActionOutcome.Success; },
            properties, cancellationToken).ConfigureAwait(false);
        return result;
    }
}
