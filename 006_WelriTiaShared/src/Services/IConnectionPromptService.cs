/*
 * Declares a service that shows a connection prompt for table import settings, optionally
 * configured, and returns a bool.
 */
#nullable enable
namespace WelriTia.Shared.Services;

internal interface IConnectionPromptService
{
    bool ShowConnectionPrompt(TableImportSettings settings, ConnectionPromptConfiguration? config = null);
}
