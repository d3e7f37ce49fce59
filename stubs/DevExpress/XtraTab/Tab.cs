// Stands in for DevExpress (DevExpress.XtraTab, DevExpress.XtraEditors.DXErrorProvider): tab pages
// over a WinForms TabControl with changing/changed events, and an error provider over ErrorProvider.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
    public class XtraTabPage : TabPage
    {
        public XtraTabPage() { }
        public DevExpress.Utils.AppearanceObject Appearance2 { get; } = new DevExpress.Utils.AppearanceObject();
        /// <summary>
        /// PageVisible is only stored: a page set to false still shows its tab here, whereas
        /// DevExpress hides that page's header.
        /// </summary>
        public bool PageVisible { get; set; } = true;
        public bool PageEnabled { get => Enabled; set => Enabled = value; }
        public DevExpress.Utils.ImageOptions ImageOptions { get; } = new DevExpress.Utils.ImageOptions();
        public string Tooltip { get; set; }
    }
    public class TabPageChangingEventArgs : CancelEventArgs { public TabPageChangingEventArgs(XtraTabPage prev, XtraTabPage page) { PrevPage = prev; Page = page; } public XtraTabPage PrevPage { get; } public XtraTabPage Page { get; } }
    public delegate void TabPageChangingEventHandler(object sender, TabPageChangingEventArgs e);
    public class TabPageChangedEventArgs : EventArgs { public TabPageChangedEventArgs(XtraTabPage prev, XtraTabPage page) { PrevPage = prev; Page = page; } public XtraTabPage PrevPage { get; } public XtraTabPage Page { get; } }
    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);
    public enum TabHeaderLocation { Top, Bottom, Left, Right }
    public enum ClosePageButtonShowMode { Default, InActiveTabPageHeader, InAllTabPageHeaders, InTabControlHeader }
    /// <summary>Tab pages; SelectedPageChanging can cancel a switch.</summary>
    public partial class XtraTabControl : TabControl
    {
        public TabOrientation HeaderOrientation { get; set; }
        public bool UseDisabledStatePainter { get; set; } = true;
        XtraTabPage current;
        public XtraTabControl() { Selecting += OnSelecting; SelectedIndexChanged += (s, e) => { var prev = current; current = SelectedTabPage; SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(prev, current)); }; }
        void OnSelecting(object sender, TabControlCancelEventArgs e) { var a = new TabPageChangingEventArgs(current, e.TabPage as XtraTabPage); SelectedPageChanging?.Invoke(this, a); e.Cancel = a.Cancel; }
        public XtraTabPage SelectedTabPage { get => SelectedTab as XtraTabPage; set => SelectedTab = value; }
        public int SelectedTabPageIndex { get => SelectedIndex; set => SelectedIndex = value; }
        public IEnumerable<XtraTabPage> TabPages2 => base.TabPages.OfType<XtraTabPage>();
        XtraTabPageCollection pages;
        public new XtraTabPageCollection TabPages => pages ??= new XtraTabPageCollection(base.TabPages);
        public DevExpress.Utils.DefaultBoolean ShowTabHeader { get => showHeader; set { showHeader = value; if (value == DevExpress.Utils.DefaultBoolean.False) { Appearance = TabAppearance.FlatButtons; ItemSize = new System.Drawing.Size(0, 1); SizeMode = TabSizeMode.Fixed; } } }
        DevExpress.Utils.DefaultBoolean showHeader;
        /// <summary>
        /// HeaderLocation, HeaderOrientation, ClosePageButtonShowMode and both border styles are
        /// only stored and change nothing on screen, unlike DevExpress, and CloseButtonClick is
        /// never raised here.
        /// </summary>
        public TabHeaderLocation HeaderLocation { get; set; }
        public ClosePageButtonShowMode ClosePageButtonShowMode { get; set; }
        public DevExpress.XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
        public DevExpress.XtraEditors.Controls.BorderStyles BorderStylePage { get; set; }
        public event TabPageChangingEventHandler SelectedPageChanging;
        public event TabPageChangedEventHandler SelectedPageChanged;
        public event EventHandler CloseButtonClick;
    }
}

