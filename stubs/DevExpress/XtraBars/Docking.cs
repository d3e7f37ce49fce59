// Stands in for DevExpress (DevExpress.XtraBars.Docking, .Docking2010, .ToastNotifications,
// .Alerter): dock panels docked to the sides of their form, tabbed documents in a TabControl,
// and notifications shown through the tray icon balloon.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Docking
{
    /// <summary>
    /// DockManager keeps its DockPanels in Panels and adds each root panel to its Form when the
    /// panel is added, when Form is set and on EndInit; each time it sends bar docks to the back,
    /// then brings the panel forward and every Fill-docked control after it. DockPanel.Close raises
    /// the panel's and then the manager's cancelable closing event before it hides the panel.
    /// DocumentManager passes its container to its View, a BaseView that keeps one TabPage per
    /// document and keeps ActiveDocument and the selected tab in step. ToastNotificationsManager
    /// remembers the ID of the last notification it showed, so the balloon's click and close events
    /// report that ID. AlertControl opens a topmost form for each alert, which a timer later
    /// closes.
    /// </summary>
    public enum DockVisibility { Visible, Hidden, AutoHide }
    public enum DockingStyle { Float, Top, Bottom, Left, Right, Fill }
    public enum TabsPosition { Bottom, Top, Left, Right }

    public class ControlContainer : Panel { public DockPanel Panel => Parent as DockPanel; }

    public class DockPanelEventArgs : EventArgs { public DockPanelEventArgs(DockPanel panel) { Panel = panel; } public DockPanel Panel { get; } }
    public delegate void DockPanelEventHandler(object sender, DockPanelEventArgs e);
    public class DockPanelCancelEventArgs : DockPanelEventArgs { public DockPanelCancelEventArgs(DockPanel panel) : base(panel) { } public bool Cancel { get; set; } }
    public delegate void DockPanelCancelEventHandler(object sender, DockPanelCancelEventArgs e);
    public class ActivePanelChangedEventArgs : DockPanelEventArgs { public ActivePanelChangedEventArgs(DockPanel panel, DockPanel old) : base(panel) { OldPanel = old; } public DockPanel OldPanel { get; } }
    public delegate void ActivePanelChangedEventHandler(object sender, ActivePanelChangedEventArgs e);
    public class VisibilityChangedEventArgs : DockPanelEventArgs { public VisibilityChangedEventArgs(DockPanel panel, DockVisibility v, DockVisibility old) : base(panel) { Visibility = v; OldVisibility = old; } public DockVisibility Visibility { get; } public DockVisibility OldVisibility { get; } }
    public delegate void VisibilityChangedEventHandler(object sender, VisibilityChangedEventArgs e);

    public class DockPanelOptions { bool showClose = true; internal event EventHandler Changed; /// <summary>Whether the panel's caption shows its close button.</summary>
        public bool ShowCloseButton { get => showClose; set { showClose = value; Changed?.Invoke(this, EventArgs.Empty); } } public bool ShowMaximizeButton { get; set; } public bool ShowAutoHideButton { get; set; } = true; public bool AllowFloating { get; set; } = true; public bool AllowDockFill { get; set; } = true; public bool FloatOnDblClick { get; set; } = true; public bool ShowMinimizeButton { get; set; } }

    /// <summary>A tool window docked to a side of its form, with a caption and a ControlContainer.</summary>
    public class DockPanel : Panel
    {
        readonly Panel captionBar = new Panel { Dock = DockStyle.Top, Height = 20, BackColor = SystemColors.ActiveCaption };
        readonly Label caption = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, ForeColor = SystemColors.ActiveCaptionText, BackColor = Color.Transparent };
        readonly Button close = new Button { Dock = DockStyle.Right, Width = 20, FlatStyle = FlatStyle.Flat, TabStop = false, BackColor = Color.Transparent };
        DockVisibility visibility; DockingStyle dock = DockingStyle.Left; DockManager manager;
        public DockPanel()
        {
            ControlContainer = new ControlContainer { Dock = DockStyle.Fill };
            Controls.Add(ControlContainer);
            Controls.Add(captionBar);
            // The close button draws its own cross: the caption's font may lack a multiplication sign.
            close.FlatAppearance.BorderSize = 0;
            close.Paint += (s, e) => { int m = 6, w = close.Width, h = close.Height; using var pen = new Pen(SystemColors.ActiveCaptionText, 1.6f); e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; e.Graphics.DrawLine(pen, m, m, w - m, h - m); e.Graphics.DrawLine(pen, w - m, m, m, h - m); };
            close.Click += (s, e) => Close();
            captionBar.Controls.Add(caption);
            captionBar.Controls.Add(close);
            Options.Changed += (s, e) => close.Visible = Options.ShowCloseButton && (manager?.DockingOptions.ShowCloseButton ?? true);
            Size = new Size(200, 200);
        }
        public ControlContainer ControlContainer { get; }
        public DockManager DockManager { get => manager; internal set => manager = value; }
        public override string Text { get => base.Text; set { base.Text = value; caption.Text = value; } }
        public string TabText { get; set; }
        public string Hint { get; set; }
        public Guid ID { get; set; } = Guid.NewGuid();
        public Size OriginalSize { get; set; }
        public Size FloatSize { get; set; }
        public Point FloatLocation { get; set; }
        public DockPanelOptions Options { get; } = new DockPanelOptions();
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public int ImageIndex { get => ImageOptions.ImageIndex; set => ImageOptions.ImageIndex = value; }
        public DockingStyle SavedDock { get; set; }
        public DockingStyle Dock2 => dock;
        public new DockingStyle Dock { get => dock; set { dock = value; ApplyDock(); } }
        public DockPanel ParentPanel => Parent as DockPanel;
        public DockPanel RootPanel { get { var p = this; while (p.ParentPanel != null) p = p.ParentPanel; return p; } }
        public int Count => Controls.OfType<DockPanel>().Count();
        public DockPanel this[int index] => Controls.OfType<DockPanel>().ElementAt(index);
        public bool Tabbed { get; set; }
        public TabsPosition TabsPosition { get; set; }
        public bool IsActive => manager?.ActivePanel == this;
        public bool FloatVertical { get; set; }
        public DockVisibility Visibility
        {
            get => visibility;
            set
            {
                if (visibility == value) return;
                var old = visibility; visibility = value;
                Visible = value != DockVisibility.Hidden;
                manager?.RaiseVisibilityChanged(new VisibilityChangedEventArgs(this, value, old));
            }
        }
        public event DockPanelCancelEventHandler ClosingPanel;
        public event DockPanelEventHandler ClosedPanel;
        public void Show() { Visibility = DockVisibility.Visible; }
        public new void Hide() { Visibility = DockVisibility.Hidden; }
        public void Close()
        {
            var e = new DockPanelCancelEventArgs(this);
            ClosingPanel?.Invoke(this, e);
            manager?.RaiseClosingPanel(e);
            if (e.Cancel) return;
            Hide();
            ClosedPanel?.Invoke(this, e);
            manager?.RaiseClosedPanel(e);
        }
        public void DockTo(DockingStyle style) { dock = style; ApplyDock(); }
        public void DockTo(DockManager manager, DockingStyle style) { manager.AddPanel(this); dock = style; ApplyDock(); }
        public void DockTo(DockPanel panel) { panel.ControlContainer.Controls.Add(this); base.Dock = DockStyle.Fill; }
        /// <summary>
        /// A tab here is only this panel docked to fill the target's ControlContainer, with no tab
        /// strip, whereas DevExpress puts both panels as tabs into a shared tab container.
        /// </summary>
        public DockPanel DockAsTab(DockPanel panel) { DockTo(panel); return this; }
        /// <summary>
        /// MakeFloat does nothing in this stub, so the panel stays where it is docked, unlike
        /// DevExpress, which moves it into a floating window.
        /// </summary>
        public void MakeFloat() { }
        public void Restore() => Show();
        public void HideImmediately() => Hide();
        /// <summary>
        /// Without the slide animation that DevExpress uses for auto-hidden panels, these only show
        /// or hide the panel.
        /// </summary>
        public void ShowSliding() => Show();
        public void HideSliding() => Hide();
        public DockPanel AddPanel() { var p = new DockPanel(); manager?.AddPanel(p); p.DockTo(this); return p; }
        public new void Select() { if (manager != null) manager.ActivePanel = this; base.Select(); }
        internal void ApplyDock()
        {
            base.Dock = dock switch { DockingStyle.Top => DockStyle.Top, DockingStyle.Bottom => DockStyle.Bottom, DockingStyle.Left => DockStyle.Left, DockingStyle.Right => DockStyle.Right, DockingStyle.Fill => DockStyle.Fill, _ => DockStyle.None };
        }
        protected override void OnEnter(EventArgs e) { base.OnEnter(e); if (manager != null) manager.ActivePanel = this; }
    }

    public class DockPanelCollection : Collection<DockPanel>
    {
        public DockPanel this[string name] => this.FirstOrDefault(p => p.Name == name || p.Text == name);
        public DockPanel this[Guid id] => this.FirstOrDefault(p => p.ID == id);
        public void AddRange(DockPanel[] panels) { foreach (var p in panels) Add(p); }
    }
    public class DockingOptions { public bool ShowCloseButton { get; set; } = true; public bool ShowMaximizeButton { get; set; } public bool ShowAutoHideButton { get; set; } = true; public bool HideImmediatelyOnAutoHide { get; set; } public bool AllowDockToCenter2 { get; set; } public DefaultBoolean AllowDockToCenter { get; set; } public bool FloatOnDblClick { get; set; } = true; public bool HidePanelsImmediately2 { get; set; } public bool CloseActiveTabOnly { get; set; } = true; public bool ShowCaptionImage { get; set; } public bool ShowCaptionOnMouseHover { get; set; } }

    /// <summary>Owns the dock panels of a form and adds them to it on their docked side.</summary>
    public class DockManager : Component, ISupportInitialize
    {
        ContainerControl form; DockPanel active;
        public DockManager() { }
        public DockManager(IContainer container) : this() { container?.Add(this); }
        public DockPanelCollection Panels { get; } = new DockPanelCollection();
        public DockPanelCollection RootPanels => new DockPanelCollection().Also(c => { foreach (var p in Panels.Where(p => p.ParentPanel == null)) c.Add(p); });
        public DockPanelCollection HiddenPanels => new DockPanelCollection().Also(c => { foreach (var p in Panels.Where(p => p.Visibility == DockVisibility.Hidden)) c.Add(p); });
        public ContainerControl Form { get => form; set { form = value; foreach (var p in Panels) Attach(p); } }
        public object Images { get; set; }
        public BarAndDockingController Controller { get; set; }
        public BarManager MenuManager { get; set; }
        /// <summary>Type names of controls kept above the dock panels in z-order.</summary>
        public System.Collections.Specialized.StringCollection TopZIndexControls { get; } = new System.Collections.Specialized.StringCollection();
        public DockingOptions DockingOptions { get; } = new DockingOptions();
        public AutoHideContainerCollection AutoHideContainers { get; } = new AutoHideContainerCollection();
        public DockPanel ActivePanel { get => active; set { if (active == value) return; var old = active; active = value; ActivePanelChanged?.Invoke(this, new ActivePanelChangedEventArgs(value, old)); } }
        public event DockPanelCancelEventHandler ClosingPanel;
        public event DockPanelEventHandler ClosedPanel;
        public event DockPanelEventHandler RegisterDockPanel;
        public event ActivePanelChangedEventHandler ActivePanelChanged;
        public event VisibilityChangedEventHandler VisibilityChanged;
        public event DockPanelEventHandler StartDocking;
        public event DockPanelEventHandler EndDocking;
        internal void RaiseClosingPanel(DockPanelCancelEventArgs e) => ClosingPanel?.Invoke(this, e);
        internal void RaiseClosedPanel(DockPanelEventArgs e) => ClosedPanel?.Invoke(this, e);
        internal void RaiseVisibilityChanged(VisibilityChangedEventArgs e) => VisibilityChanged?.Invoke(this, e);
        public DockPanel AddPanel(DockingStyle style) { var p = new DockPanel { Dock = style }; AddPanel(p); return p; }
        /// <summary>
        /// floatLocation is ignored here and the panel is docked at style, unlike DevExpress, which
        /// creates a floating panel at that point.
        /// </summary>
        public DockPanel AddPanel(DockingStyle style, Point floatLocation) => AddPanel(style);
        internal void AddPanel(DockPanel p)
        {
            if (!Panels.Contains(p)) { Panels.Add(p); p.DockManager = this; RegisterDockPanel?.Invoke(this, new DockPanelEventArgs(p)); }
            Attach(p);
        }
        public void RemovePanel(DockPanel p) { Panels.Remove(p); p.Parent?.Controls.Remove(p); }
        void Attach(DockPanel p)
        {
            if (form == null || p.ParentPanel != null) return;
            if (p.Parent != form) { form.Controls.Add(p); p.ApplyDock(); }
            // Dock panels sit inside the bars: bring bar docks to the front so they take the edge.
            foreach (var bd in form.Controls.OfType<BarDockControl>().ToList()) bd.SendToBack();
            p.BringToFront();
            foreach (var c in form.Controls.Cast<Control>().Where(c => c.Dock == DockStyle.Fill).ToList()) c.BringToFront();
        }
        public void BeginInit() { }
        public void EndInit() { foreach (var p in Panels) Attach(p); }
        public void BeginUpdate() { }
        public void EndUpdate() { }
        /// <summary>
        /// The four layout methods have empty bodies in this stub, so no XML or stream is written
        /// or read and the dock layout is neither saved nor restored, as DevExpress would do.
        /// </summary>
        public void RestoreLayoutFromXml(string path) { }
        public void SaveLayoutToXml(string path) { }
        public void RestoreLayoutFromStream(System.IO.Stream s) { }
        public void SaveLayoutToStream(System.IO.Stream s) { }
        public DockPanel this[string name] => Panels[name];
    }
    public class AutoHideContainer : Panel { }
    public class AutoHideContainerCollection : Collection<AutoHideContainer> { public void AddRange(AutoHideContainer[] c) { foreach (var i in c) Add(i); } }
    static class AlsoExt { public static T Also<T>(this T t, Action<T> a) { a(t); return t; } }
}

