using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace WelriTia.UI.DxExtensions
{
    /// <summary>A page the creator built: its caption, the caption of the page it sits under, and its layout.</summary>
    public record FluentPage(string Caption, string ParentCaption, LayoutControl Layout);

    /// <summary>One setting the creator put on a page: where it is, what it says and the control that edits it.</summary>
    public record FluentEntry(FluentPage Page, string Section, string Caption, string Tooltip, string PropertyName, Control Control);

    /// <summary>A section of a page: a captioned group whose items may be limited in width or placed in a table.</summary>
    public class FluentGroup : LayoutControlGroup
    {
        /// <summary>When set, the items of the group are no narrower than ItemsMinWidth and no wider than ItemsMaxWidth.</summary>
        public bool ItemsSizeEnabled { get; set; }
        public int ItemsMinWidth { get; set; }
        public int ItemsMaxWidth { get; set; }
        /// <summary>Buttons shown in the group's header, each CustomButtonSize wide.</summary>
        public List<SimpleButton> CustomHeaderButtons { get; } = new();
        public Size CustomButtonSize { get; set; } = new Size(16, 16);
        internal int TableRows, TableColumns;
    }

    /// <summary>
    /// Builds settings pages one call after another: a page for an object, its sections, and in them
    /// check boxes, text boxes, spin edits, combo boxes, check lists, labels and buttons, each bound to a
    /// property of the object (by name) or to a getter and setter. Values are read when a control is
    /// created and written back by <see cref="Apply"/>, so nothing changes until the host accepts.
    /// <see cref="EnableIf"/> enables the controls a nested call creates while the last control's value
    /// passes its test.
    /// </summary>
    public class FluentCreatorInstance
    {
        private const int ItemHeight = 26, CaptionHeight = 22, TreeHeight = 160, PageWidth = 600;

        private readonly List<Action> applyActions = new();
        private readonly List<object> instances = new();
        private readonly Dictionary<Control, List<Func<bool>>> enableConditions = new();
        private readonly Dictionary<BaseLayoutItem, int> proportions = new();
        private List<Control> capture;
        private FluentPage page;
        private FluentGroup section;
        private object pageInstance, sectionInstance;
        private Control lastControl;

        public List<FluentPage> Pages { get; } = new();
        public List<FluentEntry> Entries { get; } = new();

        /// <param name="instances">Objects whose properties any page may bind by name, besides its own object.</param>
        public FluentCreatorInstance(params object[] instances)
        {
            foreach (var instance in instances) Remember(instance);
        }

        /// <summary>Builds into an existing layout (a host with one page) for the given object.</summary>
        public static FluentCreatorInstance Start(LayoutControl layout, object instance = null)
        {
            var fluent = new FluentCreatorInstance();
            fluent.page = new FluentPage(layout.Name, null, layout);
            fluent.Pages.Add(fluent.page);
            fluent.pageInstance = instance;
            fluent.Remember(instance);
            return fluent;
        }

        private object Instance => sectionInstance ?? pageInstance;

        private void Remember(object instance)
        {
            if (instance != null && !instances.Contains(instance)) instances.Add(instance);
        }

        public FluentCreatorInstance AddPage(string caption, string parentCaption, object instance)
        {
            var layout = new LayoutControl { Name = caption, Dock = DockStyle.Top, AllowCustomization = false };
            page = new FluentPage(caption, parentCaption, layout);
            Pages.Add(page);
            section = null;
            pageInstance = instance;
            sectionInstance = null;
            Remember(instance);
            return this;
        }

        public FluentCreatorInstance AddSection(string caption, object instance = null, Action<FluentGroup> onCreate = null, string tooltip = null)
        {
            section = new FluentGroup { Text = caption, Name = caption };
            section.OptionsToolTip.ToolTip = tooltip;
            page.Layout.Root.AddItem(section);
            sectionInstance = instance;
            Remember(instance);
            onCreate?.Invoke(section);
            return this;
        }

        public FluentCreatorInstance AddCheckBox(string caption, string propertyName, string tooltip = null, Action<CheckEdit> onCreate = null, Action<LayoutControlItem> onCreateControl = null)
            => AddCheckBox(caption, Instance, propertyName, tooltip, onCreate, onCreateControl);

        public FluentCreatorInstance AddCheckBox(string caption, object instance, string propertyName, string tooltip = null, Action<CheckEdit> onCreate = null, Action<LayoutControlItem> onCreateControl = null)
        {
            var (get, set) = Bind<bool>(instance, propertyName);
            return AddCheckBox(caption, get, set, tooltip, onCreate, onCreateControl, propertyName);
        }

        public FluentCreatorInstance AddCheckBox(string caption, Func<bool> get, Action<bool> set, string tooltip = null, Action<CheckEdit> onCreate = null, Action<LayoutControlItem> onCreateControl = null)
            => AddCheckBox(caption, get, set, tooltip, onCreate, onCreateControl, null);

        private FluentCreatorInstance AddCheckBox(string caption, Func<bool> get, Action<bool> set, string tooltip, Action<CheckEdit> onCreate, Action<LayoutControlItem> onCreateControl, string propertyName)
        {
            var edit = new CheckEdit { Name = propertyName ?? caption, Checked = get(), ToolTip = tooltip };
            edit.Properties.Caption = caption;
            applyActions.Add(() => set(edit.Checked));
            return Add(edit, caption, tooltip, propertyName, false, onCreate, onCreateControl);
        }

        public FluentCreatorInstance AddTextBox(string caption, string propertyName, string tooltip = null, Action<TextEdit> onCreate = null, Action<LayoutControlItem> onCreateControl = null)
        {
            var (get, set) = Bind<string>(Instance, propertyName);
            var edit = new TextEdit { Name = propertyName, Text = get() ?? "", ToolTip = tooltip };
            applyActions.Add(() => set(edit.Text));
            return Add(edit, caption, tooltip, propertyName, true, onCreate, onCreateControl);
        }

        public FluentCreatorInstance AddSpinEdit(string caption, string propertyName, string tooltip = null, Action<SpinEdit> onCreate = null, Action<LayoutControlItem> onCreateControl = null)
        {
            var (get, set) = Bind<int>(Instance, propertyName);
            return AddSpinEdit(caption, get, set, tooltip, onCreate, onCreateControl, propertyName);
        }

        public FluentCreatorInstance AddSpinEdit(string caption, Func<int> get, Action<int> set, string tooltip = null, Action<SpinEdit> onCreate = null, Action<LayoutControlItem> onCreateControl = null)
            => AddSpinEdit(caption, get, set, tooltip, onCreate, onCreateControl, null);

        private FluentCreatorInstance AddSpinEdit(string caption, Func<int> get, Action<int> set, string tooltip, Action<SpinEdit> onCreate, Action<LayoutControlItem> onCreateControl, string propertyName)
        {
            var edit = new SpinEdit { Name = propertyName ?? caption, ToolTip = tooltip };
            edit.Value = get();
            applyActions.Add(() => set((int)edit.Value));
            return Add(edit, caption, tooltip, propertyName, true, onCreate, onCreateControl);
        }

        /// <summary>A combo box of an enum property's values, shown by <paramref name="displayName"/>.</summary>
        public FluentCreatorInstance AddComboBox<TEnum>(string caption, string propertyName, Func<TEnum, string> displayName, string tooltip = null, Action<ComboBoxEdit> onCreate = null, Action<LayoutControlItem> onCreateControl = null) where TEnum : struct, Enum
        {
            var (get, set) = Bind<TEnum>(Instance, propertyName);
            var values = Enum.GetValues(typeof(TEnum)).Cast<TEnum>().ToArray();
            return AddComboBox(caption, values.Select(displayName).ToArray(), values, get, set, tooltip, onCreate, onCreateControl, propertyName);
        }

        /// <summary>A combo box whose items show <paramref name="displayNames"/> and store the matching <paramref name="values"/> in a property.</summary>
        public FluentCreatorInstance AddComboBox(string caption, string[] displayNames, string[] values, string propertyName, string tooltip = null, Action<ComboBoxEdit> onCreate = null, Action<LayoutControlItem> onCreateControl = null)
        {
            var (get, set) = Bind<string>(Instance, propertyName);
            return AddComboBox(caption, displayNames, values, get, set, tooltip, onCreate, onCreateControl, propertyName);
        }

        /// <summary>A combo box of plain texts.</summary>
        public FluentCreatorInstance AddComboBox(string caption, string[] items, Func<string> get, Action<string> set, string tooltip = null, Action<ComboBoxEdit> onCreate = null, Action<LayoutControlItem> onCreateControl = null)
            => AddComboBox(caption, items, items, get, set, tooltip, onCreate, onCreateControl, null);

        public FluentCreatorInstance AddComboBox<T>(string caption, string[] displayNames, T[] values, Func<T> get, Action<T> set, string tooltip = null, Action<ComboBoxEdit> onCreate = null, Action<LayoutControlItem> onCreateControl = null)
            => AddComboBox(caption, displayNames, values, get, set, tooltip, onCreate, onCreateControl, null);

        private FluentCreatorInstance AddComboBox<T>(string caption, string[] displayNames, T[] values, Func<T> get, Action<T> set, string tooltip, Action<ComboBoxEdit> onCreate, Action<LayoutControlItem> onCreateControl, string propertyName)
        {
            var edit = new ComboBoxEdit { Name = propertyName ?? caption, ToolTip = tooltip };
            edit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            edit.Properties.Items.AddRange(displayNames);
            // The combo shows display names; the value at the same index is what is stored (and what
            // EnableIf tests: an enum by its name).
            edit.Tag = values;
            var index = Array.IndexOf(values, get());
            edit.EditValue = index >= 0 ? displayNames[index] : null;
            applyActions.Add(() => { var i = edit.SelectedIndex; if (i >= 0) set(values[i]); });
            return Add(edit, caption, tooltip, propertyName, true, onCreate, onCreateControl);
        }

        /// <summary>A list of check boxes, one per item (the node's Tag), checked where the property's list holds the item.</summary>
        public FluentCreatorInstance AddCheckListBox(IEnumerable<string> items, string propertyName, string tooltip = null, Action<TreeList> onCreate = null, Action<LayoutControlItem> onCreateControl = null, Func<TreeListNode, string> displayText = null)
        {
            var instance = Instance;
            var property = FindProperty(instance, propertyName, out var owner);
            return AddCheckListBox(items, () => (property?.GetValue(owner) as IEnumerable<string>) ?? [],
                checkedItems => SetList(property, owner, checkedItems), onCreate, onCreateControl, displayText, propertyName, tooltip);
        }

        public FluentCreatorInstance AddCheckListBox(IEnumerable<string> items, Func<IEnumerable<string>> get, Action<IEnumerable<string>> set, Action<TreeList> onCreate = null, Action<LayoutControlItem> onCreateControl = null, Func<TreeListNode, string> displayText = null)
            => AddCheckListBox(items, get, set, onCreate, onCreateControl, displayText, null, null);

        private FluentCreatorInstance AddCheckListBox(IEnumerable<string> items, Func<IEnumerable<string>> get, Action<IEnumerable<string>> set, Action<TreeList> onCreate, Action<LayoutControlItem> onCreateControl, Func<TreeListNode, string> displayText, string propertyName, string tooltip)
        {
            var tree = new TreeList { Name = propertyName ?? "checkList", Height = TreeHeight };
            tree.OptionsView.ShowCheckBoxes = true;
            tree.OptionsView.ShowColumns = false;
            tree.OptionsView.ShowIndicator = false;
            tree.OptionsView.ShowRoot = false;
            tree.Columns.AddVisible("Text", "");
            var selected = new HashSet<string>(get(), StringComparer.OrdinalIgnoreCase);
            foreach (var item in items)
            {
                var node = tree.AppendNode(new object[] { item }, null, item);
                if (displayText != null) node.SetValue(0, displayText(node));
                node.Checked = selected.Contains(item);
            }
            applyActions.Add(() => set(tree.Nodes.Where(n => n.Checked).Select(n => n.Tag as string).ToList()));
            return Add(tree, null, tooltip, propertyName, false, onCreate, onCreateControl);
        }

        /// <summary>A label; <paramref name="onCreateControl"/> comes before <paramref name="onCreate"/> so a layout action can be passed on its own.</summary>
        public FluentCreatorInstance AddLabel(string text, string tooltip = null, Action<LayoutControlItem> onCreateControl = null, Action<LabelControl> onCreate = null)
        {
            var label = new LabelControl { Text = text, AutoSize = false };
            return Add(label, null, tooltip, null, false, onCreate, onCreateControl);
        }

        public FluentCreatorInstance AddButton(string caption, Action onClick, string tooltip = null, Action<SimpleButton> onCreate = null, Action<LayoutControlItem> onCreateControl = null)
        {
            var button = new SimpleButton { Text = caption, Name = caption };
            button.Click += (s, e) => onClick();
            return Add(button, null, tooltip, null, false, onCreate, onCreateControl, caption);
        }

        /// <summary>
        /// Enables the controls <paramref name="dependants"/> creates (and those <paramref name="moreControls"/>
        /// returns when the test runs) only while the last control's value passes <paramref name="condition"/>.
        /// A check box passes its Checked value; a combo box the value of its selected item, an enum by name.
        /// </summary>
        public FluentCreatorInstance EnableIf(Func<object, bool> condition, Func<FluentCreatorInstance, FluentCreatorInstance> dependants, Func<IEnumerable<Control>> moreControls = null)
        {
            var trigger = lastControl;
            var outer = capture;
            capture = new List<Control>();
            dependants(this);
            var created = capture;
            capture = outer;
            outer?.AddRange(created);

            bool Passes() => condition(ValueOf(trigger));
            foreach (var control in created) AddCondition(control, Passes);
            var extrasAdded = false;
            void Update()
            {
                if (!extrasAdded && moreControls != null)
                {
                    extrasAdded = true;
                    foreach (var control in moreControls().Where(c => c != null && !created.Contains(c))) { created.Add(control); AddCondition(control, Passes); }
                }
                foreach (var control in created) UpdateEnabled(control);
            }
            if (trigger is BaseEdit edit) edit.EditValueChanged += (s, e) => Update();
            Update();
            lastControl = trigger;
            return this;
        }

        /// <summary>Hands out the last control created.</summary>
        public FluentCreatorInstance Ref<T>(out T control) where T : Control
        {
            control = (T)lastControl;
            return this;
        }

        /// <summary>Writes every control's value back to its property or setter, in the order they were created.</summary>
        public void Apply()
        {
            foreach (var apply in applyActions) apply();
        }

        /// <summary>Places the items of every page: sections one under the other, their items in rows or table cells.</summary>
        public void Arrange()
        {
            foreach (var p in Pages)
            {
                var root = p.Layout.Root;
                root.Items.Remove(root.Items.OfType<EmptySpaceItem>().FirstOrDefault());
                var y = 0;
                foreach (var item in root.Items.ToList())
                {
                    var height = item is FluentGroup g ? ArrangeGroup(g) : HeightOf(item);
                    item.Location = new Point(0, y);
                    item.Size = new Size(PageWidth, height);
                    y += height;
                }
                // an empty last row takes the rest of the page, so the last section keeps its height
                root.AddItem(new EmptySpaceItem { Location = new Point(0, y), Size = new Size(PageWidth, 4) });
                p.Layout.Height = y + 8;
                p.Layout.Root.Owner?.BestFit();
            }
        }

        private int ArrangeGroup(FluentGroup group)
        {
            var width = PageWidth - 8;
            var items = group.Items.ToList();
            if (group.TableColumns > 0)
            {
                var rowHeights = new int[Math.Max(group.TableRows, items.Max(i => (int?)i.OptionsTableLayoutItem.RowIndex + 1) ?? 0)];
                foreach (var item in items) rowHeights[item.OptionsTableLayoutItem.RowIndex] = Math.Max(rowHeights[item.OptionsTableLayoutItem.RowIndex], HeightOf(item));
                var columnWidth = width / group.TableColumns;
                foreach (var item in items)
                {
                    var cell = item.OptionsTableLayoutItem;
                    item.Location = new Point(cell.ColumnIndex * columnWidth, rowHeights.Take(cell.RowIndex).Sum());
                    item.Size = new Size(columnWidth * cell.ColumnSpan, Math.Max(1, rowHeights[cell.RowIndex]));
                }
                return CaptionHeight + rowHeights.Sum() + 4;
            }
            var y = 0;
            foreach (var item in items)
            {
                var itemWidth = proportions.TryGetValue(item, out var columns) ? width / columns : width;
                if (group.ItemsSizeEnabled && group.ItemsMaxWidth > 0) itemWidth = Math.Min(width, Math.Max(itemWidth, group.ItemsMinWidth));
                item.Location = new Point(0, y);
                item.Size = new Size(itemWidth, HeightOf(item));
                y += item.Size.Height;
            }
            // the rightmost point sets the group's scale: keep it at the full width
            if (items.Count > 0 && items.All(i => i.Size.Width < width)) group.AddItem(new EmptySpaceItem { Location = new Point(width - 1, 0), Size = new Size(1, 1) });
            return CaptionHeight + y + 4;
        }

        private static int HeightOf(BaseLayoutItem item) =>
            item is LayoutControlItem { Control: TreeList tree } ? tree.Height : ItemHeight;

        internal void SetProportions(LayoutControlItem item, int columns) => proportions[item] = columns;

        private FluentCreatorInstance Add<T>(T control, string caption, string tooltip, string propertyName, bool captionVisible, Action<T> onCreate, Action<LayoutControlItem> onCreateControl, string searchCaption = null) where T : Control
        {
            if (section == null) AddSection(page.Caption);
            var item = new LayoutControlItem { Control = control, Text = caption, TextVisible = captionVisible && caption != null, Name = propertyName ?? caption };
            item.OptionsToolTip.ToolTip = tooltip;
            // the item's Tag lets DisableProportions reach this creator
            item.Tag = this;
            section.AddItem(item);
            onCreate?.Invoke(control);
            onCreateControl?.Invoke(item);
            lastControl = control;
            capture?.Add(control);
            if (caption != null || searchCaption != null)
                Entries.Add(new FluentEntry(page, section.Text, caption ?? searchCaption, tooltip, propertyName, control));
            return this;
        }

        private void AddCondition(Control control, Func<bool> condition)
        {
            if (!enableConditions.TryGetValue(control, out var conditions))
            {
                // what the control's creator set (a policy may have disabled it) stays a condition
                var enabledAtStart = control.Enabled;
                enableConditions[control] = conditions = new List<Func<bool>> { () => enabledAtStart };
            }
            conditions.Add(condition);
        }

        private void UpdateEnabled(Control control) => control.Enabled = enableConditions[control].All(c => c());

        private static object ValueOf(Control control) => control switch
        {
            CheckEdit check => check.Checked,
            ComboBoxEdit { Tag: Array values } combo => combo.SelectedIndex >= 0 && values.GetValue(combo.SelectedIndex) is { } v ? (v is Enum ? v.ToString() : v) : null,
            BaseEdit edit => edit.EditValue,
            _ => null
        };

        /// <summary>
        /// The property of that name on the object, else on one of its object-valued properties (a nested
        /// preferences object), else on another object this creator has bound. A name found nowhere (such as
        /// "AlwaysFalse", which a policy uses to show a setting as off) reads the type's default and is never written.
        /// </summary>
        private (Func<T> Get, Action<T> Set) Bind<T>(object instance, string propertyName)
        {
            var property = FindProperty(instance, propertyName, out var owner);
            if (property == null) return (() => default, _ => { });
            return (() => property.GetValue(owner) is { } v ? (T)ConvertTo(v, typeof(T)) : default,
                v => property.SetValue(owner, ConvertTo(v, property.PropertyType)));
        }

        private PropertyInfo FindProperty(object instance, string propertyName, out object owner)
        {
            foreach (var candidate in new[] { instance }.Concat(instances.Where(i => i != instance)).Where(i => i != null))
            {
                var property = candidate.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
                if (property != null) { owner = candidate; return property; }
                foreach (var nested in candidate.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.PropertyType.IsClass && p.PropertyType != typeof(string) && p.GetIndexParameters().Length == 0))
                {
                    var nestedProperty = nested.PropertyType.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
                    if (nestedProperty != null && nested.GetValue(candidate) is { } nestedOwner) { owner = nestedOwner; return nestedProperty; }
                }
            }
            owner = null;
            return null;
        }

        private static object ConvertTo(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || target.IsInstanceOfType(value)) return value;
            return target.IsEnum ? Enum.ToObject(target, value) : Convert.ChangeType(value, target);
        }

        private static void SetList(PropertyInfo property, object owner, IEnumerable<string> items)
        {
            if (property == null) return;
            var type = property.PropertyType;
            object value = type.IsAssignableFrom(typeof(List<string>)) ? items.ToList()
                : type.IsAssignableFrom(typeof(HashSet<string>)) ? new HashSet<string>(items)
                : type.IsArray ? items.ToArray()
                : System.Collections.Immutable.ImmutableHashSet.CreateRange(StringComparer.OrdinalIgnoreCase, items);
            property.SetValue(owner, value);
        }
    }

    /// <summary>Tests and layout actions the fluent calls take.</summary>
    public static class Fluent
    {
        public static readonly Func<object, bool> Checked = v => v is true;
        public static readonly Func<object, bool> Unchecked = v => v is false;
        /// <summary>Leaves space above the item.</summary>
        public static readonly Action<LayoutControlItem> PadTop = item => item.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 8, 0);
    }

    /// <summary>Size and placement helpers for the controls and items the fluent calls create.</summary>
    public static class FluentExtensions
    {
        public static T MaxWidth<T>(this T control, int width) where T : Control
        {
            control.MaximumSize = new Size(width, 0);
            return control;
        }

        public static TextEdit Password(this TextEdit edit)
        {
            edit.Properties.UseSystemPasswordChar = true;
            return edit;
        }

        /// <summary>The button is as wide as its caption needs.</summary>
        public static SimpleButton AutoWidth(this SimpleButton button)
        {
            button.MaximumSize = new Size(TextRenderer.MeasureText(button.Text, button.Font).Width + 24, 0);
            return button;
        }

        /// <summary>The item takes one of <paramref name="columns"/> equal parts of its section's width instead of all of it.</summary>
        public static LayoutControlItem DisableProportions(this LayoutControlItem item, int columns)
        {
            (item.Tag as FluentCreatorInstance)?.SetProportions(item, columns);
            return item;
        }

        /// <summary>Places the item in a cell of its section's table.</summary>
        public static LayoutControlItem Cell(this LayoutControlItem item, int col = 0, int row = 0, int colSpan = 1)
        {
            item.OptionsTableLayoutItem.ColumnIndex = col;
            item.OptionsTableLayoutItem.RowIndex = row;
            item.OptionsTableLayoutItem.ColumnSpan = colSpan;
            return item;
        }

        /// <summary>Lays the section out as a table of equal columns.</summary>
        public static FluentGroup Table(this FluentGroup group, int rows, int columns)
        {
            group.LayoutMode = LayoutMode.Table;
            group.TableRows = rows;
            group.TableColumns = columns;
            group.OptionsTableLayoutGroup.RowDefinitions.Clear();
            group.OptionsTableLayoutGroup.ColumnDefinitions.Clear();
            for (var r = 0; r < rows; r++) group.OptionsTableLayoutGroup.RowDefinitions.Add(new RowDefinition(ItemRowHeight, SizeType.AutoSize));
            for (var c = 0; c < columns; c++) group.OptionsTableLayoutGroup.ColumnDefinitions.Add(new ColumnDefinition(100.0 / columns, SizeType.Percent));
            return group;
        }

        private const int ItemRowHeight = 26;
    }
}
