/*
 * Turns one tool invocation into a single "tool_call" audit event and passes it to the supplied
 * audit log. Write is the entry point and calls three helpers that flatten the requirements and
 * arguments into small values. Only the argument names and a summed UTF-8 byte count are added to
 * the event; the argument values themselves are not.
 */
using WelriTia.Shared.Audit;
using WelriTia.AI.Mcp;
using Microsoft.Extensions.AI;

namespace WelriTia.AI.Tools;

/// <summary>
/// Writes the per-tool-call audit event, recording the tool, its resource requirements,
/// the outcome, the elapsed time, and the names and total size of the arguments.
/// </summary>
internal static class AiAuditToolCall
{
    public static void Write(
        IAiAuditLog auditLog, AiAuditSurface surface, string? sessionId, string tool,
        IReadOnlyList<McpToolRequirement>? requirements, AIFunctionArguments? arguments,
        AiAuditOutcome outcome, long elapsedMilliseconds)
    {
        auditLog.Write(new AiAuditEvent("tool_call", surface)
            .Session(sessionId)
            .With("tool", tool)
            .With("resources", Resources(requirements))
            .With("outcome", outcome)
            .With("ms", elapsedMilliseconds)
            .With("args", ArgumentNames(arguments))
            .With("argBytes", ArgumentBytes(arguments)));
    }

    /// <summary>
    /// Formats each requirement as "Resource:Access", one string per requirement and in list order.
    /// A null or empty list yields null rather than an empty array.
    /// </summary>
    public static string[]? Resources(IReadOnlyList<McpToolRequirement>? requirements)
    {
        if (requirements is null || requirements.Count == 0)
            return null;

        var resources = new string[requirements.Count];
        for (int i = 0; i < requirements.Count; i++)
            resources[i] = $"{requirements[i].Resource}:{requirements[i].Access}";
        return resources;
    }

    private static string[]? ArgumentNames(AIFunctionArguments? arguments)
    {
        if (arguments is null || arguments.Count == 0)
            return null;

        var names = new List<string>(arguments.Count);
        foreach (var key in arguments.Keys)
            names.Add(key);
        return names.ToArray();
    }

    /// <summary>
    /// Adds up the UTF-8 byte count of each value's ToString(), and null values add nothing. For
    /// example, values "ab" and "é" give 2 + 2 = 4. It returns null, not 0, when there are no
    /// arguments at all.
    /// </summary>
    private static int? ArgumentBytes(AIFunctionArguments? arguments)
    {
        if (arguments is null || arguments.Count == 0)
            return null;

        int bytes = 0;
        foreach (var value in arguments.Values)
        {
            var text = value?.ToString();
            if (text is not null)
                bytes += System.Text.Encoding.UTF8.GetByteCount(text);
        }
        return bytes;
    }
}
