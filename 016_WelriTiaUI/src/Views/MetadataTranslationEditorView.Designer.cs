namespace WelriTia.UI.Views
{
    partial class MetadataTranslationEditorView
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.treeList = new DevExpress.XtraTreeList.TreeList();
            this.colItem = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colDescription = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colDisplayFolder = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.sharedResources1 = new WelriTia.UI.SharedResources(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).BeginInit();
            this.SuspendLayout();
            // 
            // treeList
            // 
            this.treeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colItem,
            this.colDescription,
            this.colDisplayFolder});
            this.treeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList.Location = new System.Drawing.Point(0, 0);
            this.treeList.MinWidth = 17;
            this.treeList.Name = "treeList";
            this.treeList.OptionsBehavior.AllowExpandAnimation = DevExpress.Utils.DefaultBoolean.True;
            this.treeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.treeList.OptionsView.AnimationType = DevExpress.XtraTreeList.TreeListAnimationType.UseMinimalOptions;
            this.treeList.OptionsView.AutoWidth = false;
            this.treeList.OptionsView.ShowHorzLines = false;
            this.treeList.OptionsView.ShowIndicator = false;
            this.treeList.OptionsView.ShowVertLines = false;
            this.treeList.Size = new System.Drawing.Size(347, 203);
            this.treeList.StateImageList = this.sharedResources1;
            this.treeList.TabIndex = 0;
            this.treeList.TreeLevelWidth = 15;
            this.treeList.GetStateImage += new DevExpress.XtraTreeList.GetStateImageEventHandler(this.treeList_GetStateImage);
            this.treeList.RowCellClick += new DevExpress.XtraTreeList.RowCellClickEventHandler(this.treeList_RowCellClick);
            this.treeList.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.treeList_NodeCellStyle);
            this.treeList.CustomRowFilter += new DevExpress.XtraTreeList.CustomRowFilterEventHandler(this.treeList_CustomRowFilter);
            // 
            // colItem
            // 
            this.colItem.Caption = DesignerStrings.MetadataTranslationEditorView_colItem_Caption;
            this.colItem.FieldName = "Item";
            this.colItem.MinWidth = 17;
            this.colItem.Name = "colItem";
            this.colItem.OptionsColumn.AllowEdit = false;
            this.colItem.OptionsColumn.AllowSort = true;
            this.colItem.Visible = true;
            this.colItem.VisibleIndex = 0;
            this.colItem.Width = 250;
            // 
            // colDescription
            // 
            this.colDescription.Caption = DesignerStrings.MetadataTranslationEditorView_colDescription_Caption;
            this.colDescription.FieldName = "Description";
            this.colDescription.MinWidth = 17;
            this.colDescription.Name = "colDescription";
            this.colDescription.OptionsColumn.AllowEdit = false;
            this.colDescription.Width = 200;
            // 
            // colDisplayFolder
            // 
            this.colDisplayFolder.Caption = DesignerStrings.MetadataTranslationEditorView_colDisplayFolder_Caption;
            this.colDisplayFolder.FieldName = "DisplayFolder";
            this.colDisplayFolder.MinWidth = 17;
            this.colDisplayFolder.Name = "colDisplayFolder";
            this.colDisplayFolder.OptionsColumn.AllowEdit = false;
            this.colDisplayFolder.Width = 150;
            // 
            // sharedResources1
            // 
            this.sharedResources1.DpiControl = null;
            // 
            // MetadataTranslationEditorView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeList);
            this.Name = "MetadataTranslationEditorView";
            this.Size = new System.Drawing.Size(347, 203);
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        private DevExpress.XtraTreeList.TreeList treeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colItem;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colDescription;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colDisplayFolder;
        private SharedResources sharedResources1;
    }
}