namespace DevExpress.XtraBars.Docking2010
{
    using DevExpress.XtraBars.Docking2010.Views;

    public interface IDocumentsHostWindow { DocumentManager DocumentManager { get; } bool DestroyOnRemovingChildren { get; } }

    /// <summary>
    /// Asks for a workspace name: a label, a text box and OK/Cancel. Its title and label are form
    /// resources, which XtraLocalizer's container resource query may replace.
    /// </summary>
    public class WorkspaceNameForm : Form
    {
        readonly TextBox name = new TextBox { Dock = DockStyle.Top };
        public WorkspaceNameForm(string workspaceName = null)
        {
            Text = DevExpress.Utils.Localization.XtraLocalizer.GetContainerResource(typeof(WorkspaceNameForm), "$this.Text", "Workspace Name");
            var label = new Label { Dock = DockStyle.Top, Text = DevExpress.Utils.Localization.XtraLocalizer.GetContainerResource(typeof(WorkspaceNameForm), "labelControl1.Text", "Name:") };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            name.Text = workspaceName ?? "";
            Controls.AddRange(new Control[] { name, label, ok, cancel });
            AcceptButton = ok; CancelButton = cancel;
            FormBorderStyle = FormBorderStyle.FixedDialog; StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 110);
        }
        public string WorkspaceName => name.Text;
    }
    public class DocumentManagerViewCollection : Collection<BaseView> { public void AddRange(BaseView[] views) { foreach (var v in views) Add(v); } }

    /// <summary>Shows documents through its View in its container control (or MDI parent).</summary>
    public class DocumentManager : Component, ISupportInitialize
    {
        BaseView view; Control container;
        public DocumentManager() { }
        public DocumentManager(IContainer container) { container?.Add(this); }
        public DocumentManagerViewCollection ViewCollection { get; } = new DocumentManagerViewCollection();
        public BaseView View { get => view; set { view = value; if (value != null) { value.Manager = this; if (!ViewCollection.Contains(value)) ViewCollection.Add(value); value.AttachTo(container); } } }
        public Control ContainerControl { get => container; set { container = value; view?.AttachTo(value); } }
        public Form MdiParent { get => container as Form; set { ContainerControl = value; } }
        public Control ClientControl { get; set; }
        public object Images { get; set; }
        public BarAndDockingController BarAndDockingController { get; set; }
        public DevExpress.Utils.Menu.IDXMenuManager MenuManager { get; set; }
        public bool ShowThumbnailsInTaskBar2 { get; set; }
        public DevExpress.Utils.DefaultBoolean ShowThumbnailsInTaskBar { get; set; }
        public DevExpress.Utils.DefaultBoolean SnapMode2 { get; set; }
        public BaseDocument GetDocument(Control control) => view?.Documents.FirstOrDefault(d => d.Control == control);
        public void BeginInit() { }
        public void EndInit() { view?.AttachTo(container); }
        public void BeginUpdate() { }
        public void EndUpdate() { }
    }
}

