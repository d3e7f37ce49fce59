/*
 * Lays out the fields of a BasicFormModel as DevExpress editors, grouped into collapsible
 * sections, with a header, a hint and an empty-state label. Bind compares a text shape of the new
 * model with the last one built. An equal shape only pushes new values through the existing
 * bindings; a different shape runs Rebuild, which disposes the old editors, regroups the fields by
 * section and then puts focus back on the same field. The updating flag marks changes made by code
 * rather than by the user. Fonts are derived from the control's font, and a font or skin change
 * clears the shape to force a full rebuild.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using WelriTia.TOMWrapper;
using WelriTia.UI.Resources;
using WelriTia.UI.ViewModels;
using WelriTia.UI.Utils;
using static WelriTia.UI.ViewModels.BasicFormModel;
using Label = DevExpress.XtraEditors.LabelControl;
namespace WelriTia.UI.Views
{
    internal partial class BasicPropertyForm : XtraUserControl
    {
        /// <summary>
        /// Names used in the href tags of the hint and empty-state labels, so a link click can tell
        /// which label it came from.
        /// </summary>
        internal const string HintLinkSource = "HintLink";
        internal const string EmptyLinkSource = "EmptyLink";

        Font codeFont;
        Font labelFont;
        Font headerFont;
        Font typeFont;

        /// <summary>
        /// Point size the other fonts scale against: with a 9 pt control font, labelFont is 8.25 pt
        /// and typeFont 10 pt; with a 12 pt font they become 11 pt and about 13.3 pt.
        /// </summary>
        const float ReferenceSize = 9f;

        BasicFormModel model;
        string shape; // the form's contents as last built; equal text means equal shape
        bool showChangeIndicators;
        bool updating; // true under programmatic changes

        /// <summary>
        /// Tracks the single selected IExpressionObject; Bind clears keptExpressions whenever that
        /// object changes, including to null for no selection or several objects.
        /// </summary>
        IExpressionObject keptFor;
        readonly HashSet<ExpressionProperty> keptExpressions = [];

        /// <summary>
        /// Windows message number for a mouse-wheel event.
        /// </summary>
        const uint WM_MOUSEWHEEL = 0x020A;
        bool passingWheel;

        IContainer components;
        SharedResources sharedResources1;
        PanelControl pnlHeader;
        Control focusSink;
        LabelControl lblName;
        LayoutControl layoutControl;
        LayoutControlGroup layoutRoot;
        PanelControl pnlHint;
        LabelControl lblHint;
        LabelControl lblEmpty;

        // a fit is needed when the content outgrows the height, or when the height leaves
        // more than a little slack that was not the last fitted height
        internal static bool NeedsFit(int needed, int height, ref int? fittedHeight)
        {
            // Worked cases: needed 100 and height 101 leaves 1 px of slack, so no fit. Needed 100,
            // height 120 and fittedHeight 100 means this height was already fitted, so no fit.
            // With fittedHeight 90 it records 100 and returns true. Needed 130 against height 120
            // always fits.
            if (needed <= height && (height - needed <= 2 || needed == fittedHeight))
                return false;

            fittedHeight = needed;
            return true;
        }

        internal event EventHandler<string> ShowAdvancedRequested;
        internal event EventHandler<BasicExpressionRequest> EditExpressionRequested;
        internal event EventHandler<BasicFilterRow> AddFilterRequested;
        internal event EventHandler<Exception> WriteFailed;
        internal event EventHandler<Calendar> OpenCalendarRequested;
        internal event EventHandler<BasicViewRequest> OpenViewRequested;
        internal event EventHandler<bool> EditEnded;

        /// <summary>
        /// Kept in the same order as model.Fields, because UpdateValues pairs them by index.
        /// </summary>
        readonly List<FieldBinding> bindings = [];

        // the section of each box list's trailing header, so becoming partial updates the heading
        readonly Dictionary<FieldBinding, SectionHeader> headedLists = [];

        // sections deliberately collapsed; kept across rebuilds, updated by toggling
        internal HashSet<BasicSection> CollapsedSections { get; set; } = [];
        /// <summary>
        /// Raised by ToggleSection after CollapsedSections has been updated.
        /// </summary>
        internal event EventHandler CollapsedSectionsChanged;

        public BasicPropertyForm()
        {
            InitializeComponent();

            // In the designer the control keeps only what InitializeComponent built: no images,
            // fonts or handlers.
            if (Program.DesignMode)
                return;

            sharedResources1.DpiControl = this;
            lblHint.ImageOptions.Images = sharedResources1;
            layoutControl.Images = sharedResources1;
            lblHint.ImageOptions.ImageIndex = 176;

            lblName.Appearance.ForeColor = DXSkinColors.ForeColors.DisabledText;

            CreateFonts();
            Disposed += (_, _) => DisposeFonts();

            // A skin change alters the derived colors, so the shape is cleared to make Bind
            // rebuild even when the model is unchanged.
            LookAndFeel.StyleChanged += (_, _) =>
            {
                shape = null;
                Bind(model, showChangeIndicators);
            };
        }

        void CreateFonts()
        {
            var pointSize = Font.SizeInPoints;

            codeFont = new Font("Consolas", pointSize);

            // Sizes are computed from SizeInPoints, so the label and type fonts follow the control
            // font proportionally (see ReferenceSize).
            labelFont = new Font(Font.FontFamily, pointSize * 8.25f / ReferenceSize);
            headerFont = new Font(Font, FontStyle.Bold);

            typeFont = new Font(Font.FontFamily, pointSize * 10f / ReferenceSize);
            lblName.Appearance.Font = typeFont;
            lblName.Appearance.Options.UseFont = true;
        }

        void DisposeFonts()
        {
            codeFont?.Dispose();
            labelFont?.Dispose();
            headerFont?.Dispose();
            typeFont?.Dispose();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // OnFontChanged can run before the constructor has created the fonts, for example
            // during InitializeComponent or in design mode; nothing is rebuilt then.
            if (codeFont == null)
                return;

            // back to the inherited font, so cloned sizes track it later
            lblName.Appearance.Font = null;

            DisposeFonts();
            CreateFonts();

            // the shape is the same, so Bind would keep the existing fields
            shape = null;
            Bind(model, showChangeIndicators);
        }

        Color TextColor =>
            LookAndFeelHelper.GetSystemColor(LookAndFeel, SystemColors.ControlText);

        Color SeparatorColor =>
            Mix(TextColor, LookAndFeelHelper.GetSystemColor(LookAndFeel, SystemColors.Control), 1, 4);

        Color FieldBackColor =>
            LookAndFeelHelper.GetSystemColor(LookAndFeel, SystemColors.Window);

        Color BorderColor =>
            Mix(TextColor, LookAndFeelHelper.GetSystemColor(LookAndFeel, SystemColors.Control), 1, 2);

        Color LinkColor => BasicSwitch.LinkColor(LookAndFeel);
        Color PopupBackColor =>
            LookAndFeelHelper.GetSystemColor(LookAndFeel, SystemColors.Control);
        Color HotBackColor =>
            Mix(TextColor, PopupBackColor, 1, 7);

        /// <summary>
        /// Per-channel weighted average with integer division; alpha is not passed, so the result
        /// is opaque. Black text on a background of 240 with weights 1 and 4 gives (0 + 960) / 5 =
        /// 192, a separator close to the background.
        /// </summary>
        static Color Mix(Color a, Color b, int weightA, int weightB) =>
            Color.FromArgb((a.R * weightA + b.R * weightB) / (weightA + weightB),
                           (a.G * weightA + b.G * weightB) / (weightA + weightB),
                           (a.B * weightA + b.B * weightB) / (weightA + weightB));

        Color SecondaryTextColor =>
            Mix(TextColor, LookAndFeelHelper.GetSystemColor(LookAndFeel, SystemColors.Control), 2, 1);

        internal BasicFormModel Model => model;

        /// <summary>
        /// True while any editor holds a value not yet written back.
        /// </summary>
        internal bool IsEditing => bindings.Any(b => b.HasPendingEdit);

        internal IReadOnlyList<string> FieldNames => bindings.Select(b => b.State.Field.Name).ToList();
        internal Control EditorOf(string fieldName) => Binding(fieldName)?.Editor;
        internal IReadOnlyList<string> SectionHeadings => layoutControl.Controls.OfType<SectionHeader>().OrderBy(h => h.Top).Select(h => h.Text).ToList();
        internal IReadOnlyList<string> RowsOf(string fieldName) => Binding(fieldName)?.RowNames ?? [];
        internal Control OrderedListOf(string fieldName) => Binding(fieldName)?.OrderedList;
        internal void MoveRowOf(string fieldName, int from, int to) => Binding(fieldName).OrderedList.MoveRow(from, to);
        internal void RenameRowOf(string fieldName, int index, string name) => Binding(fieldName).OrderedList.Rename(index, name);
        internal void RemoveRowOf(string fieldName, int index) => Binding(fieldName).OrderedList.Remove(index);
        internal IReadOnlyList<string> OrderedAddChoicesOf(string fieldName) => Binding(fieldName)?.OrderedList?.AddEntries.Where(e => e.Pick != null).Select(e => e.Title).ToList() ?? [];
        internal void ChooseOrderedAdd(string fieldName, string name) => Binding(fieldName).OrderedList.AddEntries.Single(e => e.Pick != null && e.Title == name).Pick();
        internal void ClickOrderedAdd(string fieldName) => Binding(fieldName).OrderedList.ClickAdd();
        internal void ClickDialogButton(string fieldName) => EditInDialog(Binding(fieldName).State);
        internal void ClickButton(string fieldName) => Binding(fieldName).Click(0);
        internal Control ListOf(string fieldName) => Binding(fieldName)?.List;
        internal Control BoxOf(string fieldName, int index) => Binding(fieldName)?.List?.Boxes[index];
        internal Control AddLinkOf(string fieldName) => Binding(fieldName)?.List?.Add;
        internal IReadOnlyList<string> ExcerptsOf(string fieldName) => Binding(fieldName)?.Rows.Select(r => r.Excerpt).ToList() ?? [];
        internal void ClickRow(string fieldName, int index) => Binding(fieldName)?.Click(index);
        internal IReadOnlyList<string> AddChoicesOf(string fieldName) => Binding(fieldName)?.List?.AddEntries.Where(e => e.Pick != null).Select(e => e.Title).ToList() ?? [];
        internal void ChooseAdd(string fieldName, string name) => Binding(fieldName).List.AddEntries.Single(e => e.Pick != null && e.Title == name).Pick();
        /// <summary>
        /// Section headers are named "hdr" plus the section, so the lookup searches nested controls
        /// by that name. It returns null when the section has no header, as in a single unnamed
        /// section.
        /// </summary>
        internal BasicNote NoteOf(BasicSection section) => layoutControl.Controls.Find("hdr" + section.ToString(), true).FirstOrDefault() is SectionHeader header ? header.Note : null;

        /// <summary>
        /// A null name yields null, which lets the accessors above use ?. chains; the first binding
        /// with a matching name wins.
        /// </summary>
        FieldBinding Binding(string fieldName) => fieldName == null ? null : bindings.FirstOrDefault(b => b.State.Field.Name == fieldName);
        internal string HintText => !pnlHint.Visible ? null : model?.HintText;

        void Background_MouseDown(object sender, MouseEventArgs e)
        {
            // A left click on the background moves focus to the sink only when focus is inside
            // this control, is not already on the sink, and Validate succeeds. A failing editor
            // therefore keeps focus instead of losing its pending value.
            if (e.Button != MouseButtons.Left || !ContainsFocus || focusSink.Focused || !Validate())
                return;

            focusSink.Focus();
        }

        internal void CommitPendingEdit()
        {
            // Validate runs the focused editor's validation, which writes back its pending value.
            if (IsEditing)
                Validate();
        }

        internal bool ShowsEmptyState => lblEmpty.Visible;

        internal void Bind(BasicFormModel newModel, bool indicateChanges)
        {
            // Only a model with exactly one object yields a target; several objects or none give
            // null.
            var target = (newModel?.Objects is { Count: 1 } objects ? objects[0] as IExpressionObject : null);
            if (!ReferenceEquals(target, keptFor))
            {
                keptFor = target;
                keptExpressions.Clear();
            }

            model = newModel;
            showChangeIndicators = indicateChanges;

            var newShape = ShapeOf(newModel);
            // Same shape means the same fields in the same order, so the existing bindings can
            // take the new values without being recreated.
            if (newShape == shape)
            {
                UpdateValues();
                return;
            }

            shape = newShape;
            Rebuild();
        }

        // distinct object types plus the fields' names and editors
        static string ShapeOf(BasicFormModel m)
        {
            // Null models and models with no objects share the empty shape. A move between them
            // only updates values, which is harmless because no bindings exist then.
            if (m == null || m.Objects.Count == 0)
                return string.Empty;

            // The first line lists the distinct type names; each field then adds a line with its
            // name, editor, label, dialog flag and row names. Rows are joined with a control
            // character, and filter rows with a permission carry a second marker. Values are not
            // part of the shape, so editing a value never triggers a rebuild.
            return string.Join("|", m.Objects.Select(o => o.GetType().Name).Distinct()) + "\n"
                + string.Join("\n", m.Fields.Select(f =>
                    $"{f.Field.Name}:{f.Editor}:{f.Label}:{f.HasDialog}:" +
                    string.Join("\u001F", f.FilterRows.Select(r => r.Name + (r.Permission != null ? "\u001E" : ""))
                        .Concat(f.ExpressionRows.Select(r => r.Label)))));
        }

        void UpdateValues()
        {
            layoutControl.BeginUpdate();
            // Set around the updates so that change handlers fired by the editors do not treat
            // these writes as user edits.
            updating = true;
            try
            {
                ShowHeaderAndHint();
                for (var f = 0; f < bindings.Count; f++)
                {
                    bindings[f].Update(model.Fields[f]);
                    MarkChanged(bindings[f]);
                }
            }
            finally
            {
                updating = false;
                layoutControl.EndUpdate();
            }
        }

        void Rebuild()
        {
            // a pending clear marked an unreconciled change, which this would discard
            ClearPendingClear();

            // the name of the control that holds the focus, nested controls included (the
            // radios of the keyword switch), so it can be found among the new ones and
            // selected afterward
            var holder = bindings.FirstOrDefault(b => b.Editor?.ContainsFocus == true);
            var focusedField = holder?.State.Field.Name;
            // Only direct children with a non-empty name can be found again among the new
            // controls; otherwise focus falls back to the editor itself.
            var focusedName = holder?.Editor.Controls.Cast<Control>().FirstOrDefault(c => c.ContainsFocus && c.Name.Length > 0)?.Name;

            // one Rebuild per selection, rather than a pass for every add
            SuspendDrawing();
	        SuspendLayout();
            layoutControl.BeginUpdate();
            updating = true;
            try
            {
                ClearFields();
                // With no fields the layout control is hidden, but it is still cleared, so no
                // stale editors remain.
                var hasFields = model != null && model.Fields.Count > 0;
                layoutControl.Visible = hasFields;
                if (hasFields)
                    AddSections();
                // Added last, after every section, whether or not any fields exist.
                layoutRoot.AddItem(new EmptySpaceItem { Name = "spaceBottom" });
                ShowHeaderAndHint();
            }
            finally
            {
                updating = false;
                layoutControl.EndUpdate();
                ResumeLayout();

                // Fitting the lists waits until layout has resumed, so the sizes it measures are
                // the final ones.
                FitLists();
	            ResumeDrawing();
            }

            // The new editor is found by field name. Find with false searches only its direct
            // children, matching how focusedName was captured.
            var focused = EditorOf(focusedField);
            if (focused != null && focusedName != null)
                focused = focused.Controls.Find(focusedName, false).FirstOrDefault() ?? focused;

            // Focusing raises focus events, so updating marks them as programmatic, the same as
            // the rebuild itself.
            updating = true;
            try
            {
                focused?.Focus();
            }
            finally
            {
                updating = false;
            }
        }

        void SuspendDrawing() => WindowRedraw.Suspend(this);
        void ResumeDrawing() => WindowRedraw.Resume(this);

        void ShowHeaderAndHint()
        {
            var show = model != null && model.Objects.Count > 0;
            // The count header appears only when more than one object is selected; with one object
            // the panel is hidden.
            pnlHeader.Visible = show && model.Objects.Count > 1;
            lblName.Text = show ? model.CountText : string.Empty;
            lblEmpty.Visible = show && model.IsEmpty;
            lblEmpty.Text = Strings.BasicNoFields + " " + $"<href={EmptyLinkSource}>{Strings.BasicShowAdvanced}</href>";

            var hint = show ? model.HintText : null;
            pnlHint.Visible = hint != null;
            // The hint panel is hidden whenever the model gives no hint text.
            lblHint.Text = hint == null ? string.Empty : $"{hint} <href={HintLinkSource}>{Strings.BasicShowInAdvanced}</href>";
        }

        EditRelationshipViewModel relationshipEditor;
        /// <summary>
        /// The same view model is reused while it still edits this relationship. ClearFields drops
        /// it on every rebuild, so a new layout never inherits its state.
        /// </summary>
        EditRelationshipViewModel RelationshipEditorFor(SingleColumnRelationship relationship)
        {
            if (relationshipEditor?.Edits(relationship) != true)
                relationshipEditor = EditRelationshipViewModel.EditRelationship(relationship, false);
            return relationshipEditor;
        }

        DXErrorProvider relationshipChecks;

        // the message and weight that would be set on the control - the handle for testing
        // how a failed check is presented
        internal (string Message, ErrorType Weight) CheckOf(Control control) =>
            relationshipChecks != null ? (relationshipChecks.GetError(control), relationshipChecks.GetErrorType(control)) : (null, 0);

        /// <summary>
        /// Created lazily and registered with components, so it is disposed along with the form's
        /// other components.
        /// </summary>
        DXErrorProvider RelationshipChecks =>
            relationshipChecks ?? (relationshipChecks = new DXErrorProvider(components) { ContainerControl = this });

        void ClearFields()
        {
            relationshipEditor = null;
            relationshipChecks?.ClearErrors();

            // Editors are disposed before the bindings that reference them are dropped.
            // headedLists is cleared too, because its keys are those bindings.
            foreach (var binding in bindings)
                binding.Editor?.Dispose();
            bindings.Clear();
            headedLists.Clear();
            layoutRoot.Clear(true);
        }

        void AddSections()
        {
            // GroupBy keeps the order in which each section first appears among the fields, so
            // sections follow the model's field order.
            var groups = model.Fields.GroupBy(SectionOf).ToList();

            // a single unnamed section needs no headers
            if (groups is { Count: 1 } single && single[0] is { } only && only.Key == BasicSection.None)
            {
                var body = AddSectionBody(only.Key, LayoutVisibility.Always);
                foreach (var state in only)
                    AddField(state, body);
                return;
            }

            foreach (var group in groups)
            {
                var section = group.Key;

                // Separators go only between sections, so the first section starts flush at the
                // top.
                if (layoutRoot.Items.Count > 0)
                    layoutRoot.AddItem(new SimpleSeparator
                    {
                        Name = "sep" + section.ToString(),
                        Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 8, 2)
                    });

                var header = new SectionHeader(this, SectionText(section, group.First()))
                {
                    Name = "hdr" + section.ToString(),
                    Expanded = !CollapsedSections.Contains(section) && !model.StartsCollapsed(section),
                    Note = BasicHelp.SectionNote(section, model.Objects)
                };

                var headerItem = new LayoutControlItem
                {
                    Name = "lciHeader" + section.ToString(),
                    Control = header,
                    TextVisible = false,
                    Padding = new DevExpress.XtraLayout.Utils.Padding(0)
                };
                layoutRoot.AddItem(headerItem);
                SetControlHeight(headerItem, header.PreferredHeight);

                // A collapsed section's body is still built but hidden, so expanding it later
                // needs no rebuild.
                var sectionBody = AddSectionBody(section, header.Expanded ? LayoutVisibility.Always : LayoutVisibility.Never);
                foreach (var state in group)
                {
                    var binding = AddField(state, sectionBody);

                    // the section's partial count replaces the box list's own trailing header
                    // (its row count stays on the Add link)
                    if (IsListSection(section))
                        headedLists[binding] = header;
                }

                // Each iteration's foreach variables are captured separately, so every header
                // toggles its own section and body.
                header.Toggled += (_, _) => ToggleSection(section, header.Expanded, sectionBody);
            }
        }

        LayoutControlGroup AddSectionBody(BasicSection section, LayoutVisibility visibility)
        {
            var body = new LayoutControlGroup
            {
                Name = "grp" + section.ToString(),
                GroupBordersVisible = false,
                TextVisible = false,
                Padding = new DevExpress.XtraLayout.Utils.Padding(0),
                Spacing = new DevExpress.XtraLayout.Utils.Padding(0),
                Visibility = visibility
            };
            body.AppearanceItemCaption.Font = labelFont;
            body.AppearanceItemCaption.ForeColor = SecondaryTextColor;
            layoutRoot.AddItem(body);
            return body;
        }

        void ToggleSection(BasicSection section, bool expanded, LayoutControlGroup body)
        {
        // The user's choice is recorded first, so the next rebuild opens or closes the section the
        // same way.
        if (expanded) CollapsedSections.Remove(section); else CollapsedSections.Add(section);
            SuspendDrawing();
            try
            {
                body.Visibility = expanded ? LayoutVisibility.Always : LayoutVisibility.Never;
                // Lists are refitted only when the body appears; a hidden body needs no sizing.
                if (expanded) FitLists();
            }
            finally
            {
                ResumeDrawing();
            }
            // Raised after redraw resumes, so listeners see the final visibility.
            CollapsedSectionsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Looks the header up by name as NoteOf does and toggles it through the header. It does
        /// nothing when the section has no header.
        /// </summary>
        internal void ToggleSection(BasicSection section) =>
            (layoutControl.Controls.Find("hdr" + section.ToString(), true).FirstOrDefault() as SectionHeader)?.PerformToggle();
    }
}
