#nullable enable

using System.Drawing.Drawing2D;
using System.Globalization;
using DevExpress.XtraEditors;
using WelriTia.UI.Resources;
using WelriTia.UI.ViewModels;

namespace WelriTia.UI.Views;

internal partial class BasicPropertyForm
{
	/// <summary>
	/// A vertical list of rows, one line each, that can be selected, moved, renamed and removed,
	/// with an optional line below the rows that adds another.
	/// </summary>
	/// <remarks>
	/// Screen readers see the control as a list and each row as an item of it.
	/// </remarks>
	private sealed partial class RowList : Control
	{
		const TextFormatFlags MeasureFlags = TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix;
		const TextFormatFlags LineFlags = TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis
			| TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter;

		private readonly BasicPropertyForm form;
		private AddLink? add;
		private Func<IReadOnlyList<BasicPopupEntry>>? addEntries;
		private Action? addAction;
		private TextEdit? renameBox;
		private int selected, renaming = -1, hot = -1, pressed = -1, dropIndex = -1;
		private bool pressedRemove;
		private Point pressPoint;
		private bool indicateChanges;

		public IReadOnlyList<BasicListRow> Rows { get; private set; } = [];

		public RowList(BasicPropertyForm form, string name)
		{
			this.form = form;
			Name = name;

			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable
				| ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

			BackColor = Color.Transparent;
			TabStop = true;
			AccessibleRole = AccessibleRole.List;

			form.PassWheelToForm(this, null);
		}

		/// <summary>
		/// Whether the lines are numbered.
		/// </summary>
		public bool Numbered { get; init; }

		/// <summary>
		/// Whether double-clicking a line's name renames it.
		/// </summary>
		public bool Renamable { get; init; }

		/// <summary>
		/// Whether lines can be removed.
		/// </summary>
		public bool Removable { get; init; }

		/// <summary>
		/// An optional caption above the rows.
		/// </summary>
		public string? FirstCaption { get; init; }

		/// <summary>
		/// An optional caption below the rows.
		/// </summary>
		public string? LastCaption { get; init; }

		/// <summary>
		/// Whether the lines cannot be moved, renamed or removed.
		/// </summary>
		public bool ReadOnly { get; private set; }

		/// <summary>A row moved to another place.</summary>
		public event Action<int, int>? Moved;

		/// <summary>
		/// A row renamed: the position and the new name.
		/// </summary>
		public event Action<int, string>? Renamed;

		/// <summary>A row removed, the position given.</summary>
		public event Action<int>? Removed;

		/// <summary>Whether a row is being renamed.</summary>
		public bool IsRenaming => renaming >= 0;

		/// <summary>Whether a row is being moved.</summary>
		public bool IsDragging => dropIndex >= 0;

		private bool CanMove => !ReadOnly && Rows.Count > 1;

		/// <summary>
		/// Shows the rows. Renaming ends when the row being renamed is no longer there.
		/// </summary>
		public void Show(IReadOnlyList<BasicListRow> rows, bool showChanges, bool readOnly)
		{
			// This must run before Rows is replaced, since it compares the new row at the renamed
			// position with the old one. If another object sits there now, the typed name is
			// dropped without being committed.
			if (renaming >= 0 && (renaming >= rows.Count || rows[renaming].Object != Rows[renaming].Object))
			{
				EndRename(false);
			}

			Rows = rows;
			indicateChanges = showChanges;
			ReadOnly = readOnly;
			// On an empty list this gives 0, so selected is never negative; the Math.Max keeps
			// Math.Clamp from getting a minimum above its maximum, which throws.
			selected = Math.Clamp(selected, 0, Math.Max(0, rows.Count - 1));
			// An empty list turns hover off (-1).
			hot = Math.Min(hot, rows.Count - 1);

			AccessibilityObject.Name = AccessibleName;

			PerformLayout();
			Invalidate();
		}