namespace DevExpress.XtraBars.Docking2010.Views
{
    public enum ViewType { Tabbed, NativeMdi, WindowsUI, Widget }
    public class DocumentEventArgs : EventArgs { public DocumentEventArgs(BaseDocument document) { Document = document; } public BaseDocument Document { get; } }
    public delegate void DocumentEventHandler(object sender, DocumentEventArgs e);
    public class DocumentCancelEventArgs : DocumentEventArgs { public DocumentCancelEventArgs(BaseDocument document) : base(document) { } public bool Cancel { get; set; } }
    public delegate void DocumentCancelEventHandler(object sender, DocumentCancelEventArgs e);
    public class QueryControlEventArgs : DocumentEventArgs { public QueryControlEventArgs(BaseDocument document) : base(document) { } public Control Control { get; set; } }
    public delegate void QueryControlEventHandler(object sender, QueryControlEventArgs e);

    public class BaseDocumentProperties { public bool AllowClose { get; set; } = true; public bool AllowFloat { get; set; } = true; public bool AllowActivate { get; set; } = true; public bool AllowPin { get; set; } public bool AllowDockFill { get; set; } = true; public bool ShowPinButton { get; set; } public bool AllowAnimation { get; set; } public bool AllowTabReordering { get; set; } = true; public bool AllowFloatOnDoubleClick { get; set; } public DevExpress.Utils.DefaultBoolean AllowGlyphSkinning { get; set; } }

