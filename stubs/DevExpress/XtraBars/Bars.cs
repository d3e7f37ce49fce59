// Stands in for DevExpress (DevExpress.XtraBars): a bar manager whose bars show as WinForms menu,
// tool and status strips inside their BarDockControls, and bar items that raise ItemClick.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
    [Flags] public enum BarCanDockStyle { None = 0, Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }
    public enum BarItemLinkAlignment { Default, Left, Right }
    public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }
    public enum BarStaticItemSize { None, Content, Spring }
    public enum BarButtonStyle { Default, DropDown, Check, CheckDropDown }
    [Flags] public enum BarLinkUserDefines { None = 0, Caption = 1, Glyph = 2, PaintStyle = 4, Width = 8, KeyTip = 16 }
    public enum BarMenuCloseType { None, All, AllExceptMiniToolbars }
    public enum BarMdiMenuMergeStyle { Always, WhenChildActivated, OnlyWhenChildMaximized, Never }
    public enum CheckBoxVisibility { None, BeforeText, AfterText }
    public enum BarItemBorderStyle2 { Default }
    public enum MenuDrawMode { Default, LargeImagesText, LargeImagesTextDescription, SmallImagesText }

    public class BarShortcut
    {
        public static readonly BarShortcut Empty = new BarShortcut(Keys.None);
        public BarShortcut() : this(Keys.None) { }
        public BarShortcut(Keys key) { Key = key; }
        public BarShortcut(Keys key1, Keys key2) { Key = key1; SecondKey = key2; }
        public BarShortcut(Shortcut shortcut) { Key = (Keys)shortcut; }
        public Keys Key { get; }
        public Keys SecondKey { get; }
        public bool IsExist => Key != Keys.None;
        public string DisplayString => ToString();
        public override string ToString() => Key == Keys.None ? "" : new KeysConverter().ConvertToString(Key) + (SecondKey != Keys.None ? ", " + new KeysConverter().ConvertToString(SecondKey) : "");
        public override bool Equals(object obj) => obj is BarShortcut s && s.Key == Key && s.SecondKey == SecondKey;
        public override int GetHashCode() => (int)Key ^ ((int)SecondKey << 3);
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);
    public class ItemCancelEventArgs : CancelEventArgs { public ItemCancelEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; } public BarItem Item { get; } public BarItemLink Link { get; } }
    public class HighlightedLinkChangedEventArgs : EventArgs { public HighlightedLinkChangedEventArgs(BarItemLink link, BarItemLink prev) { Link = link; PrevLink = prev; } public BarItemLink Link { get; } public BarItemLink PrevLink { get; } }
    public delegate void HighlightedLinkChangedEventHandler(object sender, HighlightedLinkChangedEventArgs e);
    public class QueryShowPopupMenuEventArgs : CancelEventArgs { public QueryShowPopupMenuEventArgs(PopupMenu menu, Control control, Point pos) { Menu = menu; Control = control; Position = pos; } public PopupMenu Menu { get; } public Control Control { get; } public Point Position { get; } }
    public delegate void QueryShowPopupMenuEventHandler(object sender, QueryShowPopupMenuEventArgs e);

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) { Item = item; }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; UserDefine = userDefine; }
        /// <summary>
        /// This constructor keeps only the item, caption, begin-group flag, visibility, user-define
        /// flags and paint style. It ignores showInMenu, imageIndex, width, keyTip and
        /// dropDownKeyTip, which DevExpress stores on the link info.
        /// </summary>
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string caption, bool beginGroup, bool visible, bool showInMenu, int imageIndex, int width, BarItemPaintStyle paintStyle, string keyTip, string dropDownKeyTip) { Item = item; BeginGroup = beginGroup; UserDefine = userDefine; Caption = caption; PaintStyle = paintStyle; Visible = visible; }
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, bool beginGroup, BarItemPaintStyle paintStyle) { Item = item; BeginGroup = beginGroup; UserDefine = userDefine; PaintStyle = paintStyle; }
        public BarItem Item { get; set; }
        public bool BeginGroup { get; set; }
        public bool Visible { get; set; } = true;
        public string Caption { get; set; }
        public BarLinkUserDefines UserDefine { get; set; }
        public BarItemPaintStyle PaintStyle { get; set; }
    }
    /// <summary>Persisted links of a bar or sub-menu; adding here adds item links.</summary>
    public class LinksInfo : Collection<LinkPersistInfo>
    {
        readonly BarItemLinkCollection links;
        internal LinksInfo(BarItemLinkCollection links) { this.links = links; }
        public void AddRange(LinkPersistInfo[] infos) { foreach (var i in infos) Add(i); }
        protected override void InsertItem(int index, LinkPersistInfo item)
        {
            base.InsertItem(index, item);
            var link = links.Add(item.Item, item.BeginGroup);
            if (!string.IsNullOrEmpty(item.Caption) && (item.UserDefine & BarLinkUserDefines.Caption) != 0) link.Caption = item.Caption;
            if ((item.UserDefine & BarLinkUserDefines.PaintStyle) != 0) link.PaintStyle = item.PaintStyle;
            link.Visible = item.Visible;
        }
    }

    /// <summary>One appearance of an item on a bar or in a menu.</summary>
    public class BarItemLink
    {
        internal BarItemLink(BarItem item, BarItemLinkCollection owner) { Item = item; Owner = owner; }
        internal BarItemLinkCollection Owner;
        bool beginGroup, visible = true; string caption; BarItemPaintStyle? paintStyle;
        public BarItem Item { get; }
        public BarManager Manager => Item.Manager;
        public bool BeginGroup { get => beginGroup; set { beginGroup = value; Owner?.Changed(); } }
        public bool Visible { get => visible; set { visible = value; Owner?.Changed(); } }
        public string Caption { get => caption ?? Item.Caption; set { caption = value; Owner?.Changed(); } }
        public string DisplayCaption => Caption;
        public BarItemPaintStyle PaintStyle { get => paintStyle ?? Item.PaintStyle; set { paintStyle = value; Owner?.Changed(); } }
        public bool Enabled => Item.Enabled;
        public object Data { get; set; }
        public int LinkedObjectIndex => Owner?.IndexOf(this) ?? -1;
        public object LinkedObject => Owner?.OwnerObject;
        public Bar Bar => Owner?.OwnerObject as Bar;
        public Rectangle Bounds => Item.ToolStripItems.FirstOrDefault()?.Bounds ?? Rectangle.Empty;
        public Rectangle ScreenBounds { get { var t = Item.ToolStripItems.FirstOrDefault(); return t?.Owner != null ? t.Owner.RectangleToScreen(t.Bounds) : Rectangle.Empty; } }
        public bool IsLinkInMenu => !(Owner?.OwnerObject is Bar b) || b.IsMainMenu;
        /// <summary>
        /// Focus and ShowHint do nothing in this stub. In DevExpress they move focus to the link
        /// and show its hint.
        /// </summary>
        public void Focus() { }
        public void ShowHint() { }
        public void Dispose() => Owner?.Remove(this);
    }
    public class BarItemLinkCollection : IEnumerable<BarItemLink>
    {
        readonly List<BarItemLink> links = new();
        internal BarItemLinkCollection(object owner) { OwnerObject = owner; }
        internal object OwnerObject { get; }
        internal event EventHandler CollectionChanged;
        internal void Changed() => CollectionChanged?.Invoke(this, EventArgs.Empty);
        public int Count => links.Count;
        public BarItemLink this[int index] => links[index];
        public BarItemLink Add(BarItem item) => Insert(links.Count, item, false);
        public BarItemLink Add(BarItem item, bool beginGroup) => Insert(links.Count, item, beginGroup);
        public BarItemLink Insert(int index, BarItem item) => Insert(index, item, false);
        public BarItemLink Insert(BarItemLink before, BarItem item) => Insert(before == null ? links.Count : Math.Max(0, links.IndexOf(before)), item, false);
        BarItemLink Insert(int index, BarItem item, bool beginGroup)
        {
            var link = new BarItemLink(item, this) { };
            if (beginGroup) link.BeginGroupInternal(true);
            links.Insert(Math.Min(index, links.Count), link);
            item.AddLink(link);
            Changed();
            return link;
        }
        public void AddRange(BarItem[] items) { foreach (var i in items) Add(i); }
        public void Remove(BarItemLink link) { if (links.Remove(link)) { link.Item.RemoveLink(link); Changed(); } }
        public void Remove(BarItem item) { foreach (var l in links.Where(l => l.Item == item).ToList()) Remove(l); }
        public void RemoveAt(int index) => Remove(links[index]);
        public void Clear() { foreach (var l in links) l.Item.RemoveLink(l); links.Clear(); Changed(); }
        public int IndexOf(BarItemLink link) => links.IndexOf(link);
        public bool Contains(BarItem item) => links.Any(l => l.Item == item);
        public IEnumerator<BarItemLink> GetEnumerator() => links.ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
    static class LinkExt { public static void BeginGroupInternal(this BarItemLink l, bool v) { var o = l.Owner; l.Owner = null; l.BeginGroup = v; l.Owner = o; } }

    public class BarItemAppearance { public AppearanceObject Normal { get; } = new AppearanceObject(); public AppearanceObject Hovered { get; } = new AppearanceObject(); public AppearanceObject Pressed { get; } = new AppearanceObject(); public AppearanceObject Disabled { get; } = new AppearanceObject(); }
    public class BarItemImageOptions : ImageOptions { }

    /// <summary>Base of bar items: a command with caption, image and shortcut, shown by each of its links.</summary>
    public class BarItem : Component
    {
        string caption = ""; bool enabled = true; BarItemVisibility visibility; string hint;
        internal readonly List<BarItemLink> links = new();
        internal readonly List<ToolStripItem> ToolStripItems = new();
        BarManager manager;
        public BarItem() { ImageOptions = new BarItemImageOptions(); }
        public BarItem(BarManager manager, string caption) : this() { Caption = caption; Manager = manager; }
        public BarManager Manager { get => manager; set { if (manager == value) return; manager?.Items.Remove(this); manager = value; if (value != null && !value.Items.Contains(this)) value.Items.Add(this); } }
        internal void SetManager(BarManager m) => manager = m;
        public virtual string Caption { get => caption; set { caption = value ?? ""; Update(); } }
        public int Id { get; set; } = -1;
        public string Name { get; set; }
        public object Tag { get; set; }
        public bool Enabled { get => enabled; set { enabled = value; Update(); } }
        public BarItemVisibility Visibility { get => visibility; set { visibility = value; Update(); } }
        public string Hint { get => hint; set { hint = value; Update(); } }
        public string Description { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public BarShortcut ItemShortcut { get => shortcut; set { shortcut = value ?? BarShortcut.Empty; Update(); } }
        BarShortcut shortcut = BarShortcut.Empty;
        public string ShortcutKeyDisplayString { get; set; }
        public bool ShowItemShortcut2 { get; set; }
        public DefaultBoolean ShowItemShortcut { get; set; }
        public BarItemImageOptions ImageOptions { get; }
        public Image Glyph { get => ImageOptions.Image; set { ImageOptions.Image = value; Update(); } }
        public int ImageIndex { get => ImageOptions.ImageIndex; set { ImageOptions.ImageIndex = value; Update(); } }
        public BarItemLinkAlignment Alignment { get; set; }
        public DefaultBoolean AllowHtmlText { get; set; }
        public BarItemPaintStyle PaintStyle { get; set; }
        public DevExpress.XtraEditors.Controls.BorderStyles Border { get; set; }
        public BarManagerCategory Category { get; set; }
        public Guid CategoryGuid { get; set; }
        public BarItemAppearance ItemAppearance { get; } = new BarItemAppearance();
        public BarItemAppearance ItemInMenuAppearance { get; } = new BarItemAppearance();
        public AppearanceObject Appearance => ItemAppearance.Normal;
        public bool CausesValidation { get; set; }
        public bool AllowRightClickInMenu { get; set; } = true;
        public MenuDrawMode MenuAppearance2 { get; set; }
        public int MergeOrder { get; set; }
        public BarItemLink[] Links => links.ToArray();
        public bool IsDesignMode => DesignMode;
        public event ItemClickEventHandler ItemClick;
        public event ItemClickEventHandler ItemDoubleClick;
        public event ItemClickEventHandler ItemPress;
        public event HyperlinkClickEventHandler HyperlinkClick;
        internal void AddLink(BarItemLink l) => links.Add(l);
        internal void RemoveLink(BarItemLink l) => links.Remove(l);
        /// <summary>Raises ItemClick (on the item, then on its manager), as a click on its first link.</summary>
        public virtual void PerformClick() => PerformClick(links.FirstOrDefault());
        public void PerformClick(BarItemLink link)
        {
            if (!enabled) return;
            OnClick(link);
            var e = new ItemClickEventArgs(this, link);
            ItemPress?.Invoke(this, e);
            ItemClick?.Invoke(this, e);
            manager?.RaiseItemClick(e);
        }
        protected virtual void OnClick(BarItemLink link) { }
        internal void RaiseHyperlinkClick(HyperlinkClickEventArgs e) => HyperlinkClick?.Invoke(this, e);
        public void ResetSuperTip() => SuperTip = null;
        public virtual void Refresh() => Update();
        public void BeginUpdate() { }
        public void EndUpdate() => Update();
        internal bool IsShown => visibility is BarItemVisibility.Always or BarItemVisibility.OnlyInRuntime;
        internal string DisplayCaption => AllowHtmlText == DefaultBoolean.True ? System.Text.RegularExpressions.Regex.Replace(caption, "<[^>]*>", "") : caption;
        internal Image DisplayImage
        {
            get
            {
                if (ImageOptions.ImageIndex >= 0 && ImageOptions.Images == null && manager?.Images != null) ImageOptions.Images = manager.Images;
                try { return ImageOptions.GetImage(); } catch { return null; }
            }
        }
        /// <summary>Pushes the item's state to the strip items that show it.</summary>
        protected internal virtual void Update()
        {
            foreach (var t in ToolStripItems.ToList()) ApplyTo(t);
        }
        internal virtual void ApplyTo(ToolStripItem t)
        {
            t.Text = DisplayCaption;
            t.Enabled = enabled;
            t.Visible = IsShown && (t.Tag as BarItemLink)?.Visible != false;
            t.ToolTipText = hint ?? SuperTip?.ToString();
            t.Alignment = Alignment == BarItemLinkAlignment.Right ? ToolStripItemAlignment.Right : ToolStripItemAlignment.Left;
            var img = DisplayImage;
            if (img != null) t.Image = img;
            if (t is ToolStripMenuItem mi && shortcut.IsExist) { mi.ShortcutKeyDisplayString = ShortcutKeyDisplayString ?? shortcut.ToString(); }
        }
        internal virtual ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripItem t = inMenu ? new ToolStripMenuItem() : new ToolStripButton { DisplayStyle = PaintStyle == BarItemPaintStyle.Standard && DisplayImage != null ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText };
            t.Tag = link;
            t.Click += (s, e) => PerformClick(link);
            Track(t);
            return t;
        }
        internal void Track(ToolStripItem t) { ToolStripItems.Add(t); t.Disposed += (s, e) => ToolStripItems.Remove(t); ApplyTo(t); }
        protected override void Dispose(bool disposing) { if (disposing) { foreach (var l in links.ToList()) l.Owner?.Remove(l); manager?.Items.Remove(this); } base.Dispose(disposing); }
    }

    public class BarBaseButtonItem : BarItem
    {
        bool down;
        public int GroupIndex { get; set; }
        public bool AllowAllUp { get; set; }
        public bool Down { get => down; set { if (down == value) return; down = value; if (value && GroupIndex > 0 && Manager != null) foreach (var o in Manager.Items.OfType<BarBaseButtonItem>()) if (o != this && o.GroupIndex == GroupIndex) o.Down = false; OnDownChanged(); Update(); } }
        public event ItemClickEventHandler DownChanged;
        protected virtual void OnDownChanged() => DownChanged?.Invoke(this, new ItemClickEventArgs(this, links.FirstOrDefault()));
        internal override void ApplyTo(ToolStripItem t) { base.ApplyTo(t); if (t is ToolStripMenuItem m) m.Checked = down; else if (t is ToolStripButton b) b.Checked = down; }
    }
    /// <summary>A command button; with ButtonStyle DropDown it opens its DropDownControl.</summary>
    public class BarButtonItem : BarBaseButtonItem
    {
        public BarButtonItem() { }
        public BarButtonItem(BarManager manager, string caption) { Caption = caption; Manager = manager; }
        public BarButtonItem(BarManager manager, string caption, int imageIndex) : this(manager, caption) { ImageIndex = imageIndex; }
        public BarButtonStyle ButtonStyle { get; set; }
        public PopupControl DropDownControl { get; set; }
        public bool ActAsDropDown { get; set; }
        public bool DropDownEnabled { get; set; } = true;
        public bool RememberLastCommand { get; set; }
        public DefaultBoolean AllowDrawArrow { get; set; }
        protected override void OnClick(BarItemLink link)
        {
            if (ButtonStyle is BarButtonStyle.Check or BarButtonStyle.CheckDropDown) Down = AllowAllUp || GroupIndex == 0 ? !Down : true;
        }
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            if (ButtonStyle == BarButtonStyle.DropDown && DropDownControl is PopupMenu pm && !inMenu)
            {
                var dd = new ToolStripSplitButton { Tag = link };
                dd.ButtonClick += (s, e) => { if (ActAsDropDown) dd.ShowDropDown(); else PerformClick(link); };
                dd.DropDownOpening += (s, e) => pm.FillDropDown(dd.DropDownItems, true);
                dd.DropDownItems.Add(new ToolStripMenuItem(" "));
                Track(dd);
                return dd;
            }
            return base.CreateToolStripItem(link, inMenu);
        }
    }
    /// <summary>A check command: Checked toggles on click and raises CheckedChanged.</summary>
    public class BarCheckItem : BarBaseButtonItem
    {
        public BarCheckItem() { }
        public BarCheckItem(BarManager manager) { Manager = manager; }
        public BarCheckItem(BarManager manager, bool check) { Manager = manager; Checked = check; }
        public bool Checked { get => Down; set => Down = value; }
        public bool BindableChecked { get => Checked; set => Checked = value; }
        public CheckBoxVisibility CheckBoxVisibility { get; set; }
        public BarCheckStyles CheckStyle { get; set; }
        public event ItemClickEventHandler CheckedChanged;
        protected override void OnDownChanged() { base.OnDownChanged(); CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, links.FirstOrDefault())); }
        protected override void OnClick(BarItemLink link) { if (GroupIndex > 0 && Checked && !AllowAllUp) return; Checked = !Checked; }
    }
    public enum CheckStyles { Standard, Radio }

    /// <summary>A caption that shows text; with AutoSize Spring it fills the free room of a status bar.</summary>
    public class BarStaticItem : BarItem
    {
        public BarStaticItem() { }
        BarStaticItemSize autoSize = BarStaticItemSize.Content;
        public BarStaticItemSize AutoSize { get => autoSize; set { autoSize = value; Update(); } }
        public int Width { get; set; }
        public int MinWidth { get; set; }
        public int MaxWidth { get; set; }
        public Size Size { get; set; }
        public int LeftIndent { get; set; }
        public int RightIndent { get; set; }
        public StringAlignment TextAlignment { get; set; }
        public bool ShowImageInToolbar { get; set; } = true;
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            if (inMenu) return base.CreateToolStripItem(link, true);
            var l = new ToolStripStatusLabel { Tag = link, TextAlign = ContentAlignment.MiddleLeft, ImageAlign = ContentAlignment.MiddleLeft };
            l.Click += (s, e) => PerformClick(link);
            Track(l);
            return l;
        }
        internal override void ApplyTo(ToolStripItem t)
        {
            base.ApplyTo(t);
            if (t is ToolStripStatusLabel l)
            {
                l.Spring = autoSize == BarStaticItemSize.Spring;
                if (autoSize == BarStaticItemSize.None || Width > 0) { l.AutoSize = Width <= 0 && MinWidth <= 0; if (!l.AutoSize) l.Width = Math.Max(Width, MinWidth); }
            }
        }
    }
    public class BarHeaderItem : BarStaticItem { public BarItemPaintStyle MultiColumn { get; set; } }
    public class BarLargeButtonItem : BarButtonItem { }

    /// <summary>An editor on a bar: Edit creates a hosted editor that shares EditValue with the item.</summary>
    public class BarEditItem : BarItem
    {
        object editValue; RepositoryItem edit;
        public BarEditItem() { }
        public BarEditItem(BarManager manager) { Manager = manager; }
        public BarEditItem(BarManager manager, RepositoryItem edit) { Manager = manager; Edit = edit; }
        public RepositoryItem Edit { get => edit; set { edit = value; Update(); } }
        public object EditValue { get => editValue; set { if (Equals(editValue, value)) return; editValue = value; foreach (var h in ToolStripItems.OfType<ToolStripControlHost>()) if (h.Control is DevExpress.XtraEditors.BaseEdit be) be.EditValue = value; EditValueChanged?.Invoke(this, EventArgs.Empty); } }
        public int EditWidth { get; set; } = 100;
        /// <summary>Largest width the editor takes in its bar (0: no limit).</summary>
        public int MaxWidth { get; set; }
        public int EditHeight { get; set; }
        public bool AutoFillWidth { get; set; }
        public event EventHandler EditValueChanged;
        public event EventHandler ShowingEditor;
        public event EventHandler HiddenEditor;
        public event EventHandler ShownEditor;
        public DevExpress.XtraEditors.BaseEdit ActiveEditor => ToolStripItems.OfType<ToolStripControlHost>().Select(h => h.Control).OfType<DevExpress.XtraEditors.BaseEdit>().FirstOrDefault();
        public BarEditItemAppearance AppearanceEdit2 { get; } = new BarEditItemAppearance();
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            var editor = edit?.CreateEditor() ?? new DevExpress.XtraEditors.TextEdit();
            var width = MaxWidth > 0 ? Math.Min(EditWidth, MaxWidth) : EditWidth;
            editor.Width = width; editor.EditValue = editValue;
            editor.EditValueChanged += (s, e) => EditValue = editor.EditValue;
            var host = new ToolStripControlHost(editor) { Tag = link, AutoSize = false, Width = width + 4 };
            Track(host);
            return host;
        }
        internal override void ApplyTo(ToolStripItem t) { t.Enabled = Enabled; t.Visible = IsShown; t.ToolTipText = Hint; t.Alignment = Alignment == BarItemLinkAlignment.Right ? ToolStripItemAlignment.Right : ToolStripItemAlignment.Left; }
    }
    public class BarEditItemAppearance { public AppearanceObject Normal { get; } = new AppearanceObject(); }

    public interface IBarLinksContainer { BarItemLinkCollection ItemLinks { get; } }

    /// <summary>A sub-menu: its links show in a drop-down; Popup is raised before it opens.</summary>
    public class BarLinkContainerItem : BarItem, IBarLinksContainer
    {
        public BarLinkContainerItem() { ItemLinks = new BarItemLinkCollection(this); LinksPersistInfo = new LinksInfo(ItemLinks); ItemLinks.CollectionChanged += (s, e) => { }; }
        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }
        public BarItemLink AddItem(BarItem item) { if (Manager != null && item.Manager == null) item.Manager = Manager; return ItemLinks.Add(item); }
        public void AddItems(BarItem[] items) { foreach (var i in items) AddItem(i); }
        public BarItemLink InsertItem(BarItemLink before, BarItem item) => ItemLinks.Insert(before, item);
        public void ClearLinks() => ItemLinks.Clear();
        public event EventHandler Popup;
        public event EventHandler CloseUp;
        public event EventHandler GetItemData;
        internal virtual void OnPopup() { GetItemData?.Invoke(this, EventArgs.Empty); Popup?.Invoke(this, EventArgs.Empty); }
        internal void OnCloseUp() => CloseUp?.Invoke(this, EventArgs.Empty);
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripDropDownItem t = inMenu ? new ToolStripMenuItem() : new ToolStripDropDownButton();
            t.Tag = link;
            t.DropDownItems.Add(new ToolStripMenuItem(" "));
            t.DropDownOpening += (s, e) => { OnPopup(); BarManager.Fill(t.DropDownItems, ItemLinks, true); };
            t.DropDownClosed += (s, e) => OnCloseUp();
            Track(t);
            return t;
        }
    }
    public class BarSubItem : BarLinkContainerItem
    {
        public BarSubItem() { }
        public BarSubItem(BarManager manager, string caption) { Manager = manager; Caption = caption; }
        public BarSubItem(BarManager manager, string caption, BarItem[] items) : this(manager, caption) { AddItems(items); }
        public MenuDrawMode MenuDrawMode { get; set; }
        public bool HideWhenEmpty { get; set; }
        public MenuAppearance MenuAppearance { get; } = new MenuAppearance();
        public DefaultBoolean AllowDrawArrow { get; set; }
    }
    public class MenuAppearance { public AppearanceObject HeaderItemAppearance { get; } = new AppearanceObject(); public AppearanceObject Menu { get; } = new AppearanceObject(); public AppearanceObject SideStrip { get; } = new AppearanceObject(); }

    /// <summary>A sub-menu whose entries are strings; clicking one raises ListItemClick.</summary>
    public class BarListItem : BarItem
    {
        public List<string> Strings { get; } = new();
        public int ItemIndex { get; set; } = -1;
        public bool ShowChecks { get; set; }
        public bool ShowNumbers { get; set; }
        public event ListItemClickEventHandler ListItemClick;
        public DataSource2 DataSource { get; set; }
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripDropDownItem t = inMenu ? new ToolStripMenuItem() : new ToolStripDropDownButton();
            t.Tag = link;
            t.DropDownItems.Add(new ToolStripMenuItem(" "));
            t.DropDownOpening += (s, e) =>
            {
                t.DropDownItems.Clear();
                for (int i = 0; i < Strings.Count; i++) { int idx = i; var mi = new ToolStripMenuItem((ShowNumbers ? (i + 1) + " " : "") + Strings[i]) { Checked = ShowChecks && i == ItemIndex }; mi.Click += (s2, e2) => { ItemIndex = idx; ListItemClick?.Invoke(this, new ListItemClickEventArgs(idx)); PerformClick(link); }; t.DropDownItems.Add(mi); }
            };
            Track(t);
            return t;
        }
    }
    public class DataSource2 { }
    public class ListItemClickEventArgs : EventArgs { public ListItemClickEventArgs(int index) { Index = index; } public int Index { get; } }
    public delegate void ListItemClickEventHandler(object sender, ListItemClickEventArgs e);

    /// <summary>Lists the manager's bars (and dock panels) with checks that show or hide them.</summary>
    public class BarToolbarsListItem : BarItem
    {
        public bool ShowCustomizationItem { get; set; }
        public bool ShowDockPanels { get; set; }
        public bool ShowToolbars { get; set; } = true;
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            var t = new ToolStripMenuItem { Tag = link };
            t.DropDownItems.Add(new ToolStripMenuItem(" "));
            t.DropDownOpening += (s, e) =>
            {
                t.DropDownItems.Clear();
                if (Manager == null) return;
                foreach (var bar in Manager.Bars.Where(b => !b.IsMainMenu && !b.IsStatusBar)) { var b = bar; var mi = new ToolStripMenuItem(b.Text) { Checked = b.Visible }; mi.Click += (s2, e2) => b.Visible = !b.Visible; t.DropDownItems.Add(mi); }
                if (ShowDockPanels && Manager.DockManager != null) foreach (var p in Manager.DockManager.Panels) { var panel = p; var mi = new ToolStripMenuItem(p.Text) { Checked = p.Visibility == Docking.DockVisibility.Visible }; mi.Click += (s2, e2) => panel.Visibility = panel.Visibility == Docking.DockVisibility.Visible ? Docking.DockVisibility.Hidden : Docking.DockVisibility.Visible; t.DropDownItems.Add(mi); }
            };
            Track(t);
            return t;
        }
    }
    /// <summary>Lists the dock manager's panels with checks that show or hide them.</summary>
    public class BarDockingMenuItem : BarToolbarsListItem { public BarDockingMenuItem() { ShowDockPanels = true; ShowToolbars = false; } }
    public class BarMdiChildrenListItem : BarItem { }
    public class BarWorkspaceMenuItem : BarLinkContainerItem
    {
        public BarWorkspaceMenuItem() { }
        public BarWorkspaceMenuItem(BarManager manager, object workspaceManager) { Manager = manager; WorkspaceManager = workspaceManager; }
        public object WorkspaceManager { get; set; }
        public bool ShowCaptions2 { get; set; }
        public WorkspaceMenuItemOptions ItemOptions2 { get; } = new WorkspaceMenuItemOptions();
        /// <summary>The items made by the last CreateItems, one per workspace.</summary>
        protected readonly List<BarItem> subItems = new List<BarItem>();
        internal override void OnPopup() { CreateItems(); base.OnPopup(); }
        /// <summary>Fills the menu with one item per workspace of WorkspaceManager (its Workspaces' Names); a click applies it.</summary>
        protected virtual void CreateItems()
        {
            ItemLinks.Clear(); subItems.Clear();
            var wm = WorkspaceManager;
            if (wm?.GetType().GetProperty("Workspaces")?.GetValue(wm) is not System.Collections.IEnumerable list) return;
            foreach (var w in list)
            {
                var name = w?.GetType().GetProperty("Name")?.GetValue(w) as string; if (name == null) continue;
                var item = new BarButtonItem(Manager, name);
                item.ItemClick += (s, e) => wm.GetType().GetMethod("ApplyWorkspace", new[] { typeof(string) })?.Invoke(wm, new object[] { name });
                subItems.Add(item); ItemLinks.Add(item);
            }
        }
    }
    public class WorkspaceMenuItemOptions { }
    public partial class SkinBarSubItem : BarSubItem { }
    public partial class SkinPaletteDropDownButtonItem : BarButtonItem { }
    public class BarManagerCategory
    {
        public BarManagerCategory() { }
        public BarManagerCategory(string name) { Name = name; }
        public BarManagerCategory(string name, Guid guid) { Name = name; Guid = guid; }
        public string Name { get; set; }
        public Guid Guid { get; set; }
        public bool Visible { get; set; } = true;
        internal BarManagerCategoryCollection Owner;
        /// <summary>Position in the manager's category list (-1 when in none).</summary>
        public int Index => Owner?.IndexOf(this) ?? -1;
    }
    public class BarManagerCategoryCollection : Collection<BarManagerCategory>
    {
        public void AddRange(BarManagerCategory[] c) { foreach (var i in c) Add(i); }
        public BarManagerCategory this[string name] => this.FirstOrDefault(c => c.Name == name);
        protected override void InsertItem(int index, BarManagerCategory item) { base.InsertItem(index, item); item.Owner = this; }
        protected override void RemoveItem(int index) { this[index].Owner = null; base.RemoveItem(index); }
    }

    public class BarAndDockingController : Component, ISupportInitialize
    {
        public BarAndDockingController() { }
        public BarAndDockingController(IContainer c) { c?.Add(this); }
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel(null);
        public BarControllerPropertiesBar PropertiesBar { get; } = new BarControllerPropertiesBar();
        public BarControllerPropertiesDocking PropertiesDocking { get; } = new BarControllerPropertiesDocking();
        public BarControllerAppearances AppearancesBar { get; } = new BarControllerAppearances();
        public BarControllerAppearances AppearancesDocking { get; } = new BarControllerAppearances();
        public BarControllerAppearances AppearancesDocumentManager { get; } = new BarControllerAppearances();
        public void BeginInit() { }
        public void EndInit() { }
    }
    public class BarControllerPropertiesBar { public bool AllowLinkLighting { get; set; } public DefaultBoolean ShowLinkHints { get; set; } public bool ScaleIcons { get; set; } public int DefaultGlyphSize2 { get; set; } public Size DefaultGlyphSize { get; set; } public Size DefaultLargeGlyphSize { get; set; } public bool LargeIcons { get; set; } public int MenuAnimationType { get; set; } public DefaultBoolean AllowHtmlText { get; set; } }
    public class BarControllerPropertiesDocking { public DefaultBoolean FloatWindowsAlwaysOnTop { get; set; } public bool ShowAutoHideContainers2 { get; set; } public DefaultBoolean ShowAutoHideContainers { get; set; } public bool ShowPanelsInMenu { get; set; } }
    public class BarControllerAppearances { public AppearanceObject Bar { get; } = new AppearanceObject(); public AppearanceObject ItemsFont2 { get; } = new AppearanceObject(); public Font ItemsFont { get; set; } public AppearanceObject Panel { get; } = new AppearanceObject(); public AppearanceObject PanelCaption { get; } = new AppearanceObject(); public AppearanceObject PanelCaptionActive { get; } = new AppearanceObject(); }

    public class BarOptions
    {
        internal Bar Owner;
        bool multiLine, useWholeRow, drawDragBorder = true;
        public bool MultiLine { get => multiLine; set { multiLine = value; Owner?.Rebuild(); } }
        public bool UseWholeRow { get => useWholeRow; set { useWholeRow = value; Owner?.Rebuild(); } }
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DrawDragBorder { get => drawDragBorder; set { drawDragBorder = value; Owner?.Rebuild(); } }
        public bool AllowRename { get; set; }
        public bool DisableClose { get; set; }
        public bool DisableCustomization { get; set; }
        public bool DrawSizeGrip { get; set; }
        public bool RotateWhenVertical { get; set; } = true;
        public bool Hidden { get; set; }
        public bool AutoPopupMode2 { get; set; }
        public bool DrawBorder { get; set; } = true;
        public bool AllowCollapse { get; set; }
        public DefaultBoolean UseWholeRow2 { get; set; }
    }

    /// <summary>A tool bar, main menu or status bar; shown as a ToolStrip in its dock control.</summary>
    public class Bar : IBarLinksContainer, IDisposable
    {
        BarManager manager; BarDockStyle dockStyle = BarDockStyle.Top; bool visible = true; string text = "";
        internal ToolStrip Strip;
        public Bar() { ItemLinks = new BarItemLinkCollection(this); LinksPersistInfo = new LinksInfo(ItemLinks); ItemLinks.CollectionChanged += (s, e) => Rebuild(); OptionsBar.Owner = this; }
        public Bar(BarManager manager) : this() { Manager = manager; }
        public Bar(BarManager manager, string name) : this(manager) { BarName = name; Text = name; }
        public BarManager Manager { get => manager; set { if (manager == value) return; manager?.Bars.Remove(this); manager = value; if (value != null && !value.Bars.Contains(this)) value.Bars.Add(this); } }
        internal void SetManager(BarManager m) => manager = m;
        public string BarName { get; set; }
        /// <summary>Spacing around the bar's items, in pixels (applied as the strip's item padding).</summary>
        public int BarItemHorzIndent { get => horzIndent; set { horzIndent = value; ApplyIndents(); } }
        public int BarItemVertIndent { get => vertIndent; set { vertIndent = value; ApplyIndents(); } }
        int horzIndent = -1, vertIndent = -1;
        void ApplyIndents() { if (Strip == null) return; foreach (ToolStripItem t in Strip.Items) t.Margin = new Padding(horzIndent >= 0 ? horzIndent : t.Margin.Left, vertIndent >= 0 ? vertIndent : t.Margin.Top, horzIndent >= 0 ? horzIndent : t.Margin.Right, vertIndent >= 0 ? vertIndent : t.Margin.Bottom); }
        public string Text { get => text; set { text = value ?? ""; if (Strip != null) Strip.Text = text; } }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get => dockStyle; set { dockStyle = value; manager?.Layout(); } }
        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
        public Point FloatLocation { get; set; }
        public Size FloatSize { get; set; }
        public int Offset { get; set; }
        public bool Visible { get => visible; set { visible = value; if (Strip != null) Strip.Visible = value; } }
        public BarOptions OptionsBar { get; } = new BarOptions();
        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }
        public StandaloneBarDockControl StandaloneBarDockControl { get; set; }
        public BarDockControl DockControl => manager?.DockControlFor(this);
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public BarAppearance BarAppearance { get; } = new BarAppearance();
        public bool IsMainMenu => manager != null && manager.MainMenu == this;
        public bool IsStatusBar => manager != null && manager.StatusBar == this;
        public bool Expanded { get; set; }
        public BarItemLink AddItem(BarItem item) { if (manager != null && item.Manager == null) item.Manager = manager; return ItemLinks.Add(item); }
        public void AddItems(BarItem[] items) { foreach (var i in items) AddItem(i); }
        public BarItemLink InsertItem(BarItemLink before, BarItem item) => ItemLinks.Insert(before, item);
        public void ClearLinks() => ItemLinks.Clear();
        public void ResetBar() { }
        public void Reset() { }
        public void ApplyDockRowCol() => manager?.Layout();
        public void Dispose() { Strip?.Dispose(); Strip = null; manager?.Bars.Remove(this); }
        internal ToolStrip CreateStrip()
        {
            ToolStrip s = IsMainMenu ? new MenuStrip() : IsStatusBar ? new StatusStrip { SizingGrip = false } : new ToolStrip { GripStyle = OptionsBar.DrawDragBorder ? ToolStripGripStyle.Visible : ToolStripGripStyle.Hidden };
            s.Text = text; s.Visible = visible; s.Dock = System.Windows.Forms.DockStyle.Top; s.Tag = this;
            if (!IsStatusBar && !OptionsBar.MultiLine && !OptionsBar.UseWholeRow && !IsMainMenu) s.Dock = System.Windows.Forms.DockStyle.None;
            if (OptionsBar.MultiLine && !(s is StatusStrip)) s.LayoutStyle = ToolStripLayoutStyle.Flow;
            Strip = s;
            Rebuild();
            return s;
        }
        internal void Rebuild()
        {
            if (Strip == null) return;
            Strip.SuspendLayout();
            foreach (var t in Strip.Items.Cast<ToolStripItem>().ToList()) t.Dispose();
            Strip.Items.Clear();
            BarManager.Fill(Strip.Items, ItemLinks, IsMainMenu);
            ApplyIndents();
            Strip.ResumeLayout();
        }
    }
    public class BarAppearance { public AppearanceObject Normal { get; } = new AppearanceObject(); }

    public class BarCollection : Collection<Bar>
    {
        readonly BarManager manager;
        internal BarCollection(BarManager m) { manager = m; }
        public void AddRange(Bar[] bars) { foreach (var b in bars) Add(b); }
        public Bar this[string name] => this.FirstOrDefault(b => b.BarName == name);
        protected override void InsertItem(int index, Bar item) { base.InsertItem(index, item); item.SetManager(manager); manager.Layout(); }
        protected override void RemoveItem(int index) { var b = this[index]; base.RemoveItem(index); b.Strip?.Dispose(); b.Strip = null; b.SetManager(null); manager.Layout(); }
    }
    public class BarItems : Collection<BarItem>
    {
        readonly BarManager manager;
        internal BarItems(BarManager m) { manager = m; }
        public void AddRange(BarItem[] items) { foreach (var i in items) if (!Contains(i)) Add(i); }
        public BarItem this[string name] => this.FirstOrDefault(i => i.Name == name);
        public BarItem FindById(int id) => this.FirstOrDefault(i => i.Id == id);
        protected override void InsertItem(int index, BarItem item) { base.InsertItem(index, item); item.SetManager(manager); if (item.Id < 0) item.Id = manager.GetNewItemId(); else manager.MaxItemId = Math.Max(manager.MaxItemId, item.Id + 1); }
        protected override void RemoveItem(int index) { var i = this[index]; base.RemoveItem(index); i.SetManager(null); }
    }
    public class BarDockControls : Collection<BarDockControl>
    {
        readonly BarManager manager;
        internal BarDockControls(BarManager m) { manager = m; }
        public void AddRange(BarDockControl[] c) { foreach (var i in c) Add(i); }
        protected override void InsertItem(int index, BarDockControl item) { base.InsertItem(index, item); item.Manager = manager; manager.Layout(); }
        public BarDockControl this[BarDockStyle style] => this.FirstOrDefault(d => d.DockingStyle == style);
    }

    /// <summary>Owns bars and items; places each bar's strip in the dock control on its side of the form.</summary>
    public partial class BarManager : Component, ISupportInitialize, DevExpress.Utils.Menu.IDXMenuManager
    {
        Control form; Bar mainMenu, statusBar; int initializing; object images;
        public BarManager() { Bars = new BarCollection(this); Items = new BarItems(this); DockControls = new BarDockControls(this); }
        public BarManager(IContainer container) : this() { container?.Add(this); }
        public BarCollection Bars { get; }
        public BarItems Items { get; }
        public BarDockControls DockControls { get; }
        public BarManagerCategoryCollection Categories { get; } = new BarManagerCategoryCollection();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public Control Form { get => form; set { form = value; Layout(); } }
        public Bar MainMenu { get => mainMenu; set { mainMenu = value; Relayout(); } }
        public Bar StatusBar { get => statusBar; set { statusBar = value; Relayout(); } }
        public object Images { get => images; set { images = value; foreach (var i in Items) { if (i.ImageOptions.Images == null) i.ImageOptions.Images = value; } } }
        public object LargeImages { get; set; }
        public BarAndDockingController Controller { get; set; }
        public Docking.DockManager DockManager { get; set; }
        public int MaxItemId { get; set; }
        public bool AllowCustomization { get; set; } = true;
        public bool AllowQuickCustomization { get; set; } = true;
        public bool AllowShowToolbarsPopup { get; set; } = true;
        public bool AllowMoveBarOnToolbar { get; set; } = true;
        public bool AllowItemAnimatedHighlighting { get; set; }
        public bool ShowFullMenus { get; set; } = true;
        public bool ShowFullMenusAfterDelay { get; set; }
        public bool ShowScreenTipsInToolbars { get; set; } = true;
        public bool ShowShortcutInScreenTips { get; set; }
        public bool ShowCloseButton { get; set; }
        public bool TransparentEditors { get; set; }
        public bool UseAltKeyForMenu { get; set; } = true;
        public bool UseF10KeyForMenu { get; set; } = true;
        public bool CloseButtonAffectAllTabs { get; set; }
        /// <summary>
        /// Always false in this stub, because Customize never opens a customization mode.
        /// DevExpress reports true while its customization window is open.
        /// </summary>
        public bool IsCustomizing => false;
        public ToolTipController ToolTipController { get; set; }
        public BarMdiMenuMergeStyle MdiMenuMergeStyle { get; set; }
        public DevExpress.LookAndFeel.UserLookAndFeel GetController() => Controller?.LookAndFeel ?? DevExpress.LookAndFeel.UserLookAndFeel.Default;
        public event ItemClickEventHandler ItemClick;
        public event ItemClickEventHandler ItemPress;
        public event HighlightedLinkChangedEventHandler HighlightedLinkChanged;
        public event QueryShowPopupMenuEventHandler QueryShowPopupMenu;
        /// <summary>
        /// StartCustomization, EndCustomization and CloseButtonClick are never raised by this stub.
        /// HighlightedLinkChanged is not raised either, whereas DevExpress raises these events on
        /// the matching user actions.
        /// </summary>
        public event EventHandler StartCustomization;
        public event EventHandler EndCustomization;
        public event EventHandler CloseButtonClick;
        internal void RaiseItemClick(ItemClickEventArgs e) { ItemPress?.Invoke(this, e); ItemClick?.Invoke(this, e); }
        internal bool RaiseQueryShowPopupMenu(PopupMenu m, Control c, Point p) { var e = new QueryShowPopupMenuEventArgs(m, c, p); QueryShowPopupMenu?.Invoke(this, e); return !e.Cancel; }
        public int GetNewItemId() => MaxItemId++;
        public void BeginInit() => initializing++;
        public void EndInit() { if (--initializing <= 0) { initializing = 0; Relayout(); } }
        public void BeginUpdate() => initializing++;
        public void EndUpdate() => EndInit();
        public void ForceInitialize() => Relayout();
        public void ForceLinkCreate() => Relayout();
        /// <summary>
        /// The six layout save and restore methods do nothing in this stub. Nothing is written, and
        /// a restore leaves the current bars as they are, unlike DevExpress, which saves and
        /// reloads the bars' layout to and from XML, a stream or the registry.
        /// </summary>
        public void RestoreLayoutFromXml(string path) { }
        public void SaveLayoutToXml(string path) { }
        public void RestoreLayoutFromStream(System.IO.Stream s) { }
        public void SaveLayoutToStream(System.IO.Stream s) { }
        public void RestoreLayoutFromRegistry(string path) { }
        public void SaveLayoutToRegistry(string path) { }
        /// <summary>
        /// HideCustomization and Customize do nothing here. In DevExpress, Customize opens the bar
        /// customization window.
        /// </summary>
        public void HideCustomization() { }
        public void Customize() { }
        /// <summary>
        /// Each call adds one more MouseUp handler and never removes an earlier one. Assigning a
        /// second menu to the same control makes a right click show both, whereas in DevExpress the
        /// new menu replaces the previous assignment.
        /// </summary>
        public void SetPopupContextMenu(Control control, PopupMenu menu) { if (control == null) return; control.MouseUp += (s, e) => { if (e.Button == MouseButtons.Right && menu != null) menu.ShowPopup(control.PointToScreen(e.Location)); }; }
        /// <summary>
        /// Always null in this stub, even after SetPopupContextMenu. DevExpress returns the menu
        /// assigned to that control.
        /// </summary>
        public PopupMenu GetPopupContextMenu(Control control) => null;
        /// <summary>
        /// PressedLink, HighlightedLink and SelectedLink always give null in this stub. DevExpress
        /// returns the link currently in that state, if any.
        /// </summary>
        public BarItemLink PressedLink => null;
        public BarItemLink HighlightedLink => null;
        public BarItemLink SelectedLink => null;
        public Bar GetBarByName(string name) => Bars[name];
        internal BarDockControl DockControlFor(Bar bar)
        {
            if (bar.DockStyle == BarDockStyle.Standalone) return bar.StandaloneBarDockControl;
            var style = bar == statusBar ? BarDockStyle.Bottom : bar.DockStyle;
            return DockControls.FirstOrDefault(d => d.DockingStyle == style && !(d is StandaloneBarDockControl));
        }
        void Relayout() { foreach (var b in Bars) { b.Strip?.Dispose(); b.Strip = null; } Layout(); }
        /// <summary>Creates the strips of the bars not shown yet and puts them in their dock controls.</summary>
        internal void Layout()
        {
            if (initializing > 0) return;
            foreach (var bar in Bars.OrderBy(b => b.DockRow).ThenBy(b => b.DockCol))
            {
                var dc = DockControlFor(bar);
                if (dc == null && form != null && bar.DockStyle != BarDockStyle.Standalone)
                {
                    var style = bar == statusBar ? BarDockStyle.Bottom : bar.DockStyle;
                    if (style == BarDockStyle.None) continue;
                    dc = new BarDockControl { DockingStyle = style, Manager = this };
                    DockControls.Add(dc);
                    form.Controls.Add(dc);
                }
                if (dc == null) continue;
                if (bar.Strip != null && bar.Strip.Parent == dc.RowsHost) continue;
                var strip = bar.Strip ?? bar.CreateStrip();
                dc.AddBar(bar, strip);
            }
            if (form is System.Windows.Forms.Form f && mainMenu?.Strip is MenuStrip ms && f.MainMenuStrip == null) f.MainMenuStrip = ms;
            if (form != null) HookShortcuts(form);
        }
        bool shortcutsHooked;
        void HookShortcuts(Control c)
        {
            if (shortcutsHooked || !(c is System.Windows.Forms.Form f)) return;
            shortcutsHooked = true;
            f.KeyPreview = true;
            f.KeyDown += (s, e) =>
            {
                if (e.KeyData == Keys.None) return;
                var item = Items.FirstOrDefault(i => i.ItemShortcut.IsExist && i.ItemShortcut.Key == e.KeyData && i.Enabled && i.IsShown);
                if (item != null) { item.PerformClick(); e.Handled = true; e.SuppressKeyPress = true; }
            };
        }
        /// <summary>Fills strip items from links: menu items in menus, buttons on tool bars.</summary>
        internal static void Fill(ToolStripItemCollection target, BarItemLinkCollection links, bool inMenu)
        {
            foreach (var t in target.Cast<ToolStripItem>().ToList()) t.Dispose();
            target.Clear();
            foreach (var link in links)
            {
                if (link.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
                var t = link.Item.CreateToolStripItem(link, inMenu);
                t.Visible = link.Visible && link.Item.IsShown;
                if (link.Caption != link.Item.Caption) t.Text = link.Caption;
                target.Add(t);
            }
        }
        public void ShowPopupMenu(DevExpress.Utils.Menu.DXPopupMenu menu, Control control, Point pos) => menu.ShowPopup(control, pos);
        public DevExpress.Utils.Menu.IDXMenuManager Clone(System.Windows.Forms.Form newForm) => this;
        public void DisposeManager() => Dispose();
        protected override void Dispose(bool disposing) { if (disposing) foreach (var b in Bars.ToList()) b.Strip?.Dispose(); base.Dispose(disposing); }
    }

    /// <summary>The area on one side of a form that holds the bars docked there.</summary>
    public class BarDockControl : Panel
    {
        internal readonly Panel RowsHost;
        public BarDockControl() { AutoSize = true; AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink; RowsHost = this; }
        public BarDockControl(string name) : this() { Name = name; }
        public BarManager Manager { get; set; }
        BarDockStyle dockingStyle;
        public BarDockStyle DockingStyle { get => dockingStyle; set { dockingStyle = value; Dock = value switch { BarDockStyle.Top => DockStyle.Top, BarDockStyle.Bottom => DockStyle.Bottom, BarDockStyle.Left => DockStyle.Left, BarDockStyle.Right => DockStyle.Right, _ => Dock }; } }
        public new DockStyle Dock { get => base.Dock; set { base.Dock = value; dockingStyle = value switch { DockStyle.Top => BarDockStyle.Top, DockStyle.Bottom => BarDockStyle.Bottom, DockStyle.Left => BarDockStyle.Left, DockStyle.Right => BarDockStyle.Right, _ => dockingStyle }; } }
        internal void AddBar(Bar bar, ToolStrip strip)
        {
            bool vertical = dockingStyle is BarDockStyle.Left or BarDockStyle.Right;
            if (vertical) strip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            // rows: one FlowLayoutPanel per DockRow holding its bars side by side
            var rowKey = "row" + bar.DockRow;
            var row = Controls.Cast<Control>().FirstOrDefault(c => (string)c.Tag == rowKey) as FlowLayoutPanel;
            if (row == null)
            {
                row = new FlowLayoutPanel { Tag = rowKey, AutoSize = true, AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink, WrapContents = false, Dock = vertical ? DockStyle.Left : DockStyle.Top, Margin = Padding.Empty, Padding = Padding.Empty, FlowDirection = vertical ? FlowDirection.TopDown : FlowDirection.LeftToRight };
                Controls.Add(row);
                // Docked controls lay out in reverse z-order: lower rows go first in the collection.
                foreach (var r in Controls.Cast<Control>().Where(c => c.Tag is string).OrderByDescending(c => int.Parse(((string)c.Tag).Substring(3))).ToList()) r.BringToFront();
                if (dockingStyle == BarDockStyle.Bottom) foreach (var r in Controls.Cast<Control>().Where(c => c.Tag is string).OrderBy(c => int.Parse(((string)c.Tag).Substring(3))).ToList()) r.BringToFront();
            }
            if (bar.OptionsBar.UseWholeRow || bar.IsMainMenu || bar.IsStatusBar || bar.OptionsBar.MultiLine)
            {
                row.Dock = DockStyle.Top; row.AutoSize = true; row.WrapContents = false;
                strip.Dock = DockStyle.None; strip.AutoSize = true;
                row.Resize += (s, e) => strip.Width = row.ClientSize.Width;
                Resize += (s, e) => { row.Width = ClientSize.Width; strip.Width = row.ClientSize.Width; };
            }
            else { strip.Dock = DockStyle.None; strip.AutoSize = true; }
            var pos = row.Controls.Cast<Control>().Count(c => c.Tag is Bar b && b.DockCol <= bar.DockCol);
            row.Controls.Add(strip);
            row.Controls.SetChildIndex(strip, pos);
            strip.Margin = Padding.Empty;
        }
        protected override void OnParentChanged(EventArgs e) { base.OnParentChanged(e); if (Parent != null) Manager?.Layout(); }
    }
    public class StandaloneBarDockControl : BarDockControl
    {
        public StandaloneBarDockControl() { DockingStyle = BarDockStyle.Standalone; AutoSize = false; }
        public bool AutoSize2 { get; set; }
        public bool IsVertical { get; set; }
    }

    /// <summary>Base of controls shown as a drop-down of a bar button.</summary>
    public class PopupControl : Component
    {
        public BarManager Manager { get; set; }
        public virtual void ShowPopup(Point p) { }
        public virtual void HidePopup() { }
    }
    /// <summary>A context menu of bar items, shown through a ContextMenuStrip.</summary>
    public class PopupMenu : PopupControl, IBarLinksContainer
    {
        ContextMenuStrip strip;
        public PopupMenu() { ItemLinks = new BarItemLinkCollection(this); LinksPersistInfo = new LinksInfo(ItemLinks); }
        public PopupMenu(IContainer container) : this() { container?.Add(this); }
        public PopupMenu(BarManager manager) : this() { Manager = manager; }
        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }
        public MenuDrawMode MenuDrawMode { get; set; }
        public string MenuCaption { get; set; }
        public bool ShowCaption { get; set; }
        public bool Visible => strip?.Visible == true;
        public bool Opened => Visible;
        public object Tag { get; set; }
        public MenuAppearance MenuAppearance { get; } = new MenuAppearance();
        public event CancelEventHandler BeforePopup;
        public event EventHandler Popup;
        public event EventHandler CloseUp;
        public event EventHandler BeforeCloseUp;
        public BarItemLink AddItem(BarItem item) { if (Manager != null && item.Manager == null) item.Manager = Manager; return ItemLinks.Add(item); }
        public void AddItems(BarItem[] items) { foreach (var i in items) AddItem(i); }
        public BarItemLink InsertItem(BarItemLink before, BarItem item) => ItemLinks.Insert(before, item);
        public void ClearLinks() => ItemLinks.Clear();
        public void ShowPopup(BarManager manager, Point p) { Manager ??= manager; ShowPopup(p); }
        public override void ShowPopup(Point screenPoint)
        {
            var e = new CancelEventArgs();
            BeforePopup?.Invoke(this, e);
            if (e.Cancel) return;
            strip?.Dispose();
            strip = new ContextMenuStrip();
            FillDropDown(strip.Items, false);
            strip.Closed += (s, a) => { BeforeCloseUp?.Invoke(this, EventArgs.Empty); CloseUp?.Invoke(this, EventArgs.Empty); };
            Popup?.Invoke(this, EventArgs.Empty);
            strip.Show(screenPoint);
        }
        internal void FillDropDown(ToolStripItemCollection items, bool raise) { if (raise) { BeforePopup?.Invoke(this, new CancelEventArgs()); Popup?.Invoke(this, EventArgs.Empty); } BarManager.Fill(items, ItemLinks, true); }
        public override void HidePopup() => strip?.Close();
        protected override void Dispose(bool disposing) { if (disposing) strip?.Dispose(); base.Dispose(disposing); }
    }
    public class PopupControlContainer : PopupControl
    {
        public PopupControlContainer() { }
        public PopupControlContainer(IContainer c) { c?.Add(this); }
        public Control Control { get; set; }
        public bool ShowCloseButton { get; set; }
        public bool ShowSizeGrip { get; set; }
        public override void ShowPopup(Point p) { if (Control == null) return; var dd = new ToolStripDropDown(); dd.Items.Add(new ToolStripControlHost(Control)); dd.Show(p); }
    }
}
