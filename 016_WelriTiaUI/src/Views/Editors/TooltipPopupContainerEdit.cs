using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace WelriTia.UI.Views.Editors
{
    /// <summary>
    /// A custom popup container edit control for displaying tooltips with calltips for autocomplete.
    /// </summary>
    /// <remarks>
    /// This control extends <see cref="PopupContainerEdit"/> to provide specialized tooltip/calltip display
    /// functionality for the autocomplete system. It manages popup positioning, sizing, and content display
    /// for calltips that appear near the cursor position in text editors.
    /// </remarks>
    internal class TooltipPopupContainerEdit : PopupContainerEdit
    {
        private readonly PopupContainerControl popupContainerControl;
        private readonly LabelControl label;
        private readonly AutoCompleteTooltipHelper helper;

        /// <summary>
        /// Initializes a new instance of the <see cref="TooltipPopupContainerEdit"/> class for autocomplete calltips.
        /// </summary>
        /// <param name="parent">The parent control that will host this tooltip popup.</param>
        /// <remarks>
        /// The constructor sets up the popup container, configures the label control with HTML support
        /// and auto-sizing, and initializes the tooltip helper. The popup is configured to be non-sizeable,
        /// non-focusable, and automatically close when clicked outside.
        /// </remarks>
        public TooltipPopupContainerEdit(Control parent)
        {
            // The helper is tied to the hosting control and only computes the calltip size.
            helper = new AutoCompleteTooltipHelper(parent);

            // The label grows vertically to fit its text and renders HTML markup within its 3 px
            // padding.
            label = new LabelControl()
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
                AllowHtmlString = true,
                Padding = new System.Windows.Forms.Padding(3),
                AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical
            };

            SuspendLayout();

            popupContainerControl = new PopupContainerControl();
            ((System.ComponentModel.ISupportInitialize)popupContainerControl).BeginInit();
            popupContainerControl.Controls.Add(label);
            ((System.ComponentModel.ISupportInitialize)popupContainerControl).EndInit();

            Visible = false;
            // The size is fixed per calltip by ShowPopup, so the user cannot resize it.
            Properties.PopupSizeable = false;
            Properties.FocusPopupControl = false;
            Properties.ShowPopupCloseButton = false;
            Properties.CloseOnLostFocus = true;
            Properties.CloseOnOuterMouseClick = true;
            Properties.PopupControl = popupContainerControl;

            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Gets the size of the calltip popup container.
        /// </summary>
        /// <value>
        /// A <see cref="Size"/> structure representing the width and height of the calltip popup container.
        /// This property is read-only and is set when <see cref="ShowPopup"/> is called.
        /// </value>
        public Size CalltipSize { get; private set; }

        /// <summary>
        /// Gets the screen location where the calltip popup is displayed.
        /// </summary>
        /// <value>
        /// A <see cref="Point"/> structure representing the screen coordinates where the calltip popup is positioned.
        /// This property is read-only and is set when <see cref="ShowPopup"/> is called.
        /// </value>
        public Point CalltipLocation { get; private set; }

        /// <summary>
        /// Shows the calltip popup at the specified location with the provided text content.
        /// </summary>
        /// <param name="location">The screen coordinates where the calltip popup should be displayed.</param>
        /// <param name="text">The text content to display in the calltip, supports HTML markup.</param>
        /// <remarks>
        /// This method handles the complete display process for calltips, including closing any existing popup,
        /// calculating optimal size based on text content, setting the popup position and size constraints,
        /// updating the label content with the provided text, and finally showing the popup.
        /// The size is calculated using the <see cref="AutoCompleteTooltipHelper.CalcBestAutoCompleteTooltipSize"/> method.
        /// Additional padding is added to the calculated size.
        /// Both <see cref="CalltipSize"/> and <see cref="CalltipLocation"/> are set to their respective values.
        /// </remarks>
        public void ShowPopup(Point location, string text)
        {
            // Closes any open calltip first, so the new size and location apply when it reopens.
            ClosePopup();

            var size = helper.CalcBestAutoCompleteTooltipSize(text, label.Appearance);
            // Adds 10 px on each axis to the measured text. For example, 200x40 becomes 210x50.
            // Setting size, minimum and maximum to the same value pins the popup to exactly this
            // size.
            size = new Size(size.Width + 10, size.Height + 10);
            
            popupContainerControl.Size = size;
            popupContainerControl.MinimumSize = size;
            popupContainerControl.MaximumSize = size;
            CalltipSize = size;

            Location = location;
            // Recorded so callers can read back where the last calltip was placed.
            CalltipLocation = location;

            // The text is assigned after sizing. The size was measured from this same text and
            // label appearance, so the two stay in step.
            label.Text = text;
            ShowPopup();
        }
    }
}
