/*
 * Edits one expression property of the object chosen through QuickEditorViewController, showing a
 * DAX, SQL or M editor, or a disabled placeholder, according to the controller's EditorType.
 * Controller events drive the view: property and expression changes reload the text, editor-type
 * changes swap the visible editor, and navigation flags enable the back and forward buttons. The
 * active editor's selection, dirty and message events are forwarded out of the view. Edited text
 * goes back to the controller through UpdateExpression, either on Commit or just before the edited
 * property changes. The save point is reset after every load or write, so that IsDirty tracks
 * unsaved edits.
 */
using SydeLor;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using WelriTia.Shared.Extensions;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.Documents;
using WelriTia.TOMWrapper;
using WelriTia.UI.Controllers;
using WelriTia.UI.Controls;
using WelriTia.UI.Events;
using WelriTia.UI.Extensions;
using WelriTia.UI.Forms;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.Utils;
using WelriTia.UI.XmlaTrace;

namespace WelriTia.UI.Views
{
    internal partial class QuickEditorView : MessagePosterView, IDaxEditorView, ICodeEditorView, IMessagePoster, IDocumentView, IZoomableView, IMEditorView, ISqlEditorView, IToolView, IPreferencesListenerView, ICommitableView
    {
        /// <summary>
        /// Resolved in the constructor and used by the link click handler that InitView attaches.
        /// </summary>
        private readonly IObjectLinkService objectLinkService;
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar barScriptTools;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarEditItem barPropertyNavigation;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox cmbQuickEditorPropertySelector;
        private DevExpress.XtraBars.BarStaticItem barItemLink;
        private DevExpress.XtraBars.BarButtonItem btnBack;
        private DevExpress.XtraBars.BarButtonItem btnForward;
        private SharedResources sharedResources1;

        /// <summary>
        /// Assigned only outside design mode, so it stays null in the designer.
        /// </summary>
        internal QuickEditorViewController Controller { get; }

        protected override ComponentCollection Components => components?.Components;

        /// <summary>
        /// The editor currently shown; it starts as the placeholder and is replaced only in
        /// Controller_EditorTypeChanged.
        /// </summary>
        public ICodeEditor Editor { get; private set; }

        public override string Caption
        {
            get { return Strings.MenuExpressionEditorCaption; }
        }

        public ToolViewType Type
        {
            get { return ToolViewType.QuickEditor; }
        }
        /// <summary>
        /// The null-conditional yields null when the active editor is not a DaxEditor, and "==
        /// true" turns that into false.
        /// </summary>
        bool IDaxEditorView.CanDefineMeasure => (Editor as DaxEditor)?.CanDefineMeasure == true;
        bool IDaxEditorView.CanInlineMeasure => (Editor as DaxEditor)?.CanInlineMeasure == true;
        bool IDaxEditorView.CanFormat => (Editor as DaxEditor)?.CanFormat == true;
        void IDocumentView.SetSavePoint()
        {
            Editor.SetSavePoint();
        }

        bool IDaxEditorView.CanShowCodeActions() => (Editor as DaxEditor)?.CanShowCodeActions() == true;
        /// <summary>
        /// Does nothing unless the active editor is a DaxEditor.
        /// </summary>
        void IDaxEditorView.ShowCodeActions() => (Editor as DaxEditor)?.ShowCodeActions();
        bool IDaxEditorView.CanExpandSelection() => (Editor as DaxEditor)?.CanExpandSelection() == true;
        void IDaxEditorView.ExpandSelection() => (Editor as DaxEditor)?.ExpandSelection();

        /// <summary>
        /// These getters go through GetOrAddControl, so reading one may create its control;
        /// PreferencesChanged checks IsControlCreated first to avoid that.
        /// </summary>
        private DisabledEditor DisabledEditor
        {
            get { return GetOrAddControl<DisabledEditor>(); }
        }
        public SqlExpressionEditor SqlEditor
        {
            get { return GetOrAddControl<SqlExpressionEditor>(); }
        }
        public MExpressionEditor MEditor
        {
            get { return GetOrAddControl<MExpressionEditor>(); }
        }
        public DaxEditor DaxEditor
        {
            get
            {
                // The setup lambda puts the DAX editor in normal edit mode and turns on debug
                // comma formatting.
                return GetOrAddControl<DaxEditor>(x =>
                {
                    x.scintilla.DaxEditMode = DaxEditMode.Normal;
                    x.AllowDebugCommaFormatting = true;
                });
            }
        }

