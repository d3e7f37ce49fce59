using System;
using System.Diagnostics;
using System.IO;
using WelriTia.Shared.Agents;
using WelriTia.Shared.Interaction;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Scripting;

/// <summary>
/// The globals a C# script runs against: the names <c>Model</c>, <c>Selected</c>, <c>Output</c>,
/// <c>Info</c>, <c>Warning</c>, <c>Error</c>, <c>SaveFile</c> and <c>ExecuteCommand</c> in a script
/// resolve to the members of this class. Macros derive from it too.
/// </summary>
public class ScriptHost
{
    public ScriptHost(Selection selected, Model model)
    {
        Selected = selected;
        Model = model;
    }

    /// <summary>The model the script works on.</summary>
    public Model Model { get; }

    /// <summary>The objects selected when the script was started.</summary>
    public Selection Selected { get; }

    /// <summary>
    /// Reports a value. The line number is filled in by <see cref="ScriptRewriter.AddLineNumbers"/>.
    /// </summary>
    public void Output(object value, int lineNumber = -1) => Report("Output", value?.ToString(), lineNumber);
    public void Info(string message, int lineNumber = -1) => Report("Info", message, lineNumber);
    public void Warning(string message, int lineNumber = -1) => Report("Warning", message, lineNumber);
    public void Error(string message, int lineNumber = -1) => Report("Error", message, lineNumber);

    /// <summary>
    /// Inside an agent call the message goes back to the agent; otherwise it is written to the console.
    /// </summary>
    private static void Report(string severity, string message, int lineNumber)
    {
        var agent = AgentContext.Current;
        if (agent != null) agent.Capture(severity, message, lineNumber);
        else Console.WriteLine(lineNumber >= 0 ? $"({lineNumber}) {severity}: {message}" : $"{severity}: {message}");
    }

    /// <summary>Writes text to a file.</summary>
    public void SaveFile(string fileName, string content) => File.WriteAllText(fileName, content);

    /// <summary>Runs a program, waits for it and returns what it wrote to standard output.</summary>
    public string ExecuteCommand(string fileName, string arguments = "")
    {
        var psi = new ProcessStartInfo(fileName, arguments) { UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true };
        using var process = Process.Start(psi);
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }
}
