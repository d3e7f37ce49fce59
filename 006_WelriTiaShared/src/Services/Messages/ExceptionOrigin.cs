using Dax.Analyzer;
using Microsoft.AnalysisServices;
using Microsoft.AnalysisServices.AdomdClient;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services.Messages;

/// <summary>
/// The server-vs-editor attribution rule, host-neutral: an exception is
/// server-sourced when it (or any inner / child exception) is one of the
/// known remote-failure types, and editor-sourced otherwise.
/// </summary>
internal static class ExceptionOrigin
{
    public static MessageOrigin Of(Exception exception)
    {
        for (var current = exception; current is not null; current = current.InnerException)
        {
            // An aggregate decides the result on its own: its children are each checked
            // recursively, and its InnerException chain is not walked further.
            if (current is AggregateException aggregate)
                return aggregate.InnerExceptions.Any(e => Of(e) == MessageOrigin.Server)
                    ? MessageOrigin.Server
                    : MessageOrigin.Editor;
            // Any match anywhere along the inner chain wins, even when the outer exception is
            // editor-side.
            if (current is DaxQueryException or ServerCommandException or OperationException
                or AdomdErrorResponseException)
                return MessageOrigin.Server;
        }
        return MessageOrigin.Editor;
    }
}
