/*
 * Builds the package manager layout: search, tab buttons and a package tile grid on the left;
 * package details with version, install and remove controls on the right; plus loading, error and
 * copy flyouts.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Utils.Html;
using DevExpress.Utils.Layout;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Tile;
using WelriTia.Properties;
using WelriTia.UI.Controls;
using WelriTia.Utils;

namespace WelriTia.UI.Views
{
    public partial class DaxPackageManagerView : BaseUIView, WelriTia.UI.Utils.IToolView
    {
        /// <summary>
        /// Every control is created before any property is set, so cross-references such as
        /// OwnerControl and SetColumn point at existing objects.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new(typeof(DaxPackageManagerView));
            htmlContentControl_PackageDetails = new DevExpress.XtraEditors.HtmlContentControl();
            stackPanel_Downloads = new DevExpress.Utils.Layout.StackPanel();
            labelControl_DownloadsIcon = new DevExpress.XtraEditors.LabelControl();
            labelControl_Downloads = new DevExpress.XtraEditors.LabelControl();
            stackPanel_Owners = new DevExpress.Utils.Layout.StackPanel();
            labelControl_OwnersIcon = new DevExpress.XtraEditors.LabelControl();
            comboBoxEdit_Version = new DevExpress.XtraEditors.ComboBoxEdit();
            checkButton_Updates = new DevExpress.XtraEditors.CheckButton();
            checkEdit_ShowPreview = new DevExpress.XtraEditors.CheckEdit();
            searchControl = new DevExpress.XtraEditors.SearchControl();
            checkButton_Installed = new DevExpress.XtraEditors.CheckButton();
            splitContainerControl = new DevExpress.XtraEditors.SplitContainerControl();
            flyoutPanel_GridLoading = new Controls.BetterFlyoutPanel();
            tableLayoutPanel_GridLoading = new System.Windows.Forms.TableLayoutPanel();
            labelControl_GridLoading = new DevExpress.XtraEditors.LabelControl();
            panelControl_Left = new DevExpress.XtraEditors.PanelControl();
            gridControl_Packages = new DevExpress.XtraGrid.GridControl();
            tileView_Packages = new DevExpress.XtraGrid.Views.Tile.TileView();
            Browse = new DevExpress.Utils.Html.HtmlTemplate();
            Installed = new DevExpress.Utils.Html.HtmlTemplate();
            tableLayoutPanel_Left = new System.Windows.Forms.TableLayoutPanel();
            checkButton_Browse = new DevExpress.XtraEditors.CheckButton();
            flyoutPanel_DetailLoading = new Controls.BetterFlyoutPanel();
            tableLayoutPanel_DetailLoading = new System.Windows.Forms.TableLayoutPanel();
            labelControl_DetailLoading = new DevExpress.XtraEditors.LabelControl();
            panelControl_Right = new DevExpress.XtraEditors.PanelControl();
            tableLayoutPanel_PkgDetails = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel_Header = new System.Windows.Forms.TableLayoutPanel();
            labelControl_PackageId = new DevExpress.XtraEditors.LabelControl();
            pictureEdit_PkgIcon = new DevExpress.XtraEditors.PictureEdit();
            stackPanel_Provider = new DevExpress.Utils.Layout.StackPanel();
            labelControl_ProviderIcon = new DevExpress.XtraEditors.LabelControl();
            labelControl_Provider = new DevExpress.XtraEditors.LabelControl();
            tablePanel_Version = new DevExpress.Utils.Layout.TablePanel();
            labelControl_InstalledVersion = new DevExpress.XtraEditors.LabelControl();
            roundButton_Install = new RoundButton();
            labelControl_Version = new DevExpress.XtraEditors.LabelControl();
            roundButton_Remove = new RoundButton();
            labelControl_Installed = new DevExpress.XtraEditors.LabelControl();
            tablePanel_Right = new DevExpress.Utils.Layout.TablePanel();
            checkedComboBoxEdit_Providers = new DevExpress.XtraEditors.CheckedComboBoxEdit();
            labelControl1 = new DevExpress.XtraEditors.LabelControl();
            roundButton_UpdateAll = new RoundButton();
            flyoutPanel_Error = new Controls.BetterFlyoutPanel();
            tableLayoutPanel_Error = new System.Windows.Forms.TableLayoutPanel();
            labelControl_Error = new DevExpress.XtraEditors.LabelControl();
            flyoutPanel_Copied = new Controls.BetterFlyoutPanel();
            tableLayoutPanel_Copied = new System.Windows.Forms.TableLayoutPanel();
            labelControl_Copied = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)htmlContentControl_PackageDetails).BeginInit();
            ((System.ComponentModel.ISupportInitialize)stackPanel_Downloads).BeginInit();
            ((DevExpress.Utils.Layout.XtraLayoutPanelBase)stackPanel_Downloads).SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)stackPanel_Owners).BeginInit();
            ((DevExpress.Utils.Layout.XtraLayoutPanelBase)stackPanel_Owners).SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)comboBoxEdit_Version.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkEdit_ShowPreview.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)searchControl.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl.Panel1).BeginInit();
            splitContainerControl.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl.Panel2).BeginInit();
            splitContainerControl.Panel2.SuspendLayout();
            splitContainerControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)flyoutPanel_GridLoading).BeginInit();
            flyoutPanel_GridLoading.SuspendLayout();
            tableLayoutPanel_GridLoading.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)panelControl_Left).BeginInit();
            panelControl_Left.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)gridControl_Packages).BeginInit();
            ((System.ComponentModel.ISupportInitialize)tileView_Packages).BeginInit();
            tableLayoutPanel_Left.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)flyoutPanel_DetailLoading).BeginInit();
            flyoutPanel_DetailLoading.SuspendLayout();
            tableLayoutPanel_DetailLoading.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)panelControl_Right).BeginInit();
            panelControl_Right.SuspendLayout();
            tableLayoutPanel_PkgDetails.SuspendLayout();
            tableLayoutPanel_Header.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureEdit_PkgIcon.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)stackPanel_Provider).BeginInit();
            ((DevExpress.Utils.Layout.XtraLayoutPanelBase)stackPanel_Provider).SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tablePanel_Version).BeginInit();
            ((DevExpress.Utils.Layout.XtraLayoutPanelBase)tablePanel_Version).SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tablePanel_Right).BeginInit();
            ((DevExpress.Utils.Layout.XtraLayoutPanelBase)tablePanel_Right).SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)checkedComboBoxEdit_Providers.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)flyoutPanel_Error).BeginInit();
            flyoutPanel_Error.SuspendLayout();
            tableLayoutPanel_Error.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)flyoutPanel_Copied).BeginInit();
            flyoutPanel_Copied.SuspendLayout();
            tableLayoutPanel_Copied.SuspendLayout();
            SuspendLayout();
            // 
            // htmlContentControl_PackageDetails
            // 
            htmlContentControl_PackageDetails.AllowContentSelection = DevExpress.Utils.DefaultBoolean.True;
            htmlContentControl_PackageDetails.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            htmlContentControl_PackageDetails.HtmlTemplate.Styles = componentResourceManager.GetString("htmlContentControl_PackageDetails.HtmlTemplate.Styles");
            htmlContentControl_PackageDetails.HtmlTemplate.Template = componentResourceManager.GetString("htmlContentControl_PackageDetails.HtmlTemplate.Template");
            htmlContentControl_PackageDetails.Location = new System.Drawing.Point(0, 125);
            htmlContentControl_PackageDetails.Margin = new System.Windows.Forms.Padding(0);
            htmlContentControl_PackageDetails.Name = "htmlContentControl_PackageDetails";
            htmlContentControl_PackageDetails.Size = new System.Drawing.Size(332, 212);
            htmlContentControl_PackageDetails.TabIndex = 0;
            htmlContentControl_PackageDetails.SelectedTextChanged += new System.EventHandler(htmlContentControl_PackageDetails_SelectedTextChanged);
            htmlContentControl_PackageDetails.KeyDown += new System.Windows.Forms.KeyEventHandler(htmlContentControl_PackageDetails_KeyDown);
            htmlContentControl_PackageDetails.MouseClick += new System.Windows.Forms.MouseEventHandler(htmlContentControl_PackageDetails_MouseClick);
            // 
            // stackPanel_Downloads
            // 
            stackPanel_Downloads.Anchor = System.Windows.Forms.AnchorStyles.Left;
            stackPanel_Downloads.AutoSize = true;
            stackPanel_Downloads.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            stackPanel_Downloads.Controls.Add(labelControl_DownloadsIcon);
            stackPanel_Downloads.Controls.Add(labelControl_Downloads);
            stackPanel_Downloads.LabelVertAlignment = DevExpress.Utils.Layout.LabelVertAlignment.Center;
            stackPanel_Downloads.Location = new System.Drawing.Point(146, 33);
            stackPanel_Downloads.Name = "stackPanel_Downloads";
            stackPanel_Downloads.Size = new System.Drawing.Size(66, 13);
            stackPanel_Downloads.TabIndex = 3;
            // 
            // labelControl_DownloadsIcon
            // 
            labelControl_DownloadsIcon.Anchor = System.Windows.Forms.AnchorStyles.Left;
            labelControl_DownloadsIcon.Location = new System.Drawing.Point(0, 0);
            labelControl_DownloadsIcon.Margin = new System.Windows.Forms.Padding(0);
            labelControl_DownloadsIcon.Name = "labelControl_DownloadsIcon";
            labelControl_DownloadsIcon.Size = new System.Drawing.Size(14, 13);
            labelControl_DownloadsIcon.TabIndex = 2;
            labelControl_DownloadsIcon.Text = DesignerStrings.DaxPackageManagerView_labelControl_DownloadsIcon_Text;
            // 
            // labelControl_Downloads
            // 
            labelControl_Downloads.Anchor = System.Windows.Forms.AnchorStyles.Left;
            labelControl_Downloads.Location = new System.Drawing.Point(14, 0);
            labelControl_Downloads.Margin = new System.Windows.Forms.Padding(0);
            labelControl_Downloads.Name = "labelControl_Downloads";
            labelControl_Downloads.Size = new System.Drawing.Size(52, 13);
            labelControl_Downloads.TabIndex = 2;
            labelControl_Downloads.Text = DesignerStrings.DaxPackageManagerView_labelControl_Downloads_Text;
            // 
            // stackPanel_Owners
            // 
            stackPanel_Owners.Anchor = System.Windows.Forms.AnchorStyles.Left;
            stackPanel_Owners.AutoSize = true;
            stackPanel_Owners.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            stackPanel_Owners.Controls.Add(labelControl_OwnersIcon);
            stackPanel_Owners.LabelVertAlignment = DevExpress.Utils.Layout.LabelVertAlignment.Center;
            stackPanel_Owners.Location = new System.Drawing.Point(125, 33);
            stackPanel_Owners.Name = "stackPanel_Owners";
            stackPanel_Owners.Size = new System.Drawing.Size(15, 13);
            stackPanel_Owners.TabIndex = 2;
            // 
            // labelControl_OwnersIcon
            // 
            labelControl_OwnersIcon.Anchor = System.Windows.Forms.AnchorStyles.Left;
            labelControl_OwnersIcon.Location = new System.Drawing.Point(0, 0);
            labelControl_OwnersIcon.Margin = new System.Windows.Forms.Padding(0);
            labelControl_OwnersIcon.Name = "labelControl_OwnersIcon";
            labelControl_OwnersIcon.Size = new System.Drawing.Size(15, 13);
            labelControl_OwnersIcon.TabIndex = 2;
            labelControl_OwnersIcon.Text = DesignerStrings.DaxPackageManagerView_labelControl_OwnersIcon_Text;
            // 
            // comboBoxEdit_Version
            // 
            tablePanel_Version.SetColumn(comboBoxEdit_Version, 1);
            comboBoxEdit_Version.Location = new System.Drawing.Point(58, 38);
            comboBoxEdit_Version.Margin = new System.Windows.Forms.Padding(0);
            comboBoxEdit_Version.Name = "comboBoxEdit_Version";
            comboBoxEdit_Version.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            comboBoxEdit_Version.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            tablePanel_Version.SetRow(comboBoxEdit_Version, 1);
            comboBoxEdit_Version.Size = new System.Drawing.Size(210, 20);
            comboBoxEdit_Version.TabIndex = 3;
            comboBoxEdit_Version.SelectedIndexChanged += new System.EventHandler(comboBoxEdit_Version_SelectedIndexChanged);
            comboBoxEdit_Version.MouseClick += comboBoxEdit_Version_MouseClick;
            comboBoxEdit_Version.Resize += comboBoxEdit_Version_Resize;
            // 
            // checkButton_Updates
            // 
            checkButton_Updates.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            checkButton_Updates.AutoSize = true;
            checkButton_Updates.GroupIndex = 1;
            checkButton_Updates.Location = new System.Drawing.Point(138, 28);
            checkButton_Updates.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            checkButton_Updates.MinimumSize = new System.Drawing.Size(69, 22);
            checkButton_Updates.Name = "checkButton_Updates";
            checkButton_Updates.Size = new System.Drawing.Size(69, 22);
            checkButton_Updates.TabIndex = 1;
            checkButton_Updates.TabStop = false;
            checkButton_Updates.Text = DesignerStrings.DaxPackageManagerView_checkButton_Updates_Text;
            checkButton_Updates.CheckedChanged += checkButton_Tab_CheckedChanged;
            // 
            // checkEdit_ShowPreview
            // 
            checkEdit_ShowPreview.Anchor = System.Windows.Forms.AnchorStyles.Right;
            checkEdit_ShowPreview.EditValue = true;
            checkEdit_ShowPreview.Location = new System.Drawing.Point(210, 27);
            checkEdit_ShowPreview.Name = "checkEdit_ShowPreview";
            checkEdit_ShowPreview.Properties.AutoWidth = true;
            checkEdit_ShowPreview.Properties.Caption = DesignerStrings.DaxPackageManagerView_checkEdit_ShowPreview_Properties_Caption;
            checkEdit_ShowPreview.Size = new System.Drawing.Size(133, 20);
            checkEdit_ShowPreview.TabIndex = 1;
            checkEdit_ShowPreview.CheckedChanged += checkEdit_ShowPreview_CheckedChanged;
            // 
            // searchControl
            // 
            searchControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel_Left.SetColumnSpan(searchControl, 4);
            searchControl.Location = new System.Drawing.Point(0, 0);
            searchControl.Margin = new System.Windows.Forms.Padding(0);
            searchControl.Name = "searchControl";
            searchControl.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Repository.ClearButton(), new DevExpress.XtraEditors.Repository.SearchButton() });
            searchControl.Properties.FindDelay = 500;
            searchControl.Properties.Padding = new System.Windows.Forms.Padding(2);
            searchControl.Properties.ShowDefaultButtonsMode = DevExpress.XtraEditors.Repository.ShowDefaultButtonsMode.Inside;
            searchControl.Size = new System.Drawing.Size(342, 24);
            searchControl.TabIndex = 0;
            searchControl.TextChanged += searchControl_TextChanged;
            searchControl.KeyDown += searchControl_KeyDown;
            // 
            // checkButton_Installed
            // 
            checkButton_Installed.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            checkButton_Installed.AutoSize = true;
            checkButton_Installed.GroupIndex = 1;
            checkButton_Installed.Location = new System.Drawing.Point(69, 28);
            checkButton_Installed.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            checkButton_Installed.MinimumSize = new System.Drawing.Size(69, 22);
            checkButton_Installed.Name = "checkButton_Installed";
            checkButton_Installed.Size = new System.Drawing.Size(69, 22);
            checkButton_Installed.TabIndex = 0;
            checkButton_Installed.TabStop = false;
            checkButton_Installed.Text = DesignerStrings.DaxPackageManagerView_checkButton_Installed_Text;
            checkButton_Installed.CheckedChanged += checkButton_Tab_CheckedChanged;
            // 
            // splitContainerControl
            // 
            splitContainerControl.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainerControl.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.None;
            splitContainerControl.Location = new System.Drawing.Point(0, 0);
            splitContainerControl.Margin = new System.Windows.Forms.Padding(0);
            splitContainerControl.Name = "splitContainerControl";
            // 
            // splitContainerControl.Panel1
            // 
            splitContainerControl.Panel1.Controls.Add(flyoutPanel_GridLoading);
            splitContainerControl.Panel1.Controls.Add(panelControl_Left);
            splitContainerControl.Panel1.Controls.Add(tableLayoutPanel_Left);
            splitContainerControl.Panel1.Text = DesignerStrings.DaxPackageManagerView_splitContainerControl_Panel1_Text;
            // 
            // splitContainerControl.Panel2
            // 
            splitContainerControl.Panel2.Controls.Add(flyoutPanel_DetailLoading);
            splitContainerControl.Panel2.Controls.Add(panelControl_Right);
            splitContainerControl.Panel2.Controls.Add(tablePanel_Right);
            splitContainerControl.Panel2.Text = DesignerStrings.DaxPackageManagerView_splitContainerControl_Panel2_Text;
            splitContainerControl.ShowSplitGlyph = DevExpress.Utils.DefaultBoolean.True;
            splitContainerControl.Size = new System.Drawing.Size(688, 390);
            splitContainerControl.SplitterPosition = 342;
            splitContainerControl.TabIndex = 5;
            splitContainerControl.DoubleClick += splitContainerControl_DoubleClick;
            // 
            // flyoutPanel_GridLoading
            // 
            flyoutPanel_GridLoading.AnimationRate = 100;
            flyoutPanel_GridLoading.AutoSize = true;
            flyoutPanel_GridLoading.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            flyoutPanel_GridLoading.Controls.Add(tableLayoutPanel_GridLoading);
            flyoutPanel_GridLoading.Location = new System.Drawing.Point(0, 49);
            flyoutPanel_GridLoading.Name = "flyoutPanel_GridLoading";
            flyoutPanel_GridLoading.Options.CloseOnHidingOwner = false;
            flyoutPanel_GridLoading.OptionsButtonPanel.ButtonPanelHeight = 26;
            flyoutPanel_GridLoading.OwnerControl = panelControl_Left;
            flyoutPanel_GridLoading.Size = new System.Drawing.Size(55, 19);
            flyoutPanel_GridLoading.TabIndex = 1;
            // 
            // tableLayoutPanel_GridLoading
            // 
            tableLayoutPanel_GridLoading.AutoSize = true;
            tableLayoutPanel_GridLoading.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel_GridLoading.ColumnCount = 1;
            tableLayoutPanel_GridLoading.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel_GridLoading.Controls.Add(labelControl_GridLoading, 0, 0);
            tableLayoutPanel_GridLoading.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel_GridLoading.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel_GridLoading.Name = "tableLayoutPanel_GridLoading";
            tableLayoutPanel_GridLoading.RowCount = 1;
            tableLayoutPanel_GridLoading.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel_GridLoading.Size = new System.Drawing.Size(55, 19);
            tableLayoutPanel_GridLoading.TabIndex = 2;
            // 
            // labelControl_GridLoading
            // 
            labelControl_GridLoading.Anchor = System.Windows.Forms.AnchorStyles.None;
            labelControl_GridLoading.Appearance.Options.UseTextOptions = true;
            labelControl_GridLoading.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            labelControl_GridLoading.Location = new System.Drawing.Point(3, 3);
            labelControl_GridLoading.Name = "labelControl_GridLoading";
            labelControl_GridLoading.Size = new System.Drawing.Size(49, 13);
            labelControl_GridLoading.TabIndex = 1;
            labelControl_GridLoading.Text = DesignerStrings.DaxPackageManagerView_labelControl_GridLoading_Text;
            // 
            // panelControl_Left
            // 
            panelControl_Left.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            panelControl_Left.Controls.Add(gridControl_Packages);
            panelControl_Left.Dock = System.Windows.Forms.DockStyle.Fill;
            panelControl_Left.Location = new System.Drawing.Point(0, 50);
            panelControl_Left.Name = "panelControl_Left";
            panelControl_Left.Size = new System.Drawing.Size(342, 340);
            panelControl_Left.TabIndex = 1;
            // 
            // gridControl_Packages
            // 
            gridControl_Packages.Dock = System.Windows.Forms.DockStyle.Fill;
            gridControl_Packages.Location = new System.Drawing.Point(2, 2);
            gridControl_Packages.MainView = tileView_Packages;
            gridControl_Packages.Margin = new System.Windows.Forms.Padding(0);
            gridControl_Packages.Name = "gridControl_Packages";
            gridControl_Packages.Size = new System.Drawing.Size(338, 336);
            gridControl_Packages.TabIndex = 0;
            gridControl_Packages.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { tileView_Packages });
            gridControl_Packages.PaintEx += gridControl_Packages_PaintEx;
            gridControl_Packages.DataSourceChanged += gridControl_Packages_DataSourceChanged;
            // 
            // tileView_Packages
            // 
            tileView_Packages.GridControl = gridControl_Packages;
            tileView_Packages.Name = "tileView_Packages";
            tileView_Packages.OptionsBehavior.AllowMousePanning = false;
            tileView_Packages.OptionsBehavior.ReadOnly = true;
            tileView_Packages.OptionsHtmlTemplate.AllowContentSelection = DevExpress.Utils.DefaultBoolean.False;
            tileView_Packages.OptionsHtmlTemplate.ItemAutoHeight = true;
            tileView_Packages.OptionsTiles.AllowPressAnimation = false;
            tileView_Packages.OptionsTiles.HighlightFocusedTileStyle = DevExpress.XtraGrid.Views.Tile.HighlightFocusedTileStyle.Border;
            tileView_Packages.OptionsTiles.HorizontalContentAlignment = DevExpress.Utils.HorzAlignment.Center;
            tileView_Packages.OptionsTiles.IndentBetweenGroups = 0;
            tileView_Packages.OptionsTiles.IndentBetweenItems = 0;
            tileView_Packages.OptionsTiles.LayoutMode = DevExpress.XtraGrid.Views.Tile.TileViewLayoutMode.List;
            tileView_Packages.OptionsTiles.Orientation = System.Windows.Forms.Orientation.Vertical;
            tileView_Packages.OptionsTiles.Padding = new System.Windows.Forms.Padding(5);
            tileView_Packages.OptionsTiles.VerticalContentAlignment = DevExpress.Utils.VertAlignment.Top;
            tileView_Packages.TileHtmlTemplates.AddRange(new DevExpress.Utils.Html.HtmlTemplate[] { Browse, Installed });
            tileView_Packages.CustomItemTemplate += tileView_Packages_CustomItemTemplate;
            tileView_Packages.HtmlElementMouseClick += tileView_Packages_HtmlElementMouseClick;
            tileView_Packages.FocusedRowObjectChanged += tileView_Packages_FocusedRowObjectChanged;
            // 
            // Browse
            // 
            Browse.Name = "Browse";
            Browse.Styles = componentResourceManager.GetString("Browse.Styles");
            Browse.Template = componentResourceManager.GetString("Browse.Template");
            // 
            // Installed
            // 
            Installed.Name = "Installed";
            Installed.Styles = componentResourceManager.GetString("Installed.Styles");
            Installed.Template = componentResourceManager.GetString("Installed.Template");
            // 
            // tableLayoutPanel_Left
            // 
            tableLayoutPanel_Left.AutoSize = true;
            tableLayoutPanel_Left.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel_Left.ColumnCount = 4;
            tableLayoutPanel_Left.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel_Left.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel_Left.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel_Left.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel_Left.Controls.Add(checkEdit_ShowPreview, 3, 1);
            tableLayoutPanel_Left.Controls.Add(searchControl, 0, 0);
            tableLayoutPanel_Left.Controls.Add(checkButton_Updates, 2, 1);
            tableLayoutPanel_Left.Controls.Add(checkButton_Browse, 0, 1);
            tableLayoutPanel_Left.Controls.Add(checkButton_Installed, 1, 1);
            tableLayoutPanel_Left.Dock = System.Windows.Forms.DockStyle.Top;
            tableLayoutPanel_Left.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel_Left.Name = "tableLayoutPanel_Left";
            tableLayoutPanel_Left.RowCount = 2;
            tableLayoutPanel_Left.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel_Left.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel_Left.Size = new System.Drawing.Size(342, 50);
            tableLayoutPanel_Left.TabIndex = 5;
            tableLayoutPanel_Left.Resize += tableLayoutPanel_Left_Resize;
            // 
            // checkButton_Browse
            // 
            checkButton_Browse.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            checkButton_Browse.AutoSize = true;
            checkButton_Browse.Checked = true;
            checkButton_Browse.GroupIndex = 1;
            checkButton_Browse.Location = new System.Drawing.Point(0, 28);
            checkButton_Browse.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            checkButton_Browse.MinimumSize = new System.Drawing.Size(69, 22);
            checkButton_Browse.Name = "checkButton_Browse";
            checkButton_Browse.Size = new System.Drawing.Size(69, 22);
            checkButton_Browse.TabIndex = 0;
            checkButton_Browse.Text = DesignerStrings.DaxPackageManagerView_checkButton_Browse_Text;
            checkButton_Browse.CheckedChanged += checkButton_Tab_CheckedChanged;
            // 
            // flyoutPanel_DetailLoading
            // 
            flyoutPanel_DetailLoading.AnimationRate = 100;
            flyoutPanel_DetailLoading.AutoSize = true;
            flyoutPanel_DetailLoading.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            flyoutPanel_DetailLoading.Controls.Add(tableLayoutPanel_DetailLoading);
            flyoutPanel_DetailLoading.Location = new System.Drawing.Point(0, 49);
            flyoutPanel_DetailLoading.Name = "flyoutPanel_DetailLoading";
            flyoutPanel_DetailLoading.Options.CloseOnHidingOwner = false;
            flyoutPanel_DetailLoading.OwnerControl = panelControl_Right;
            flyoutPanel_DetailLoading.Size = new System.Drawing.Size(55, 19);
            flyoutPanel_DetailLoading.TabIndex = 1;
            // 
            // tableLayoutPanel_DetailLoading
            // 
            tableLayoutPanel_DetailLoading.AutoSize = true;
            tableLayoutPanel_DetailLoading.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel_DetailLoading.ColumnCount = 1;
            tableLayoutPanel_DetailLoading.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel_DetailLoading.Controls.Add(labelControl_DetailLoading, 0, 0);
            tableLayoutPanel_DetailLoading.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel_DetailLoading.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel_DetailLoading.Name = "tableLayoutPanel_DetailLoading";
            tableLayoutPanel_DetailLoading.RowCount = 1;
            tableLayoutPanel_DetailLoading.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel_DetailLoading.Size = new System.Drawing.Size(55, 19);
            tableLayoutPanel_DetailLoading.TabIndex = 3;
            // 
            // labelControl_DetailLoading
            // 
            labelControl_DetailLoading.Anchor = System.Windows.Forms.AnchorStyles.None;
            labelControl_DetailLoading.Appearance.Options.UseTextOptions = true;
            labelControl_DetailLoading.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            labelControl_DetailLoading.Location = new System.Drawing.Point(3, 3);
            labelControl_DetailLoading.Name = "labelControl_DetailLoading";
            labelControl_DetailLoading.Size = new System.Drawing.Size(49, 13);
            labelControl_DetailLoading.TabIndex = 1;
            labelControl_DetailLoading.Text = DesignerStrings.DaxPackageManagerView_labelControl_DetailLoading_Text;
            // 
            // panelControl_Right
            // 
            panelControl_Right.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            panelControl_Right.Controls.Add(tableLayoutPanel_PkgDetails);
            panelControl_Right.Dock = System.Windows.Forms.DockStyle.Fill;
            panelControl_Right.Location = new System.Drawing.Point(0, 49);
            panelControl_Right.Name = "panelControl_Right";
            panelControl_Right.Size = new System.Drawing.Size(336, 341);
            panelControl_Right.TabIndex = 7;
            // 
            // tableLayoutPanel_PkgDetails
            // 
            tableLayoutPanel_PkgDetails.AutoSize = true;
            tableLayoutPanel_PkgDetails.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel_PkgDetails.ColumnCount = 1;
            tableLayoutPanel_PkgDetails.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel_PkgDetails.Controls.Add(htmlContentControl_PackageDetails, 0, 2);
            tableLayoutPanel_PkgDetails.Controls.Add(tableLayoutPanel_Header, 0, 0);
            tableLayoutPanel_PkgDetails.Controls.Add(tablePanel_Version, 0, 1);
            tableLayoutPanel_PkgDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel_PkgDetails.Location = new System.Drawing.Point(2, 2);
            tableLayoutPanel_PkgDetails.Name = "tableLayoutPanel_PkgDetails";
            tableLayoutPanel_PkgDetails.RowCount = 3;
            tableLayoutPanel_PkgDetails.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel_PkgDetails.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel_PkgDetails.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel_PkgDetails.Size = new System.Drawing.Size(332, 337);
            tableLayoutPanel_PkgDetails.TabIndex = 6;
            tableLayoutPanel_PkgDetails.Visible = false;
            // 
            // tableLayoutPanel_Header
            // 
            tableLayoutPanel_Header.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel_Header.AutoSize = true;
            tableLayoutPanel_Header.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel_Header.ColumnCount = 4;
            tableLayoutPanel_Header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel_Header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel_Header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel_Header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel_Header.Controls.Add(labelControl_PackageId, 1, 0);
            tableLayoutPanel_Header.Controls.Add(pictureEdit_PkgIcon, 0, 0);
            tableLayoutPanel_Header.Controls.Add(stackPanel_Provider, 1, 1);
            tableLayoutPanel_Header.Controls.Add(stackPanel_Downloads, 3, 1);
            tableLayoutPanel_Header.Controls.Add(stackPanel_Owners, 2, 1);
            tableLayoutPanel_Header.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel_Header.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel_Header.Name = "tableLayoutPanel_Header";
            tableLayoutPanel_Header.RowCount = 2;
            tableLayoutPanel_Header.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel_Header.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel_Header.Size = new System.Drawing.Size(332, 61);
            tableLayoutPanel_Header.TabIndex = 1;
            // 
            // labelControl_PackageId
            // 
            labelControl_PackageId.Anchor = System.Windows.Forms.AnchorStyles.Left;
            tableLayoutPanel_Header.SetColumnSpan(labelControl_PackageId, 3);
            labelControl_PackageId.Location = new System.Drawing.Point(64, 3);
            labelControl_PackageId.Name = "labelControl_PackageId";
            labelControl_PackageId.Size = new System.Drawing.Size(54, 13);
            labelControl_PackageId.TabIndex = 1;
            labelControl_PackageId.Text = DesignerStrings.DaxPackageManagerView_labelControl_PackageId_Text;
            labelControl_PackageId.MouseClick += labelControl_ClickToCopy;
            // 
            // pictureEdit_PkgIcon
            // 
            pictureEdit_PkgIcon.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            pictureEdit_PkgIcon.EditValue = Properties.Resources.DaxPkg_128;
            pictureEdit_PkgIcon.Location = new Point(3, 3);
            pictureEdit_PkgIcon.MinimumSize = new Size(14, 14);
            pictureEdit_PkgIcon.Name = "pictureEdit_PkgIcon";
            pictureEdit_PkgIcon.Properties.AllowAnimationOnValueChanged = DevExpress.Utils.DefaultBoolean.False;
            pictureEdit_PkgIcon.Properties.AllowFocused = false;
            pictureEdit_PkgIcon.Properties.AllowScrollOnMouseWheel = DevExpress.Utils.DefaultBoolean.False;
            pictureEdit_PkgIcon.Properties.AllowZoom = DevExpress.Utils.DefaultBoolean.False;
            pictureEdit_PkgIcon.Properties.Appearance.BackColor = Color.Transparent;
            pictureEdit_PkgIcon.Properties.Appearance.Options.UseBackColor = true;
            pictureEdit_PkgIcon.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            pictureEdit_PkgIcon.Properties.ErrorImageOptions.SvgImage = Properties.Resources.DaxPkg_orig;
            pictureEdit_PkgIcon.Properties.ErrorImageOptions.SvgImageColorizationMode = DevExpress.Utils.SvgImageColorizationMode.Colorize;
            pictureEdit_PkgIcon.Properties.ReadOnly = true;
            pictureEdit_PkgIcon.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
            pictureEdit_PkgIcon.Properties.SvgImageColorizationMode = DevExpress.Utils.SvgImageColorizationMode.Colorize;
            tableLayoutPanel_Header.SetRowSpan(pictureEdit_PkgIcon, 2);
            pictureEdit_PkgIcon.Size = new Size(55, 55);
            pictureEdit_PkgIcon.TabIndex = 2;
            pictureEdit_PkgIcon.Resize += pictureEdit_PkgIcon_Resize;
            // 
            // stackPanel_Provider
            // 
            stackPanel_Provider.Anchor = System.Windows.Forms.AnchorStyles.Left;
            stackPanel_Provider.AutoSize = true;
            stackPanel_Provider.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            stackPanel_Provider.Controls.Add(labelControl_ProviderIcon);
            stackPanel_Provider.Controls.Add(labelControl_Provider);
            stackPanel_Provider.LabelVertAlignment = DevExpress.Utils.Layout.LabelVertAlignment.Center;
            stackPanel_Provider.Location = new System.Drawing.Point(64, 33);
            stackPanel_Provider.Name = "stackPanel_Provider";
            stackPanel_Provider.Size = new System.Drawing.Size(55, 13);
            stackPanel_Provider.TabIndex = 1;
            // 
            // labelControl_ProviderIcon
            // 
            labelControl_ProviderIcon.Anchor = System.Windows.Forms.AnchorStyles.Left;
            labelControl_ProviderIcon.Location = new System.Drawing.Point(0, 0);
            labelControl_ProviderIcon.Margin = new System.Windows.Forms.Padding(0);
            labelControl_ProviderIcon.Name = "labelControl_ProviderIcon";
            labelControl_ProviderIcon.Size = new System.Drawing.Size(15, 13);
            labelControl_ProviderIcon.TabIndex = 2;
            labelControl_ProviderIcon.Text = DesignerStrings.DaxPackageManagerView_labelControl_ProviderIcon_Text;
            // 
            // labelControl_Provider
            // 
            labelControl_Provider.Anchor = System.Windows.Forms.AnchorStyles.Left;
            labelControl_Provider.Location = new System.Drawing.Point(15, 0);
            labelControl_Provider.Margin = new System.Windows.Forms.Padding(0);
            labelControl_Provider.Name = "labelControl_Provider";
            labelControl_Provider.Size = new System.Drawing.Size(40, 13);
            labelControl_Provider.TabIndex = 2;
            labelControl_Provider.Text = DesignerStrings.DaxPackageManagerView_labelControl_Provider_Text;
            labelControl_Provider.MouseClick += labelControl_ClickToCopy;
            // 
            // tablePanel_Version
            // 
            tablePanel_Version.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tablePanel_Version.AutoSize = true;
            tablePanel_Version.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tablePanel_Version.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] { new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 50F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F) });
            tablePanel_Version.Controls.Add(labelControl_InstalledVersion);
            tablePanel_Version.Controls.Add(roundButton_Install);
            tablePanel_Version.Controls.Add(comboBoxEdit_Version);
            tablePanel_Version.Controls.Add(labelControl_Version);
            tablePanel_Version.Controls.Add(roundButton_Remove);
            tablePanel_Version.Controls.Add(labelControl_Installed);
            tablePanel_Version.Location = new System.Drawing.Point(0, 61);
            tablePanel_Version.Margin = new System.Windows.Forms.Padding(0);
            tablePanel_Version.Name = "tablePanel_Version";
            tablePanel_Version.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] { new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 26F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 26F) });
            tablePanel_Version.Size = new System.Drawing.Size(332, 64);
            tablePanel_Version.TabIndex = 1;
            // 
            // labelControl_InstalledVersion
            // 
            labelControl_InstalledVersion.AutoSizeMode = LabelAutoSizeMode.Vertical;
            labelControl_InstalledVersion.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            tablePanel_Version.SetColumn(labelControl_InstalledVersion, 1);
            labelControl_InstalledVersion.Location = new System.Drawing.Point(58, 6);
            labelControl_InstalledVersion.Margin = new System.Windows.Forms.Padding(0);
            labelControl_InstalledVersion.MinimumSize = new System.Drawing.Size(0, 19);
            labelControl_InstalledVersion.Name = "labelControl_InstalledVersion";
            labelControl_InstalledVersion.Padding = new System.Windows.Forms.Padding(3, 2, 3, 3);
            tablePanel_Version.SetRow(labelControl_InstalledVersion, 0);
            labelControl_InstalledVersion.Size = new System.Drawing.Size(210, 19);
            labelControl_InstalledVersion.TabIndex = 6;
            labelControl_InstalledVersion.MouseClick += labelControl_ClickToCopy;
            labelControl_InstalledVersion.Resize += labelControl_InstalledVersion_Resize;
            // 
            // roundButton_Install
            // 
            roundButton_Install.Appearance.BackColor = Color.FromArgb(13, 110, 253);
            roundButton_Install.Appearance.ForeColor = Color.White;
            roundButton_Install.Appearance.Options.UseBackColor = true;
            roundButton_Install.Appearance.Options.UseForeColor = true;
            roundButton_Install.AppearanceDisabled.BackColor = Color.FromArgb(233, 233, 237);
            roundButton_Install.AppearanceDisabled.BorderColor = Color.FromArgb(186, 186, 186);
            roundButton_Install.AppearanceDisabled.ForeColor = Color.FromArgb(170, 170, 170);
            roundButton_Install.AppearanceDisabled.Options.UseBackColor = true;
            roundButton_Install.AppearanceDisabled.Options.UseBorderColor = true;
            roundButton_Install.AppearanceDisabled.Options.UseForeColor = true;
            roundButton_Install.AppearanceHovered.BackColor = Color.FromArgb(11, 94, 215);
            roundButton_Install.AppearanceHovered.Options.UseBackColor = true;
            roundButton_Install.AppearancePressed.BackColor = Color.FromArgb(10, 88, 202);
            roundButton_Install.AppearancePressed.Options.UseBackColor = true;
            roundButton_Install.AutoSize = true;
            tablePanel_Version.SetColumn(roundButton_Install, 3);
            roundButton_Install.Cursor = System.Windows.Forms.Cursors.Hand;
            roundButton_Install.Dock = System.Windows.Forms.DockStyle.Fill;
            roundButton_Install.Location = new System.Drawing.Point(275, 35);
            roundButton_Install.Name = "roundButton_Install";
            roundButton_Install.Padding = new System.Windows.Forms.Padding(4, 2, 4, 2);
            roundButton_Install.Radius = 5;
            tablePanel_Version.SetRow(roundButton_Install, 1);
            roundButton_Install.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
            roundButton_Install.Size = new System.Drawing.Size(54, 26);
            roundButton_Install.TabIndex = 1;
            roundButton_Install.Text = DesignerStrings.DaxPackageManagerView_roundButton_Install_Text;
            roundButton_Install.Click += roundButton_Install_Click;
            // 
            // labelControl_Version
            // 
            tablePanel_Version.SetColumn(labelControl_Version, 0);
            labelControl_Version.Location = new System.Drawing.Point(7, 41);
            labelControl_Version.Margin = new System.Windows.Forms.Padding(7, 3, 3, 3);
            labelControl_Version.Name = "labelControl_Version";
            tablePanel_Version.SetRow(labelControl_Version, 1);
            labelControl_Version.Size = new System.Drawing.Size(42, 13);
            labelControl_Version.TabIndex = 5;
            labelControl_Version.Text = DesignerStrings.DaxPackageManagerView_labelControl_Version_Text;
            // 
            // roundButton_Remove
            // 
            roundButton_Remove.Appearance.BackColor = Color.FromArgb(220, 53, 69);
            roundButton_Remove.Appearance.ForeColor = Color.White;
            roundButton_Remove.Appearance.Options.UseBackColor = true;
            roundButton_Remove.Appearance.Options.UseForeColor = true;
            roundButton_Remove.AppearanceDisabled.BackColor = Color.FromArgb(233, 233, 237);
            roundButton_Remove.AppearanceDisabled.BorderColor = Color.FromArgb(186, 186, 186);
            roundButton_Remove.AppearanceDisabled.ForeColor = Color.FromArgb(170, 170, 170);
            roundButton_Remove.AppearanceDisabled.Options.UseBackColor = true;
            roundButton_Remove.AppearanceDisabled.Options.UseBorderColor = true;
            roundButton_Remove.AppearanceDisabled.Options.UseForeColor = true;
            roundButton_Remove.AppearanceHovered.BackColor = Color.FromArgb(187, 45, 59);
            roundButton_Remove.AppearanceHovered.Options.UseBackColor = true;
            roundButton_Remove.AppearancePressed.BackColor = Color.FromArgb(176, 42, 55);
            roundButton_Remove.AppearancePressed.Options.UseBackColor = true;
            roundButton_Remove.AutoSize = true;
            tablePanel_Version.SetColumn(roundButton_Remove, 3);
            roundButton_Remove.Cursor = System.Windows.Forms.Cursors.Hand;
            roundButton_Remove.Dock = System.Windows.Forms.DockStyle.Fill;
            roundButton_Remove.Location = new System.Drawing.Point(275, 3);
            roundButton_Remove.Name = "roundButton_Remove";
            roundButton_Remove.Padding = new System.Windows.Forms.Padding(4, 2, 4, 2);
            roundButton_Remove.Radius = 5;
            tablePanel_Version.SetRow(roundButton_Remove, 0);
            roundButton_Remove.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
            roundButton_Remove.Size = new System.Drawing.Size(54, 26);
            roundButton_Remove.TabIndex = 1;
            roundButton_Remove.Text = DesignerStrings.DaxPackageManagerView_roundButton_Remove_Text;
            roundButton_Remove.Click += roundButton_Remove_Click;
            // 
            // labelControl_Installed
            // 
            tablePanel_Version.SetColumn(labelControl_Installed, 0);
            labelControl_Installed.Location = new System.Drawing.Point(7, 9);
            labelControl_Installed.Margin = new System.Windows.Forms.Padding(7, 3, 3, 3);
            labelControl_Installed.Name = "labelControl_Installed";
            tablePanel_Version.SetRow(labelControl_Installed, 0);
            labelControl_Installed.Size = new System.Drawing.Size(48, 13);
            labelControl_Installed.TabIndex = 5;
            labelControl_Installed.Text = DesignerStrings.DaxPackageManagerView_labelControl_Installed_Text;
            // 
            // tablePanel_Right
            // 
            tablePanel_Right.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] { new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Separator, 50F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 50F) });
            tablePanel_Right.Controls.Add(checkedComboBoxEdit_Providers);
            tablePanel_Right.Controls.Add(labelControl1);
            tablePanel_Right.Controls.Add(roundButton_UpdateAll);
            tablePanel_Right.Dock = System.Windows.Forms.DockStyle.Top;
            tablePanel_Right.LabelVertAlignment = DevExpress.Utils.Layout.LabelVertAlignment.Center;
            tablePanel_Right.Location = new System.Drawing.Point(0, 0);
            tablePanel_Right.Name = "tablePanel_Right";
            tablePanel_Right.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] { new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 26F) });
            tablePanel_Right.Size = new System.Drawing.Size(336, 49);
            tablePanel_Right.TabIndex = 5;
            // 
            // checkedComboBoxEdit_Providers
            // 
            checkedComboBoxEdit_Providers.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tablePanel_Right.SetColumn(checkedComboBoxEdit_Providers, 3);
            checkedComboBoxEdit_Providers.EditValue = "daxlib.org";
            checkedComboBoxEdit_Providers.Enabled = false;
            checkedComboBoxEdit_Providers.Location = new System.Drawing.Point(158, 14);
            checkedComboBoxEdit_Providers.Name = "checkedComboBoxEdit_Providers";
            checkedComboBoxEdit_Providers.Properties.AllowMultiSelect = true;
            checkedComboBoxEdit_Providers.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            checkedComboBoxEdit_Providers.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] { new DevExpress.XtraEditors.Controls.CheckedListBoxItem(DesignerStrings.DaxPackageManagerView_checkedComboBoxEdit_Providers_Properties_Items_0_description, System.Windows.Forms.CheckState.Checked) });
            tablePanel_Right.SetRow(checkedComboBoxEdit_Providers, 0);
            checkedComboBoxEdit_Providers.Size = new System.Drawing.Size(175, 20);
            checkedComboBoxEdit_Providers.TabIndex = 4;
            // 
            // labelControl1
            // 
            labelControl1.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            labelControl1.Appearance.Options.UseTextOptions = true;
            labelControl1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            tablePanel_Right.SetColumn(labelControl1, 2);
            labelControl1.Location = new System.Drawing.Point(108, 17);
            labelControl1.Name = "labelControl1";
            tablePanel_Right.SetRow(labelControl1, 0);
            labelControl1.Size = new System.Drawing.Size(44, 13);
            labelControl1.TabIndex = 3;
            labelControl1.Text = DesignerStrings.DaxPackageManagerView_labelControl1_Text;
            // 
            // roundButton_UpdateAll
            // 
            roundButton_UpdateAll.Anchor = AnchorStyles.Left;
            roundButton_UpdateAll.Appearance.BackColor = Color.FromArgb(25, 135, 84);
            roundButton_UpdateAll.Appearance.ForeColor = Color.White;
            roundButton_UpdateAll.Appearance.Options.UseBackColor = true;
            roundButton_UpdateAll.Appearance.Options.UseForeColor = true;
            roundButton_UpdateAll.AppearanceDisabled.BackColor = Color.Transparent;
            roundButton_UpdateAll.AppearanceDisabled.Options.UseBackColor = true;
            roundButton_UpdateAll.AppearanceHovered.BackColor = Color.FromArgb(21, 115, 71);
            roundButton_UpdateAll.AppearanceHovered.Options.UseBackColor = true;
            roundButton_UpdateAll.AppearancePressed.BackColor = Color.FromArgb(20, 108, 67);
            roundButton_UpdateAll.AppearancePressed.Options.UseBackColor = true;
            roundButton_UpdateAll.AutoSize = true;
            tablePanel_Right.SetColumn(roundButton_UpdateAll, 0);
            roundButton_UpdateAll.Cursor = System.Windows.Forms.Cursors.Hand;
            roundButton_UpdateAll.Enabled = false;
            roundButton_UpdateAll.Location = new System.Drawing.Point(3, 11);
            roundButton_UpdateAll.Name = "roundButton_UpdateAll";
            roundButton_UpdateAll.Padding = new System.Windows.Forms.Padding(4, 2, 4, 2);
            roundButton_UpdateAll.Radius = 5;
            tablePanel_Right.SetRow(roundButton_UpdateAll, 0);
            roundButton_UpdateAll.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
            roundButton_UpdateAll.Size = new System.Drawing.Size(79, 26);
            roundButton_UpdateAll.TabIndex = 2;
            roundButton_UpdateAll.Text = DesignerStrings.DaxPackageManagerView_roundButton_UpdateAll_Text;
            roundButton_UpdateAll.Click += roundButton_UpdateAll_Click;
            // 
            // flyoutPanel_Error
            // 
            flyoutPanel_Error.AnimationRate = 75;
            flyoutPanel_Error.AutoSize = true;
            flyoutPanel_Error.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            flyoutPanel_Error.Controls.Add(tableLayoutPanel_Error);
            flyoutPanel_Error.Location = new System.Drawing.Point(0, 372);
            flyoutPanel_Error.Name = "flyoutPanel_Error";
            flyoutPanel_Error.Options.AnchorType = DevExpress.Utils.Win.PopupToolWindowAnchor.BottomCenter;
            flyoutPanel_Error.Options.CloseOnHidingOwner = false;
            flyoutPanel_Error.OwnerControl = this;
            flyoutPanel_Error.Size = new System.Drawing.Size(30, 19);
            flyoutPanel_Error.TabIndex = 1;
            // 
            // tableLayoutPanel_Error
            // 
            tableLayoutPanel_Error.AutoSize = true;
            tableLayoutPanel_Error.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel_Error.ColumnCount = 1;
            tableLayoutPanel_Error.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel_Error.Controls.Add(labelControl_Error, 0, 0);
            tableLayoutPanel_Error.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel_Error.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel_Error.Name = "tableLayoutPanel_Error";
            tableLayoutPanel_Error.RowCount = 1;
            tableLayoutPanel_Error.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel_Error.Size = new System.Drawing.Size(30, 19);
            tableLayoutPanel_Error.TabIndex = 1;
            // 
            // labelControl_Error
            // 
            labelControl_Error.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
            labelControl_Error.Location = new System.Drawing.Point(3, 3);
            labelControl_Error.Name = "labelControl_Error";
            labelControl_Error.Size = new System.Drawing.Size(24, 13);
            labelControl_Error.TabIndex = 0;
            labelControl_Error.Text = DesignerStrings.DaxPackageManagerView_labelControl_Error_Text;
            // 
            // flyoutPanel_Copied
            // 
            flyoutPanel_Copied.AnimationRate = 30;
            flyoutPanel_Copied.AutoSize = true;
            flyoutPanel_Copied.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            flyoutPanel_Copied.Controls.Add(tableLayoutPanel_Copied);
            flyoutPanel_Copied.Location = new System.Drawing.Point(645, 372);
            flyoutPanel_Copied.Name = "flyoutPanel_Copied";
            flyoutPanel_Copied.OptionsBeakPanel.BeakLocation = DevExpress.Utils.BeakPanelBeakLocation.BottomLeft;
            flyoutPanel_Copied.OptionsBeakPanel.CloseOnOuterClick = false;
            flyoutPanel_Copied.OwnerControl = this;
            flyoutPanel_Copied.Size = new System.Drawing.Size(41, 19);
            flyoutPanel_Copied.TabIndex = 1;
            // 
            // tableLayoutPanel_Copied
            // 
            tableLayoutPanel_Copied.AutoSize = true;
            tableLayoutPanel_Copied.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel_Copied.ColumnCount = 1;
            tableLayoutPanel_Copied.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel_Copied.Controls.Add(labelControl_Copied, 0, 0);
            tableLayoutPanel_Copied.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel_Copied.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel_Copied.Name = "tableLayoutPanel_Copied";
            tableLayoutPanel_Copied.RowCount = 1;
            tableLayoutPanel_Copied.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel_Copied.Size = new System.Drawing.Size(41, 19);
            tableLayoutPanel_Copied.TabIndex = 2;
            // 
            // labelControl_Copied
            // 
            labelControl_Copied.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
            labelControl_Copied.Location = new System.Drawing.Point(0, 0);
            labelControl_Copied.Margin = new System.Windows.Forms.Padding(0);
            labelControl_Copied.Name = "labelControl_Copied";
            labelControl_Copied.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            labelControl_Copied.Size = new System.Drawing.Size(41, 19);
            labelControl_Copied.TabIndex = 0;
            labelControl_Copied.Text = DesignerStrings.DaxPackageManagerView_labelControl_Copied_Text;
            // 
            // DaxPackageManagerView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(flyoutPanel_Error);
            Controls.Add(flyoutPanel_Copied);
            Controls.Add(splitContainerControl);
            Name = "DaxPackageManagerView";
            Size = new System.Drawing.Size(688, 390);
            ((System.ComponentModel.ISupportInitialize)htmlContentControl_PackageDetails).EndInit();
            ((System.ComponentModel.ISupportInitialize)stackPanel_Downloads).EndInit();
            ((DevExpress.Utils.Layout.XtraLayoutPanelBase)stackPanel_Downloads).ResumeLayout(false);
            stackPanel_Downloads.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)stackPanel_Owners).EndInit();
            ((DevExpress.Utils.Layout.XtraLayoutPanelBase)stackPanel_Owners).ResumeLayout(false);
            stackPanel_Owners.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)comboBoxEdit_Version.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkEdit_ShowPreview.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)searchControl.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl.Panel1).EndInit();
            splitContainerControl.Panel1.ResumeLayout(false);
            splitContainerControl.Panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl.Panel2).EndInit();
            splitContainerControl.Panel2.ResumeLayout(false);
            splitContainerControl.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainerControl).EndInit();
            splitContainerControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)flyoutPanel_GridLoading).EndInit();
            flyoutPanel_GridLoading.ResumeLayout(false);
            flyoutPanel_GridLoading.PerformLayout();
            tableLayoutPanel_GridLoading.ResumeLayout(false);
            tableLayoutPanel_GridLoading.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)panelControl_Left).EndInit();
            panelControl_Left.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)gridControl_Packages).EndInit();
            ((System.ComponentModel.ISupportInitialize)tileView_Packages).EndInit();
            tableLayoutPanel_Left.ResumeLayout(false);
            tableLayoutPanel_Left.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)flyoutPanel_DetailLoading).EndInit();
            flyoutPanel_DetailLoading.ResumeLayout(false);
            flyoutPanel_DetailLoading.PerformLayout();
            tableLayoutPanel_DetailLoading.ResumeLayout(false);
            tableLayoutPanel_DetailLoading.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)panelControl_Right).EndInit();
            panelControl_Right.ResumeLayout(false);
            panelControl_Right.PerformLayout();
            tableLayoutPanel_PkgDetails.ResumeLayout(false);
            tableLayoutPanel_PkgDetails.PerformLayout();
            tableLayoutPanel_Header.ResumeLayout(false);
            tableLayoutPanel_Header.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureEdit_PkgIcon.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)stackPanel_Provider).EndInit();
            ((DevExpress.Utils.Layout.XtraLayoutPanelBase)stackPanel_Provider).ResumeLayout(false);
            stackPanel_Provider.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)tablePanel_Version).EndInit();
            ((DevExpress.Utils.Layout.XtraLayoutPanelBase)tablePanel_Version).ResumeLayout(false);
            tablePanel_Version.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)tablePanel_Right).EndInit();
            ((DevExpress.Utils.Layout.XtraLayoutPanelBase)tablePanel_Right).ResumeLayout(false);
            tablePanel_Right.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)checkedComboBoxEdit_Providers.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)flyoutPanel_Error).EndInit();
            flyoutPanel_Error.ResumeLayout(false);
            flyoutPanel_Error.PerformLayout();
            tableLayoutPanel_Error.ResumeLayout(false);
            tableLayoutPanel_Error.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)flyoutPanel_Copied).EndInit();
            flyoutPanel_Copied.ResumeLayout(false);
            flyoutPanel_Copied.PerformLayout();
            tableLayoutPanel_Copied.ResumeLayout(false);
            tableLayoutPanel_Copied.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