		/// <summary>
		/// Offers the line that adds another row, running the action when pressed; <c>null</c>
		/// text hides it.
		/// </summary>
		public void ShowAdd(string? text, Action? action)
		{
			// The other overload clears addAction, so the action has to be set after it.
			ShowAdd(text, (Func<IReadOnlyList<BasicPopupEntry>>?)null);

			addAction = action;
		}

		/// <summary>
		/// Offers the line that adds another row, picking from the entries when pressed;
		/// <c>null</c> text hides it.
		/// </summary>
		public void ShowAdd(string? text, Func<IReadOnlyList<BasicPopupEntry>>? entries)
		{
			addEntries = entries;
			addAction = null;

			if (text is null)
			{
				add?.Dispose();
				add = null;
			}
			else
			{
				if (add is null)
				{
					// The high tab index keeps the add line after this control's other children in
					// tab order.
					add = new AddLink(form) { Name = $"{Name}Add", TabIndex = 10000 };
					add.Clicked += (_, _) => OpenAdd();

					Controls.Add(add);
				}

				add.Caption = text;
			}

			PerformLayout();
			Invalidate();
		}

		/// <summary>The line that sits below the rows.</summary>
		public AddLink? Add => add;

		/// <summary>The entries offered below the rows, evaluated as the picker opens.</summary>
		public IReadOnlyList<BasicPopupEntry> AddEntries => addEntries?.Invoke() ?? [];

		/// <summary>
		/// Runs the line that adds another row, as a click on it would.
		/// </summary>
		public void ClickAdd()
		{
			OpenAdd();
		}

		/// <summary>
		/// Opens the action of the line that adds another row: straight away when that is what
		/// pressing the link does, otherwise the link's entries as a picker.
		/// </summary>
		private void OpenAdd()
		{
			if (addAction is not null)
			{
				addAction();
				return;
			}

			if (AddEntries is { Count: > 0 } entries)
			{
				form.ShowPopup(add!, entries, add!.Caption, 0);
			}
		}

		/// <summary>
		/// Moves a row to a place in the list.
		/// </summary>
		public void MoveRow(int from, int to)
		{
			if (!CanMove || from < 0 || from >= Rows.Count)
			{
				return;
			}

			// Alt+Up on the first row asks for -1, which clamps to 0, equals from, and does
			// nothing.
			to = Math.Clamp(to, 0, Rows.Count - 1);

			if (to == from)
			{
				return;
			}

			// The selection follows the moved row.
			selected = to;

			Moved?.Invoke(from, to);
		}

		/// <summary>
		/// Renames the row as typed in; blank or unchanged names are ignored.
		/// </summary>
		public void Rename(int index, string? name)
		{
			if (!Renamable || ReadOnly || index < 0 || index >= Rows.Count)
			{
				return;
			}

			name = name?.Trim();

			if (!string.IsNullOrEmpty(name) && name != Rows[index].Name)
			{
				Renamed?.Invoke(index, name);
			}
		}

		/// <summary>
		/// Removes the row, keeping the selection on a neighbouring row.
		/// </summary>
		public void Remove(int index)
		{
			if (!Removable || ReadOnly || index < 0 || index >= Rows.Count)
			{
				return;
			}

			// With 5 rows, removing index 4 selects 3; removing index 2 keeps 2, the row that
			// moves up. Removing the only row gives Min(0, -1) = -1, which becomes 0.
			selected = Math.Max(0, Math.Min(index, Rows.Count - 2));

			Removed?.Invoke(index);
		}

		/// <summary>
		/// With a font height of 16: Pad 4, Gap 5, RowHeight 24, GlyphSize 10.
		/// </summary>
		private int Pad => Math.Max(3, form.Font.Height / 4);
		private int Gap => Math.Max(2, form.Font.Height / 3);

		private int RowHeight => form.Font.Height + Pad * 2;

		/// <summary>The height of a caption above or below the rows.</summary>
		private int CaptionHeight => form.labelFont.Height + 2;

		/// <summary>
		/// The side of an action's glyph. Smaller than the text so that the picture reads as a
		/// picture rather than as a letter.
		/// </summary>
		private int GlyphSize => Math.Max(8, form.Font.Height * 2 / 3);