        /// <summary>
        /// Any editor type without its own case, including Disabled, maps to the placeholder.
        /// </summary>
        private ICodeEditor GetEditorFor(EditorType editorType)
        {
            return editorType switch
            {
                EditorType.Dax => DaxEditor,
                EditorType.Sql => SqlEditor,
                EditorType.M => MEditor,
                _ => DisabledEditor,
            };
        }

        public QuickEditorView()
        {
            InitializeComponent();
            // In the designer, construction stops after layout, so no services are resolved and no
            // controller is built.
            if (Program.DesignMode) return;

            Program.DI<IModelManagerService>().SemanticAnalysisCompleted += ModelManagerService_SemanticAnalysisCompleted;

            Controller = new QuickEditorViewController();
            Controller.ObjectLinkChanged += Controller_ObjectLinkChanged;
            Controller.EditObjectPropertyChanging += Controller_EditObjectPropertyChanging;
            Controller.EditorTypeChanged += Controller_EditorTypeChanged;
            Controller.ExpressionChanged += Controller_ExpressionChanged;
            Controller.PropertyChanged += Controller_PropertyChanged;
            objectLinkService = Program.DI<IObjectLinkService>();

            // Editor is set to the placeholder last, so the first EditorTypeChanged event has a
            // previous editor to swap out.
            sharedResources1.DpiControl = this;
            Editor = DisabledEditor;
        }

        /// <summary>
        /// Only the active editor gets the skin here; an editor gets the current skin again when it
        /// is switched in.
        /// </summary>
        protected override void OnSkinChanged(string skinName, bool isDark)
        {
            Editor?.SetSkin(isDark);
        }

        /// <summary>
        /// Reanalysis runs only while the DAX editor is the selected type, so an idle DAX control
        /// is left alone.
        /// </summary>
        private void ModelManagerService_SemanticAnalysisCompleted(object sender, SemanticAnalysisCompletedEventArgs e)
        {
            if (Controller.EditorType == EditorType.Dax)
                DaxEditor.scintilla.SafeReanalyze();
        }

