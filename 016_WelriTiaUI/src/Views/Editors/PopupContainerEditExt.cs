using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Popup;
using WelriTia.Shared.Services;
using WelriTia.UI.Forms;

namespace WelriTia.UI.Views.Editors
{
    /// <summary>
    /// Provides autocomplete popup control with custom positioning, sizing, and telemetry tracking.
    /// </summary>
    internal class PopupContainerEditExt : PopupContainerEdit
    {
        private readonly PopupContainerControl popupContainerControl;
        private readonly IAutoCompletePopupControl autoCompleteControl;
        private readonly ITelemetry telemetry;

        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PopupContainerEditExt"/> class.
        /// </summary>
        /// <param name="autoCompleteControl">The autocomplete control to be hosted in the popup container.</param>
        public PopupContainerEditExt(Control autoCompleteControl)
        {
            // Telemetry is resolved once, when the control is constructed.
            telemetry = Program.DI<ITelemetry>();

            // The control must implement IAutoCompletePopupControl. Otherwise this field is null,
            // and both the popup handler and popup teardown fail when they use it.
            this.autoCompleteControl = autoCompleteControl as IAutoCompletePopupControl;
            autoCompleteControl.Dock = DockStyle.Fill;

            SuspendLayout();

            popupContainerControl = new PopupContainerControl();
            ((System.ComponentModel.ISupportInitialize)popupContainerControl).BeginInit();
            popupContainerControl.Controls.Add(autoCompleteControl);
            // Only the starting size. The width is replaced by TargetWidth in CalcPopupFormSize.
            popupContainerControl.Size = new Size(250, 250);
            ((System.ComponentModel.ISupportInitialize)popupContainerControl).EndInit();

            // Attach event handler for popup events
            Popup += PopupContainerEditExt_Popup;

            // The edit itself stays hidden and serves only as the popup's owner.
            Visible = false;
            Properties.PopupSizeable = true;
            // Keyboard focus stays in the text editor while the list is open.
            Properties.FocusPopupControl = false;
            Properties.ShowPopupCloseButton = false;
            Properties.CloseOnLostFocus = true;
            Properties.CloseOnOuterMouseClick = true;
            Properties.PopupControl = popupContainerControl;

            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the target width for the popup form.
        /// </summary>
        /// <value>
        /// The target width in pixels for the popup form.
        /// </value>
        public int TargetWidth { get; set; }

        /// <summary>
        /// Gets or sets the minimum size constraints for the popup form.
        /// </summary>
        /// <value>
        /// The minimum <see cref="Size"/> for the popup form.
        /// </value>
        public Size PopupMinimumSize { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Calculates the size of the popup form.
        /// </summary>
        /// <returns>
        /// The calculated <see cref="Size"/> for the popup form with the target width.
        /// </returns>
        protected override Size CalcPopupFormSize()
        {
            var baseSize = base.CalcPopupFormSize();
            // The height comes from the base calculation, but the width is always TargetWidth.
            // TargetWidth defaults to 0, so it must be set before the popup opens.
            return new Size(TargetWidth, baseSize.Height);
        }

        /// <summary>
        /// Core implementation for destroying the popup form.
        /// </summary>
        /// <param name="dispose">Indicates whether to dispose resources.</param>
        protected override void DestroyPopupFormCore(bool dispose)
        {
            // Reset parent when destroying popup
            autoCompleteControl.BarDockControl.Parent = null;
            // The dock control is detached before the form is destroyed. This keeps it from being
            // disposed along with the form. It also makes runFirstTime true again for the next
            // form.
            base.DestroyPopupFormCore(dispose);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the Popup event to configure and position the autocomplete popup form.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="eventArgs">The <see cref="EventArgs"/> instance containing the event data.</param>
        /// <remarks>
        /// This method includes telemetry tracking for ObjectDisposedException to monitor UI stability
        /// and help diagnose issues with popup form lifecycle management.
        /// </remarks>
        private void PopupContainerEditExt_Popup(object sender, EventArgs eventArgs)
        {
            // Only ObjectDisposedException is caught and reported. Any other exception escapes the
            // popup event.
            try
            {
                var barManager = autoCompleteControl.BarManager;
                var barDockControl = autoCompleteControl.BarDockControl;
                var popupForm = (sender as DevExpress.Utils.Win.IPopupControl).PopupWindow as PopupContainerForm;

                // True when the dock control is not on this popup form yet. That happens on the
                // first popup and after DestroyPopupFormCore cleared its parent.
                bool runFirstTime = barManager.Form != null && barDockControl.Parent != popupForm;

                if (runFirstTime)
                {
                    // Cancel close event from popup form and hide it instead
                    popupForm.FormClosing += (s, e) => {
                        (s as Form).Hide();
                        // Hiding instead of closing keeps the form, and the dock control placed on
                        // it, alive for the next popup.
                        e.Cancel = true;
                    };

                    // Configure popup form size constraints
                    popupForm.MinimumSize = PopupMinimumSize;

                    // Reparent and configure the dock control
                    barDockControl.Parent = popupForm;
                    barDockControl.Visible = true;
                    const int offsetFromBottom = 1;
                    // Places the dock control 1 px from the left and bottom edges. For example,
                    // with a client height of 250 and a dock height of 24, it lands at y = 225.
                    barDockControl.Location = new Point(offsetFromBottom, popupForm.ClientSize.Height - barDockControl.Height - offsetFromBottom);
                    barDockControl.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
                }

                // Call private Activate method using reflection
                barManager.GetType()
                         .GetMethod("Activate", BindingFlags.Instance | BindingFlags.NonPublic)
                         .Invoke(barManager, null);

                if (runFirstTime)
                {
                    // Calculate and set minimum form size with scrollbars
                    int scrollbarWidth = SystemInformation.VerticalScrollBarWidth;
                    int borderWidth = popupForm.Width - popupForm.ClientSize.Width;
                    // For example, a minimum width of 200, dock width of 300, scrollbar of 17 and
                    // border of 16 give max(200, 333) = 333.
                    int minWidth = Math.Max(PopupMinimumSize.Width, barDockControl.Width + scrollbarWidth + borderWidth);

                    // Width needs to be set AFTER activation of the bar manager.
                    // Without this we see a white area on the right side of the popup form
                    popupForm.MinimumSize = new Size(minWidth, PopupMinimumSize.Height);
                }
            }
            catch (ObjectDisposedException ex)
            {
                // Track disposal issues for quality monitoring
                telemetry.TrackException(ex, "AutoCompletePopup");
            }
        }

        #endregion
    }
}
