/*
 * Declares a processing-job exception that passes its message and sensitive parameters straight to
 * SensitiveException.
 */
namespace WelriTia.Shared.Services;

internal class ProcessingJobException(string message, params object[] sensitiveParameters)
    : SensitiveException(message, sensitiveParameters);
