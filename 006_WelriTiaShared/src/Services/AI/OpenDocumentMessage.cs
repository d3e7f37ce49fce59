/*
 * Immutable record bundling a message's severity, text, line and column, character range and
 * server-error flag.
 */
using Dax.Analyzer.Ast;
#nullable enable

namespace WelriTia.Shared.Services.AI
{
    internal sealed record OpenDocumentMessage(
        MessageType Severity,
        string Text,
        int Line,
        int Column,
        int FromChar,
        int ToChar,
        bool IsServerError);
}
