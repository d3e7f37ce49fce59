/*
 * Builds a text summary of the user's current selection for the agent: a culture-invariant summary
 * line, followed by one LINQ path per selected tabular object.
 */
using WelriTia.Shared.Interaction;
using WelriTia.TOMWrapper;

namespace WelriTia.AI.Tools;

/// <summary>
/// Shared logic for describing the current selection.
/// </summary>
[System.ComponentModel.Localizable(false)]
internal static class SelectionDescriber
{
    /// <summary>
    /// Description for the selection state tool.
    /// </summary>
    public const string ToolDescription =
        "Retrieves the list of objects the user has currently selected in WelriTia.";

    public static string Describe(ISelectionProvider selectionProvider)
    {
        var result = $"{selectionProvider.Selection.Summary(System.Globalization.CultureInfo.InvariantCulture, false, true)}";
        // Paths are added only when something is directly selected. They are separated by CRLF,
        // and only TabularObject items are listed.
        if (selectionProvider.Selection.DirectCount > 0)
        {
            result += ":\r\n";
            result += string.Join("\r\n", selectionProvider.Selection.OfType<TOMWrapper.TabularObject>().Select(i => i.GetLinqPath(withArguments: true)));
        }

        return result;
    }
}
