namespace WelriTia.Shared.Scripting;

/// <summary>
/// Calls the script runners make around a C# script: DAX formatting that a run asks for is done once
/// the script has ended. The script host offers scripts no formatting request, so no run leaves any
/// pending and neither call has anything to do.
/// </summary>
internal static class ScriptHelper
{
    public static void BeforeScriptExecutionDaxFormatting() { }

    public static void AfterScriptExecutionDaxFormatting() { }
}