    /// <summary>A document: a control shown on its own tab.</summary>
    public class BaseDocument : IDisposable
    {
        string caption;
        internal TabPage Page;
        public BaseDocument() { }
        public Control Control { get; internal set; }
        public Form Form => Control as Form;
        public BaseView Manager2 => View;
        public BaseView View { get; internal set; }
        public string Caption { get => caption; set { caption = value; if (Page != null) Page.Text = value; } }
        public string Header { get => Caption; set => Caption = value; }
        public string ControlName { get; set; }
        public string ControlTypeName { get; set; }
        public object Tag { get; set; }
        public bool IsVisible => Page?.Parent != null;
        public bool IsActive => View?.ActiveDocument == this;
        /// <summary>
        /// Documents never float in this stub, so IsFloating is a fixed false.
        /// </summary>
        public bool IsFloating => false;
        public bool IsDisposing { get; private set; }
        public DevExpress.Utils.ImageOptions ImageOptions { get; } = new DevExpress.Utils.ImageOptions();
        public Image Image { get => ImageOptions.Image; set => ImageOptions.Image = value; }
        public DevExpress.Utils.SuperToolTip SuperTip { get; set; }
        public string Tooltip { get; set; }
        public BaseDocumentProperties Properties { get; } = new BaseDocumentProperties();
        public void Dispose() { IsDisposing = true; View?.Controller.Close(this); }
    }
    public class Document : BaseDocument { public bool Pinned { get; set; } public Color AppearanceColor { get; set; } }
    public class BaseDocumentCollection : Collection<BaseDocument>
    {
        public BaseDocument this[Control control] => this.FirstOrDefault(d => d.Control == control);
        public BaseDocument[] ToArray() => this.ToList().ToArray();
    }
    public interface IBaseViewController
    {
        bool Activate(BaseDocument document);
        bool Close(BaseDocument document);
        BaseDocument AddDocument(Control control);
        void CloseAll();
        void CloseAllButThis(BaseDocument document);
    }

