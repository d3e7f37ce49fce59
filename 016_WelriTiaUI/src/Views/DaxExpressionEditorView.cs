/*
 * Hosts a DAX editor that shows one expression property of one model object at a time and writes
 * edits back to that object. GoTo and SetEditObject pick the object and property, fill the
 * property dropdown and build the referencing object for the analyzer. AfterEditObjectChanged then
 * reloads the text, resets undo and save points, and recalculates read-only state. originalDax
 * holds the last loaded or committed text, which Modified and AcceptIfModified compare against.
 * Model-manager events reload, drop or clear the object when it changes, is deleted or the model
 * unloads. Back and forward navigation keeps two stacks of weak references that GoTo and
 * NavigateNextInStack maintain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using SydeLor;
using DevExpress.Utils;
using DevExpress.XtraBars;
using Dax.Analyzer;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Utils;
using WelriTia.Shared.Services.Documents;

namespace WelriTia.UI.Views
{
    internal partial class DaxExpressionEditorView : MessagePosterView, IDaxEditorView, ICodeEditorView
    {
        /// <summary>
        /// Raised while AfterEditObjectChanged loads text, so dirty-state changes caused by loading
        /// are neither copied into IsDirty nor reported through DirtyChanged.
        /// </summary>
        private bool suspendDirtyChanged;

        private IDaxDependantObject _editObject;
        
        /// <summary>
        /// Locations left through GoTo, most recent on top; NavigateBack pops from here and pushes
        /// the current location onto future.
        /// </summary>
        private Stack<WeakDaxReference> history = new Stack<WeakDaxReference>();
        /// <summary>
        /// Locations left through NavigateBack; any ordinary GoTo away from an object clears it.
        /// </summary>
        private Stack<WeakDaxReference> future = new Stack<WeakDaxReference>();
        /// <summary>
        /// True only while NavigateNextInStack calls the navigation service, so a GoTo it triggers
        /// on this view skips the history push and keeps future intact.
        /// </summary>
        private bool browsingHistoryOrFuture;

        /// <summary>
        /// The property actually being edited; the EditProperty setter only changes the dropdown,
        /// so this field is updated by the dropdown's change handler or directly in SetEditObject.
        /// </summary>
        private ExpressionProperty _editProperty;

        private UI.Services.IObjectLinkService objectLinkService;
        private Shared.Services.IModelManagerService modelManagerService;

        private Daxscilla daxscilla => daxEditor.daxscilla;

        public DaxExpressionEditorView()
        {
            InitializeComponent();

            // When hosted by the designer, stop after building the controls so no editor events or
            // services are wired.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime) return;

            sharedResources1.DpiControl = this;
            DisableSerialization();

            // Editor events are re-raised with this view as the sender.
            daxEditor.SelectionChanged += (s, e) => SelectionChanged?.Invoke(this, e);
            daxEditor.MessagesChanged += (s, e) => OnMessagesChanged(e.Messages);
            daxEditor.ErrorStateChanged += (s, e) => OnErrorStateChanged(e.HasError, e.RequestFocus);

            daxEditor.DirtyChanged += DaxEditor_DirtyChanged;
        }            
            


        public event EventHandler DirtyChanged;
        public event EventHandler SelectionChanged;
        public UI.Controls.DaxEditor Editor => daxEditor;

        ICodeEditor ICodeEditorView.Editor => daxEditor;

        void IDocumentView.SetSavePoint()
        {
        }

        public IDaxDependantObject EditObject => _editObject;

        /// <summary>
        /// Commits the editor text before switching away, but only when an object is loaded and the
        /// editor reports unsaved changes.
        /// </summary>
        private void AcceptCurrent()
        {
            if (_editObject != null && daxEditor.IsDirty) Accept();
        }

        /// <summary>
        /// Returning false tells the WinForms designer not to write EditObject into generated
        /// designer code.
        /// </summary>
        private bool ShouldSerializeEditObject()
        {
            return false;
        }

        public bool IsDirty { get; private set; }


        public ExpressionProperty EditProperty
        {
            get => _editProperty;
            set => barPropertyNavigation.EditValue = value;
        }

        private bool ShouldSerializeEditProperty()
        {
            return false;
        }

        /// <summary>
        /// A missing behavior, or one without a preselected property, counts as asking for
        /// Expression. Example: with a measure open on Expression, GoTo(measure) is a no-op, while
        /// a behavior asking for DetailRowsExpression is not.
        /// </summary>
        private bool IsAlreadyEditing(IDaxDependantObject obj, Services.IPreselectEditorObjectBehavior behavior) =>
            obj == _editObject && (behavior?.PreselectEditorProperty ?? ExpressionProperty.Expression) == EditProperty;

        /// <summary>
        /// Passing null, or an object with no expression properties, leaves the editor empty and
        /// hidden; otherwise the dropdown is refilled before the property is chosen and the text
        /// loaded.
        /// </summary>
        private void SetEditObject(IDaxDependantObject obj, Services.IPreselectEditorObjectBehavior behavior = null)
        {
            if (IsAlreadyEditing(obj, behavior)) return;

            // Always make sure the script is editable again:
            daxscilla.ReadOnly = false;

            // No object to edit:
            if (obj == null)
            {
                _editObject = null;
                daxscilla.Object = null;
                AfterEditObjectChanged();
                return;
            }

            // Load metadata object for DaxEditor autocomplete
            Editor.Model = obj.Handler.Model.MetadataObject;

            // Prepare analyzer
            daxscilla.DependencyResolver = new SemanticAnalyzerDependencyResolver(obj.Model.Handler.SemanticAnalyzer);


            // Get a list of DAX properties for the object:
            var props = obj.GetExpressionProperties().ToList();


            // Object has no DAX properties:
            if (props.Count == 0)
            {
                _editObject = null;
                daxscilla.Object = null;
                AfterEditObjectChanged();
                return;
            }

            // Populate dropdown values for DAX properties:
            cmbScriptObjectProperty.BeginUpdate();
            cmbScriptObjectProperty.Items.Clear();
            foreach (var p in props)
            {
                cmbScriptObjectProperty.Items.Add(p.GetDescription(obj.ObjectType), p, imageIndex: 9);
            }
            cmbScriptObjectProperty.EndUpdate();

            // Determine which DAX property to edit based on defaults and behaviors.
            var editProperty = GetEditPropertyFromBehavior(obj, behavior);

            // _editObject must be set before AfterEditObjectChanged, which reads EditObject to
            // load the expression text.
            _editObject = obj;
            daxscilla.Object = GetReferencingObject(_editObject, editProperty);

            // suspendProperty keeps the dropdown change handler from committing or rebuilding the
            // referencing object a second time, so _editProperty has to be assigned here directly.
            suspendProperty = true;
            EditProperty = editProperty;
            _editProperty = editProperty;
            suspendProperty = false;

            AfterEditObjectChanged();

            // If the behavior included preselection of a range of text, select that text:
            if (behavior != null && behavior.HighlightFrom != -1)
            {
                // HighlightTo is inclusive, so from 10 to 14 selects 5 characters; this runs after
                // AfterEditObjectChanged because that replaces the editor text.
                Editor.Select(behavior.HighlightFrom, behavior.HighlightTo - behavior.HighlightFrom + 1);
            }
        }

        /// <summary>
        /// An explicit behavior property wins; otherwise each type has a default. A calculated
        /// table gets Expression and other tables DetailRowsExpression. A KPI with empty status but
        /// a target gets TargetExpression, and with both empty gets TrendExpression. Other types
        /// throw NotSupportedException.
        /// </summary>
        private ExpressionProperty GetEditPropertyFromBehavior(IDaxDependantObject obj, Services.IPreselectEditorObjectBehavior behavior)
        {
            // Use ExpressionProperty explicitly defined in behavior
            if (behavior?.PreselectEditorProperty != null) return behavior.PreselectEditorProperty.Value;

            // Select default ExpressionProperty
            switch (obj)
            {
                case Measure _:
                case CalculatedColumn _:
                case CalculationItem _:
                case TablePermission _:
                    return ExpressionProperty.Expression;

                case Table tbl:
                    return tbl is CalculatedTable ? ExpressionProperty.Expression : ExpressionProperty.DetailRowsExpression;

                case KPI kpi:
                    return string.IsNullOrEmpty(kpi.StatusExpression)
                        ? (string.IsNullOrEmpty(kpi.TargetExpression) ? ExpressionProperty.TrendExpression : ExpressionProperty.TargetExpression)
                        : ExpressionProperty.StatusExpression;

                default: throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Wraps the underlying metadata object for the dependency analyzer. A KPI uses its
        /// measure's metadata object with the KPI's property, calculated columns and table
        /// permissions are built without a property, and other types throw.
        /// </summary>
        private ReferencingObject GetReferencingObject(IDaxDependantObject obj, ExpressionProperty property)
        {
            switch (obj)
            {
                case Measure msr:
                    return new ReferencingObject(msr.MetadataObject, property.ToDaxProperty(msr));

                case Table tbl:
                    return new ReferencingObject(tbl.MetadataObject, property.ToDaxProperty(tbl));

                case CalculatedColumn clc:
                    return new ReferencingObject(clc.MetadataObject);

                case KPI kpi:
                    return new ReferencingObject(kpi.Measure.MetadataObject, property.ToDaxProperty(kpi));

                case CalculationItem calcItem:
                    return new ReferencingObject(calcItem.MetadataObject, property.ToDaxProperty(calcItem));

                case TablePermission tblPerm:
                    return new ReferencingObject(tblPerm.MetadataObject);

                default: throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Returns the object whose rename also changes the link caption, or null for other types.
        /// </summary>
        private ITabularNamedObject GetParentObject(IDaxDependantObject obj)
        {
            switch (obj)
            {
                case Measure msr:
                    return msr.Table;

                case Table tbl:
                    return tbl.Model;

                case CalculatedColumn clc:
                    return clc.Table;

                case KPI kpi:
                    return kpi.Measure;

                case CalculationItem calcItem:
                    return calcItem.CalculationGroupTable;

                case TablePermission tblPerm:
                    return tblPerm.Role;

                default: return null;
            }
        }

        /// <summary>
        /// Resolves services and subscribes to model events; the final AfterEditObjectChanged puts
        /// the empty-state UI in place (hidden editor, disabled dropdown, link text) before any
        /// object is loaded.
        /// </summary>
        protected override void InitView()
        {
            base.InitView();

            objectLinkService = Program.DI<UI.Services.IObjectLinkService>();
            modelManagerService = Program.DI<Shared.Services.IModelManagerService>();
            

            cmbScriptObjectProperty.SmallImages = sharedResources1;
            daxscilla.DaxEditMode = DaxEditMode.Object;

            barPropertyNavigation.EditValueChanged += BarPropertyNavigation_EditValueChanged;
            modelManagerService.ObjectChanged += ModelHandler_ObjectChanged;
            modelManagerService.UpdateComplete += ModelManagerService_UpdateComplete;
            modelManagerService.ModelUnloaded += ModelManagerService_ModelUnloaded;

            // If the object we are currently editing is deleted, abort editing:
            modelManagerService.ObjectDeleted += ModelManagerService_ObjectDeleted;

            barItemLink.HyperlinkClick += (s, e) => objectLinkService.LinkClick(barItemLink, e);

            AfterEditObjectChanged();
        }

        /// <summary>
        /// Besides clearing the editor, both stacks are emptied so navigation cannot return to
        /// objects of the unloaded model.
        /// </summary>
        private void ModelManagerService_ModelUnloaded(object sender, EventArgs e)
        {
            SetEditObject(null);
            history.Clear();
            future.Clear();
            btnForward.Enabled = false;
            btnBack.Enabled = false;
        }


        private void ModelManagerService_UpdateComplete(object sender, EventArgs e)
        {
            // If we are currently editing a deleted object, abort editing the object:
            if (_editObject != null && _editObject.IsRemoved)
            {
                // A removed object is dropped from the editor rather than left open.
                SetEditObject(null);
                _editObject = null;
            }
            else
            {
                if (!daxEditor.IsDirty) SetEditObject(_editObject, new Services.GotoBehavior { PreselectEditorProperty = EditProperty });
            }
        }

        /// <summary>
        /// External changes to the open property are reloaded only when Modified is false, so
        /// unsaved typing is never overwritten. Renames of the object or its parent refresh the
        /// link caption.
        /// </summary>
        private void ModelHandler_ObjectChanged(object sender, ObjectChangedEventArgs e)
        {
            // Reload the expression when it was changed elsewhere and the editor holds no unsaved changes:
            if (e.TabularObject == EditObject && e.PropertyName == EditProperty.GetName(EditObject.ObjectType) && !Modified)
            {
                // Carriage returns are removed here as in AfterEditObjectChanged, so originalDax
                // stays in the same form whichever path loaded it.
                originalDax = _editObject?.GetExpression(EditProperty)?.Replace("\r","") ?? string.Empty;
                daxscilla.Dax = originalDax;
            }

            if (e.PropertyName == "Name")
            {
                if (e.TabularObject == EditObject || e.TabularObject == GetParentObject(EditObject))
                {
                    UpdateItemLink();
                }
            }
        }

        /// <summary>
        /// The order matters: an unchanged target only brings the view forward. Pending edits are
        /// committed before switching, then the current location is pushed onto history and future
        /// cleared, unless navigating through the stacks. GoTo(null) commits and clears without
        /// touching history.
        /// </summary>
        public void GoTo(IDaxDependantObject obj, Services.IPreselectEditorObjectBehavior gotoBehavior = null)
        {
            // No change if already editing this object
            if (IsAlreadyEditing(obj, gotoBehavior))
            {
                if (obj != null) EnsureIsVisible();
                return;
            }

            // Check if we should commit current expression
            AcceptCurrent();

            if (obj == null)
            {
                SetEditObject(null);
                return;
            }

            // Handle history:
            if (_editObject != null && !browsingHistoryOrFuture)
            {
                future.Clear();
                btnForward.Enabled = false;
                history.Push(new WeakDaxReference(_editObject, EditProperty));
                btnBack.Enabled = true;
            }

            SetEditObject(obj, gotoBehavior);
            EnsureIsVisible();
        }

        /// <summary>
        /// Checks if the current DAX expression is modified, and if so, applies the expression to the selected property of the current object
        /// </summary>
        public void AcceptIfModified()
        {
            if (daxscilla.Dax != originalDax) Accept();
        }

        /// <summary>
        /// Compares text with originalDax, not the editor's dirty flag, so typing and then
        /// restoring the same text counts as unmodified.
        /// </summary>
        public bool Modified => daxscilla.Dax != originalDax;

        /// <summary>
        /// Writes the text to the current property, makes it the new baseline for Modified, and
        /// sets the save point so the editor reports clean; with no edit object only the baseline
        /// and save point change.
        /// </summary>
        public void Accept()
        {
            var isDirty = daxEditor.IsDirty; // Becomes false after EditObject.SetDax()

            _editObject?.SetExpression(EditProperty, daxscilla.Dax);
            originalDax = daxscilla.Dax;

            daxEditor.SetSavePoint();
        }
        
        /// <summary>
        /// Restores the stored expression while keeping the caret position; originalDax is left as
        /// it was.
        /// </summary>
        public void Cancel()
        {
            var cursorBefore = daxscilla.CurrentPosition;
            daxscilla.Dax = _editObject?.GetExpression(EditProperty) ?? string.Empty;
            daxscilla.CurrentPosition = cursorBefore;

            daxEditor.SetSavePoint();
        }

        public bool IsReadOnly()
        {
            return !AllowEditProperty();
        }

        /// <summary>
        /// Assigns ReadOnly only when the value differs.
        /// </summary>
        private void CheckReadOnly()
        {
            var readOnly = !AllowEditProperty();
            if (daxscilla.ReadOnly != readOnly) daxscilla.ReadOnly = readOnly;
        }

        /// <summary>
        /// No object or no loaded model handler yields false, which makes the editor read-only.
        /// </summary>
        private bool AllowEditProperty()
        {
            if (EditObject == null) return false;
            return modelManagerService.ModelHandler?.PowerBIGovernance.AllowEditProperty(EditObject.ObjectType, EditProperty.GetName(EditObject.ObjectType)) ?? false;
        }

        private void UpdateItemLink()
        {
            barItemLink.Enabled = _editObject != null;
            if (_editObject != null)
                Services.ObjectLinkService.UpdateLink(barItemLink, "on {0}", _editObject);
            else
                Services.ObjectLinkService.UpdateLink(barItemLink, "(No DAX properties available)", null);
        }

        /// <summary>
        /// The text is replaced first, then the undo buffer is emptied and the save point set, so
        /// loading cannot be undone and does not count as an edit; CheckDirty refreshes dirty state
        /// while notifications are still suppressed.
        /// </summary>
        private void AfterEditObjectChanged()
        {
            suspendDirtyChanged = true;
            
            daxscilla.Visible = _editObject != null;
            barPropertyNavigation.Enabled = _editObject != null;

            UpdateItemLink();

            originalDax = EditObject?.GetExpression(EditProperty)?.Replace("\r", "") ?? string.Empty;
            Editor.Text = originalDax;
            
            daxscilla.EmptyUndoBuffer();
            daxscilla.SetSavePoint();
            Editor.CheckDirty();
            CheckReadOnly();

            suspendDirtyChanged = false;
        }
        
        /// <summary>
        /// Set by SetEditObject while it writes EditProperty, so
        /// BarPropertyNavigation_EditValueChanged ignores that change.
        /// </summary>
        private bool suspendProperty = false;
        private string originalDax;

        /// <summary>
        /// Pending edits are committed to the previous property before switching, unless the editor
        /// is read-only. ReadOnly is reset here and recalculated by AfterEditObjectChanged for the
        /// new property.
        /// </summary>
        private void BarPropertyNavigation_EditValueChanged(object sender, EventArgs e)
        {
            if (suspendProperty) return;

            // Automatically commit on property change:
            if (_editObject != null && !daxscilla.ReadOnly && daxEditor.IsDirty) Accept();
            daxscilla.ReadOnly = false;

            _editProperty = (ExpressionProperty)barPropertyNavigation.EditValue;
            daxscilla.Object = GetReferencingObject(_editObject, _editProperty);
            AfterEditObjectChanged();
        }
        
        /// <summary>
        /// The current location is captured before navigating and pushed onto history only when a
        /// live target was found.
        /// </summary>
        public void NavigateForward()
        {
            var current = new WeakDaxReference(_editObject, EditProperty);
            if (NavigateNextInStack(future)) history.Push(current);

            UpdateNavigateButtons();
        }

        public void NavigateBack()
        {
            var current = new WeakDaxReference(_editObject, EditProperty);
            if (NavigateNextInStack(history)) future.Push(current);

            UpdateNavigateButtons();
        }

        private void btnBack_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            NavigateBack();
        }

        private void btnForward_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            NavigateForward();
        }

        private void UpdateNavigateButtons()
        {
            btnBack.Enabled = CanNavigateBack;
            btnForward.Enabled = CanNavigateForward;
        }

        public bool CanNavigateBack => history.Count > 0;
        public bool CanNavigateForward => future.Count > 0;

        /// <summary>
        /// Pops until a live entry is found or the stack is empty, discarding removed or collected
        /// entries. Example: with a removed A on top of B, both are popped and B is opened. If the
        /// last entry popped is dead, the method returns false and the caller pushes nothing.
        /// </summary>
        private bool NavigateNextInStack(Stack<WeakDaxReference> stack)
        {
            WeakDaxReference weakRef = null;
            if (stack.Count == 0) return false;

            browsingHistoryOrFuture = true;
            do { weakRef = stack.Pop(); }
            while (stack.Count > 0 && (weakRef.Object == null || weakRef.Object.IsRemoved));
            if (weakRef?.Object != null)
            {
                var obj = weakRef.Object;
                Program.DI<Services.INavigationService>().GoTo(obj, new Services.GotoBehavior { PreselectEditorProperty = weakRef.Property });
            }
            browsingHistoryOrFuture = false;
            return weakRef?.Object != null;
        }

        /// <summary>
        /// Deleting the object being edited closes it in the editor; history entries are skipped
        /// later by NavigateNextInStack.
        /// </summary>
        private void ModelManagerService_ObjectDeleted(object sender, ObjectDeletedEventArgs e)
        {
            if (_editObject == e.TabularObject) SetEditObject(null);
        }

        /// <summary>
        /// Mirrors the editor's dirty flag into IsDirty and re-raises the event, except while
        /// AfterEditObjectChanged is loading text.
        /// </summary>
        private void DaxEditor_DirtyChanged(object sender, EventArgs e)
        {
            if (suspendDirtyChanged) return;

            IsDirty = Editor.IsDirty;
            DirtyChanged?.Invoke(this, e);
        }

        #region Designer
        private IContainer components = null;
        protected override ComponentCollection Components => components?.Components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var superToolTip1 = new DevExpress.Utils.SuperToolTip();
            var toolTipTitleItem1 = new DevExpress.Utils.ToolTipTitleItem();
            var toolTipItem1 = new DevExpress.Utils.ToolTipItem();
            this.daxEditor = new UI.Controls.DaxEditor();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barScriptTools = new DevExpress.XtraBars.Bar();
            this.barPropertyNavigation = new DevExpress.XtraBars.BarEditItem();
            this.cmbScriptObjectProperty = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.barItemLink = new DevExpress.XtraBars.BarStaticItem();
            this.btnBack = new DevExpress.XtraBars.BarButtonItem();
            this.btnForward = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.sharedResources1 = new SharedResources(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbScriptObjectProperty)).BeginInit();
            this.SuspendLayout();
            // 
            // daxEditor
            // 
            this.daxEditor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.daxEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.daxEditor.Location = new System.Drawing.Point(0, 26);
            this.daxEditor.Name = "daxEditor";
            this.daxEditor.Overtype = false;
            this.daxEditor.Size = new System.Drawing.Size(1032, 532);
            this.daxEditor.TabIndex = 0;
            // 
            // barManager1
            // 
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.barScriptTools});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Images = this.sharedResources1;
            this.barManager1.AllowItemAnimatedHighlighting = false;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barPropertyNavigation,
            this.barItemLink,
            this.btnBack,
            this.btnForward});
            this.barManager1.MaxItemId = 8;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.cmbScriptObjectProperty});
            // 
            // barScriptTools
            // 
            this.barScriptTools.BarName = "DAX Script Tools";
            this.barScriptTools.DockCol = 0;
            this.barScriptTools.DockRow = 0;
            this.barScriptTools.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.barScriptTools.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barPropertyNavigation),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemLink),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnBack),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnForward)});
            this.barScriptTools.OptionsBar.AllowQuickCustomization = false;
            this.barScriptTools.OptionsBar.DrawBorder = false;
            this.barScriptTools.OptionsBar.DrawDragBorder = false;
            this.barScriptTools.OptionsBar.UseWholeRow = true;
            this.barScriptTools.Text = "DAX Script Tools";
            // 
            // barPropertyNavigation
            // 
            this.barPropertyNavigation.AutoFillWidth = true;
            this.barPropertyNavigation.Caption = "Property";
            this.barPropertyNavigation.Edit = this.cmbScriptObjectProperty;
            this.barPropertyNavigation.Id = 4;
            this.barPropertyNavigation.MaxWidth = 200;
            this.barPropertyNavigation.Name = "barPropertyNavigation";
            toolTipTitleItem1.Text = "Property navigation";
            toolTipItem1.LeftIndent = 6;
            toolTipItem1.Text = "Use the dropdown to navigate to different properties within the current object.";
            superToolTip1.Items.Add(toolTipTitleItem1);
            superToolTip1.Items.Add(toolTipItem1);
            this.barPropertyNavigation.SuperTip = superToolTip1;
            // 
            // cmbScriptObjectProperty
            // 
            this.cmbScriptObjectProperty.AutoHeight = false;
            this.cmbScriptObjectProperty.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbScriptObjectProperty.Name = "cmbScriptObjectProperty";
            // 
            // barItemLink
            // 
            this.barItemLink.AllowHtmlText = DevExpress.Utils.DefaultBoolean.True;
            this.barItemLink.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.barItemLink.Caption = "(No DAX properties)";
            this.barItemLink.Id = 5;
            this.barItemLink.Name = "barItemLink";
            // 
            // btnBack
            // 
            this.btnBack.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.btnBack.Caption = "Back";
            this.btnBack.Id = 6;
            this.btnBack.ImageOptions.ImageIndex = 104;
            this.btnBack.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Left);
            this.btnBack.Name = "btnBack";
            this.btnBack.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnBack_ItemClick);
            this.btnBack.Enabled = false;
            // 
            // btnForward
            // 
            this.btnForward.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.btnForward.Caption = "Forward";
            this.btnForward.Id = 7;
            this.btnForward.ImageOptions.ImageIndex = 103;
            this.btnForward.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Right);
            this.btnForward.Name = "btnForward";
            this.btnForward.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnForward_ItemClick);
            this.btnForward.Enabled = false;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(1032, 26);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 558);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(1032, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 26);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 532);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1032, 26);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 532);
            // 
            // DaxExpressionEditorView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.daxEditor);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "DaxExpressionEditorView";
            this.Size = new System.Drawing.Size(1032, 558);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbScriptObjectProperty)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Controls created and laid out in InitializeComponent; daxscilla is reached through
        /// daxEditor.
        /// </summary>
        private UI.Controls.DaxEditor daxEditor;
        private BarManager barManager1;
        private Bar barScriptTools;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarEditItem barPropertyNavigation;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox cmbScriptObjectProperty;
        private DevExpress.XtraBars.BarStaticItem barItemLink;
        private BarButtonItem btnBack;
        private BarButtonItem btnForward;
        private SharedResources sharedResources1;
        #endregion
    }
}
