using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.XtraEditors;
using Newtonsoft.Json.Linq;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Resources;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.UI.Services;

/// <summary>
/// The model commands that need a small dialog: mark a table as a date table, import and export the
/// translations (cultures) of the model as JSON, edit a role's members and give roles a permission on
/// a table. Each change is one undo step.
/// </summary>
internal class MiscModelActionsService(IModelHandlerProvider modelHandlerProvider, IFileDialogService fileDialogService,
    IMessageDialogService messageDialogService) : IMiscModelActionsService
{
    private ITabularModelHandler Handler => modelHandlerProvider.ModelHandler;

    /// <summary>The user picks the table's date column: it becomes the key, and the table a date ("Time") table.</summary>
    public void ShowMarkAsDateTableDialog(Table table)
    {
        var dateColumns = table.Columns.Where(c => c.DataType == DataType.DateTime).ToList();
        var column = Pick(Strings.MarkAsDateTableDialogTitle, dateColumns, c => c.Name);
        if (column == null) return;
        Handler.BeginUpdate(Strings.MarkAsDateTable);
        table.DataCategory = "Time";
        foreach (var c in table.Columns) c.IsKey = c == column;
        Handler.EndUpdate();
    }

    /// <summary>Reads cultures from a JSON file ({"cultures": [...]}) and adds them, replacing those of the same name.</summary>
    public void ShowImportTranslationsDialog()
    {
        var result = fileDialogService.Open(Strings.ImportTranslationsDialogTitle, "json", Strings.FileTypeTranslation + "|*.json");
        if (result.Cancel) return;
        var cultures = JObject.Parse(File.ReadAllText(result.Path))["cultures"] as JArray ?? new JArray();
        var model = Handler.Model;
        Handler.BeginUpdate(Strings.ImportTranslations);
        try
        {
            foreach (JObject culture in cultures)
            {
                var name = (string)culture["name"];
                model.Cultures.FirstOrDefault(c => c.Name == name)?.Delete();
                TabularObjectHelper.Restore(model.Cultures, typeof(TOM.Culture), culture.ToString());
            }
            Handler.EndUpdate();
        }
        catch (Exception ex)
        {
            Handler.EndUpdate(rollback: true);
            messageDialogService.ShowError(Strings.InvalidObjectsInTranslationFileTitle, ex.Message, ex, "ImportTranslations");
        }
    }

    public void ShowExportTranslationsDialog(IEnumerable<Culture> cultures)
    {
        var result = fileDialogService.SaveAs(Strings.ExportTranslationsDialogTitle, "translations.json", "json", Strings.FileTypeTranslation + "|*.json");
        if (result.Cancel) return;
        var array = new JArray(cultures.Select(c => JObject.Parse(TOM.JsonSerializer.SerializeObject(c.MetadataObject))));
        File.WriteAllText(result.Path, new JObject { ["cultures"] = array }.ToString());
    }

    /// <summary>The role's members, one per line: lines added become members, lines removed stop being members.</summary>
    public void EditRoleMembers(ModelRole role)
    {
        var members = role.MetadataObject.Members;
        var text = Edit(Strings.EditRoleMembers, string.Join(Environment.NewLine, members.Select(m => m.MemberName)));
        if (text == null) return;
        var names = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim()).Where(n => n.Length > 0).Distinct().ToList();
        Handler.BeginUpdate(Strings.EditRoleMembers);
        foreach (var member in members.Where(m => !names.Contains(m.MemberName)).ToList()) members.Remove(member);
        foreach (var name in names.Where(n => !members.Any(m => m.MemberName == n))) members.Add(new TOM.WindowsModelRoleMember { MemberName = name, Name = name });
        Handler.EndUpdate();
    }

    /// <summary>The user picks a table; each role gets a permission on it (an existing one is kept). False when cancelled.</summary>
    public bool AddTablePermission(IList<ModelRole> roles)
    {
        var table = Pick(Strings.AddTablePermissionsDialogCaption, Handler.Model.Tables.ToList(), t => t.Name);
        if (table == null) return false;
        Handler.BeginUpdate(Strings.AddTablePermissionsUpdateTitle);
        foreach (var role in roles) role.AddOrGetTablePermission(table);
        Handler.EndUpdate();
        return true;
    }

    private static T Pick<T>(string caption, IList<T> items, Func<T, string> name) where T : class
    {
        using var form = Dialog(caption, 80);
        var list = new ComboBoxEdit { Dock = DockStyle.Top };
        list.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        list.Properties.Items.AddRange(items.Select(name).ToArray());
        if (items.Count > 0) list.SelectedIndex = 0;
        form.Controls.Add(list);
        return form.ShowDialog(Form.ActiveForm) == DialogResult.OK && list.SelectedIndex >= 0 ? items[list.SelectedIndex] : null;
    }

    private static string Edit(string caption, string text)
    {
        using var form = Dialog(caption, 240);
        var memo = new MemoEdit { Dock = DockStyle.Fill, Text = text };
        form.Controls.Add(memo);
        memo.BringToFront();
        return form.ShowDialog(Form.ActiveForm) == DialogResult.OK ? memo.Text : null;
    }

    private static XtraForm Dialog(string caption, int height)
    {
        var form = new XtraForm { Text = caption, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(360, height), MinimizeBox = false, MaximizeBox = false };
        var ok = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
        form.Controls.Add(ok);
        form.AcceptButton = ok;
        return form;
    }
}