    /// <summary>Base of the document views; here every view shows documents on tabs.</summary>
    public class BaseView : Component, ISupportInitialize, IBaseViewController
    {
        readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        BaseDocument active;
        public BaseView() { tabs.SelectedIndexChanged += (s, e) => ActiveDocument = Documents.FirstOrDefault(d => d.Page == tabs.SelectedTab); tabs.MouseUp += OnTabMouseUp; }
        public BaseView(IContainer container) : this() { container?.Add(this); }
        public DocumentManager Manager { get; internal set; }
        public BaseDocumentCollection Documents { get; } = new BaseDocumentCollection();
        public IBaseViewController Controller => this;
        public virtual ViewType Type => ViewType.Tabbed;
        public BaseDocument ActiveDocument
        {
            get => active;
            set
            {
                if (active == value) return;
                var old = active; active = value;
                if (old != null) DocumentDeactivated?.Invoke(this, new DocumentEventArgs(old));
                if (value?.Page != null && tabs.SelectedTab != value.Page) tabs.SelectedTab = value.Page;
                if (value != null) DocumentActivated?.Invoke(this, new DocumentEventArgs(value));
            }
        }
        public bool IsEmpty => Documents.Count == 0;
        public DevExpress.Utils.DefaultBoolean UseDocumentSelector { get; set; }
        public DevExpress.Utils.DefaultBoolean ShowDocumentSelectorMenuOnCtrlAltDownArrow { get; set; }
        public DevExpress.Utils.AppearanceObject Appearance { get; } = new DevExpress.Utils.AppearanceObject();
        public event DocumentEventHandler DocumentActivated;
        public event DocumentEventHandler DocumentDeactivated;
        public event DocumentCancelEventHandler DocumentClosing;
        public event DocumentEventHandler DocumentClosed;
        public event DocumentEventHandler DocumentAdded;
        public event DocumentEventHandler DocumentRemoved;
        public event QueryControlEventHandler QueryControl;
        public event EventHandler<PopupMenuShowingEventArgs> PopupMenuShowing;
        internal void AttachTo(Control container) { if (container != null && tabs.Parent != container) { container.Controls.Add(tabs); tabs.BringToFront(); } }
        protected virtual BaseDocument CreateDocument(Control control) => new Document();
        public BaseDocument AddDocument(Control control) => AddDocument(control, control.Text);
        public BaseDocument AddDocument(Control control, string caption)
        {
            var d = CreateDocument(control);
            d.Control = control; d.View = this;
            d.Page = new TabPage(caption ?? control.Text) { Tag = d };
            d.Caption = caption ?? control.Text;
            if (control is Form f) { f.TopLevel = false; f.FormBorderStyle = FormBorderStyle.None; f.Visible = true; }
            control.Dock = DockStyle.Fill;
            d.Page.Controls.Add(control);
            control.TextChanged += (s, e) => { if (d.Caption == null) d.Page.Text = control.Text; };
            Documents.Add(d);
            tabs.TabPages.Add(d.Page);
            DocumentAdded?.Invoke(this, new DocumentEventArgs(d));
            ActiveDocument = d;
            return d;
        }
        public bool Activate(BaseDocument document) { if (!Documents.Contains(document)) return false; ActiveDocument = document; document.Control?.Focus(); return true; }
        public void ActivateDocument(Control control) { var d = Documents[control]; if (d != null) Activate(d); }
        public bool Close(BaseDocument document)
        {
            if (!Documents.Contains(document)) return false;
            var e = new DocumentCancelEventArgs(document);
            DocumentClosing?.Invoke(this, e);
            if (e.Cancel) return false;
            if (document.Control is Form f) { var fe = new FormClosingEventArgs(CloseReason.UserClosing, false); f.Close(); if (!f.IsDisposed && f.Visible) return false; }
            Documents.Remove(document);
            // The last page, selected, goes: select its left neighbour (or none) first, as Mono paints the strip at the selected index while the page goes.
            if (tabs.SelectedTab == document.Page && tabs.SelectedIndex == tabs.TabCount - 1) tabs.SelectedIndex--;
            tabs.TabPages.Remove(document.Page);
            if (active == document) { active = null; ActiveDocument = Documents.FirstOrDefault(d => d.Page == tabs.SelectedTab); }
            DocumentClosed?.Invoke(this, new DocumentEventArgs(document));
            DocumentRemoved?.Invoke(this, new DocumentEventArgs(document));
            document.Control?.Dispose();
            document.Page?.Dispose();
            return true;
        }
        public void CloseAll() { foreach (var d in Documents.ToArray()) Close(d); }
        public void CloseAllButThis(BaseDocument document) { foreach (var d in Documents.ToArray()) if (d != document) Close(d); }
        public void RemoveDocument(Control control) { var d = Documents[control]; if (d != null) { Documents.Remove(d); tabs.TabPages.Remove(d.Page); } }
        void OnTabMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Middle) return;
            for (int i = 0; i < tabs.TabCount; i++) if (tabs.GetTabRect(i).Contains(e.Location) && tabs.TabPages[i].Tag is BaseDocument d) { Close(d); return; }
        }
        public void BeginInit() { }
        public void EndInit() { }
        public void BeginUpdate() { }
        public void EndUpdate() { }
        public void BeginUpdateAnimation() { }
        public void EndUpdateAnimation() { }
        internal TabControl TabControl => tabs;
    }
    public class PopupMenuShowingEventArgs : EventArgs { public DevExpress.Utils.Menu.DXPopupMenu Menu { get; set; } public Point Point { get; set; } public object HitInfo { get; set; } public bool Cancel { get; set; } }
}