		/// <summary>Where the rows start, below an optional caption.</summary>
		private int ListTop => FirstCaption is not null && Rows.Count > 0 ? CaptionHeight : 0;

		/// <summary>The height of the rows.</summary>
		private int ListHeight => Rows.Count == 0 ? 0 : Rows.Count * RowHeight + 2;

		/// <summary>Where the rows end.</summary>
		private int ListBottom => ListTop + ListHeight;

		/// <summary>Where the line that adds another row starts, below an optional caption.</summary>
		private int AddTop => ListBottom + (LastCaption is not null && Rows.Count > 0 ? CaptionHeight : 0)
			+ (Rows.Count > 0 ? Gap : 0);

		/// <summary>The height the rows are shown at once.</summary>
		public int PreferredHeight(int width) => Math.Max(1, AddTop
			+ (add is not null ? add.PreferredHeight : Rows.Count > 0 ? -Gap : 0));

		/// <summary>The box the rows are painted into, without the frame.</summary>
		private Rectangle ListBounds => new(0, ListTop, Math.Max(1, Width - 1),
			Math.Max(1, ListHeight - 1));

		/// <summary>A row, inside the frame.</summary>
		private Rectangle RowBounds(int index) => new(1, ListTop + 1 + index * RowHeight,
			Math.Max(1, Width - 2), RowHeight);

		private int RowAt(Point p)
		{
			if (Rows.Count == 0 || !ListBounds.Contains(p))
			{
				return -1;
			}

			// Example: ListTop 0 and RowHeight 24 put y = 25 in row 1 (the 1 skips the frame's top
			// line).
			var index = (p.Y - ListTop - 1) / RowHeight;

			return index >= 0 && index < Rows.Count ? index : -1;
		}

		/// <summary>
		/// Where a row's grip is drawn, against the row's start.
		/// </summary>
		private Rectangle GripBounds(int index)
		{
			var row = RowBounds(index);

			return new Rectangle(row.X + Pad, row.Y, GlyphSize / 2 + 2, row.Height);
		}

		/// <summary>The width the numbers of the rows take, wide enough for the last one.</summary>
		private int NumberWidth => Numbered
			? TextRenderer.MeasureText(Rows.Count.ToString(CultureInfo.CurrentCulture), form.labelFont, Size.Empty, TextFormatFlags.NoPadding).Width
			: 0;

		/// <summary>
		/// Where a row's name starts, to the right of its grip and its number.
		/// </summary>
		private int TextLeft(int index) => GripBounds(index).Right + Pad + (Numbered ? NumberWidth + Pad : 0);

		/// <summary>
		/// Whether a row's remove glyph is shown: on the focused row and the one under the mouse.
		/// </summary>
		private bool ShowsRemove(int index) => Removable && !ReadOnly && (index == hot || Focused && index == selected);

		/// <summary>
		/// Where a row's remove glyph is, at its end.
		/// </summary>
		private Rectangle RemoveBounds(int index)
		{
			var row = RowBounds(index);

			return new Rectangle(row.Right - Pad - GlyphSize, row.Y + (row.Height - GlyphSize) / 2, GlyphSize, GlyphSize);
		}

		/// <summary>
		/// Where a row's name is drawn, down to where its remove glyph starts.
		/// </summary>
		private Rectangle NameBounds(int index)
		{
			var row = RowBounds(index);
			var left = TextLeft(index);
			// Room for the remove glyph is kept whenever rows are removable, shown or not, so
			// names do not shift as the mouse moves.
			var right = (Removable ? RemoveBounds(index).X : row.Right) - Pad;

			return new Rectangle(left, row.Y, Math.Max(1, right - left), row.Height);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);

			// The add line is never wider than the control.
			add?.SetBounds(0, AddTop, Math.Min(add.PreferredWidth, Width), add.PreferredHeight);

