namespace WelriTia.UI.Views
{
    partial class SearchResultsView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colEditor = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colObjectName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colObjectParentName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colObjectTypeName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colObjectProperty = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colText = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colLocation = new DevExpress.XtraGrid.Columns.GridColumn();
            this.sharedResources1 = new SharedResources(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Location = new System.Drawing.Point(0, 0);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemButtonEdit1});
            this.gridControl1.Size = new System.Drawing.Size(863, 282);
            this.gridControl1.TabIndex = 1;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colEditor,
            this.colObjectName,
            this.colObjectParentName,
            this.colObjectTypeName,
            this.colObjectProperty,
            this.colText,
            this.colLocation});
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.HtmlImages = this.sharedResources1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.AllowGroupExpandAnimation = DevExpress.Utils.DefaultBoolean.True;
            this.gridView1.OptionsBehavior.AutoExpandAllGroups = true;
            this.gridView1.OptionsBehavior.Editable = false;
            this.gridView1.OptionsDetail.EnableMasterViewMode = false;
            this.gridView1.OptionsDetail.ShowDetailTabs = false;
            this.gridView1.OptionsEditForm.PopupEditFormWidth = 686;
            this.gridView1.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridView1.OptionsFilter.AllowMRUFilterList = false;
            this.gridView1.OptionsMenu.EnableFooterMenu = false;
            this.gridView1.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView1.OptionsView.ShowDetailButtons = false;
            this.gridView1.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.True;
            this.gridView1.OptionsView.ShowIndicator = false;
            this.gridView1.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.True;
            // 
            // colEditor
            // 
            this.colEditor.Caption = global::WelriTia.DesignerStrings.SearchResultsView_colEditor_Caption;
            this.colEditor.FieldName = "EditorName";
            this.colEditor.Name = "colEditor";
            this.colEditor.OptionsColumn.FixedWidth = true;
            this.colEditor.Visible = true;
            this.colEditor.VisibleIndex = 0;
            this.colEditor.Width = 100;
            // 
            // colObjectName
            // 
            this.colObjectName.Caption = global::WelriTia.DesignerStrings.SearchResultsView_colObjectName_Caption;
            this.colObjectName.FieldName = "ObjectName";
            this.colObjectName.Name = "colObjectName";
            this.colObjectName.Visible = true;
            this.colObjectName.VisibleIndex = 1;
            this.colObjectName.Width = 129;
            // 
            // colObjectParentName
            // 
            this.colObjectParentName.Caption = global::WelriTia.DesignerStrings.SearchResultsView_colObjectParentName_Caption;
            this.colObjectParentName.FieldName = "ObjectParentName";
            this.colObjectParentName.Name = "colObjectParentName";
            this.colObjectParentName.OptionsColumn.FixedWidth = true;
            this.colObjectParentName.Visible = true;
            this.colObjectParentName.VisibleIndex = 2;
            this.colObjectParentName.Width = 100;
            // 
            // colObjectTypeName
            // 
            this.colObjectTypeName.Caption = global::WelriTia.DesignerStrings.SearchResultsView_colObjectTypeName_Caption;
            this.colObjectTypeName.FieldName = "ObjectTypeName";
            this.colObjectTypeName.Name = "colObjectTypeName";
            this.colObjectTypeName.OptionsColumn.FixedWidth = true;
            this.colObjectTypeName.Visible = true;
            this.colObjectTypeName.VisibleIndex = 3;
            this.colObjectTypeName.Width = 117;
            // 
            // colObjectProperty
            // 
            this.colObjectProperty.Caption = global::WelriTia.DesignerStrings.SearchResultsView_colObjectProperty_Caption;
            this.colObjectProperty.FieldName = "ObjectProperty";
            this.colObjectProperty.Name = "colObjectProperty";
            this.colObjectProperty.Visible = true;
            this.colObjectProperty.VisibleIndex = 4;
            this.colObjectProperty.Width = 136;
            // 
            // colText
            // 
            this.colText.Caption = global::WelriTia.DesignerStrings.SearchResultsView_colText_Caption;
            this.colText.ColumnEdit = this.repositoryItemButtonEdit1;
            this.colText.FieldName = "Text";
            this.colText.MinWidth = 17;
            this.colText.Name = "colText";
            this.colText.Visible = true;
            this.colText.VisibleIndex = 6;
            this.colText.Width = 330;
            // 
            // repositoryItemButtonEdit1
            // 
            this.repositoryItemButtonEdit1.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.False;
            this.repositoryItemButtonEdit1.AutoHeight = false;
            this.repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
            this.repositoryItemButtonEdit1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // colLocation
            // 
            this.colLocation.Caption = global::WelriTia.DesignerStrings.SearchResultsView_colLocation_Caption;
            this.colLocation.FieldName = "Location";
            this.colLocation.Name = "colLocation";
            this.colLocation.OptionsColumn.FixedWidth = true;
            this.colLocation.Visible = true;
            this.colLocation.VisibleIndex = 5;
            this.colLocation.Width = 50;
            // 
            // sharedResources1
            // 
            this.sharedResources1.DpiControl = null;
            // 
            // SearchResultsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridControl1);
            this.Name = "SearchResultsView";
            this.Size = new System.Drawing.Size(863, 282);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn colEditor;
        private DevExpress.XtraGrid.Columns.GridColumn colObjectParentName;
        private DevExpress.XtraGrid.Columns.GridColumn colObjectName;
        private DevExpress.XtraGrid.Columns.GridColumn colObjectTypeName;
        private DevExpress.XtraGrid.Columns.GridColumn colObjectProperty;
        private DevExpress.XtraGrid.Columns.GridColumn colLocation;
        private DevExpress.XtraGrid.Columns.GridColumn colText;
        private SharedResources sharedResources1;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
    }
}
