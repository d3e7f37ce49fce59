/*
 * Builds small modal forms that ask for a storage account key or for data source credentials, each
 * with a privacy level. PromptForm owns a two-column table. A subclass calls AddRow once per
 * field, then AddButtons, then loads the values from the event args it holds. Prompt shows the
 * form over the active form. It copies the edited values back into those args only when OK is
 * pressed and leaves them untouched on Cancel.
 */
using DevExpress.XtraEditors;
using WelriTia.TOMWrapper.Utils;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Dialogs;

/// <summary>A prompt for the account key of a storage data source.</summary>
internal interface IAccountKeyPrompt
{
    /// <summary>Shows the prompt; when the user confirms, the key and privacy level are written back.</summary>
    bool Prompt();
}

/// <summary>A prompt for the credentials of a data source.</summary>
internal interface ICredentialPrompt
{
    /// <summary>Shows the prompt; when the user confirms, the credentials and privacy level are written back.</summary>
    bool Prompt();
}

/// <summary>The small credential forms: one field row per value, a privacy level, OK and Cancel.</summary>
internal abstract class PromptForm : XtraForm
{
    /// <summary>
    /// Column 0 holds the captions at a fixed 100 pixels, and column 1 takes the remaining width
    /// for the editors.
    /// </summary>
    private readonly TableLayoutPanel table = new() { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
    protected readonly ComboBoxEdit cmbPrivacyLevel = new();

    protected PromptForm(string caption, string[] privacyLevels)
    {
        Text = caption;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        MinimizeBox = MaximizeBox = false;
        ClientSize = new Size(380, 150);
        table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100));
        table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
        cmbPrivacyLevel.Properties.Items.AddRange(privacyLevels);
        // Typing is disabled, so a privacy level can only be picked from the list of levels passed
        // in.
        cmbPrivacyLevel.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        Controls.Add(table);
    }

    protected void AddRow(string caption, Control editor)
    {
        // Each row adds two controls, a label and an editor, so half the count is the next free
        // row. After two rows there are 4 controls, and the next row is 2.
        var row = table.Controls.Count / 2;
        editor.Dock = DockStyle.Fill;
        table.Controls.Add(new Label { Text = caption, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft }, 0, row);
        table.Controls.Add(editor, 1, row);
    }

    protected void AddButtons()
    {
        var ok = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK };
        var cancel = new SimpleButton { Text = Strings.Cancel, DialogResult = DialogResult.Cancel };
        var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
        buttons.Controls.AddRange([cancel, ok]);
        // The buttons take the next row across both columns. This adds a single control, so AddRow
        // must not be called afterwards. With two rows plus the buttons there are 5 controls, and
        // 5 / 2 = 2 would put a new row on the buttons' row.
        table.Controls.Add(buttons, 0, table.Controls.Count / 2);
        table.SetColumnSpan(buttons, 2);
        AcceptButton = ok;
        CancelButton = cancel;
    }

    /// <summary>The privacy level shown; an unknown one shows the first ("None").</summary>
    protected string PrivacySetting
    {
        get => cmbPrivacyLevel.Text;
        // IndexOf gives -1 for a null or unlisted text, and Math.Max turns that into 0.
        set => cmbPrivacyLevel.SelectedIndex = Math.Max(0, cmbPrivacyLevel.Properties.Items.IndexOf(value));
    }
}

internal sealed class AccountKeyPrompt : PromptForm, IAccountKeyPrompt
{
    private readonly BlobKeyPromptEventArgs args;
    private readonly TextEdit txtAccountKey = new();

    public AccountKeyPrompt(BlobKeyPromptEventArgs args) : base(DesignerStrings.AccountKeyPrompt_grpMain_Text,
        [DesignerStrings.AccountKeyPrompt_cmbPrivacyLevel_Properties_Items_0, DesignerStrings.AccountKeyPrompt_cmbPrivacyLevel_Properties_Items_1,
         DesignerStrings.AccountKeyPrompt_cmbPrivacyLevel_Properties_Items_2, DesignerStrings.AccountKeyPrompt_cmbPrivacyLevel_Properties_Items_3])
    {
        this.args = args;
        txtAccountKey.Properties.UseSystemPasswordChar = true;
        AddRow(DesignerStrings.AccountKeyPrompt_layoutControlItem3_Text, txtAccountKey);
        AddRow(DesignerStrings.AccountKeyPrompt_layoutControlItem4_Text, cmbPrivacyLevel);
        AddButtons();
        // Values are loaded after the rows exist. The base constructor has already added the
        // privacy levels, so PrivacySetting can find the args' level among them.
        txtAccountKey.Text = args.AccountKey;
        PrivacySetting = args.PrivacySetting;
    }

    public bool Prompt()
    {
        if (ShowDialog(Form.ActiveForm) != DialogResult.OK) return false;
        args.AccountKey = txtAccountKey.Text;
        args.PrivacySetting = PrivacySetting;
        return true;
    }
}

internal sealed class CredentialPrompt : PromptForm, ICredentialPrompt
{
    private readonly CredentialPromptEventArgs args;
    private readonly TextEdit txtUsername = new();
    private readonly TextEdit txtPassword = new();

    public CredentialPrompt(CredentialPromptEventArgs args) : base(DesignerStrings.CredentialPrompt_grpMain_Text,
        [DesignerStrings.CredentialPrompt_cmbPrivacyLevel_Properties_Items_0, DesignerStrings.CredentialPrompt_cmbPrivacyLevel_Properties_Items_1,
         DesignerStrings.CredentialPrompt_cmbPrivacyLevel_Properties_Items_2, DesignerStrings.CredentialPrompt_cmbPrivacyLevel_Properties_Items_3])
    {
        this.args = args;
        txtPassword.Properties.UseSystemPasswordChar = true;
        AddRow(DesignerStrings.CredentialPrompt_layoutControlItem2_Text, txtUsername);
        AddRow(DesignerStrings.CredentialPrompt_layoutControlItem3_Text, txtPassword);
        AddRow(DesignerStrings.CredentialPrompt_layoutControlItem4_Text, cmbPrivacyLevel);
        AddButtons();
        txtUsername.Text = args.Username;
        txtPassword.Text = args.Password;
        PrivacySetting = args.PrivacySetting;
    }

    public bool Prompt()
    {
        if (ShowDialog(Form.ActiveForm) != DialogResult.OK) return false;
        args.Username = txtUsername.Text;
        args.Password = txtPassword.Text;
        args.PrivacySetting = PrivacySetting;
        return true;
    }
}