			if (renaming >= 0 && renameBox is not null)
			{
				PlaceRenameBox();
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			PerformLayout();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// An empty list paints nothing, captions included; ListTop and AddTop also leave no
			// room for them then.
			if (Rows.Count == 0)
			{
				return;
			}

			var g = e.Graphics;

			if (FirstCaption is not null)
			{
				TextRenderer.DrawText(g, FirstCaption, form.labelFont, new Rectangle(0, 0, Width, CaptionHeight),
					form.SecondaryTextColor, LineFlags);
			}

			if (LastCaption is not null)
			{
				TextRenderer.DrawText(g, LastCaption, form.labelFont, new Rectangle(0, ListBottom, Width, CaptionHeight),
					form.SecondaryTextColor, LineFlags);
			}

			var box = ListBounds;

			using (var fill = new SolidBrush(form.FieldBackColor))
			{
				g.FillRectangle(fill, box);
			}

			for (var i = 0; i < Rows.Count; i++)
			{
				PaintRow(g, i);
			}

			// The frame is drawn after the rows so their fills do not cover it.
			using (var frame = new Pen(Focused ? form.LinkColor : form.BorderColor))
			{
				g.DrawRectangle(frame, box);
			}

			if (dropIndex >= 0)
			{
				// The line a dropped row would be put at.
				var y = ListTop + 1 + dropIndex * RowHeight;

				using var pen = new Pen(form.LinkColor, 2f);

				g.DrawLine(pen, box.X + 1, y, box.Right - 1, y);
			}
		}

		private void PaintRow(Graphics g, int index)
		{
			var row = Rows[index];
			var rect = RowBounds(index);

			// Hover and the keyboard selection share a shade a step off the field behind them.
			if (index == pressed && dropIndex >= 0
				|| index == hot && dropIndex < 0
				|| Focused && index == selected)
			{
				using var fill = new SolidBrush(Mix(form.TextColor, form.FieldBackColor,
					1, Focused && index == selected ? 6 : 10));

				g.FillRectangle(fill, rect);
			}

			if (index > 0)
			{
				using var pen = new Pen(form.SeparatorColor);

				g.DrawLine(pen, rect.X, rect.Y, rect.Right - 1, rect.Y);
			}

			if (CanMove)
			{
				DrawGrip(g, GripBounds(index), index == hot || index == pressed ? form.TextColor : form.SecondaryTextColor);
			}

			if (Numbered)
			{
				// Right-aligned.
				var number = new Rectangle(GripBounds(index).Right + Pad, rect.Y, NumberWidth, rect.Height);

				TextRenderer.DrawText(g, (index + 1).ToString(CultureInfo.CurrentCulture), form.labelFont, number,
					form.SecondaryTextColor, LineFlags | TextFormatFlags.Right);
			}

			var names = NameBounds(index);
			var font = row.IsCurrent ? form.headerFont : form.Font;

			// A long detail takes at most half of the room for the name.
			var detailWidth = row.Detail is null ? 0
				: Math.Min(names.Width / 2, TextRenderer.MeasureText(g, row.Detail, form.Font, Size.Empty, MeasureFlags).Width);

			// The change mark is drawn right after the name.
			var changeIcon = indicateChanges && row.IsChanged ? form.sharedResources1.GetImage(197) : null;
			var changeWidth = changeIcon is null ? 0 : form.labelFont.Height;
			var gap = detailWidth > 0 ? Pad * 2 : 0;
			var indicatorGap = changeWidth > 0 ? changeWidth + 4 : 0;
			var nameWidth = Math.Max(1, names.Width - detailWidth - gap - indicatorGap);

			// The name being typed into hides the row's copy, so the two do not show through
			// one another.
			if (index != renaming)
			{
				var shown = new Rectangle(names.X, names.Y, nameWidth, names.Height);

				TextRenderer.DrawText(g, row.Name, font, shown, form.TextColor, LineFlags);

				if (changeIcon is not null)
				{
					var width = TextRenderer.MeasureText(g, row.Name, font, Size.Empty, MeasureFlags).Width;
					// The mark follows the text's measured width, but stays inside the name's room
					// when the name is cut short.
					var left = names.X + Math.Min(nameWidth, width) + 4;
					var top = names.Y + (names.Height - changeWidth) / 2;

					g.DrawImage(changeIcon, left, top, changeWidth, changeWidth);
				}
			}

			if (row.Detail is not null)
			{
				TextRenderer.DrawText(g, row.Detail, form.Font, new Rectangle(names.Right - detailWidth, names.Y, detailWidth, names.Height),
					form.SecondaryTextColor, LineFlags | TextFormatFlags.Right);
			}

			if (ShowsRemove(index))
			{
				DrawRemove(g, RemoveBounds(index), form.SecondaryTextColor);
			}

			// The focus rectangle, unless a name is being typed into.
			if (Focused && index == selected && ShowFocusCues && renaming < 0)
			{
				ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(rect, -1, -1), form.TextColor,
					form.FieldBackColor);
			}
		}