        /// <summary>
        /// Changing the object or the property reloads the text, and navigation flags refresh the
        /// buttons; other property names are ignored.
        /// </summary>
        private void Controller_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "EditObject":
                case "EditObjectProperty":
                    RefreshExpression();
                    break;
                case "CanNavigateBack":
                case "CanNavigateForward":
                    RefreshNavigateButtons();
                    break;
            }
        }

        private void RefreshNavigateButtons()
        {
            btnBack.Enabled = Controller.CanNavigateBack;
            btnForward.Enabled = Controller.CanNavigateForward;
        }

        /// <summary>
        /// Loads the controller's expression and sets a save point so the loaded text counts as
        /// clean. For DAX it also attaches the referencing object and reanalyses. Edit permission
        /// is applied last.
        /// </summary>
        private void RefreshExpression()
        {
            Editor.Text = Controller.GetExpression();
            Editor.SetSavePoint();
            if (Editor is DaxEditor dax)
            {

                dax.scintilla.Object = Controller.GetReferencingObject();
                dax.scintilla.SafeReanalyze();
            }
            Editor.AllowEdit = Controller.AllowEdit;
        }

        /// <summary>
        /// Writes the editor text back to the controller, then marks it as the new clean state.
        /// </summary>
        private void UpdateExpression()
        {
            Controller.SetExpression(Editor.Text);
            Editor.SetSavePoint();
        }

        /// <summary>
        /// An outside change to the expression replaces the text only when there are no unsaved
        /// edits, so pending typing is kept.
        /// </summary>
        private void Controller_ExpressionChanged(object sender, EventArgs e)
        {
            if (!Editor.IsDirty)
            {
                RefreshExpression();
            }
        }

        /// <summary>
        /// With no edit object, the property selector and link are disabled and the link shows the
        /// "no properties" message.
        /// </summary>
        private void Controller_ObjectLinkChanged(object sender, EventArgs e)
        {
            if (Controller.EditObject == null)
            {
                barPropertyNavigation.Enabled = false;
                barItemLink.Enabled = false;
                ObjectLinkService.UpdateLink(barItemLink, Strings.NoDaxPropertiesAvailable);
            }
            else
            {
                barPropertyNavigation.Enabled = true;
                barItemLink.Enabled = true;
                ObjectLinkService.UpdateLink(barItemLink, Strings.OnObject, Controller.EditObject);
            }
        }

        /// <summary>
        /// Pending edits are written back while the old property is still the target, so they are
        /// not lost when the property switches.
        /// </summary>
        private void Controller_EditObjectPropertyChanging(object sender, EditObjectPropertyChangingEventArgs e)
        {
            if (Editor.IsDirty)
            {
                UpdateExpression();
            }
        }

        /// <summary>
        /// Property navigation is enabled for every type except Disabled.
        /// </summary>
        private void Controller_EditorTypeChanged(object sender, EventArgs e)
        {
            barPropertyNavigation.Enabled = Controller.EditorType != EditorType.Disabled;

            var newEditor = GetEditorFor(Controller.EditorType);
            var oldEditor = Editor;
            // Staying on the same editor type keeps the same control, so nothing is rewired or
            // hidden.
            if (oldEditor == newEditor) return;

            // The new editor is skinned and wired up before it is made visible; Editor is
            // reassigned only after both swaps are done.
            newEditor.SetSkin(CurrentSkinIsDark);
            DisconnectEditor(oldEditor);
            ConnectEditor(newEditor);

            ((Control)newEditor).Visible = true;
            ((Control)oldEditor).Visible = false;

            Editor = newEditor;
        }

        /// <summary>
        /// The placeholder is skipped because it has no Scintilla and its events keep no handlers.
        /// </summary>
        private void DisconnectEditor(ICodeEditor editor)
        {
            if (editor is DisabledEditor) return;

            editor.Scintilla.ReadOnly = false;
            editor.SelectionChanged -= Editor_SelectionChanged;
            editor.DirtyChanged -= Editor_DirtyChanged;
            editor.MessagesChanged -= Editor_MessagesChanged;

            // Posts an empty message list so diagnostics from the outgoing editor do not linger.
            OnMessagesChanged(new WelriTia.Shared.Services.Message[0]);

            if (editor is DaxEditor dax)
                dax.scintilla.Model = null;

            // Clears the outgoing editor so stale text is not shown if it is switched back in
            // before a reload.
            editor.Text = string.Empty;
        }

        private void ConnectEditor(ICodeEditor editor)
        {
            if (editor is DisabledEditor) return;

            editor.SelectionChanged += Editor_SelectionChanged;
            editor.DirtyChanged += Editor_DirtyChanged;
            editor.MessagesChanged += Editor_MessagesChanged;

            // The DAX editor gets its semantic features from the preference overrides and the
            // controller's model, then the model itself.
            if (editor is DaxEditor dax)
            {
                var model = Controller.Model.MetadataObject;
                dax.scintilla.SemanticEngineFeatures.AssignFromModel(
                    UiPreferences.Current.DaxscillaPreferences.SemanticEngineFeatureOverrides, model);
                dax.scintilla.Model = model;
            }
        }

        private void Editor_SelectionChanged(object sender, EventArgs e)
        {
            SelectionChanged?.Invoke(this, e);
        }

        /// <summary>
        /// IsDirty is read from the active Editor, not from the sender.
        /// </summary>
        private void Editor_DirtyChanged(object sender, EventArgs e)
        {
            IsDirty = Editor.IsDirty;
            DirtyChanged?.Invoke(this, e);
        }

        private void Editor_MessagesChanged(object sender, MessagesChangedEventArgs e)
        {
            OnMessagesChanged(e.Messages);
        }

        public event EventHandler DirtyChanged;
        public event EventHandler SelectionChanged;

        public bool IsDirty { get; private set; }

        /// <summary>
        /// A HighlightFrom of -1 means no selection. The range is inclusive: From 10 and To 14
        /// gives Select(10, 5).
        /// </summary>
        private void UpdateSelectionFromBehavior(IPreselectEditorObjectBehavior behavior)
        {
            if (Editor is DisabledEditor) return;

            if (behavior != null && behavior.HighlightFrom != -1)
                Editor.Select(behavior.HighlightFrom, behavior.HighlightTo - behavior.HighlightFrom + 1);
        }

        protected override void InitView()
        {
            base.InitView();

            cmbQuickEditorPropertySelector.SmallImages = sharedResources1;
            barPropertyNavigation.Bind<ExpressionProperty>(Controller,
                nameof(Controller.EditObjectProperty),
                nameof(Controller.EditObjectProperties), Controller.GetPropertyDescription, Controller.GetPropertyImage);
            barItemLink.HyperlinkClick += (s, e) => objectLinkService.LinkClick(barItemLink, e);
        }

        /// <summary>
        /// The controller moves first; focus and selection are applied afterwards, and focus is
        /// skipped for the placeholder.
        /// </summary>
        public void GoTo(IExpressionObject obj, IPreselectEditorObjectBehavior gotoBehavior = null)
        {
            Controller.GoTo(obj, gotoBehavior);
            if (gotoBehavior?.FocusTarget == FocusTarget.Editor)
            {
                EnsureIsVisible();
                if (!(Editor is DisabledEditor))
                    Editor.Scintilla.Focus();
            }
            UpdateSelectionFromBehavior(gotoBehavior);
        }

        /// <summary>
        /// Commits only when the active editor reported unsaved edits.
        /// </summary>
        public void AcceptIfModified()
        {
            if (IsDirty)
                Commit();
        }

        public void Commit()
        {
            UpdateExpression();
        }

        /// <summary>
        /// Keeps the caret position across the reload so reverting does not move the cursor to the
        /// start.
        /// </summary>
        public void Revert()
        {
            var i = Editor.Scintilla.CurrentPosition;
            RefreshExpression();
            Editor.Scintilla.CurrentPosition = i;
        }

        /// <summary>
        /// True whenever the controller has an object to edit, whichever editor type is showing.
        /// </summary>
        public bool HasDocument => Controller.EditObject != null;

        private void btnBack_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.NavigateBack();
        }

        private void btnForward_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Controller.NavigateForward();
        }

        /// <summary>
        /// Only editors that already exist are updated; the M and SQL editors get editor, language
        /// and keyboard settings, and the DAX editor applies its own.
        /// </summary>
        public void PreferencesChanged()
        {
            if (IsControlCreated<MExpressionEditor>())
            {
                UiPreferences.Current.MEditorPreferences.Apply(MEditor.scintilla);
                UiPreferences.Current.EditorPreferences.Apply(MEditor.scintilla);
                Keyboard.ApplyBinding(MEditor.scintilla);
            }
            if (IsControlCreated<SqlExpressionEditor>())
            {
                UiPreferences.Current.SqlEditorPreferences.Apply(SqlEditor.scintilla);
                UiPreferences.Current.EditorPreferences.Apply(SqlEditor.scintilla);
                Keyboard.ApplyBinding(SqlEditor.scintilla);
            }
            if (IsControlCreated<DaxEditor>())
                DaxEditor.PreferencesChanged();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a top toolbar holding the property selector, object link and
        /// right-aligned back and forward buttons (Alt+Left and Alt+Right). The selector and both
        /// buttons start disabled.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DevExpress.Utils.SuperToolTip superToolTip1 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem1 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem1 = new DevExpress.Utils.ToolTipItem();
            barManager1 = new DevExpress.XtraBars.BarManager(components);
            barScriptTools = new DevExpress.XtraBars.Bar();
            barPropertyNavigation = new DevExpress.XtraBars.BarEditItem();
            cmbQuickEditorPropertySelector = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            barItemLink = new DevExpress.XtraBars.BarStaticItem();
            btnBack = new DevExpress.XtraBars.BarButtonItem();
            btnForward = new DevExpress.XtraBars.BarButtonItem();
            barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            sharedResources1 = new SharedResources(components);
            ((System.ComponentModel.ISupportInitialize)barManager1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)cmbQuickEditorPropertySelector).BeginInit();
            SuspendLayout();
            // 
            // barManager1
            // 
            barManager1.AllowItemAnimatedHighlighting = false;
            barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] { barScriptTools });
            barManager1.DockControls.Add(barDockControlTop);
            barManager1.DockControls.Add(barDockControlBottom);
            barManager1.DockControls.Add(barDockControlLeft);
            barManager1.DockControls.Add(barDockControlRight);
            barManager1.Form = this;
            barManager1.Images = sharedResources1;
            barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] { barPropertyNavigation, barItemLink, btnBack, btnForward });
            barManager1.MaxItemId = 8;
            barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { cmbQuickEditorPropertySelector });
            // 
            // barScriptTools
            // 
            barScriptTools.BarName = "DAX Script Tools";
            barScriptTools.DockCol = 0;
            barScriptTools.DockRow = 0;
            barScriptTools.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            barScriptTools.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(barPropertyNavigation),
                new DevExpress.XtraBars.LinkPersistInfo(barItemLink),
                new DevExpress.XtraBars.LinkPersistInfo(btnBack),
                new DevExpress.XtraBars.LinkPersistInfo(btnForward) });
            barScriptTools.OptionsBar.AllowQuickCustomization = false;
            barScriptTools.OptionsBar.DrawBorder = false;
            barScriptTools.OptionsBar.DrawDragBorder = false;
            barScriptTools.OptionsBar.UseWholeRow = true;
            barScriptTools.Text = DesignerStrings.QuickEditorView_barScriptTools_Text;
            // 
            // barPropertyNavigation
            // 
            barPropertyNavigation.AutoFillWidth = true;
            barPropertyNavigation.Caption = DesignerStrings.QuickEditorView_barPropertyNavigation_Caption;
            barPropertyNavigation.Edit = cmbQuickEditorPropertySelector;
            barPropertyNavigation.Enabled = false;
            barPropertyNavigation.Id = 4;
            barPropertyNavigation.MaxWidth = 200;
            barPropertyNavigation.Name = "barPropertyNavigation";
            toolTipTitleItem1.Text = DesignerStrings.QuickEditorView_toolTipTitleItem1_Text;
            toolTipItem1.LeftIndent = 6;
            toolTipItem1.Text = DesignerStrings.QuickEditorView_toolTipItem1_Text;
            superToolTip1.Items.Add(toolTipTitleItem1);
            superToolTip1.Items.Add(toolTipItem1);
            barPropertyNavigation.SuperTip = superToolTip1;
            // 
            // cmbQuickEditorPropertySelector
            // 
            cmbQuickEditorPropertySelector.AutoHeight = false;
            cmbQuickEditorPropertySelector.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            cmbQuickEditorPropertySelector.Name = "cmbQuickEditorPropertySelector";
            // 
            // barItemLink
            // 
            barItemLink.AllowHtmlText = DevExpress.Utils.DefaultBoolean.True;
            barItemLink.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            barItemLink.Caption = DesignerStrings.QuickEditorView_barItemLink_Caption;
            barItemLink.Id = 5;
            barItemLink.Name = "barItemLink";
            // 
            // btnBack
            // 
            btnBack.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            btnBack.Caption = DesignerStrings.QuickEditorView_btnBack_Caption;
            btnBack.Enabled = false;
            btnBack.Id = 6;
            btnBack.ImageOptions.ImageIndex = 104;
            btnBack.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Left);
            btnBack.Name = "btnBack";
            btnBack.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnBack_ItemClick);
            // 
            // btnForward
            // 
            btnForward.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            btnForward.Caption = DesignerStrings.QuickEditorView_btnForward_Caption;
            btnForward.Enabled = false;
            btnForward.Id = 7;
            btnForward.ImageOptions.ImageIndex = 103;
            btnForward.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Right);
            btnForward.Name = "btnForward";
            btnForward.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btnForward_ItemClick);
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            barDockControlTop.Location = new System.Drawing.Point(0, 0);
            barDockControlTop.Manager = barManager1;
            barDockControlTop.Size = new System.Drawing.Size(884, 24);
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            barDockControlBottom.Location = new System.Drawing.Point(0, 484);
            barDockControlBottom.Manager = barManager1;
            barDockControlBottom.Size = new System.Drawing.Size(884, 0);
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            barDockControlLeft.Manager = barManager1;
            barDockControlLeft.Size = new System.Drawing.Size(0, 460);
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            barDockControlRight.Location = new System.Drawing.Point(884, 24);
            barDockControlRight.Manager = barManager1;
            barDockControlRight.Size = new System.Drawing.Size(0, 460);
            // 
            // sharedResources1
            // 
            sharedResources1.DpiControl = null;
            // 
            // QuickEditorView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            Name = "QuickEditorView";
            Size = new System.Drawing.Size(884, 484);
            ((System.ComponentModel.ISupportInitialize)barManager1).EndInit();
            ((System.ComponentModel.ISupportInitialize)cmbQuickEditorPropertySelector).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
