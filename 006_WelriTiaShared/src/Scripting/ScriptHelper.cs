using System;
using WelriTia.Shared.Services;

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

    /// <summary>
    /// The DAX as the DAX formatting service formats it (long lines); the text as given when the
    /// service can't be reached or refuses it.
    /// </summary>
    public static string FormatDax(string dax)
    {
        try
        {
            var response = new WebDaxFormatterService(null).FormatDax(dax, false, false, false, null);
            return response.Formatted == null || response.Errors?.Count > 0 ? dax : response.Formatted;
        }
        catch (Exception)
        {
            return dax;
        }
    }
}
