/*
 * Collects a server, a sign-in mode, credentials and a database name in a two-column table built
 * in code, and exposes each one as a property that reads and writes its editor directly. The
 * authentication combo enables the user name and password boxes only for password sign-in, both at
 * start and after each change. Dropping down the database list connects to the server with the
 * current connection string and refills the list; an error shows its message and leaves the list
 * empty.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using WelriTia.Shared.Services;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Dialogs;

/// <summary>
/// Asks for a server, how to sign in to it (user name and password for a password sign-in) and a
/// database on it. The database list is read from the server when it drops down.
/// </summary>
internal class ConnectAsDialog : XtraForm
{
    /// <summary>The status bar's colour while connected, unless the user picks another.</summary>
    public static readonly Color DefaultStatusBarColor = Color.FromArgb(0, 122, 204);

    private readonly TextEdit txtServer = new() { Name = "txtServer" };
    private readonly ComboBoxEdit cmbAuthentication = new() { Name = "cmbAuthentication" };
    private readonly TextEdit txtUsername = new() { Name = "txtUsername" };
    private readonly TextEdit txtPassword = new() { Name = "txtPassword" };
    private readonly ComboBoxEdit cmbDatabase = new() { Name = "cmbDatabase" };
    private readonly SimpleButton btnOk = new() { Text = "OK", DialogResult = DialogResult.OK };
    private readonly SimpleButton btnCancel = new() { Text = Strings.Cancel, DialogResult = DialogResult.Cancel };

    public ConnectAsDialog()
    {
        Text = Strings.LoadModelDB;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        MinimizeBox = MaximizeBox = false;
        ClientSize = new Size(420, 210);
        // The items are the enum values themselves, so EditValue holds an AuthenticationMode and
        // the AuthenticationMode property can cast it directly.
        cmbAuthentication.Properties.Items.AddRange(Enum.GetValues(typeof(AuthenticationMode)));
        // With the text editor disabled nothing can be typed, so EditValue stays one of the enum
        // values.
        cmbAuthentication.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        cmbAuthentication.EditValue = AuthenticationMode.Integrated;
        cmbAuthentication.EditValueChanged += (s, e) => UpdateCredentials();
        txtPassword.Properties.UseSystemPasswordChar = true;
        // QueryPopUp runs before every drop-down, so the list follows the server and credentials
        // as they currently stand, at the cost of a new connection each time.
        cmbDatabase.QueryPopUp += (s, e) => FillDatabases();

        // Six rows: five caption-and-editor rows from AddRow and, at index 5, the button row
        // spanning both columns.
        var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 6, Padding = new Padding(8) };
        table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110));
        table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
        AddRow(table, DesignerStrings.ConnectAsDialog_layoutServer_Text, txtServer);
        AddRow(table, DesignerStrings.ConnectAsDialog_layoutAuthentication_Text, cmbAuthentication);
        AddRow(table, DesignerStrings.ConnectAsDialog_layoutUsername_Text, txtUsername);
        AddRow(table, DesignerStrings.ConnectAsDialog_layoutPassword_Text, txtPassword);
        AddRow(table, "Database:", cmbDatabase);
        var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
        buttons.Controls.AddRange([btnCancel, btnOk]);
        table.Controls.Add(buttons, 0, 5);
        table.SetColumnSpan(buttons, 2);
        Controls.Add(table);
        AcceptButton = btnOk;
        CancelButton = btnCancel;
        // Called once so that the credential boxes start disabled for the integrated default
        // before any change event fires.
        UpdateCredentials();
    }

    private static void AddRow(TableLayoutPanel table, string caption, Control editor)
    {
        editor.Dock = DockStyle.Fill;
        // Each row adds two controls, so half the control count gives the next row: before the
        // third row the table holds 4 controls, so the label goes to row 2, and the editor then
        // goes to (5 - 1) / 2 = 2 as well. The buttons are added only after every AddRow call, so
        // the count stays even.
        table.Controls.Add(new Label { Text = caption, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft }, 0, table.Controls.Count / 2);
        table.Controls.Add(editor, 1, (table.Controls.Count - 1) / 2);
    }

    public string ServerName { get => txtServer.Text; set => txtServer.Text = value; }
    public AuthenticationMode AuthenticationMode { get => (AuthenticationMode)cmbAuthentication.EditValue; set => cmbAuthentication.EditValue = value; }
    public string UserName { get => txtUsername.Text; set => txtUsername.Text = value; }
    public string Password { get => txtPassword.Text; set => txtPassword.Text = value; }
    public string DatabaseName { get => cmbDatabase.Text; set => cmbDatabase.Text = value; }

    private void UpdateCredentials() => txtUsername.Enabled = txtPassword.Enabled = AuthenticationMode == AuthenticationMode.Password;

    /// <summary>The server's connection string for the chosen sign-in.</summary>
    public string ConnectionString => AuthenticationMode == AuthenticationMode.Password
        ? $"Data Source={ServerName};User ID={UserName};Password={Password}"
        : $"Data Source={ServerName}";

    /// <summary>Lists the server's databases; a server that can't be reached leaves the list empty.</summary>
    private void FillDatabases()
    {
        // The list is cleared first, so a blank server or a failed connection leaves it empty
        // instead of showing the databases of an earlier server.
        cmbDatabase.Properties.Items.Clear();
        if (string.IsNullOrWhiteSpace(ServerName)) return;
        try
        {
            // The using declaration disposes the server object when the method leaves the try
            // block, whether the loop finishes or throws.
            using var server = new Microsoft.AnalysisServices.Tabular.Server();
            server.Connect(ConnectionString);
            foreach (Microsoft.AnalysisServices.Tabular.Database db in server.Databases) cmbDatabase.Properties.Items.Add(db.Name);
        }
        catch (Exception ex)
        {
            // Any exception, including a malformed connection string, is shown under the dialog's
            // title and goes no further.
            XtraMessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
