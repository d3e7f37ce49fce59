namespace WelriTia.UI.Integration;

/// <summary>
/// What a new model is made from: its compatibility level, whether it is a Power BI semantic model,
/// and the workspace database (server and database) it is connected to, if one was selected.
/// </summary>
internal class ModelSourceInfo
{
    public int CompatibilityLevel { get; set; } = 1600;
    public bool PowerBI { get; set; }
    public string WorkspaceServer { get; set; }
    public string WorkspaceDatabase { get; set; }
}
