/*
 * An owner-drawn list that shows autocomplete entries and paints each row itself. Assigning
 * AcItems rebuilds the underlying items, which hold only tooltips. OnDrawItem then reads the entry
 * at the same index to draw its text in filter-split segments, plus a type icon. The constructor
 * hides focus cues, CreateParams keeps the window from activating, and WndProc turns vertical
 * scroll messages into the public Scroll event.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SydeLor.Configuration;
using SydeLor.Features.AutoComplete;

namespace SydeLor.PopupControl
{
	public class AutoCompleteListView : ListView
	{
		public Control ReturnFocusTo { get; set; }

		public string FilterText { get; set; }

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern nint SendMessage(nint hWnd, int Msg, int wParam, int lParam);

		const int WM_CHANGEUISTATE = 0x127;
		const int UIS_SET = 1;
		const int UISF_HIDEFOCUS = 0x1;

		private System.Collections.Generic.IList<AutoCompleteItem> _acItems;
		public System.Collections.Generic.IList<AutoCompleteItem> AcItems
		{
			get => _acItems;
			set
			{
				// Assigning the same list instance does nothing, so entries added to or removed
				// from that list in place are not shown until a different instance is assigned.
				if (ReferenceEquals(value, _acItems))
				{
					return;
				}
				_acItems = value;
				BeginUpdate();
				Items.Clear();
				// Each item carries only a tooltip, and the drawn text comes from AcItems by
				// index, so Items and AcItems must stay the same length and order.
				Items.AddRange(_acItems.Select(i => new ListViewItem { ToolTipText = $"{i}{Environment.NewLine}{i.TooltipDescription}" }).ToArray());
				EndUpdate();
			}
		}

		public Color HighlightColor { get; set; } = SystemColors.Highlight;

		public Color HighlightTextColor { get; set; } = SystemColors.HighlightText;

		ListViewItem dummyItem = new();

		public AutoCompleteListView()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint
				| ControlStyles.OptimizedDoubleBuffer, true);

			SetStyle(ControlStyles.EnableNotifyMessage, true);

			FullRowSelect = true;
			OwnerDraw = true;
			// MakeLong puts UIS_SET in the low word and UISF_HIDEFOCUS in the high word, giving 1
			// | 0x10000 * 1 = 0x10001. Reading Handle here creates the window handle during
			// construction.
			SendMessage(Handle, WM_CHANGEUISTATE, MakeLong(UIS_SET, UISF_HIDEFOCUS), 0);
		}

		protected override void OnResize(EventArgs e)
		{
			if (Columns.Count > 0)
			{
				Columns[0].Width = ClientSize.Width;
			}
		}

		public IAutoCompleteSettings AutoCompleteSettings { get; set; }

		protected override void OnDrawItem(DrawListViewItemEventArgs e)
		{
			Font boldFont = new(Font, FontStyle.Bold);

			// A row counts as selected only when exactly one item is selected.
			var isSelected = SelectedIndices.Count == 1
				&& SelectedIndices[index: 0] == e.ItemIndex;

			var details = AcItems[e.ItemIndex];

			const int indent = 20;

			int columnX = indent;
			// The text area starts 20 px in, which leaves room for the icon drawn at the row's
			// left edge.
			var columnBounds = new Rectangle(columnX, e.Bounds.Y, ClientSize.Width - indent, e.Bounds.Height);

			// highlight selected item
			if (isSelected)
			{
				e.Graphics.FillRectangle(new SolidBrush(HighlightColor), columnBounds);
			}

			Color textColor = isSelected ? HighlightTextColor : ForeColor;

			int lastWidth = 0;
			columnBounds.X = columnX;

			details.CurrentFilterDetails.SplitText(
				details.DisplayText,
				FilterText,
				(text, highlight) =>
				{
					// Each segment starts where the previous one ended, using the width stored by
					// the previous callback.
					columnBounds.X += lastWidth;

					TextRenderer.DrawText(
						e.Graphics,
						text,
						highlight ? boldFont : Font,
						columnBounds,
						textColor,
						TextFormatFlags.EndEllipsis);

					var width = TextRenderer.MeasureText(text, highlight ? boldFont : Font).Width;

					// Non-empty segments advance by 7 px less than their measured width, so a 30
					// px segment moves the next one 23 px right.
					lastWidth = width + (width > 0 ? -7 : 0);

					return;
				});

			var bm = details.ItemType switch
			{
				AutoCompleteItemType.Function => Properties.Resources.Function,
				AutoCompleteItemType.Table => Properties.Resources.Table,
				AutoCompleteItemType.Column => Properties.Resources.Column,
				AutoCompleteItemType.Measure => Properties.Resources.Measure,
				AutoCompleteItemType.Variable => Properties.Resources.Variable,
				AutoCompleteItemType.Keyword => Properties.Resources.Keyword,
				AutoCompleteItemType.KPI => Properties.Resources.KPI,
				_ => null,
			};

			if (bm != null)
			{
				e.Graphics.DrawImage(bm, new Point(e.Bounds.X, e.Bounds.Y));
			}

			FullRowSelect = true;
		}

		protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
		{
			// In virtual mode, the tooltip item is built on demand in the same format the AcItems
			// setter uses.
			e.Item = new ListViewItem { ToolTipText = $"{AcItems[e.ItemIndex]}{Environment.NewLine}{AcItems[e.ItemIndex].TooltipDescription}" };
		}

		protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
		{
			e.DrawDefault = true;
			base.OnDrawColumnHeader(e);
		}

		private int MakeLong(int wLow, int wHigh)
		{
			short lowWord = IntLoWord(wLow);
			short highWord = IntLoWord(wHigh);
			// IntLoWord masks with short.MaxValue, so each half keeps only its lower 15 bits
			// before the high half is shifted up by 16.
			int product = 0x10000 * highWord;
			int mkLong = lowWord | product;
			return mkLong;
		}

		private short IntLoWord(int word)
		{
			return (short)(word & short.MaxValue);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
		}

		protected override bool ShowFocusCues => false;

		protected override CreateParams CreateParams
		{
			get
			{
				var ret = base.CreateParams;
				// With this extended style, clicking the list does not make it the active window.
				ret.ExStyle |= 0x08000000; // WS_EX_NOACTIVATE
				return ret;
			}
		}

		public event ScrollEventHandler Scroll;

		protected virtual void OnScroll(ScrollEventArgs e)
		{
			Scroll?.Invoke(this, e);
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);

			if (m.Msg == NativeConstants.WM_VSCROLL)
			{
				// The low word of wParam holds the scroll request code. The new position is not
				// read and is reported as 0.
				OnScroll(new ScrollEventArgs((ScrollEventType)(m.WParam.ToInt32() & 0xFFFF), 0));
			}
		}
	}
}
