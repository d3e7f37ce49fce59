using WelriTia.UI.Resources;

namespace WelriTia.UI.Dialogs;

/// <summary>The running MCP server's URL and token (MCP server details), in read-only fields the user can copy from.</summary>
internal sealed class McpServerDetailsDialog : CustomDialogBase
{
    public McpServerDetailsDialog(string url, string token)
    {
        Size = new Size(460, 72);
        AddField(Strings.McpServerUrlLabel, url, 8);
        AddField(Strings.McpServerTokenLabel, token, 40);
    }

    /// <summary>A label and its value's field, named after the label.</summary>
    private void AddField(string label, string value, int top)
    {
        Controls.Add(new Label { Text = label, Location = new Point(8, top + 3), AutoSize = true });
        Controls.Add(new TextBox { Name = label, Text = value, ReadOnly = true, Location = new Point(150, top), Width = 300 });
    }
}
