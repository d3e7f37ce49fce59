using WelriTia.AI.Mcp;
using Microsoft.Extensions.AI;

using WelriTia.AI.Transcripts;

namespace WelriTia.AI.Tools;

/// <summary>
/// Debug logger for AI tool functions. Enable by setting TE3_AIToolDebugLog=1 environment variable.
/// Logs are written to ai-tool-debug.log in the application data folder.
/// </summary>
internal static class AIToolLogger
{
    private static readonly string LogPath = Path.Combine(WelriTia.Shared.Services.PreferencesService.TE3AppDataPath, "ai-tool-debug.log");
    private static readonly object _lock = new();

    public static void Log(string message)
    {
        // The variable is read on every call, so logging can be toggled while the process runs.
        // Only the exact value "1" enables it.
        var enabled = Environment.GetEnvironmentVariable("TE3_AIToolDebugLog") == "1";

        if (!enabled) return;

        try
        {
            // The lock serialises appends from concurrent tool calls in this process so lines
            // don't interleave. The folder is created on the first logged message.
            lock (_lock)
            {
                var dir = Path.GetDirectoryName(LogPath);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir!);
                }

                var timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                File.AppendAllText(LogPath, $"[{timestamp}] {message}{Environment.NewLine}");
            }
        }
        catch
        {
            // Ignore logging errors - debug logging should not break functionality
        }
    }

    public static void LogSeparator()
    {
        Log("========================================");
    }
}