		/// <summary>
		/// A move handle, six small circles.
		/// </summary>
		private void DrawGrip(Graphics g, Rectangle r, Color color)
		{
			// The grid is pitch + dot wide and 2 * pitch + dot tall; a font height of 16 gives dot
			// 2, pitch 4, a 6 by 10 grid.
			var dot = Math.Max(2f, form.Font.Height / 8f);
			var pitch = dot * 2f;
			var left = r.X + (r.Width - pitch - dot) / 2f;
			var top = r.Y + (r.Height - pitch * 2f - dot) / 2f;

			// The smoothing mode is put back afterwards, since the same Graphics paints the rest
			// of the list.
			var mode = g.SmoothingMode;
			g.SmoothingMode = SmoothingMode.AntiAlias;

			using var brush = new SolidBrush(color);

			for (var column = 0; column < 2; column++)
			{
				for (var row = 0; row < 3; row++)
				{
					g.FillEllipse(brush, left + column * pitch, top + row * pitch, dot, dot);
				}
			}

			g.SmoothingMode = mode;
		}

		/// <summary>
		/// A remove mark, a stroked cross.
		/// </summary>
		private void DrawRemove(Graphics g, Rectangle r, Color color)
		{
			var mode = g.SmoothingMode;
			g.SmoothingMode = SmoothingMode.AntiAlias;

			using var pen = new Pen(color, Math.Max(1.4f, form.Font.Height / 11f));

			var inset = r.Width / 5f;

			g.DrawLine(pen, r.X + inset, r.Y + inset, r.Right - inset, r.Bottom - inset);
			g.DrawLine(pen, r.Right - inset, r.Y + inset, r.X + inset, r.Bottom - inset);
			g.SmoothingMode = mode;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (pressed >= 0 && !pressedRemove && e.Button == MouseButtons.Left && CanMove)
			{
				// Moving starts once the pointer has strayed half as far as a drag.
				var drag = SystemInformation.DragSize;

				// Example: a drag size of 4 by 4 starts a move once the pointer is more than 2
				// pixels away.
				if (dropIndex < 0 && (Math.Abs(e.X - pressPoint.X) > drag.Width / 2
					|| Math.Abs(e.Y - pressPoint.Y) > drag.Height / 2))
				{
					dropIndex = pressed;
				}

				if (dropIndex >= 0)
				{
					// Counted from the middle of a row.
					var to = Math.Clamp((e.Y - ListTop - 1 + RowHeight / 2) / RowHeight, 0, Rows.Count);

					if (to != dropIndex)
					{
						dropIndex = to;

						Invalidate();
					}

					return;
				}
			}

			var row = RowAt(e.Location);

			if (row != hot)
			{
				hot = row;

				Invalidate();
			}

			Cursor = row >= 0 && ShowsRemove(row) && RemoveBounds(row).Contains(e.Location)
				? Cursors.Hand
				: row >= 0 && CanMove ? Cursors.SizeNS : Cursors.Default;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			if (hot >= 0)
			{
				hot = -1;

				Invalidate();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			var row = RowAt(e.Location);

			if (e.Button != MouseButtons.Left || row < 0)
			{
				// A gesture outside of a row goes to the form behind the list.
				form.Background_MouseDown(this, e);

				return;
			}

			// Pressing another row takes the name being typed.
			if (renaming >= 0)
			{
				EndRename(true);
			}

			Focus();

			selected = row;
			pressed = row;
			pressPoint = e.Location;
			pressedRemove = ShowsRemove(row) && RemoveBounds(row).Contains(e.Location);

			// A double click on the name is renaming, not the start of a drag.
			if (e.Clicks == 2 && !pressedRemove && Renamable && !ReadOnly && NameBounds(row).Contains(e.Location))
			{
				// Clearing the press keeps the following mouse moves from starting a drag.
				pressed = -1;

				BeginRename(row);
			}

			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			// The gesture is taken apart here, so the state is cleared whether or not it ends
			// inside the control.
			var started = pressed;
			var moved = dropIndex;
			var removed = pressedRemove;

			pressed = -1;
			dropIndex = -1;
			pressedRemove = false;

			Invalidate();

			if (started < 0 || e.Button != MouseButtons.Left)
			{
				return;
			}

			if (moved >= 0)
			{
				// A slot below the row being moved counts that row too, so one is taken off: row 1
				// dropped at slot 3 goes to 2. Slots started and started + 1 leave the row where
				// it is.
				MoveRow(started, moved > started ? moved - 1 : moved);
			}
			else if (removed && RemoveBounds(started).Contains(e.Location))
			{
				Remove(started);
			}
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged(e);

			// Losing the mouse capture cancels a move that is under way.
			if (!Capture && dropIndex >= 0)
			{
				pressed = -1;
				dropIndex = -1;

				Invalidate();
			}
		}

		/// <summary>
		/// Lets the arrows, Home and End through to <see cref="OnKeyDown"/>.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			// Modifiers are masked off, so Alt with an arrow also reaches OnKeyDown.
			return (keyData & Keys.KeyCode) switch
			{
				Keys.Up or Keys.Down or Keys.Home or Keys.End => true,
				_ => base.IsInputKey(keyData),
			};
		}