namespace DevExpress.XtraBars.Docking2010.Views.Tabbed
{
    using DevExpress.XtraBars.Docking2010.Views;
    public class TabbedViewDocumentProperties : BaseDocumentProperties { public bool ShowInDocumentSelector { get; set; } = true; public bool UseFormIconAsDocumentImage { get; set; } public DevExpress.Utils.DefaultBoolean ShowTabHeader { get; set; } }
    public class TabbedViewOptions { public bool ShowDocumentSelectorButton { get; set; } }
    public class DocumentGroup { public BaseDocumentCollection Items { get; } = new BaseDocumentCollection(); public TabbedViewDocumentProperties Properties { get; } = new TabbedViewDocumentProperties(); }
    public class DocumentGroupCollection : Collection<DocumentGroup> { }
    /// <summary>Shows documents as tabs.</summary>
    public class TabbedView : BaseView
    {
        public TabbedView() { }
        public TabbedView(IContainer container) : base(container) { }
        public TabbedViewDocumentProperties DocumentProperties { get; } = new TabbedViewDocumentProperties();
        public DocumentGroupCollection DocumentGroups { get; } = new DocumentGroupCollection();
        public TabbedViewOptions OptionsLayout { get; } = new TabbedViewOptions();
        public DevExpress.Utils.DefaultBoolean AllowHotkeyNavigation { get; set; }
        public DevExpress.Utils.DefaultBoolean EnableFreeLayoutMode { get; set; }
        public DevExpress.Utils.DefaultBoolean ShowDockGuidesOnPressingShift { get; set; }
        public DevExpress.Utils.DefaultBoolean AllowResetLayout { get; set; }
        public DevExpress.Utils.DefaultBoolean DocumentGroupProperties2 { get; set; }
        public int RootContainer2 { get; set; }
        public AppearanceObjectTabs AppearancePage { get; } = new AppearanceObjectTabs();
        protected override BaseDocument CreateDocument(Control control) => new Document();
    }
    public class AppearanceObjectTabs { public DevExpress.Utils.AppearanceObject Header { get; } = new DevExpress.Utils.AppearanceObject(); public DevExpress.Utils.AppearanceObject HeaderActive { get; } = new DevExpress.Utils.AppearanceObject(); public DevExpress.Utils.AppearanceObject HeaderSelected { get; } = new DevExpress.Utils.AppearanceObject(); public DevExpress.Utils.AppearanceObject HeaderHotTracked { get; } = new DevExpress.Utils.AppearanceObject(); }
}

