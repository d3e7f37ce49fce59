/*
 * Collects a macro's name, tooltip, enabled expression and contexts in a control that a base form
 * hosts, and exposes them through the Action properties. The contexts are Context enum names in a
 * checked list box, and ActionContext converts between the checked items and a Context value. A
 * mouse click checks an item only when it lands on the check box, and Space toggles the selected
 * items. The suspendItemChecking flag lets code and Space change checks without that click test or
 * revalidation. Expanding or collapsing the group that holds the expression editor resizes the
 * form, using offsets measured when the form is shown.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraWizard;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using WelriTia.Shared.Interaction;
using WelriTia.Shared.Scripting;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using DevExpress.Utils;
using DevExpress.XtraBars;
using WelriTia.UI.Utils;
using DevExpress.Utils.Menu;
using DevExpress.Data.Helpers;
using System.Diagnostics;

namespace WelriTia.UI.Dialogs
{
    public class SaveMacroDialog : CustomDialogBase
    {
        /// <summary>
        /// Set by the MouseDown hit test and consumed by the next ItemChecking, so each click
        /// permits at most one check change.
        /// </summary>
        private bool mouseInCheckbox;
        // xtra base form scaling
        int deltaY = 0; // form height - layoutcontrol height
        int deltaX = 0; // form width - layoutcontrol width

        /// <summary>
        /// While true, both item-check handlers return at once, so toggles made by code or by Space
        /// are neither cancelled nor revalidated.
        /// </summary>
        bool suspendItemChecking;

        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private TextEdit txtName;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private TextEdit txtTooltip;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private CheckedListBoxControl chkListboxContexts;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private MemoEdit txtEnabled;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private IContainer components;

        [Localizable(false)]
        private static readonly string ExplorerPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "explorer.exe");

        private const string HttpPrefix = "http";

        public SaveMacroDialog()
        {
            InitializeComponent();

            // Code editor fonts:
            txtEnabled.Properties.Appearance.Font = FontProvider.CreateEditorFont();

            // minimum size & size constraints:
            ScaledSizeConstraints.SetScaledMinimumSize(this, chkListboxContexts, 394, 90);
            // Minimum and maximum heights are both 90, so the list's height stays fixed while its
            // width can grow.
            ScaledSizeConstraints.SetScaledMaximumSize(this, chkListboxContexts, 0, 90);

            labelControl1.Text = string.Format(Resources.Strings.MacroSaveLocationDescription, "%LocalAppData%\\GarvoTix", "https://docs.example/custom-actions");

            // Only values for which Has1(Context.OLAP) holds are listed, stored by enum name so
            // ActionContext can parse them back.
            chkListboxContexts.Items.AddRange(
                Enum.GetValues(typeof(Context)).Cast<Context>()
                .Where(v => v.Has1(Context.OLAP))
                .Select(v => Enum.GetName(typeof(Context), v))
                .ToArray());
            // Revalidates on every edit so the not-blank rule on the name updates as the user
            // types.
            txtName.EditValueChanged += (s, e) => validationProvider.Validate();

            chkListboxContexts.KeyDown += ChkListboxContexts_KeyDown;
            chkListboxContexts.MouseDown += ChkListboxContexts_MouseDown;
            chkListboxContexts.MouseLeave += (s, e) => mouseInCheckbox = false;

            layoutControl1.GroupExpandChanged += LayoutControl1_GroupExpandChanged;

        }

        private void ChkListboxContexts_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            var control = (CheckedListBoxControl)sender;
            var viewInfo = (DevExpress.XtraEditors.ViewInfo.CheckedListBoxViewInfo)control.GetViewInfo();
            var point = control.PointToClient(System.Windows.Forms.Control.MousePosition);
            var hitInfo = viewInfo.GetItemInfoByPoint(point) as DevExpress.XtraEditors.ViewInfo.CheckedListBoxViewInfo.CheckedItemInfo;
            // True only if the pointer is over an item and inside that item's check box bounds;
            // clicks on the item text leave it false.
            mouseInCheckbox = hitInfo != null && hitInfo.CheckArgs.Bounds.Contains(point);
        }

        private void ChkListboxContexts_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyData == System.Windows.Forms.Keys.Space)
            {
                suspendItemChecking = true;
                // The flag is set around the toggle because no mouse hit was recorded, and
                // ItemChecking would otherwise cancel it.
                chkListboxContexts.ToggleSelectedItems();
                suspendItemChecking = false;
            }
        }

        public override void Shown(XtraBaseForm form)
        {
            base.Shown(form);
            // Offsets are taken once the form is shown; before that both stay 0.
            deltaX = form.Size.Width - layoutControl1.Width;
            deltaY = form.Size.Height - layoutControl1.Height;
        }

        private void LayoutControl1_GroupExpandChanged(object sender, DevExpress.XtraLayout.Utils.LayoutGroupEventArgs e)
        {
            // Example: with deltaY 44 and a preferred layout height of 360 after expanding, the
            // form's minimum and actual height both become 404, and its width is kept.
            var newSize = layoutControl1.GetPreferredSize(layoutControl1.Size);
            ParentForm.MinimumSize = new Size(ParentForm.MinimumSize.Width, newSize.Height + deltaY);
            ParentForm.Size = new Size(ParentForm.Size.Width, newSize.Height + deltaY);
        }

        /// <summary>
        /// Besides the base checks, at least one context must be checked.
        /// </summary>
        public override bool IsValid => base.IsValid && chkListboxContexts.CheckedItemsCount > 0;

        private void labelControl1_HyperlinkClick(object sender, HyperlinkClickEventArgs e)
        {
            // Any link starting with "http", including https, opens directly; other links open
            // Explorer.
            if (e.Link.StartsWith(HttpPrefix))
            {
                Proc.Start(e.Link);
            }
            else if (File.Exists(ScriptEngine.MacroActionsJsonPath))
            {
                // The /select switch opens the folder with the macro JSON file highlighted; if the
                // file doesn't exist yet, the app data folder opens instead.
                Process.Start(ExplorerPath, "/select,\"" + ScriptEngine.MacroActionsJsonPath + "\"");
            }
            else
            {
                Process.Start(ExplorerPath, "\"" + PreferencesService.TE3AppDataPath + "\"");
            }
        }

        public Context ActionContext
        {
            get => chkListboxContexts.CheckedItems.OfType<CheckedListBoxItem>().Select(ci => ci.Value).Cast<string>().Select(v =>
            {
                // A name that fails to parse yields the default Context value, which then goes
                // into Combine with the rest.
                Enum.TryParse(v, out Context context);
                return context;
            }).Combine();
            set
            {
                // Setting checks from code must not be blocked by the click test or trigger
                // validation per item.
                suspendItemChecking = true;
                for (int i = 0; i < chkListboxContexts.Items.Count; i++)
                {
                    Enum.TryParse((string)chkListboxContexts.Items[i].Value, out Context context);
                    // Each listed item is checked exactly when HasX reports its context in the
                    // given value.
                    chkListboxContexts.SetItemChecked(i, value.HasX(context));
                }
                suspendItemChecking = false;
            }
        }
        public string ActionName
        {
            get => txtName.Text;
            set => txtName.Text = value;
        }
        public string ActionTooltip
        {
            get => txtTooltip.Text;
            set => txtTooltip.Text = value;
        }
        [Localizable(false)]
        public string ActionEnabled
        {
            get => txtEnabled.Text;
            set => txtEnabled.Text = value;
        }

        private void chkListboxContexts_ItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
        {
            if (suspendItemChecking) return;
            OnValidation();
        }

        private void chkListboxContexts_ItemChecking(object sender, ItemCheckingEventArgs e)
        {
            if (suspendItemChecking) return;
            // Cancels any check change not started by a click on the check box, then clears the
            // flag so a later keyboard or text click can't reuse it.
            e.Cancel = !mouseInCheckbox;
            mouseInCheckbox = false;
        }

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
            DevExpress.XtraEditors.DXErrorProvider.ConditionValidationRule conditionValidationRule1 = new DevExpress.XtraEditors.DXErrorProvider.ConditionValidationRule();
            layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            labelControl1 = new DevExpress.XtraEditors.LabelControl();
            chkListboxContexts = new DevExpress.XtraEditors.CheckedListBoxControl();
            txtTooltip = new DevExpress.XtraEditors.TextEdit();
            txtName = new DevExpress.XtraEditors.TextEdit();
            txtEnabled = new DevExpress.XtraEditors.MemoEdit();
            Root = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)validationProvider).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControl1).BeginInit();
            layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)chkListboxContexts).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtTooltip.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtName.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtEnabled.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)Root).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem4).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem5).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem2).BeginInit();
            SuspendLayout();
            // 
            // layoutControl1
            // 
            layoutControl1.AutoScroll = false;
            layoutControl1.Controls.Add(labelControl1);
            layoutControl1.Controls.Add(chkListboxContexts);
            layoutControl1.Controls.Add(txtTooltip);
            layoutControl1.Controls.Add(txtName);
            layoutControl1.Controls.Add(txtEnabled);
            layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutControl1.Location = new System.Drawing.Point(0, 0);
            layoutControl1.Name = "layoutControl1";
            layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(802, 206, 857, 601);
            layoutControl1.Root = Root;
            layoutControl1.Size = new System.Drawing.Size(417, 256);
            layoutControl1.TabIndex = 0;
            layoutControl1.Text = DesignerStrings.SaveMacroDialog_layoutControl1_Text;
            // 
            // labelControl1
            // 
            labelControl1.AllowHtmlString = true;
            labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            labelControl1.Location = new System.Drawing.Point(11, 230);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new System.Drawing.Size(395, 26);
            labelControl1.StyleController = layoutControl1;
            labelControl1.TabIndex = 7;
            labelControl1.HyperlinkClick += labelControl1_HyperlinkClick;
            // 
            // chkListboxContexts
            // 
            chkListboxContexts.CheckOnClick = true;
            chkListboxContexts.Location = new System.Drawing.Point(11, 107);
            chkListboxContexts.MultiColumn = true;
            chkListboxContexts.Name = "chkListboxContexts";
            chkListboxContexts.Size = new System.Drawing.Size(395, 90);
            chkListboxContexts.StyleController = layoutControl1;
            chkListboxContexts.TabIndex = 6;
            chkListboxContexts.ItemChecking += chkListboxContexts_ItemChecking;
            chkListboxContexts.ItemCheck += chkListboxContexts_ItemCheck;
            // 
            // txtTooltip
            // 
            txtTooltip.Location = new System.Drawing.Point(11, 67);
            txtTooltip.Name = "txtTooltip";
            txtTooltip.Size = new System.Drawing.Size(395, 20);
            txtTooltip.StyleController = layoutControl1;
            txtTooltip.TabIndex = 5;
            // 
            // txtName
            // 
            txtName.Location = new System.Drawing.Point(11, 27);
            txtName.Name = "txtName";
            txtName.Size = new System.Drawing.Size(395, 20);
            txtName.StyleController = layoutControl1;
            txtName.TabIndex = 4;
            conditionValidationRule1.ConditionOperator = DevExpress.XtraEditors.DXErrorProvider.ConditionOperator.IsNotBlank;
            conditionValidationRule1.ErrorText = DesignerStrings.SaveMacroDialog_conditionValidationRule1_ErrorText;
            conditionValidationRule1.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Information;
            validationProvider.SetValidationRule(txtName, conditionValidationRule1);
            // 
            // txtEnabled
            // 
            txtEnabled.Location = new System.Drawing.Point(11, 201);
            txtEnabled.MinimumSize = new System.Drawing.Size(0, 87);
            txtEnabled.Name = "txtEnabled";
            txtEnabled.Properties.Appearance.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            txtEnabled.Properties.Appearance.Options.UseFont = true;
            txtEnabled.Size = new System.Drawing.Size(456, 100);
            txtEnabled.StyleController = layoutControl1;
            txtEnabled.TabIndex = 8;
            // 
            // Root
            // 
            Root.EnableIndentsWithoutBorders = DefaultBoolean.True;
            Root.GroupBordersVisible = false;
            Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem1, layoutControlItem3, layoutControlItem4, layoutControlGroup1, layoutControlItem2 });
            Root.Name = "Root";
            Root.Size = new System.Drawing.Size(417, 267);
            Root.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.Control = txtName;
            layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.OptionsToolTip.ToolTip = DesignerStrings.SaveMacroDialog_layoutControlItem1_OptionsToolTip_ToolTip;
            layoutControlItem1.OptionsToolTip.ToolTipTitle = DesignerStrings.SaveMacroDialog_layoutControlItem1_OptionsToolTip_ToolTipTitle;
            layoutControlItem1.Size = new System.Drawing.Size(399, 40);
            layoutControlItem1.Text = DesignerStrings.SaveMacroDialog_layoutControlItem1_Text;
            layoutControlItem1.TextLocation = DevExpress.Utils.Locations.Top;
            layoutControlItem1.TextSize = new System.Drawing.Size(115, 13);
            // 
            // layoutControlItem3
            // 
            layoutControlItem3.Control = chkListboxContexts;
            layoutControlItem3.Location = new System.Drawing.Point(0, 80);
            layoutControlItem3.Name = "layoutControlItem3";
            layoutControlItem3.OptionsToolTip.ToolTip = DesignerStrings.SaveMacroDialog_layoutControlItem3_OptionsToolTip_ToolTip;
            layoutControlItem3.OptionsToolTip.ToolTipTitle = DesignerStrings.SaveMacroDialog_layoutControlItem3_OptionsToolTip_ToolTipTitle;
            layoutControlItem3.Size = new System.Drawing.Size(399, 110);
            layoutControlItem3.Text = DesignerStrings.SaveMacroDialog_layoutControlItem3_Text;
            layoutControlItem3.TextLocation = DevExpress.Utils.Locations.Top;
            layoutControlItem3.TextSize = new System.Drawing.Size(115, 13);
            // 
            // layoutControlItem4
            // 
            layoutControlItem4.Control = labelControl1;
            layoutControlItem4.Location = new System.Drawing.Point(0, 219);
            layoutControlItem4.Name = "layoutControlItem4";
            layoutControlItem4.Size = new System.Drawing.Size(399, 30);
            layoutControlItem4.TextVisible = false;
            // 
            // layoutControlGroup1
            // 
            layoutControlGroup1.ExpandButtonVisible = true;
            layoutControlGroup1.Expanded = false;
            layoutControlGroup1.GroupStyle = DevExpress.Utils.GroupStyle.LightOutlook;
            layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem5 });
            layoutControlGroup1.Location = new System.Drawing.Point(0, 190);
            layoutControlGroup1.Name = "layoutControlGroup1";
            layoutControlGroup1.OptionsToolTip.AllowHtmlString = DefaultBoolean.True;
            layoutControlGroup1.OptionsToolTip.ToolTip = DesignerStrings.SaveMacroDialog_layoutControlGroup1_OptionsToolTip_ToolTip;
            layoutControlGroup1.OptionsToolTip.ToolTipTitle = DesignerStrings.SaveMacroDialog_layoutControlGroup1_OptionsToolTip_ToolTipTitle;
            layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            layoutControlGroup1.Size = new System.Drawing.Size(399, 29);
            layoutControlGroup1.Text = DesignerStrings.SaveMacroDialog_layoutControlGroup1_Text;
            // 
            // layoutControlItem5
            // 
            layoutControlItem5.Control = txtEnabled;
            layoutControlItem5.Location = new System.Drawing.Point(0, 0);
            layoutControlItem5.Name = "layoutControlItem5";
            layoutControlItem5.Size = new System.Drawing.Size(460, 104);
            layoutControlItem5.Text = DesignerStrings.SaveMacroDialog_layoutControlItem5_Text;
            layoutControlItem5.TextLocation = DevExpress.Utils.Locations.Top;
            layoutControlItem5.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.Control = txtTooltip;
            layoutControlItem2.Location = new System.Drawing.Point(0, 40);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.OptionsToolTip.ToolTip = DesignerStrings.SaveMacroDialog_layoutControlItem2_OptionsToolTip_ToolTip;
            layoutControlItem2.OptionsToolTip.ToolTipTitle = DesignerStrings.SaveMacroDialog_layoutControlItem2_OptionsToolTip_ToolTipTitle;
            layoutControlItem2.Size = new System.Drawing.Size(399, 40);
            layoutControlItem2.Text = DesignerStrings.SaveMacroDialog_layoutControlItem2_Text;
            layoutControlItem2.TextLocation = DevExpress.Utils.Locations.Top;
            layoutControlItem2.TextSize = new System.Drawing.Size(115, 13);
            // 
            // SaveMacroDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(layoutControl1);
            Name = "SaveMacroDialog";
            Size = new System.Drawing.Size(417, 256);
            ((System.ComponentModel.ISupportInitialize)validationProvider).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControl1).EndInit();
            layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)chkListboxContexts).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtTooltip.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtName.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtEnabled.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)Root).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem1).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem3).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem4).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup1).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem5).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem2).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
