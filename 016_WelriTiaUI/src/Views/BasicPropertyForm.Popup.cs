/*
 * Exposes a popup's entries to screen readers: the content object reports one child per entry, and
 * each child reads its entry and layout by index on every query, so it follows whatever the
 * content holds at that moment.
 */
#nullable enable

using System.Drawing.Drawing2D;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Views;

internal partial class BasicPropertyForm
{
	/// <summary>
	/// The content of a <see cref="BasicPropertyForm"/> popup. <br/>
	/// Screen readers see each entry as a menu item if it picks a value, as a link if it has
	/// one, or otherwise as text.
	/// </summary>
	private sealed partial class PopupContent : Control
	{
		private sealed partial record EntryLayout;

		private sealed class ContentAccessibleObject(PopupContent content) : ControlAccessibleObject(content)
		{
			public override int GetChildCount() => content.entries.Count;

			/// <summary>
			/// Indexes outside the entries give no child; each call builds a fresh child object.
			/// </summary>
			public override AccessibleObject? GetChild(int index) =>
				index < 0 || index >= content.entries.Count ? null : new EntryAccessibleObject(content, index);
		}

		private sealed class EntryAccessibleObject(PopupContent content, int index) : AccessibleObject
		{
			private BasicPopupEntry Entry => content.entries[index];

			public override string? Name => Entry.Title ?? Entry.Text;

			/// <summary>
			/// The text is a description only when a title already supplied the name, so it is not
			/// read twice.
			/// </summary>
			public override string? Description => Entry.Title is null ? null : Entry.Text;

			public override AccessibleRole Role => Entry.Pick is not null
				? AccessibleRole.MenuItem
				: Entry.Link is not null ? AccessibleRole.Link : AccessibleRole.StaticText;

			public override AccessibleObject Parent => content.AccessibilityObject;

			public override string? DefaultAction => Entry.Pick is null && Entry.Link is null ? null
				: Strings.BasicAccessibleActionPress;

			public override Rectangle Bounds
			{
				get
				{
					var rectangle = content.layout[index].Bounds;

					// Layout bounds ignore scrolling; an entry laid out at Y 120 with ScrollOffset
					// 100 shows at Y 20.
					rectangle.Offset(0, -content.ScrollOffset);

					return content.RectangleToScreen(rectangle);
				}
			}

			public override void DoDefaultAction()
			{
				// Picking wins over a link, as in Role.
				if (Entry.Pick is not null)
				{
					content.Pick(index);
					return;
				}

				if (Entry.Link is not null)
				{
					content.OpenLink(Entry.Link);
				}
			}
		}
	}
}
