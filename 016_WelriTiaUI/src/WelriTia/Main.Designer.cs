namespace WelriTia {
    partial class Main {
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            DevExpress.Utils.Animation.PushTransition pushTransition1 = new DevExpress.Utils.Animation.PushTransition();
            barManager = new DevExpress.XtraBars.BarManager(components);
            barTools = new DevExpress.XtraBars.Bar();
            barMainMenu = new DevExpress.XtraBars.Bar();
            barStatus = new DevExpress.XtraBars.Bar();
            statusText = new DevExpress.XtraBars.BarStaticItem();
            barCancelOperation = new DevExpress.XtraBars.BarButtonItem();
            barStatusSpacing2 = new DevExpress.XtraBars.BarStaticItem();
            barStatusBpa = new DevExpress.XtraBars.BarButtonItem();
            barStatusSpacing1 = new DevExpress.XtraBars.BarStaticItem();
            barStatusEditor = new DevExpress.XtraBars.BarStaticItem();
            barStatusSelection = new DevExpress.XtraBars.BarStaticItem();
            barStatusConnection = new DevExpress.XtraBars.BarStaticItem();
            barDaxQuery = new DevExpress.XtraBars.Bar();
            barDaxScript = new DevExpress.XtraBars.Bar();
            barDaxExpression = new DevExpress.XtraBars.Bar();
            barTomExplorer = new DevExpress.XtraBars.Bar();
            barCsScript = new DevExpress.XtraBars.Bar();
            barPivotGrid = new DevExpress.XtraBars.Bar();
            barTablePreview = new DevExpress.XtraBars.Bar();
            barDebug = new DevExpress.XtraBars.Bar();
            barPerspectiveEditor = new DevExpress.XtraBars.Bar();
            barMetadataTranslationEditor = new DevExpress.XtraBars.Bar();
            barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(components);
            barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            sharedResources = new UI.SharedResources(components);
            workspaceManager = new UI.Utils.CustomWorkspaceManager(components);
            documentManager = new DevExpress.XtraBars.Docking2010.DocumentManager(components);
            tabbedView = new DevExpress.XtraBars.Docking2010.Views.Tabbed.TabbedView(components);
            dockManager = new DevExpress.XtraBars.Docking.DockManager(components);
            messageBar = new UI.Controls.MessageBar();
            notifyIcon1 = new System.Windows.Forms.NotifyIcon(components);
            toastNotificationsManager = new DevExpress.XtraBars.ToastNotifications.ToastNotificationsManager(components);
            alertControl = new DevExpress.XtraBars.Alerter.AlertControl(components);
            ((System.ComponentModel.ISupportInitialize)barManager).BeginInit();
            ((System.ComponentModel.ISupportInitialize)barAndDockingController1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)documentManager).BeginInit();
            ((System.ComponentModel.ISupportInitialize)tabbedView).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dockManager).BeginInit();
            ((System.ComponentModel.ISupportInitialize)toastNotificationsManager).BeginInit();
            SuspendLayout();
            // 
            // barManager
            // 
            barManager.AllowItemAnimatedHighlighting = false;
            barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] { barTools, barMainMenu, barStatus, barDaxQuery, barDaxScript, barDaxExpression, barTomExplorer, barCsScript, barPivotGrid, barTablePreview, barDebug, barPerspectiveEditor, barMetadataTranslationEditor });
            barManager.Controller = barAndDockingController1;
            barManager.DockControls.Add(barDockControlTop);
            barManager.DockControls.Add(barDockControlBottom);
            barManager.DockControls.Add(barDockControlLeft);
            barManager.DockControls.Add(barDockControlRight);
            barManager.Form = this;
            barManager.Images = sharedResources;
            barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] { statusText, barCancelOperation, barStatusSpacing2, barStatusBpa, barStatusSpacing1, barStatusEditor, barStatusSelection, barStatusConnection });
            barManager.MainMenu = barMainMenu;
            barManager.StatusBar = barStatus;
            // 
            // barTools
            // 
            barTools.BarName = "Tools";
            barTools.DockCol = 0;
            barTools.DockRow = 1;
            barTools.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            barTools.Text = DesignerStrings.Main_barTools_Text;
            // 
            // barMainMenu
            // 
            barMainMenu.BarName = "Main menu";
            barMainMenu.DockCol = 0;
            barMainMenu.DockRow = 0;
            barMainMenu.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            barMainMenu.OptionsBar.MultiLine = true;
            barMainMenu.OptionsBar.UseWholeRow = true;
            barMainMenu.Text = DesignerStrings.Main_barMainMenu_Text;
            // 
            // barStatus
            // 
            barStatus.BarName = "Status bar";
            barStatus.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            barStatus.DockCol = 0;
            barStatus.DockRow = 0;
            barStatus.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            barStatus.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] { new DevExpress.XtraBars.LinkPersistInfo(statusText), new DevExpress.XtraBars.LinkPersistInfo(barCancelOperation), new DevExpress.XtraBars.LinkPersistInfo(barStatusSpacing2), new DevExpress.XtraBars.LinkPersistInfo(barStatusBpa), new DevExpress.XtraBars.LinkPersistInfo(barStatusSpacing1), new DevExpress.XtraBars.LinkPersistInfo(barStatusEditor), new DevExpress.XtraBars.LinkPersistInfo(barStatusSelection), new DevExpress.XtraBars.LinkPersistInfo(barStatusConnection) });
            barStatus.OptionsBar.AllowQuickCustomization = false;
            barStatus.OptionsBar.DrawDragBorder = false;
            barStatus.OptionsBar.UseWholeRow = true;
            barStatus.Text = DesignerStrings.Main_barStatus_Text;
            // 
            // statusText
            // 
            statusText.AllowHtmlText = DevExpress.Utils.DefaultBoolean.True;
            statusText.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            statusText.Caption = DesignerStrings.Main_statusText_Caption;
            statusText.Id = 1;
            statusText.Name = "statusText";
            statusText.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInRuntime;
            // 
            // barCancelOperation
            // 
            barCancelOperation.Caption = DesignerStrings.Main_barCancelOperation_Caption;
            barCancelOperation.Id = 2;
            barCancelOperation.ImageOptions.ImageIndex = 84;
            barCancelOperation.Name = "barCancelOperation";
            barCancelOperation.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            barCancelOperation.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // barStatusSpacing2
            // 
            barStatusSpacing2.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
            barStatusSpacing2.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            barStatusSpacing2.Id = 3;
            barStatusSpacing2.Name = "barStatusSpacing2";
            barStatusSpacing2.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInRuntime;
            // 
            // barStatusBpa
            // 
            barStatusBpa.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            barStatusBpa.AllowHtmlText = DevExpress.Utils.DefaultBoolean.True;
            barStatusBpa.Id = 4;
            barStatusBpa.Name = "barStatusBpa";
            barStatusBpa.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInRuntime;
            // 
            // barStatusSpacing1
            // 
            barStatusSpacing1.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            barStatusSpacing1.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            barStatusSpacing1.Id = 5;
            barStatusSpacing1.MaxWidth = 30;
            barStatusSpacing1.MinWidth = 30;
            barStatusSpacing1.Name = "barStatusSpacing1";
            barStatusSpacing1.Size = new System.Drawing.Size(25, 0);
            barStatusSpacing1.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInRuntime;
            // 
            // barStatusEditor
            // 
            barStatusEditor.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            barStatusEditor.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            barStatusEditor.Id = 6;
            barStatusEditor.ImageOptions.SvgImage = (DevExpress.Utils.Svg.SvgImage)resources.GetObject("barStatusEditor.ImageOptions.SvgImage");
            barStatusEditor.MaxWidth = 180;
            barStatusEditor.MinWidth = 180;
            barStatusEditor.Name = "barStatusEditor";
            barStatusEditor.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            barStatusEditor.Size = new System.Drawing.Size(180, 0);
            barStatusEditor.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInRuntime;
            barStatusEditor.Width = 180;
            // 
            // barStatusSelection
            // 
            barStatusSelection.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            barStatusSelection.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            barStatusSelection.Caption = DesignerStrings.Main_barStatusSelection_Caption;
            barStatusSelection.Id = 7;
            barStatusSelection.ImageOptions.SvgImage = (DevExpress.Utils.Svg.SvgImage)resources.GetObject("barStatusSelection.ImageOptions.SvgImage");
            barStatusSelection.MaxWidth = 230;
            barStatusSelection.MinWidth = 230;
            barStatusSelection.Name = "barStatusSelection";
            barStatusSelection.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            barStatusSelection.Size = new System.Drawing.Size(200, 0);
            barStatusSelection.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInRuntime;
            barStatusSelection.Width = 200;
            // 
            // barStatusConnection
            // 
            barStatusConnection.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            barStatusConnection.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            barStatusConnection.Id = 8;
            barStatusConnection.ImageOptions.SvgImage = (DevExpress.Utils.Svg.SvgImage)resources.GetObject("barStatusConnection.ImageOptions.SvgImage");
            barStatusConnection.MinWidth = 200;
            barStatusConnection.Name = "barStatusConnection";
            barStatusConnection.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            barStatusConnection.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInRuntime;
            // 
            // barDaxQuery
            // 
            barDaxQuery.BarName = "DAX Query";
            barDaxQuery.DockCol = 2;
            barDaxQuery.DockRow = 1;
            barDaxQuery.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            barDaxQuery.Text = DesignerStrings.Main_barDaxQuery_Text;
            // 
            // barDaxScript
            // 
            barDaxScript.BarName = "DAX Script";
            barDaxScript.DockCol = 4;
            barDaxScript.DockRow = 1;
            barDaxScript.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            barDaxScript.Text = DesignerStrings.Main_barDaxScript_Text;
            // 
            // barDaxExpression
            // 
            barDaxExpression.BarName = "DAX Expression";
            barDaxExpression.DockCol = 1;
            barDaxExpression.DockRow = 1;
            barDaxExpression.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            barDaxExpression.Text = DesignerStrings.Main_barDaxExpression_Text;
            // 
            // barTomExplorer
            // 
            barTomExplorer.BarName = "TOM Explorer";
            barTomExplorer.DockCol = 7;
            barTomExplorer.DockRow = 1;
            barTomExplorer.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            barTomExplorer.Offset = 276;
            barTomExplorer.OptionsBar.AllowQuickCustomization = false;
            barTomExplorer.OptionsBar.DisableCustomization = true;
            barTomExplorer.OptionsBar.Hidden = true;
            barTomExplorer.Text = DesignerStrings.Main_barTomExplorer_Text;
            barTomExplorer.Visible = false;
            // 
            // barCsScript
            // 
            barCsScript.BarName = "C# Script";
            barCsScript.DockCol = 3;
            barCsScript.DockRow = 1;
            barCsScript.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            barCsScript.Text = DesignerStrings.Main_barCsScript_Text;
            // 
            // barPivotGrid
            // 
            barPivotGrid.BarName = "Pivot Grid";
            barPivotGrid.DockCol = 5;
            barPivotGrid.DockRow = 1;
            barPivotGrid.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            barPivotGrid.Text = DesignerStrings.Main_barPivotGrid_Text;
            // 
            // barTablePreview
            // 
            barTablePreview.BarName = "Table Preview";
            barTablePreview.DockCol = 6;
            barTablePreview.DockRow = 1;
            barTablePreview.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            barTablePreview.Offset = 277;
            barTablePreview.Text = DesignerStrings.Main_barTablePreview_Text;
            // 
            // barDebug
            // 
            barDebug.BarName = "Debug";
            barDebug.DockCol = 0;
            barDebug.DockRow = 2;
            barDebug.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            barDebug.Text = DesignerStrings.Main_barDebug_Text;
            // 
            // barPerspectiveEditor
            // 
            barPerspectiveEditor.BarName = "Perspective Editor";
            barPerspectiveEditor.DockCol = 8;
            barPerspectiveEditor.DockRow = 1;
            barPerspectiveEditor.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            barPerspectiveEditor.Text = DesignerStrings.Main_barPerspectiveEditor_Text;
            // 
            // barMetadataTranslationEditor
            // 
            barMetadataTranslationEditor.BarName = "Metadata Translation Editor";
            barMetadataTranslationEditor.DockCol = 9;
            barMetadataTranslationEditor.DockRow = 1;
            barMetadataTranslationEditor.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            barMetadataTranslationEditor.Text = DesignerStrings.Main_barMetadataTranslationEditor_Text;
            // 
            // barAndDockingController1
            // 
            barAndDockingController1.PropertiesBar.AllowLinkLighting = false;
            barAndDockingController1.PropertiesDocking.FloatWindowsAlwaysOnTop = DevExpress.Utils.DefaultBoolean.False;
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            barDockControlTop.Location = new System.Drawing.Point(0, 0);
            barDockControlTop.Manager = barManager;
            barDockControlTop.Margin = new System.Windows.Forms.Padding(2);
            barDockControlTop.Size = new System.Drawing.Size(1490, 62);
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            barDockControlBottom.Location = new System.Drawing.Point(0, 680);
            barDockControlBottom.Manager = barManager;
            barDockControlBottom.Margin = new System.Windows.Forms.Padding(2);
            barDockControlBottom.Size = new System.Drawing.Size(1490, 26);
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            barDockControlLeft.Location = new System.Drawing.Point(0, 62);
            barDockControlLeft.Manager = barManager;
            barDockControlLeft.Margin = new System.Windows.Forms.Padding(2);
            barDockControlLeft.Size = new System.Drawing.Size(0, 618);
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            barDockControlRight.Location = new System.Drawing.Point(1490, 62);
            barDockControlRight.Manager = barManager;
            barDockControlRight.Margin = new System.Windows.Forms.Padding(2);
            barDockControlRight.Size = new System.Drawing.Size(0, 618);
            // 
            // sharedResources
            // 
            sharedResources.DpiControl = null;
            // 
            // workspaceManager
            // 
            workspaceManager.DisableEvents = false;
            workspaceManager.TargetControl = this;
            workspaceManager.TransitionType = pushTransition1;
            // 
            // documentManager
            // 
            documentManager.BarAndDockingController = barAndDockingController1;
            documentManager.ContainerControl = this;
            documentManager.Images = sharedResources;
            documentManager.MenuManager = barManager;
            documentManager.View = tabbedView;
            documentManager.ViewCollection.AddRange(new DevExpress.XtraBars.Docking2010.Views.BaseView[] { tabbedView });
            // 
            // tabbedView
            // 
            tabbedView.DocumentProperties.AllowPin = true;
            // 
            // dockManager
            // 
            dockManager.Controller = barAndDockingController1;
            dockManager.Form = this;
            dockManager.Images = sharedResources;
            dockManager.TopZIndexControls.AddRange(new string[] { "DevExpress.XtraBars.BarDockControl", "DevExpress.XtraBars.StandaloneBarDockControl", "System.Windows.Forms.StatusBar", "System.Windows.Forms.MenuStrip", "System.Windows.Forms.StatusStrip", "DevExpress.XtraBars.Ribbon.RibbonStatusBar", "DevExpress.XtraBars.Ribbon.RibbonControl", "DevExpress.XtraBars.Navigation.OfficeNavigationBar", "DevExpress.XtraBars.Navigation.TileNavPane", "DevExpress.XtraBars.TabFormControl", "DevExpress.XtraBars.FluentDesignSystem.FluentDesignFormControl", "DevExpress.XtraBars.ToolbarForm.ToolbarFormControl" });
            // 
            // messageBar
            // 
            messageBar.Dock = System.Windows.Forms.DockStyle.Top;
            messageBar.Location = new System.Drawing.Point(0, 62);
            messageBar.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            messageBar.MaximumSize = new System.Drawing.Size(0, 32);
            messageBar.MinimumSize = new System.Drawing.Size(0, 32);
            messageBar.Name = "messageBar";
            messageBar.Size = new System.Drawing.Size(1490, 32);
            messageBar.TabIndex = 7;
            messageBar.Visible = false;
            // 
            // notifyIcon1
            // 
            notifyIcon1.Text = DesignerStrings.Main_notifyIcon1_Text;
            notifyIcon1.Visible = true;
            // 
            // toastNotificationsManager
            // 
            toastNotificationsManager.ApplicationId = "88023f26-930e-4e4a-8327-82cc1340cd4e";
            toastNotificationsManager.Notifications.AddRange(new DevExpress.XtraBars.ToastNotifications.IToastNotificationProperties[] { new DevExpress.XtraBars.ToastNotifications.ToastNotification("e0a3eeff-b03a-4790-8f97-aa7a08221157", null, null, (System.Drawing.Image)resources.GetObject("toastNotificationsManager.Notifications"), null, null, null, "WelriTia 3", "", "", null, DevExpress.XtraBars.ToastNotifications.ToastNotificationSound.Default, DevExpress.XtraBars.ToastNotifications.ToastNotificationDuration.Default, null, DevExpress.XtraBars.ToastNotifications.AppLogoCrop.Default, DevExpress.XtraBars.ToastNotifications.ToastNotificationTemplate.Generic) });
            // 
            // Main
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1490, 706);
            Controls.Add(messageBar);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            IconOptions.Image = (System.Drawing.Image)resources.GetObject("Main.IconOptions.Image");
            IconOptions.LargeImage = (System.Drawing.Image)resources.GetObject("Main.IconOptions.LargeImage");
            Margin = new System.Windows.Forms.Padding(9, 10, 9, 10);
            Name = "Main";
            Text = DesignerStrings.Main_this_Text;
            Load += Main_Load;
            Resize += Main_Resize;
            ((System.ComponentModel.ISupportInitialize)barManager).EndInit();
            ((System.ComponentModel.ISupportInitialize)barAndDockingController1).EndInit();
            ((System.ComponentModel.ISupportInitialize)documentManager).EndInit();
            ((System.ComponentModel.ISupportInitialize)tabbedView).EndInit();
            ((System.ComponentModel.ISupportInitialize)dockManager).EndInit();
            ((System.ComponentModel.ISupportInitialize)toastNotificationsManager).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
