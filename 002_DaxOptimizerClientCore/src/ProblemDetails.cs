/*
 * Error payload with type, title, status, detail and instance fields; ToString puts each field on
 * its own line and shows nulls as empty.
 */
namespace Dax.Optimizer.Client.Core;

using System;

public class ProblemDetails
{
    public string? Type { get; set; }

    public string? Title { get; set; }

    public int? Status { get; set; }

    public string? Detail { get; set; }

    public string? Instance { get; set; }

    /// <inheritdoc/>
    public override string ToString()
        => $"Type: {Type}\nTitle: {Title}\nStatus: {Status}\nDetail: {Detail}\nInstance: {Instance}";
}