		/// <summary>
		/// Arrows, Home and End move the selection, F2 renames it, Delete removes it, Alt with an
		/// arrow moves the selected row, and Escape cancels a move.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			if (Rows.Count == 0)
			{
				return;
			}

			switch (e.KeyCode)
			{
				// The cases with Alt must come before the plain arrows, as the first matching case
				// is taken.
				case Keys.Up when e.Alt: MoveRow(selected, selected - 1); break;
				case Keys.Down when e.Alt: MoveRow(selected, selected + 1); break;
				case Keys.Up: SelectRow(selected - 1); break;
				case Keys.Down: SelectRow(selected + 1); break;
				case Keys.Home: SelectRow(0); break;
				case Keys.End: SelectRow(Rows.Count - 1); break;

				case Keys.F2 when Renamable && !ReadOnly: BeginRename(selected); break;
				// Remove checks on its own whether rows can be removed.
				case Keys.Delete: Remove(selected); break;

				case Keys.Escape when dropIndex >= 0:
					dropIndex = -1;
					pressed = -1;
					Capture = false;

					Invalidate();

					break;

				// Other keys return without being marked handled, so they go on as usual.
				default:
					return;
			}

			e.Handled = true;
			e.SuppressKeyPress = true;
		}

		/// <summary>
		/// Moves the selection and tells accessibility clients that the focused row changed.
		/// </summary>
		private void SelectRow(int index)
		{
			// Rows.Count - 1 is at least 0 here, because an empty list returned earlier.
			selected = Math.Clamp(index, 0, Rows.Count - 1);

			// The child id is the row index, which matches rows coming first among the accessible
			// children.
			AccessibilityNotifyClients(AccessibleEvents.Focus, selected);

			Invalidate();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);

			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);

			Invalidate();
		}

		/// <summary>
		/// Opens an editor over the name being renamed.
		/// </summary>
		private void BeginRename(int index)
		{
			if (index < 0 || index >= Rows.Count)
			{
				return;
			}

			if (renameBox is null)
			{
				renameBox = new TextEdit
				{
					Name = $"{Name}Rename",

					// Names the editor for screen readers.
					AccessibleName = Strings.BasicLevelName,
				};

				renameBox.KeyDown += (_, e) =>
				{
					// Enter takes the name, Escape forgets it.
					if (e.KeyCode is Keys.Enter or Keys.Escape)
					{
						e.SuppressKeyPress = true;
						EndRename(e.KeyCode == Keys.Enter);
						Focus();
					}
				};

				// Enter also ends up here when focus goes back to the list, but EndRename has
				// cleared renaming by then and returns early.
				renameBox.Leave += (_, _) => EndRename(true);

				Controls.Add(renameBox);
			}

			renaming = index;

			renameBox.Text = Rows[index].Name;

			PlaceRenameBox();

			renameBox.Visible = true;
			renameBox.Focus();
			renameBox.SelectAll();

			Invalidate();
		}

		/// <summary>
		/// Puts the rename editor over the row, left where the name starts.
		/// </summary>
		private void PlaceRenameBox()
		{
			var names = NameBounds(renaming);

			// The editor needs the height of its own text.
			var height = renameBox!.CalcBestSize().Height;

			// The editor starts half a pad left of the name and ends where the name's room ends.
			renameBox.SetBounds(names.X - Pad / 2, names.Y + (names.Height - height) / 2,
				names.Width + Pad / 2, height);
		}

		/// <summary>
		/// Takes the rename editor's text as the row's new name, or forgets it.
		/// </summary>
		private void EndRename(bool commit)
		{
			if (renaming < 0)
			{
				return;
			}

			var index = renaming;
			var text = renameBox!.Text;

			// Cleared before raising Renamed, so a second call from Leave and a handler that calls
			// Show both find no rename under way.
			renaming = -1;
			renameBox.Visible = false;

			Invalidate();

			if (commit)
			{
				Rename(index, text);
			}
		}

		protected override AccessibleObject CreateAccessibilityInstance() => new ListAccessibleObject(this);

		/// <summary>
		/// The list as handed over to a screen reader: every row, the add line and the
		/// name being typed into.
		/// </summary>
		private sealed class ListAccessibleObject(RowList list) : ControlAccessibleObject(list)
		{
			public override AccessibleRole Role => AccessibleRole.List;

			/// <summary>
			/// GetChild hands the children out in this order: rows, then the add line, then the
			/// rename editor.
			/// </summary>
			public override int GetChildCount() => list.Rows.Count + (list.add is not null ? 1 : 0)
				+ (list.renaming >= 0 ? 1 : 0);

			public override AccessibleObject? GetChild(int index)
			{
				if (index >= 0 && index < list.Rows.Count)
				{
					return new RowAccessibleObject(list, index);
				}
				index -= list.Rows.Count;

				if (list.add is not null)
				{
					// The add line takes the first index after the rows; the decrement moves the
					// rename editor to index 0.
					if (index-- == 0)
					{
						return list.add.AccessibilityObject;
					}
				}

				return list.renaming < 0 || index != 0
					? null
					: list.renameBox!.AccessibilityObject;
			}

			/// <summary>
			/// The selected row, rather than this list, holds the keyboard's focus.
			/// </summary>
			public override AccessibleObject? GetFocused() => list.Focused && list.Rows.Count > 0
				? new RowAccessibleObject(list, list.selected)
				: base.GetFocused();
		}

		/// <summary>
		/// A row as a screen reader sees it: its name, and its detail.
		/// </summary>
		private sealed partial class RowAccessibleObject(RowList list, int index) : AccessibleObject
		{
			private BasicListRow Row => list.Rows[index];

			public override string? Name => Row.Detail is null ? Row.Name : $"{Row.Name}, {Row.Detail}";

			public override AccessibleRole Role => AccessibleRole.ListItem;

			public override AccessibleObject Parent => list.AccessibilityObject;

			/// <summary>
			/// Row bounds are not shifted for scrolling; the list has none of its own.
			/// </summary>
			public override Rectangle Bounds => list.RectangleToScreen(list.RowBounds(index));
		}
	}
}
