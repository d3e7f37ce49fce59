/*
 * Provides a dialog panel for editing Snowflake connection settings. ShowDialog copies a settings
 * object into the editors, setting the authenticator last, and then shows the panel through the
 * message dialog service. Changing the authenticator relabels the credential fields, enables or
 * disables them and revalidates. Text edits revalidate through OnValidation, which sets IsValid
 * before calling the base. Apply writes the editor values back onto a settings object.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using Microsoft.WindowsAPICodePack.Dialogs;
using WelriTia.Shared.Services;
using WelriTia.UI.DxExtensions;
using WelriTia.UI.Services;
using WelriTia.UI.Utils;

namespace WelriTia.UI.Dialogs
{
    internal class SnowflakeConnectDialog : CustomDialogBase, IAuthenticationDialog<ISnowflakeTableImportSettings>
    {
        private readonly IMessageDialogService messageDialogs;
        private IContainer components;
        private LayoutControl layoutControl1;
        private LayoutControlGroup Root;
        private TextEdit txtWarehouse;
        private LayoutControlItem layoutControlItem1;
        private LayoutControlItem layoutControlItem2;
        private LayoutControlGroup layoutControlGroup1;
        private TextEdit txtServer;
        private TextEdit txtDatabase;
        private TextEdit txtUsername;
        private TextEdit txtPassword;
        private LayoutControlItem layoutControlItem3;
        private LayoutControlGroup layoutControlGroup2;
        private LayoutControlItem layoutUserName;
        private LayoutControlItem layoutPassword;
        private ButtonEdit txtPrivateKeyFile;
        private LayoutControlItem layoutPrivateKeyFile;
        private TextEdit txtOptions;
        private LayoutControlItem layoutOptions;
        private ImageComboBoxEdit cmbAuth;
        private LayoutControlItem layoutControlItem6;

        public SnowflakeConnectDialog()
        {
            InitializeComponent();

            // In design mode the constructor stops after building the controls, so no enum items,
            // handlers or dialog service are set up.
            if (Program.DesignMode)
            {
                return;
            }

            this.SetScaledMaximumSize(cmbAuth, 100);

            // The panel starts invalid until the first validation pass runs.
            IsValid = false;

            cmbAuth.Properties.SetItems<SnowflakeAuthenticator>(a => a.GetLocalizedName());
            cmbAuth.EditValueChanged += CmbAuth_EditValueChanged;

            txtServer.EditValueChanged += TxtServer_EditValueChanged;

            messageDialogs = Program.DI<IMessageDialogService>();
        }

        [Localizable(false)]
        private void TxtServer_EditValueChanged(object sender, EventArgs e)
        {
            if (txtServer.Text.StartsWith("http://") || txtServer.Text.StartsWith("https://"))
            {
                txtServer.Text = txtServer.Text.Replace("http://", "").Replace("https://", "");
            }
        }

        /// <summary>
        /// A null EditValue falls back to the enum's default member.
        /// </summary>
        private SnowflakeAuthenticator AuthType => (SnowflakeAuthenticator)(cmbAuth.EditValue ?? default(SnowflakeAuthenticator));
        private SnowflakeAuthenticator? previousAuthType;
        private void CmbAuth_EditValueChanged(object sender, EventArgs e)
        {
            // The password box holds a passphrase under KeyPair and a password otherwise, so it is
            // cleared only when crossing that boundary. For example, OAuth to KeyPair clears it,
            // while DefaultSnowflake to OAuth keeps it. The first selection has no previous value,
            // so a loaded password survives.
            if (previousAuthType.HasValue && ((previousAuthType.Value == SnowflakeAuthenticator.KeyPair) != (AuthType == SnowflakeAuthenticator.KeyPair)))
            {
                txtPassword.Text = string.Empty;
            }

            previousAuthType = AuthType;

            layoutUserName.Text = AuthType switch
            {
                SnowflakeAuthenticator.OAuth => Resources.Strings.Token,
                _ => Resources.Strings.Username,
            };
            layoutPassword.Text = AuthType switch
            {
                SnowflakeAuthenticator.KeyPair => Resources.Strings.Passphrase,
                _ => Resources.Strings.Password,
            };
            layoutPrivateKeyFile.Text = Resources.Strings.PrivateKeyFile;

            // ExternalBrowser needs no user name; the password box stays enabled only for
            // DefaultSnowflake and KeyPair.
            txtUsername.Enabled = AuthType != SnowflakeAuthenticator.ExternalBrowser;
            txtPassword.Enabled = AuthType is SnowflakeAuthenticator.DefaultSnowflake or SnowflakeAuthenticator.KeyPair;

            txtPrivateKeyFile.Enabled = AuthType == SnowflakeAuthenticator.KeyPair;

            // Required fields depend on AuthType, so validity must be recomputed after every
            // switch.
            this.OnValidation();
        }

        protected override void OnValidation()
        {
            // Server and warehouse are always required. The user name is required unless
            // ExternalBrowser is chosen, and the key file only under KeyPair. Database, password
            // and options are never checked.
            IsValid = !string.IsNullOrEmpty(txtServer.Text)
                && !string.IsNullOrEmpty(txtWarehouse.Text)
                && (!string.IsNullOrEmpty(txtUsername.Text) || AuthType == SnowflakeAuthenticator.ExternalBrowser)
                && (!string.IsNullOrEmpty(txtPrivateKeyFile.Text) || AuthType != SnowflakeAuthenticator.KeyPair);
            base.OnValidation();
        }

        private void TxtPrivateKeyFile_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            using var dlg = new CommonOpenFileDialog(Resources.Strings.SelectPrivateKeyFileDialogTitle)
            {
                EnsureFileExists = true,
            };

            // The first filter added is the key-file one; the catch-all filter lets other
            // extensions be picked.
            dlg.Filters.Add(new CommonFileDialogFilter(Resources.Strings.PrivateKeyFilesFilter, "*.p8;*.pem;*.key"));
            dlg.Filters.Add(new CommonFileDialogFilter(Resources.Strings.AllFilesFilter, "*.*"));

            if (dlg.ShowDialog() == CommonFileDialogResult.Ok)
                txtPrivateKeyFile.Text = dlg.FileName;
        }

        public DialogResult ShowDialog(ISnowflakeTableImportSettings settings, ConnectionPromptConfiguration configuration, Form owner)
        {
            txtServer.Text = settings.Server;
            txtWarehouse.Text = settings.Warehouse;
            txtDatabase.Text = settings.Database;
            txtUsername.Text = settings.UserId;
            txtPassword.Text = settings.Password;
            txtPrivateKeyFile.Text = settings.PrivateKeyFile;
            txtOptions.Text = settings.AdditionalOptions;
            // Assigned after the text fields so that the change handler, when it fires, validates
            // against the loaded values.
            cmbAuth.EditValue = settings.Authenticator;

            // The prompt text differs for schema updates and for first connections.
            return messageDialogs.ShowCustomDialog(
                configuration.IsSchemaUpdate() ? Resources.Strings.SnowflakeSchemaUpdatePrompt : Resources.Strings.SnowflakeConnectPrompt,
                this);
        }

        /// <summary>
        /// The explicit interface member forwards to the internal Apply.
        /// </summary>
        void IAuthenticationDialog<ISnowflakeTableImportSettings>.Apply(ISnowflakeTableImportSettings settings) => this.Apply(settings);
        /// <summary>
        /// Copies every editor back and also sets SavePassword to true through the concrete
        /// TableImportSettings type.
        /// </summary>
        internal void Apply(ISnowflakeTableImportSettings settings)
        {
            settings.Server = txtServer.Text;
            settings.Warehouse = txtWarehouse.Text;
            settings.Database = txtDatabase.Text;
            settings.UserId = txtUsername.Text;
            settings.Password = txtPassword.Text;
            ((TableImportSettings)settings).SavePassword = true;
            settings.AdditionalOptions = txtOptions.Text;

            // A key file is stored only under KeyPair; otherwise it is null, even if stale text
            // remains in the disabled editor.
            settings.PrivateKeyFile = AuthType == SnowflakeAuthenticator.KeyPair ? txtPrivateKeyFile.Text : null;
            settings.Authenticator = (SnowflakeAuthenticator)cmbAuth.EditValue;
        }

        /// <summary>
        /// Shared handler wired in InitializeComponent to the server, warehouse, user name,
        /// password and key-file editors.
        /// </summary>
        private void EditValueChanged(object sender, EventArgs e)
        {
            this.OnValidation();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out server and warehouse at the top, then database and options, then a credentials
        /// group holding authenticator, user, password and key file. validationProvider is begun
        /// and ended here alongside the layout items.
        /// </summary>
        private void InitializeComponent()
        {
            layoutControl1 = new LayoutControl();
            txtWarehouse = new TextEdit();
            txtServer = new TextEdit();
            txtDatabase = new TextEdit();
            txtUsername = new TextEdit();
            txtPassword = new TextEdit();
            txtPrivateKeyFile = new ButtonEdit();
            txtOptions = new TextEdit();
            cmbAuth = new ImageComboBoxEdit();
            Root = new LayoutControlGroup();
            layoutControlItem1 = new LayoutControlItem();
            layoutControlItem2 = new LayoutControlItem();
            layoutControlGroup1 = new LayoutControlGroup();
            layoutControlItem3 = new LayoutControlItem();
            layoutControlGroup2 = new LayoutControlGroup();
            layoutUserName = new LayoutControlItem();
            layoutPassword = new LayoutControlItem();
            layoutControlItem6 = new LayoutControlItem();
            layoutPrivateKeyFile = new LayoutControlItem();
            layoutOptions = new LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)validationProvider).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControl1).BeginInit();
            layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)txtWarehouse.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtServer.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtDatabase.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtUsername.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtPassword.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtPrivateKeyFile.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtOptions.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)cmbAuth.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)Root).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutUserName).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutPassword).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem6).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutPrivateKeyFile).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutOptions).BeginInit();
            SuspendLayout();
            // 
            // layoutControl1
            // 
            layoutControl1.AllowCustomization = false;
            layoutControl1.Controls.Add(txtWarehouse);
            layoutControl1.Controls.Add(txtServer);
            layoutControl1.Controls.Add(txtDatabase);
            layoutControl1.Controls.Add(txtUsername);
            layoutControl1.Controls.Add(txtPassword);
            layoutControl1.Controls.Add(txtPrivateKeyFile);
            layoutControl1.Controls.Add(txtOptions);
            layoutControl1.Controls.Add(cmbAuth);
            layoutControl1.Dock = DockStyle.Fill;
            layoutControl1.Location = new System.Drawing.Point(0, 0);
            layoutControl1.Name = "layoutControl1";
            layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(1192, 38, 944, 1153);
            layoutControl1.Root = Root;
            layoutControl1.Size = new System.Drawing.Size(412, 301);
            layoutControl1.TabIndex = 0;
            layoutControl1.Text = DesignerStrings.SnowflakeConnectDialog_layoutControl1_Text;
            // 
            // txtWarehouse
            // 
            txtWarehouse.Location = new System.Drawing.Point(11, 67);
            txtWarehouse.Name = "txtWarehouse";
            txtWarehouse.Size = new System.Drawing.Size(373, 20);
            txtWarehouse.StyleController = layoutControl1;
            txtWarehouse.TabIndex = 2;
            txtWarehouse.EditValueChanged += EditValueChanged;
            // 
            // txtServer
            // 
            txtServer.Location = new System.Drawing.Point(11, 27);
            txtServer.Name = "txtServer";
            txtServer.Size = new System.Drawing.Size(373, 20);
            txtServer.StyleController = layoutControl1;
            txtServer.TabIndex = 0;
            txtServer.EditValueChanged += EditValueChanged;
            // 
            // txtDatabase
            // 
            txtDatabase.Location = new System.Drawing.Point(11, 107);
            txtDatabase.Name = "txtDatabase";
            txtDatabase.Size = new System.Drawing.Size(373, 20);
            txtDatabase.StyleController = layoutControl1;
            txtDatabase.TabIndex = 3;
            // 
            // txtUsername
            // 
            txtUsername.Location = new System.Drawing.Point(98, 227);
            txtUsername.Name = "txtUsername";
            txtUsername.Size = new System.Drawing.Size(275, 20);
            txtUsername.StyleController = layoutControl1;
            txtUsername.TabIndex = 6;
            txtUsername.EditValueChanged += EditValueChanged;
            // 
            // txtPassword
            // 
            txtPassword.Location = new System.Drawing.Point(98, 251);
            txtPassword.Name = "txtPassword";
            txtPassword.Properties.UseSystemPasswordChar = true;
            txtPassword.Size = new System.Drawing.Size(275, 20);
            txtPassword.StyleController = layoutControl1;
            txtPassword.TabIndex = 7;
            txtPassword.EditValueChanged += EditValueChanged;
            // 
            // txtPrivateKeyFile
            // 
            txtPrivateKeyFile.Location = new System.Drawing.Point(98, 275);
            txtPrivateKeyFile.Name = "txtPrivateKeyFile";
            txtPrivateKeyFile.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis) });
            txtPrivateKeyFile.Size = new System.Drawing.Size(275, 20);
            txtPrivateKeyFile.StyleController = layoutControl1;
            txtPrivateKeyFile.TabIndex = 8;
            txtPrivateKeyFile.ButtonClick += TxtPrivateKeyFile_ButtonClick;
            txtPrivateKeyFile.EditValueChanged += EditValueChanged;
            // 
            // txtOptions
            // 
            txtOptions.Location = new System.Drawing.Point(11, 147);
            txtOptions.Name = "txtOptions";
            txtOptions.Size = new System.Drawing.Size(373, 20);
            txtOptions.StyleController = layoutControl1;
            txtOptions.TabIndex = 4;
            // 
            // cmbAuth
            // 
            cmbAuth.Location = new System.Drawing.Point(98, 203);
            cmbAuth.Margin = new System.Windows.Forms.Padding(2);
            cmbAuth.Name = "cmbAuth";
            cmbAuth.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            cmbAuth.Size = new System.Drawing.Size(100, 20);
            cmbAuth.StyleController = layoutControl1;
            cmbAuth.TabIndex = 5;
            // 
            // Root
            // 
            Root.EnableIndentsWithoutBorders = DefaultBoolean.True;
            Root.GroupBordersVisible = false;
            Root.Items.AddRange(new BaseLayoutItem[] { layoutControlItem1, layoutControlItem2, layoutControlGroup1 });
            Root.Name = "Root";
            Root.Size = new System.Drawing.Size(395, 317);
            Root.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.Control = txtServer;
            layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Size = new System.Drawing.Size(377, 40);
            layoutControlItem1.Text = DesignerStrings.SnowflakeConnectDialog_layoutControlItem1_Text;
            layoutControlItem1.TextLocation = DevExpress.Utils.Locations.Top;
            layoutControlItem1.TextSize = new System.Drawing.Size(233, 13);
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.Control = txtWarehouse;
            layoutControlItem2.Location = new System.Drawing.Point(0, 40);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Size = new System.Drawing.Size(377, 40);
            layoutControlItem2.Text = DesignerStrings.SnowflakeConnectDialog_layoutControlItem2_Text;
            layoutControlItem2.TextLocation = DevExpress.Utils.Locations.Top;
            layoutControlItem2.TextSize = new System.Drawing.Size(233, 13);
            // 
            // layoutControlGroup1
            // 
            layoutControlGroup1.DefaultLayoutType = LayoutType.Horizontal;
            layoutControlGroup1.GroupBordersVisible = false;
            layoutControlGroup1.Items.AddRange(new BaseLayoutItem[] { layoutControlItem3, layoutControlGroup2, layoutOptions });
            layoutControlGroup1.Location = new System.Drawing.Point(0, 80);
            layoutControlGroup1.Name = "layoutControlGroup1";
            layoutControlGroup1.Size = new System.Drawing.Size(377, 219);
            // 
            // layoutControlItem3
            // 
            layoutControlItem3.Control = txtDatabase;
            layoutControlItem3.Location = new System.Drawing.Point(0, 0);
            layoutControlItem3.Name = "layoutControlItem3";
            layoutControlItem3.Size = new System.Drawing.Size(377, 40);
            layoutControlItem3.Text = DesignerStrings.SnowflakeConnectDialog_layoutControlItem3_Text;
            layoutControlItem3.TextLocation = DevExpress.Utils.Locations.Top;
            layoutControlItem3.TextSize = new System.Drawing.Size(233, 13);
            // 
            // layoutControlGroup2
            // 
            layoutControlGroup2.Items.AddRange(new BaseLayoutItem[] { layoutUserName, layoutPassword, layoutControlItem6, layoutPrivateKeyFile });
            layoutControlGroup2.Location = new System.Drawing.Point(0, 80);
            layoutControlGroup2.Name = "layoutControlGroup2";
            layoutControlGroup2.OptionsItemText.TextAlignMode = TextAlignModeGroup.AlignLocal;
            layoutControlGroup2.Size = new System.Drawing.Size(377, 139);
            layoutControlGroup2.Text = DesignerStrings.SnowflakeConnectDialog_layoutControlGroup2_Text;
            // 
            // layoutUserName
            // 
            layoutUserName.Control = txtUsername;
            layoutUserName.Location = new System.Drawing.Point(0, 24);
            layoutUserName.Name = "layoutUserName";
            layoutUserName.Size = new System.Drawing.Size(355, 24);
            layoutUserName.Text = DesignerStrings.SnowflakeConnectDialog_layoutUserName_Text;
            layoutUserName.TextSize = new System.Drawing.Size(66, 13);
            // 
            // layoutPassword
            // 
            layoutPassword.Control = txtPassword;
            layoutPassword.Location = new System.Drawing.Point(0, 48);
            layoutPassword.Name = "layoutPassword";
            layoutPassword.Size = new System.Drawing.Size(355, 24);
            layoutPassword.Text = DesignerStrings.SnowflakeConnectDialog_layoutPassword_Text;
            layoutPassword.TextSize = new System.Drawing.Size(66, 13);
            // 
            // layoutPrivateKeyFile
            // 
            layoutPrivateKeyFile.Control = txtPrivateKeyFile;
            layoutPrivateKeyFile.Location = new System.Drawing.Point(0, 72);
            layoutPrivateKeyFile.Name = "layoutPrivateKeyFile";
            layoutPrivateKeyFile.Size = new System.Drawing.Size(355, 24);
            layoutPrivateKeyFile.Text = DesignerStrings.SnowflakeConnectDialog_layoutPrivateKeyFile_Text;
            layoutPrivateKeyFile.TextSize = new System.Drawing.Size(66, 13);
            // 
            // layoutControlItem6
            // 
            layoutControlItem6.Control = cmbAuth;
            layoutControlItem6.Location = new System.Drawing.Point(0, 0);
            layoutControlItem6.Name = "layoutControlItem6";
            layoutControlItem6.Size = new System.Drawing.Size(355, 24);
            layoutControlItem6.Text = DesignerStrings.SnowflakeConnectDialog_layoutControlItem6_Text;
            layoutControlItem6.TextSize = new System.Drawing.Size(66, 13);
            // 
            // layoutOptions
            // 
            layoutOptions.Control = txtOptions;
            layoutOptions.Location = new System.Drawing.Point(0, 40);
            layoutOptions.Name = "layoutOptions";
            layoutOptions.Size = new System.Drawing.Size(377, 40);
            layoutOptions.Text = DesignerStrings.SnowflakeConnectDialog_layoutOptions_Text;
            layoutOptions.TextLocation = DevExpress.Utils.Locations.Top;
            layoutOptions.TextSize = new System.Drawing.Size(233, 13);
            // 
            // SnowflakeConnectDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(layoutControl1);
            Name = "SnowflakeConnectDialog";
            Size = new System.Drawing.Size(412, 301);
            ((System.ComponentModel.ISupportInitialize)validationProvider).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControl1).EndInit();
            layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)txtWarehouse.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtServer.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtDatabase.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtUsername.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtPassword.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtPrivateKeyFile.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtOptions.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)cmbAuth.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)Root).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem1).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem2).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup1).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem3).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup2).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutUserName).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutPassword).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem6).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutPrivateKeyFile).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutOptions).EndInit();
            ResumeLayout(false);
        }
    }
}
