/*
 * Builds the native controls that a basic property form uses for list fields, label fields, button
 * fields and expression-box columns. RowListBinding wraps a RowList and turns its move, rename and
 * remove events into BasicFormModel calls through form.TryWrite. Each call resolves the event's
 * index against State.ListRows at the moment it fires. LabelBinding and ButtonBinding each show
 * one control, and the button raises the form's OpenViewRequested. BoxList keeps one ExpressionBox
 * per row: it reuses boxes, disposes extras, stacks them top to bottom with a font-derived gap and
 * puts an optional AddLink last. ExpressionBox paints its own label, frame, excerpt, language tag
 * and expand glyph, and works out its height from a given width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using WelriTia.TOMWrapper;
using WelriTia.UI.ViewModels;
using WelriTia.UI.Views;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// The form-controls rendering of the basic property form: a native control per field,
    /// or the ordinary text-box editor for a TextBoxes form. Every access to the model goes
    /// through the checked calls.
    /// </summary>
    internal partial class BasicPropertyForm : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>A list binding: the model owns the order, the control shows it.</summary>
        private sealed partial class RowListBinding : FittedListBinding
        {
            /// <summary>
            /// Precedence lists show unnumbered rows that cannot be renamed or removed, with first
            /// and last captions at the ends. Every other editor gets numbered, renamable,
            /// removable rows and no end captions.
            /// </summary>
            public RowListBinding(BasicPropertyForm form, BasicFieldState state) : base(form, state)
            {
                precedence = state.Editor == BasicEditor.PrecedenceList;
                // The accessible hint picks the level hint or the calculation-item hint, and any
                // other editor falls through to the precedence hint.
                list = new RowList(form, "edit" + state.Field.Name)
                {
                    Numbered = !precedence,
                    Renamable = !precedence,
                    Removable = !precedence,
                    FirstCaption = precedence ? Resources.Strings.BasicPrecedenceFirst : null,
                    LastCaption = precedence ? Resources.Strings.BasicPrecedenceLast : null,
                    AccessibleName = state.Label,
                    AccessibleDescription = state.Editor == BasicEditor.LevelList ? Resources.Strings.BasicLevelsHint
                        : state.Editor == BasicEditor.ItemList ? Resources.Strings.BasicCalculationItemsHint
                        : Resources.Strings.BasicPrecedenceHint,
                };
                // The list reports positions, not rows, so each handler looks the row up in
                // State.ListRows when the event fires. This only holds while the list shows rows
                // in the same order as State.ListRows, and Show passes that list directly.
                list.Moved += (from, to) => form.TryWrite(() => BasicFormModel.MoveRow(State, State.ListRows[from], to));
                list.Renamed += (index, name) => form.TryWrite(() => BasicFormModel.RenameRow(State, State.ListRows[index], name));
                list.Removed += index => form.TryWrite(() => BasicFormModel.RemoveRow(State, State.ListRows[index]));
                // Row additions or removals change the list's size, so a size change asks the host
                // to refit this field's row height.
                list.SizeChanged += (_, _) => RequestFit();
                // Show runs last, after every handler is attached, so the first display already
                // reflects the state.
                Show();
            }

            protected override Control ListControl => list;

            /// <summary>
            /// The height depends on width because the list wraps, so it is asked of the list for
            /// each candidate width.
            /// </summary>
            protected override int ListHeight(int width) => list.PreferredHeight(width);

            public override RowList OrderedList => list;

            /// <summary>
            /// Builds a new name list on every read: a snapshot of the model's order, not a live
            /// view.
            /// </summary>
            public override IReadOnlyList<string> RowNames => State.ListRows.Select(r => r.Name).ToList();

            /// <summary>
            /// An open inline name field or a row being dragged: the list mutates only at
            /// commit, so refreshes are held until it settles.
            /// </summary>
            public override bool HasPendingEdit => list.IsRenaming || list.IsDragging;

            protected override void Show()
            {
                // The change markers follow the form-wide showChangeIndicators setting, and the
                // read-only flag comes from the field state.
                list.Show(State.ListRows, Form.showChangeIndicators, State.IsReadOnly);
                // A calculation group can always add an item unless read-only; in that case a null
                // caption is passed in place of the add text.
                if (State.Editor == BasicEditor.ItemList)
                {
                    // A calculation group's items: a name, an ordering and no per-item actions.
                    list.ShowAdd(State.IsReadOnly ? null : Resources.Strings.BasicAddCalculationItem,
                        Form.AddCalculationItem);
                }
                else
                {
                    // Only an editable level list with at least one option offers an add entry.
                    // Precedence lists and read-only or option-less level lists pass a null
                    // caption.
                    list.ShowAdd(State.Editor == BasicEditor.LevelList && !State.IsReadOnly && State.Options.Count > 0
                        ? Resources.Strings.BasicAddLevel : null, AddEntries);
                }
                // Refit after every show, since the row count and add control may both have
                // changed height.
                RequestFit();
            }

            /// <summary>
            /// Makes one popup entry per option, and clicking one adds that option as a level
            /// through TryWrite. Each option's Value is cast to Column when clicked, so a value of
            /// any other type throws there.
            /// </summary>
            private IReadOnlyList<BasicPopupEntry> AddEntries()
            {
                var entries = State.Options.Select(o => new BasicPopupEntry(o.Text, null, null, () =>
                    Form.TryWrite(() => Form.model.AddLevel(State, (Column)o.Value)))).ToList();
                // The text-less footer hint is appended only when real entries exist, so an empty
                // option set yields an empty list rather than a lone footer.
                if (entries.Count > 0)
                    entries.Add(new BasicPopupEntry(null, Resources.Strings.BasicAddLevelFooter, null, null));
                return entries;
            }
        }

        /// <summary>
        /// A label field, and the header of a combined section: the facet name in bold on the
        /// section's own colour band.
        /// </summary>
        private sealed class LabelBinding : FieldBinding
        {
            private readonly DevExpress.XtraEditors.LabelControl label;

            public LabelBinding(BasicPropertyForm form, BasicFieldState state) : base(form, state)
            {
                // AutoSizeMode None leaves the size to the layout; long text wraps and then ends
                // in an ellipsis.
                label = new DevExpress.XtraEditors.LabelControl()
                {
                    Name = "edit" + state.Field.Name,
                    AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None,
                    AccessibleName = state.Label,
                };
                label.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
                label.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
                // Clicks on the label go to the form's background handler, like clicks on other
                // non-editing areas.
                label.MouseDown += form.Background_MouseDown;
                Show();
            }

            public override Control Editor => label;

            /// <summary>
            /// One text line plus four pixels; a font height of 15 gives a fixed row of 19.
            /// </summary>
            public override int? FixedHeight => Form.Font.Height + 4;

            protected override void Show()
            {
                // A non-string value gives a null text.
                label.Text = State.Value as string;
                // The tooltip shows the text alone when EmptyText is null or empty; otherwise it
                // adds EmptyText on a second line.
                label.ToolTip = string.IsNullOrEmpty(State.EmptyText) ? label.Text : label.Text + Environment.NewLine + State.EmptyText;
            }

            public override void PaintChanged(Color backColor, Color foreColor) { }   // plain text; nothing to recolour
        }

        /// <summary>
        /// A macro field (command, translations, perspectives, measure groups), or a whole-object
        /// editor's button in a combined section: a button that opens the checked view.
        /// </summary>
        private sealed class ButtonBinding : FieldBinding
        {
            private readonly DevExpress.XtraEditors.SimpleButton button;

            public ButtonBinding(BasicPropertyForm form, BasicFieldState state) : base(form, state)
            {
                button = new DevExpress.XtraEditors.SimpleButton()
                {
                    Name = "edit" + state.Field.Name,
                    Text = state.Label,
                    AccessibleName = state.Label,
                };
                // Image 30 of the shared collection is used for a PartitionQuery field and image
                // 35 for every other kind, resized to the collection's own image size.
                var icons = form.sharedResources1;
                var size = icons.ImageSize;
                System.Drawing.Bitmap icon = Utils.ImageUtils.ResizeImage(icons.GetImage(
                    state.Field.Kind == BasicFieldKind.PartitionQuery ? 30 : 35), size.Width, size.Height);
                button.ImageOptions.Image = icon;
                // The resized bitmap is a new object held only by the button, so it is disposed
                // together with the button.
                button.Disposed += (_, _) => icon.Dispose();
                button.Click += (_, _) => Open();
                Show();
            }

            public override Control Editor => button;

            /// <summary>
            /// In a combined section the button takes its natural size rather than filling
            /// the row, its action text showing alongside where the form has room.
            /// </summary>
            public override void AddTo(DevExpress.XtraLayout.LayoutControlGroup group)
            {
                // The base call must run first, because it creates Item. The layout caption is
                // then hidden because the button already carries the label.
                base.AddTo(group);
                Item.TextVisible = false;
                FitButton();
            }

            private void FitButton()
            {
                // Item is still null when the constructor's Show runs, so fitting waits until
                // AddTo.
                if (Item is null) return;
                // Setting the minimum and maximum to the same best size pins the layout item to
                // the button's natural size.
                var size = button.CalcBestSize();
                Item.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
                Item.ControlMinSize = size;
                Item.ControlMaxSize = size;
            }

            /// <summary>
            /// Every index opens the same view, since a button field has only one action.
            /// </summary>
            public override void Click(int index) => Open();

            /// <summary>
            /// The request carries the field kind and the first of the model's objects, so at least
            /// one object must be loaded. With no subscriber, nothing happens.
            /// </summary>
            private void Open() => Form.OpenViewRequested?.Invoke(Form, new BasicViewRequest(State.Field.Kind, Form.model.Objects[0]));

            protected override void Show()
            {
                // A new caption changes the button's best size, so the item is refitted each time.
                button.Text = State.Label;
                FitButton();
            }

            public override void PaintChanged(Color backColor, Color foreColor) { }
        }

        #region List controls

        /// <summary>
        /// A column of expression boxes, with an optional add link beneath them.
        /// </summary>
        private sealed class BoxList : Control
        {
            private readonly BasicPropertyForm form;
            private readonly Action<int> clicked;
            /// <summary>
            /// Kept parallel to Rows, so box i always shows Rows[i].
            /// </summary>
            private readonly List<ExpressionBox> boxes = new();
            private AddLink add;
            /// <summary>
            /// Held as a function so the entries are built when the link opens, not when it is
            /// shown.
            /// </summary>
            private Func<IReadOnlyList<BasicPopupEntry>> addEntries;

            public IReadOnlyList<BasicBoxRow> Rows { get; private set; } = Array.Empty<BasicBoxRow>();

            public BoxList(BasicPropertyForm form, string name, Action<int> clicked)
            {
                this.form = form;
                this.clicked = clicked;
                Name = name;
                // The control paints itself over a transparent background, double-buffered, and
                // repaints on resize.
                SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                    | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                    | ControlStyles.SupportsTransparentBackColor, true);
                BackColor = Color.Transparent;
                TabStop = false;
                MouseDown += form.Background_MouseDown;    // clicks between the boxes still field focus
                form.PassWheelToForm(this);
            }

            public IReadOnlyList<ExpressionBox> Boxes => boxes;

            /// <summary>Shown where there are no boxes; supplied by the binding.</summary>
            public string EmptyText { get; set; }

            /// <summary>
            /// Brings the box count in line with the row count, removing or adding only at the end.
            /// For example, five boxes and three rows disposes boxes 4 and 3; one box and three
            /// rows creates boxes 1 and 2 with TabIndex 1 and 2.
            /// </summary>
            public void Show(IReadOnlyList<BasicBoxRow> rows, bool indicateChanges)
            {
                Rows = rows;
                while (boxes.Count > rows.Count)
                {
                    boxes[boxes.Count - 1].Dispose();
                    boxes.RemoveAt(boxes.Count - 1);
                }
                while (boxes.Count < rows.Count)
                {
                    int index = boxes.Count;
                    var box = new ExpressionBox(form) { Name = Name + "Box" + index, TabIndex = index };
                    // The captured index stays valid because boxes are only ever added and removed
                    // at the end, so the click reports its row's position.
                    box.Clicked += (_, _) => clicked(index);
                    boxes.Add(box);
                    Controls.Add(box);
                }
                for (int i = 0; i < rows.Count; i++)
                    boxes[i].Show(rows[i], indicateChanges && rows[i].IsChanged);
                PerformLayout();
                Invalidate();
            }

            /// <summary>
            /// A null text removes and disposes the add link. Any other text creates it once and
            /// updates its caption.
            /// </summary>
            public void ShowAdd(string text, Func<IReadOnlyList<BasicPopupEntry>> entries)
            {
                addEntries = entries;
                if (text is null)
                {
                    add?.Dispose();
                    add = null;
                }
                else
                {
                    if (add is null)
                    {
                        // TabIndex 10000 places the link after the boxes, whose tab indexes run
                        // from zero upward.
                        add = new AddLink(form) { Name = Name + "Add", TabIndex = 10000 };
                        add.Clicked += (_, _) => OpenAdd();
                        Controls.Add(add);
                    }
                    add.Caption = text;
                }
                PerformLayout();
                Invalidate();
            }

            /// <summary>The add control, kept for the whole-page binding to lay against its sections.</summary>
            public AddLink Add => add;

            /// <summary>The add control's entries, resolved where it opens.</summary>
            public IReadOnlyList<BasicPopupEntry> AddEntries => addEntries?.Invoke() ?? Array.Empty<BasicPopupEntry>();

            private void OpenAdd()
            {
                // With no entries the click does nothing, rather than opening an empty popup.
                var entries = AddEntries;
                if (entries.Count > 0)
                    form.ShowPopup(add, entries, add.Caption, 0);
            }

            /// <summary>
            /// A third of the font height with a floor of 2; a font height of 15 gives a gap of 5.
            /// </summary>
            private int Gap => Math.Max(2, form.Font.Height / 3);

            /// <summary>
            /// Each box adds its height plus one gap, and the trailing term then depends on what
            /// follows. An add link adds its own height. Otherwise the last gap is taken back, or
            /// an empty list with EmptyText reserves one text line plus four. The result is never
            /// below 1. Two 40-pixel boxes with a gap of 5 and no link give 40+5+40+5-5 = 85.
            /// </summary>
            public int PreferredHeight(int width) =>
                Math.Max(1, boxes.Sum(b => b.HeightFor(width) + Gap)
                    + (add is not null ? add.PreferredHeight
                       : boxes.Count > 0 ? -Gap                       // no trailing gap beneath the last box
                       : EmptyText is not null ? form.Font.Height + 4 : 0));

            protected override void OnLayout(LayoutEventArgs levent)
            {
                base.OnLayout(levent);
                // Boxes stack from the top at full width, each followed by a gap. The add link
                // sits after the last gap at its preferred width, capped at the control's width.
                int y = 0;
                foreach (var box in boxes)
                {
                    int h = box.HeightFor(Width);
                    box.SetBounds(0, y, Width, h);
                    y += h + Gap;
                }
                add?.SetBounds(0, y, Math.Min(add.PreferredWidth, Width), add.PreferredHeight);
            }

            protected override void OnSizeChanged(EventArgs e)
            {
                base.OnSizeChanged(e);
                // Box heights depend on width, so any resize lays them out again.
                PerformLayout();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                // The empty text is drawn only when there are no boxes and no add link, which is
                // the same case PreferredHeight reserves a line for.
                if (boxes.Count == 0 && add is null && EmptyText is not null)
                    TextRenderer.DrawText(e.Graphics, EmptyText, form.Font, ClientRectangle,
                        form.SecondaryTextColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
        }

        /// <summary>
        /// A rename convention's excerpt box with its action label: a raised square in the field
        /// colour, language tag and icon in the top-right corner.
        /// </summary>
        private sealed class ExpressionBox : Control
        {
            private const TextFormatFlags CodeFlags = TextFormatFlags.WordBreak | TextFormatFlags.ExpandTabs
                | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding;
            private readonly BasicPropertyForm form;
            private const int PlaceholderLines = 3;
            /// <summary>Mnemonics off — a caption's ampersands are literal text.</summary>
            private const TextFormatFlags PlaceholderFlags = TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix
                | TextFormatFlags.TextBoxControl | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding;
            /// <summary>
            /// Null until the first Show; painting does nothing until then.
            /// </summary>
            private BasicBoxRow row;
            private bool changed, hot, pressed;

            public ExpressionBox(BasicPropertyForm form)
            {
                this.form = form;
                SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                    | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.Selectable
                    | ControlStyles.SupportsTransparentBackColor, true);
                BackColor = Color.Transparent;
                TabStop = true;
                AccessibleRole = AccessibleRole.PushButton;
                form.PassWheelToForm(this);
            }

            public event EventHandler Clicked;

            public string Excerpt => row?.Excerpt;

            /// <summary>Shows the given row, marking it where it has changed.</summary>
            public void Show(BasicBoxRow newRow, bool isChanged)
            {
                row = newRow;
                changed = isChanged;
                // Without an action text, the accessible name is formatted from the row's name.
                AccessibleName = newRow.ActionText ?? string.Format(Resources.Strings.BasicOpenExpression, newRow.Name);
                AccessibleDescription = newRow.Excerpt ?? EmptyText;
                // The tooltip is registered with the shared default controller, so Dispose
                // unregisters this control from it.
                DevExpress.Utils.ToolTipController.DefaultController.SetToolTip(this,
                    newRow.ToolTip ?? Resources.Strings.BasicEditInExpressionEditor);
                Invalidate();
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                    DevExpress.Utils.ToolTipController.DefaultController.RemoveClientControl(this);
                base.Dispose(disposing);
            }

            /// <summary>
            /// Sizes scale with the form's font. A font height of 16 gives a Pad of 4 and an
            /// IconSize of 12.
            /// </summary>
            private int Pad => Math.Max(3, form.Font.Height / 4);
            private int IconSize => Math.Max(10, form.Font.Height * 3 / 4);
            private int LineHeight => form.codeFont.Height;

            /// <summary>The label row's height; zero where the box has no name.</summary>
            private int LabelHeight => string.IsNullOrEmpty(row?.Name) ? 0 : form.labelFont.Height + 1;
            /// <summary>
            /// These fallbacks apply only before any row is shown: the model's default excerpt
            /// lines, a tag shown, and no language.
            /// </summary>
            private int MaxLines => row?.MaxLines ?? BasicFormModel.ExcerptLines;
            private bool Tagged => row?.Tagged ?? true;
            private string Language => BasicHelp.LanguageName(row?.Language ?? ExpressionPropertyType.None);
            private string EmptyText => row?.Placeholder ?? string.Format(Resources.Strings.BasicExpressionNotSet, Language);
            private Size TagSize => new(TextRenderer.MeasureText(Language, form.labelFont,
                Size.Empty, TextFormatFlags.NoPadding).Width + Pad * 2, form.labelFont.Height + 2);
            /// <summary>
            /// Width kept clear at the right for the tag and the icon. With a Pad of 4, a tag 30
            /// wide and an icon of 12, that is 8 + 34 + 12 + 4 = 58.
            /// </summary>
            private int Reserve => Pad * 2 + (Tagged ? TagSize.Width + Pad : 0) + IconSize + Pad;
            /// <summary>The box proper, beneath its label — at its full, unstretched width.</summary>
            private Rectangle BoxBounds(int width, int height) =>
                new(0, LabelHeight, Math.Max(1, width - 1), Math.Max(1, height - LabelHeight - 1));
            /// <summary>An empty box keeps room for a handful of lines, so placeholder text never clips.</summary>
            private int PlaceholderHeight(int textWidth) =>
                Math.Min(PlaceholderLines * form.Font.Height, TextRenderer.MeasureText(EmptyText, form.Font,
                    new Size(textWidth, int.MaxValue), PlaceholderFlags).Height);
            /// <summary>
            /// The box width less its left border, the left pad and the right-hand reserve, never
            /// below 1.
            /// </summary>
            private int TextWidth(Rectangle box) => Math.Max(1, box.Width - 1 - Pad - Reserve);
            /// <summary>
            /// Rounds the measured height up to whole code lines. A measured height of 50 with
            /// 16-pixel lines gives (50 + 15) / 16 = 4.
            /// </summary>
            private int Lines(int textWidth) => Excerpt is null ? 1
                : Math.Max(1, (TextRenderer.MeasureText(Excerpt, form.codeFont, new Size(textWidth, int.MaxValue),
                    CodeFlags).Height + LineHeight - 1) / LineHeight);

            public int HeightFor(int width)
            {
                // Only the width matters to the text measurement, so a minimal height is passed to
                // get the box's x, y and width.
                var box = BoxBounds(width, LabelHeight + 2);
                // With an excerpt, the height is its line count capped at MaxLines times the line
                // height; without one, it is the placeholder's height.
                int excerpt = Excerpt is null ? PlaceholderHeight(TextWidth(box))
                    : Math.Min(MaxLines, Lines(TextWidth(box))) * LineHeight;
                // The content is as tall as the tallest of text, tag and one font line, plus the
                // label row, padding on both sides and two border pixels.
                return box.Y + Math.Max(Math.Max(excerpt, TagSize.Height), form.Font.Height) + Pad * 2 + 2;
            }

            private Rectangle Box => BoxBounds(Width, Height);

            protected override void OnPaint(PaintEventArgs e)
            {
                if (row is null) return;
                var g = e.Graphics;
                var box = Box;
                int top = box.Y + 1 + Pad;
                // The change icon appears only on changed rows. It is sized to the label row and
                // drawn just after the measured name text, so it needs a label to be shown.
                var icon = changed ? form.sharedResources1.GetImage(197) : null;
                int iconSize = icon is null ? 0 : LabelHeight;
                // The label rectangle leaves room at its right for the change icon.
                var labelRect = new Rectangle(0, 0, Math.Max(0, Width - iconSize - 4), LabelHeight);
                if (LabelHeight > 0)
                    TextRenderer.DrawText(g, row.Name, form.labelFont, labelRect, form.SecondaryTextColor,
                        TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
                if (icon is not null && LabelHeight > 0)
                {
                    int right = Math.Min(labelRect.Right, TextRenderer.MeasureText(g, row.Name, form.labelFont,
                        labelRect.Size, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding).Width) + 4;
                    g.DrawImage(icon, right, 0, iconSize, iconSize);
                }

                var back = form.FieldBackColor;
                // Hover or focus both raise the box, turning the frame and expand glyph to the
                // link colour.
                bool raised = hot || Focused;
                using (var brush = new SolidBrush(back)) g.FillRectangle(brush, box);
                using (var pen = new Pen(raised ? form.LinkColor : form.BorderColor))
                {
                    if (Excerpt is null) pen.DashStyle = DashStyle.Dash;     // empty until clicked: invitation, not value
                    g.DrawRectangle(pen, box);
                }

                // Text starts inside the border and pad, and stops short of the tag and icon
                // reserve.
                var textRect = new Rectangle(box.X + 1 + Pad, top, TextWidth(box), box.Bottom - Pad - top);
                if (Excerpt is null)
                    TextRenderer.DrawText(g, EmptyText, form.Font,
                        new Rectangle(textRect.X, textRect.Y, textRect.Width, PlaceholderHeight(textRect.Width)),
                        form.SecondaryTextColor, PlaceholderFlags);
                else
                {
                    // An over-long excerpt reads through the fade rather than clipping mid-letter.
                    int lines = Lines(textRect.Width);
                    // The drawn rectangle is cut to at most MaxLines lines, so longer text is
                    // clipped at a line boundary.
                    var visible = new Rectangle(textRect.X, textRect.Y, textRect.Width, Math.Min(MaxLines, lines) * LineHeight);
                    TextRenderer.DrawText(g, Excerpt, form.codeFont, visible, form.TextColor,
                        CodeFlags);
                    // Only text longer than MaxLines gets the fade: a gradient from transparent to
                    // the field colour over its last visible line.
                    if (lines > MaxLines)
                    {
                        using var fade = new LinearGradientBrush(
                            new RectangleF(visible.X, visible.Bottom - LineHeight - 1, visible.Width, LineHeight + 1),
                            Color.FromArgb(0, back), back, LinearGradientMode.Vertical);
                        g.FillRectangle(fade, visible.X, visible.Bottom - LineHeight, visible.Width, LineHeight);
                    }
                }

                // The tag and icon, top-right, inside the box.
                var iconRect = new Rectangle(box.Right - Pad - IconSize, top + (TagSize.Height - IconSize) / 2, IconSize, IconSize);
                if (Tagged)
                {
                    var tag = new Rectangle(iconRect.X - Pad - TagSize.Width, top, TagSize.Width, TagSize.Height);
                    using (var pen = new Pen(form.BorderColor))
                        g.DrawRectangle(pen, tag.X, tag.Y, tag.Width - 1, tag.Height - 1);
                    TextRenderer.DrawText(g, Language, form.labelFont, tag, form.SecondaryTextColor,
                        TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPadding);
                }
                DrawExpand(g, iconRect, raised ? form.LinkColor : form.SecondaryTextColor,
                    Math.Max(1.4f, form.Font.Height / 11f));

                // The focus rectangle sits two pixels inside the frame and is drawn only when the
                // system asks for focus cues.
                if (Focused && ShowFocusCues)
                    ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(box, -2, -2), form.TextColor, back);
            }

            /// <summary>Drawn, not font-dependent: a corner arrow could render as tofu in the
            /// user's font — a diagonal arrow out of a two-quadrant square.</summary>
            private static void DrawExpand(Graphics g, Rectangle r, Color color, float width)
            {
                // A 12-pixel icon gives a scale of 0.75, mapping grid point 16 to 12 pixels.
                float scale = r.Width / 16f;    // drawn on the 16-unit glyph grid
                PointF At(float x, float y) => new(r.X + x * scale, r.Y + y * scale);
                // The smoothing mode is saved and restored, so the anti-aliasing does not leak
                // into later drawing on the same Graphics.
                var mode = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                using var pen = new Pen(color, width)
                { StartCap = LineCap.Round, EndCap = LineCap.Round, LineJoin = LineJoin.Round };
                g.DrawLines(pen, [At(9.5f, 2.5f), At(13.5f, 2.5f), At(13.5f, 6.5f)]);     // top-right quadrant opens
                g.DrawLine(pen, At(13.5f, 2.5f), At(9f, 7f));                              // out to the box's corner
                g.DrawLines(pen, [At(6.5f, 13.5f), At(2.5f, 13.5f), At(2.5f, 9.5f)]);      // bottom-left quadrant opens
                g.DrawLine(pen, At(2.5f, 13.5f), At(7f, 9f));                              // out to the corner
                g.SmoothingMode = mode;
            }

            private void SetHot(bool value)
            {
                // Repaints and cursor changes happen only when the state actually flips, not on
                // every mouse move.
                if (hot == value) return;
                hot = value;
                Cursor = value ? Cursors.Hand : Cursors.Default;
                Invalidate();
            }

            /// <summary>
            /// Only the box proper counts as hot, not the label row above it.
            /// </summary>
            protected override void OnMouseMove(MouseEventArgs e) { base.OnMouseMove(e); SetHot(Box.Contains(e.Location)); }
            protected override void OnMouseLeave(EventArgs e) { base.OnMouseLeave(e); SetHot(false); }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                // Only a single left click inside the box arms a press; anything else goes to the
                // form's background handler.
                pressed = e.Button == MouseButtons.Left && e.Clicks == 1 && Box.Contains(e.Location);
                if (!pressed) form.Background_MouseDown(this, e);    // other buttons fall through to the form
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                // Fires only when the left button is released inside the box after an armed press,
                // so dragging out cancels. The flag is cleared either way.
                bool fire = pressed && e.Button == MouseButtons.Left && Box.Contains(e.Location);
                pressed = false;
                if (fire) Clicked?.Invoke(this, EventArgs.Empty);
            }

            protected override void OnKeyDown(KeyEventArgs e)
            {
                // Enter and Space both activate the box, just as a click does.
                if (e.KeyCode is Keys.Enter or Keys.Space)
                {
                    e.Handled = true;                        // no stray beep
                    Clicked?.Invoke(this, EventArgs.Empty);
                }
                base.OnKeyDown(e);
            }

            /// <summary>
            /// Claiming Enter as an input key lets it reach OnKeyDown instead of being taken by
            /// dialog key processing.
            /// </summary>
            protected override bool IsInputKey(Keys keyData) => keyData == Keys.Enter || base.IsInputKey(keyData);
            /// <summary>
            /// Focus changes repaint the box, since the raised frame and the focus rectangle depend
            /// on focus.
            /// </summary>
            protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
            protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

            protected override AccessibleObject CreateAccessibilityInstance() => new BoxAccessibleObject(this);

            private sealed class BoxAccessibleObject(ExpressionBox box) : ControlAccessibleObject(box)
            {
                /// <summary>
                /// Assistive tools' default action raises the same Clicked event as a mouse click
                /// or a key.
                /// </summary>
                public override void DoDefaultAction() => box.Clicked?.Invoke(box, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The add control: a link-painted hand line, highlighted on hover, pressed down on
        /// click and opening its (possibly two-part) catalogue — the dialogue's add button, in
        /// controls.
        /// </summary>
        private sealed partial class AddLink : Control
        {
            private readonly BasicPropertyForm form;
            /// <summary>
            /// Hover and press flags for the link, named as in ExpressionBox.
            /// </summary>
            private bool hot, pressed;
        }

        #endregion
    }
}