namespace DevExpress.XtraBars.Docking2010.Base { }

namespace DevExpress.XtraBars.ToastNotifications
{
    public enum AppLogoCrop { Default, None, Circle }
    public enum ToastNotificationDuration { Default, Long }
    public enum ToastNotificationSound { Default, NoSound, IM, Mail, Reminder, SMS }
    public enum ToastNotificationTemplate { Text01, Text02, Text03, Text04, ImageAndText01, ImageAndText02, ImageAndText03, ImageAndText04, Generic }
    public interface IToastNotificationProperties { object ID { get; } string Header { get; } string Body { get; } string Body2 { get; } Image Image { get; } ToastNotificationTemplate Template { get; } }
    public class ToastNotification : IToastNotificationProperties
    {
        public ToastNotification() { }
        public ToastNotification(object id, Image image, Image svgImage, Image appLogoImage, Image appLogoSvgImage, Image heroImage, Image heroSvgImage, string header, string body, string body2, DateTime? time, ToastNotificationSound sound, ToastNotificationDuration duration, string attribution, AppLogoCrop crop, ToastNotificationTemplate template)
        { ID = id; Image = image ?? svgImage; AppLogoImage = appLogoImage ?? appLogoSvgImage; Header = header; Body = body; Body2 = body2; Sound = sound; Duration = duration; Attribution = attribution; AppLogoImageCrop = crop; Template = template; }
        public ToastNotification(string id, Image image, string header, string body, string body2, ToastNotificationTemplate template) { ID = id; Image = image; Header = header; Body = body; Body2 = body2; Template = template; }
        public ToastNotification(string id, Image image, string attribution, string header, string body, string body2, DateTime? time, ToastNotificationDuration duration, ToastNotificationSound sound, Image appLogo, AppLogoCrop crop, ToastNotificationTemplate template) : this(id, image, header, body, body2, template) { Duration = duration; Sound = sound; AppLogoImage = appLogo; AppLogoImageCrop = crop; Attribution = attribution; }
        public object ID { get; set; }
        public Image Image { get; set; }
        public string Header { get; set; }
        public string Body { get; set; }
        public string Body2 { get; set; }
        public string Attribution { get; set; }
        public ToastNotificationTemplate Template { get; set; }
        public ToastNotificationDuration Duration { get; set; }
        public ToastNotificationSound Sound { get; set; }
        public Image AppLogoImage { get; set; }
        public AppLogoCrop AppLogoImageCrop { get; set; }
    }
    public class ToastNotificationCollection : Collection<IToastNotificationProperties> { public void AddRange(IToastNotificationProperties[] n) { foreach (var i in n) Add(i); } }
    public class ToastNotificationEventArgs : EventArgs { public ToastNotificationEventArgs(object id) { NotificationID = id; } public object NotificationID { get; } }
    public delegate void ToastNotificationEventHandler(object sender, ToastNotificationEventArgs e);
    /// <summary>Shows notifications as balloon tips of a tray icon; clicking raises Activated.</summary>
    public class ToastNotificationsManager : Component, ISupportInitialize
    {
        NotifyIcon icon; object shownId;
        public ToastNotificationsManager() { }
        public ToastNotificationsManager(IContainer container) { container?.Add(this); }
        public string ApplicationId { get; set; }
        public string ApplicationName { get; set; }
        public string CreateApplicationShortcut2 { get; set; }
        public DevExpress.Utils.DefaultBoolean CreateApplicationShortcut { get; set; }
        public string ApplicationIconPath { get; set; }
        public ToastNotificationCollection Notifications { get; } = new ToastNotificationCollection();
        public event ToastNotificationEventHandler Activated;
        public event ToastNotificationEventHandler Hidden;
        /// <summary>
        /// Dropped is never raised by this stub, whereas DevExpress raises it when the system drops
        /// a notification.
        /// </summary>
        public event ToastNotificationEventHandler Dropped;
        public void ShowNotification(IToastNotificationProperties n)
        {
            icon ??= new NotifyIcon { Icon = SystemIcons.Information };
            icon.Visible = true;
            shownId = n.ID;
            icon.BalloonTipClicked -= OnClicked; icon.BalloonTipClicked += OnClicked;
            icon.BalloonTipClosed -= OnClosed; icon.BalloonTipClosed += OnClosed;
            icon.ShowBalloonTip(5000, n.Header ?? "", string.Join(Environment.NewLine, new[] { n.Body, n.Body2 }.Where(s => !string.IsNullOrEmpty(s))), ToolTipIcon.Info);
        }
        public void ShowNotification(object id) { var n = Notifications.FirstOrDefault(x => Equals(x.ID, id)); if (n != null) ShowNotification(n); }
        /// <summary>
        /// The argument is ignored: the whole tray icon is hidden, whichever notification was
        /// passed.
        /// </summary>
        public void HideNotification(IToastNotificationProperties n) { if (icon != null) icon.Visible = false; }
        void OnClicked(object s, EventArgs e) => Activated?.Invoke(this, new ToastNotificationEventArgs(shownId));
        void OnClosed(object s, EventArgs e) => Hidden?.Invoke(this, new ToastNotificationEventArgs(shownId));
        public void BeginInit() { }
        public void EndInit() { }
        protected override void Dispose(bool disposing) { if (disposing) icon?.Dispose(); base.Dispose(disposing); }
    }
}