namespace DevExpress.XtraTab
{
    /// <summary>The pages of an XtraTabControl, over its TabPageCollection.</summary>
    public class XtraTabPageCollection : IEnumerable<XtraTabPage>
    {
        readonly TabControl.TabPageCollection pages;
        internal XtraTabPageCollection(TabControl.TabPageCollection pages) { this.pages = pages; }
        public int Count => pages.Count;
        public XtraTabPage this[int index] => (XtraTabPage)pages[index];
        public XtraTabPage Add(string text) { var p = new XtraTabPage { Text = text }; pages.Add(p); return p; }
        public void Add(XtraTabPage page) => pages.Add(page);
        public void AddRange(XtraTabPage[] items) { foreach (var p in items) pages.Add(p); }
        public void Insert(int index, XtraTabPage page) => pages.Insert(index, page);
        public void Remove(XtraTabPage page) => pages.Remove(page);
        /// <summary>Removes the page; with dispose the page and its controls are disposed.</summary>
        public void Remove(XtraTabPage page, bool dispose) { pages.Remove(page); if (dispose) page.Dispose(); }
        public void RemoveAt(int index) => pages.RemoveAt(index);
        public void Clear() => pages.Clear();
        public bool Contains(XtraTabPage page) => pages.Contains(page);
        public int IndexOf(XtraTabPage page) => pages.IndexOf(page);
        public IEnumerator<XtraTabPage> GetEnumerator() => pages.OfType<XtraTabPage>().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public enum ErrorType { None, Default, Information, Warning, Critical, User1, User2, User3, User4, User5, User6, User7, User8, User9 }
    public enum ConditionOperator { None, Equals, NotEquals, Between, NotBetween, Less, Greater, GreaterOrEqual, LessOrEqual, BeginsWith, EndsWith, Contains, NotContains, Like, NotLike, IsBlank, IsNotBlank, AnyOf, NotAnyOf }
    /// <summary>Shows an error icon and text beside a control, over ErrorProvider.</summary>
    public class DXErrorProvider : Component
    {
        readonly ErrorProvider provider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
        readonly Dictionary<Control, (string text, ErrorType type)> errors = new();
        public DXErrorProvider() { }
        public DXErrorProvider(IContainer container) { container?.Add(this); }
        public ContainerControl ContainerControl { get => provider.ContainerControl; set => provider.ContainerControl = value; }
        public bool HasErrors => errors.Values.Any(e => e.type != ErrorType.None && !string.IsNullOrEmpty(e.text));
        public void SetError(Control control, string text) => SetError(control, text, ErrorType.Default);
        /// <summary>
        /// Every ErrorType gets the same ErrorProvider icon here, whereas DevExpress shows a
        /// different icon for Information, Warning and Critical.
        /// </summary>
        public void SetError(Control control, string text, ErrorType type) { errors[control] = (text, type); provider.SetError(control, text ?? ""); }
        public string GetError(Control control) => errors.TryGetValue(control, out var e) ? e.text : "";
        public ErrorType GetErrorType(Control control) => errors.TryGetValue(control, out var e) ? e.type : ErrorType.None;
        public void ClearErrors() { foreach (var c in errors.Keys.ToList()) provider.SetError(c, ""); errors.Clear(); }
        public void SetIconAlignment(Control control, ErrorIconAlignment a) => provider.SetIconAlignment(control, a);
        protected override void Dispose(bool disposing) { if (disposing) provider.Dispose(); base.Dispose(disposing); }
    }
    public abstract class ValidationRule { public string ErrorText { get; set; } public ErrorType ErrorType { get; set; } = ErrorType.Default; public abstract bool Validate(Control control, object value); }
    public class ConditionValidationRule : ValidationRule
    {
        public ConditionValidationRule() { }
        public ConditionValidationRule(string name, ConditionOperator op) { Name = name; ConditionOperator = op; }
        public string Name { get; set; }
        public ConditionOperator ConditionOperator { get; set; }
        public object Value1 { get; set; }
        public object Value2 { get; set; }
        public bool CaseSensitive { get; set; }
        public override bool Validate(Control control, object value)
        {
            string s = Convert.ToString(value) ?? "", v1 = Convert.ToString(Value1) ?? "";
            var cmp = CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            // Between, NotBetween, Less, Greater, GreaterOrEqual, LessOrEqual, Like, NotLike,
            // AnyOf and NotAnyOf fall to the last arm and always pass, and Value2 is never read,
            // whereas DevExpress compares the value against Value1 and Value2 for these.
            return ConditionOperator switch
            {
                ConditionOperator.IsNotBlank => s.Trim().Length > 0, ConditionOperator.IsBlank => s.Trim().Length == 0,
                ConditionOperator.Equals => string.Equals(s, v1, cmp), ConditionOperator.NotEquals => !string.Equals(s, v1, cmp),
                ConditionOperator.BeginsWith => s.StartsWith(v1, cmp), ConditionOperator.EndsWith => s.EndsWith(v1, cmp),
                ConditionOperator.Contains => s.IndexOf(v1, cmp) >= 0, ConditionOperator.NotContains => s.IndexOf(v1, cmp) < 0, _ => true
            };
        }
    }
    /// <summary>Checks controls against their rules and shows failures through an error provider.</summary>
    public class DXValidationProvider : Component, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        readonly Dictionary<Control, ValidationRule> rules = new();
        readonly DXErrorProvider errors = new DXErrorProvider();
        public DXValidationProvider() { }
        public DXValidationProvider(IContainer container) { container?.Add(this); }
        /// <summary>
        /// Auto is stored but not acted on: controls are checked only when Validate is called,
        /// unlike DevExpress, where Auto checks a control on its own as the user edits it.
        /// </summary>
        public ValidationMode ValidationMode { get; set; }
        /// <summary>Raised by each check of a control that passes, and of one that fails.</summary>
        public event EventHandler ValidationSucceeded, ValidationFailed;
        public void SetValidationRule(Control control, ValidationRule rule) { if (rule == null) rules.Remove(control); else rules[control] = rule; }
        public ValidationRule GetValidationRule(Control control) => rules.TryGetValue(control, out var r) ? r : null;
        public bool Validate() => rules.Keys.ToList().All(Validate) ;
        public bool Validate(Control control)
        {
            if (!rules.TryGetValue(control, out var r)) return true;
            var value = control is BaseEdit be ? be.EditValue : control.Text;
            bool ok = r.Validate(control, value);
            errors.SetError(control, ok ? "" : r.ErrorText, ok ? ErrorType.None : r.ErrorType);
            (ok ? ValidationSucceeded : ValidationFailed)?.Invoke(this, EventArgs.Empty);
            return ok;
        }
        public IList<Control> GetInvalidControls() => rules.Keys.Where(c => errors.GetErrorType(c) != ErrorType.None).ToList();
        public void RemoveControlError(Control control) => errors.SetError(control, "", ErrorType.None);
    }
    public enum ValidationMode { Manual, Auto }
}
