using DevExpress.XtraEditors;
using WelriTia.Shared.Services;
using WelriTia.UI.Integration;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Services;

/// <summary>
/// Asks for the compatibility level of a new model (the levels the property form offers: 1200 to 1700
/// for Analysis Services, 1706 for a Power BI semantic model), and for a workspace database to connect
/// a model to.
/// </summary>
internal class NewModelService(IConnectionPromptService connectionPromptService) : INewModelService
{
    internal static readonly int[] AnalysisServicesLevels = [1200, 1400, 1500, 1600, 1700];
    internal const int PowerBILevel = 1706;

    /// <summary>The source of the new model, or null when the user cancels.</summary>
    public ModelSourceInfo NewModel()
    {
        using var form = new XtraForm { Text = Strings.NewModelDialogTitle, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(360, 110), MinimizeBox = false, MaximizeBox = false };
        var levels = new ComboBoxEdit { Dock = DockStyle.Top };
        levels.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        foreach (var level in AnalysisServicesLevels) levels.Properties.Items.Add(string.Format(Strings.NewCompatibilityLevelWithPlaceholder, level));
        levels.Properties.Items.Add(string.Format(Strings.NewCompatibilityLevelWithPlaceholder, PowerBILevel) + " (Power BI)");
        levels.SelectedIndex = Array.IndexOf(AnalysisServicesLevels, 1600);
        var ok = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
        form.Controls.AddRange([ok, levels]);
        form.AcceptButton = ok;
        if (form.ShowDialog(Form.ActiveForm) != DialogResult.OK) return null;
        var index = levels.SelectedIndex;
        return index < AnalysisServicesLevels.Length
            ? new ModelSourceInfo { CompatibilityLevel = AnalysisServicesLevels[index] }
            : new ModelSourceInfo { CompatibilityLevel = PowerBILevel, PowerBI = true };
    }

    /// <summary>Asks for the server and database to use as the model's workspace; false when the user cancels.</summary>
    public bool SelectWorkspaceDatabase(ModelSourceInfo modelSource)
    {
        var settings = new TableImportSettings { Server = modelSource.WorkspaceServer, Database = modelSource.WorkspaceDatabase };
        if (!connectionPromptService.ShowConnectionPrompt(settings)) return false;
        modelSource.WorkspaceServer = settings.Server;
        modelSource.WorkspaceDatabase = settings.Database;
        return true;
    }
}
