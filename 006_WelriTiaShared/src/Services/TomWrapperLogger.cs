/*
 * Forwards TOMWrapper log messages to telemetry: errors, warnings and info become the events
 * TomWrapperError, TomWrapperWarning and TomWrapperInfo, and an error that comes with an exception
 * is tracked as a TomWrapperException, each with the text under a Message property.
 */
using System;
using System.Collections.Generic;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services;

internal class TomWrapperLogger(ITelemetry telemetry) : IMessageLogger
{
    private readonly ITelemetry _telemetry = telemetry;
    
    public void LogError(string message) => _telemetry.TrackEvent("TomWrapperError", new Dictionary<string, string> { { "Message", message } });

    public void LogError(string message, Exception exception) => _telemetry.TrackException(exception, "TomWrapperException", new Dictionary<string, string> { { "Message", message } });

    public void LogInfo(string message) => _telemetry.TrackEvent("TomWrapperInfo", new Dictionary<string, string> { { "Message", message } });

    public void LogWarning(string message) => _telemetry.TrackEvent("TomWrapperWarning", new Dictionary<string, string> { { "Message", message } });
}