namespace DevExpress.XtraBars.Alerter
{
    public enum AlertFormLocation { TopLeft, TopRight, BottomLeft, BottomRight }
    public class AlertInfo { public AlertInfo(string caption, string text) { Caption = caption; Text = text; } public AlertInfo(string caption, string text, Image image) : this(caption, text) { Image = image; } public string Caption { get; set; } public string Text { get; set; } public Image Image { get; set; } public object Tag { get; set; } public string HotTrackedText { get; set; } }
    public class AlertClickEventArgs : EventArgs { public AlertClickEventArgs(AlertInfo info) { Info = info; } public AlertInfo Info { get; } }
    public delegate void AlertClickEventHandler(object sender, AlertClickEventArgs e);
    public class AlertFormLoadEventArgs : EventArgs { public int Buttons { get; set; } }
    /// <summary>Shows small alert windows in a corner of the screen; clicking one raises AlertClick.</summary>
    public class AlertControl : Component
    {
        public AlertControl() { }
        public AlertControl(IContainer container) { container?.Add(this); }
        public AlertFormLocation FormLocation { get; set; } = AlertFormLocation.BottomRight;
        public int AutoFormDelay { get; set; } = 7000;
        public bool AllowHtmlText { get; set; }
        public bool ShowPinButton { get; set; } = true;
        public bool ShowCloseButton { get; set; } = true;
        public DevExpress.Utils.AppearanceObject AppearanceCaption { get; } = new DevExpress.Utils.AppearanceObject();
        public DevExpress.Utils.AppearanceObject AppearanceText { get; } = new DevExpress.Utils.AppearanceObject();
        public event AlertClickEventHandler AlertClick;
        public event EventHandler<AlertFormLoadEventArgs> FormLoad;
        public void Show(Form owner, string caption, string text) => Show(owner, new AlertInfo(caption, text));
        public void Show(Form owner, string caption, string text, Image image) => Show(owner, new AlertInfo(caption, text, image));
        public void Show(Form owner, string caption, string text, string hotTrackedText) => Show(owner, new AlertInfo(caption, text) { HotTrackedText = hotTrackedText });
        public void Show(Form owner, AlertInfo info)
        {
            var f = new Form { FormBorderStyle = FormBorderStyle.FixedToolWindow, ShowInTaskbar = false, TopMost = true, Text = info.Caption, Size = new Size(320, 110), StartPosition = FormStartPosition.Manual };
            // With AllowHtmlText, each tag is stripped and the text is shown plain, unlike
            // DevExpress, which renders the HTML formatting.
            var l = new Label { Dock = DockStyle.Fill, Text = AllowHtmlText ? System.Text.RegularExpressions.Regex.Replace(info.Text ?? "", "<[^>]*>", "") : info.Text, Padding = new Padding(6) };
            l.Click += (s, e) => { AlertClick?.Invoke(this, new AlertClickEventArgs(info)); f.Close(); };
            f.Controls.Add(l);
            var wa = Screen.PrimaryScreen.WorkingArea;
            f.Location = FormLocation switch { AlertFormLocation.TopLeft => wa.Location, AlertFormLocation.TopRight => new Point(wa.Right - f.Width, wa.Top), AlertFormLocation.BottomLeft => new Point(wa.Left, wa.Bottom - f.Height), _ => new Point(wa.Right - f.Width, wa.Bottom - f.Height) };
            FormLoad?.Invoke(this, new AlertFormLoadEventArgs());
            var t = new Timer { Interval = Math.Max(500, AutoFormDelay) };
            t.Tick += (s, e) => { t.Stop(); t.Dispose(); if (!f.IsDisposed) f.Close(); };
            f.Show(owner); t.Start();
        }
    }
}
