using DevExpress.XtraBars;
using System;
using WelriTia.Shared.Services;
using WelriTia.UI.Extensions;

namespace WelriTia.UI.Utils
{
    /// <summary>
    /// A link that allows non-generic command handlers (e.g. BarButtonItems) to operate more
    /// closely to how command handlers are configured for DevExpress controls which built on top of BaseOptions instead of the
    /// XtraBars CommandHandlers. This is done to help normalize the UI API surface area.
    /// </summary>
    internal class SimpleLink
    {
        readonly ITelemetry _telemetry;

        public BarItem Item { get; private set; }

        /// <summary>
        /// The action to be executed when the item is clicked
        /// </summary>
        public Action Execute { get; private set; }

        /// <summary>
        /// A function returning a boolean which determines whether this command can be executed.
        /// </summary>
        public Func<bool> Enable { get; private set; }

        /// <summary>
        /// A function that returns a value for the "Visible" property of the item when the link is invalidated.
        /// </summary>
        public Func<bool> Visible { get; private set; }

        /// <summary>
        /// A function that returns a value for the "Caption" property of the item when the link is invalidated.
        /// </summary>
        public Func<string> Caption { get; private set; }

        /// <summary>
        /// Indicates whether this command should be hidden when it's disabled. Default is false.
        /// </summary>
        public bool HideWhenDisabled { get; private set; } = false;

        /// <summary>
        /// Setting the Customizable property to false will prevent the link from appearing in the list of quick access commands in the Ribbon, ensuring
        /// that the end-user can't add the command to the Quick Access Toolbar.
        /// </summary>
        public bool Customizable { get; private set; } = true;

        public SimpleLink(ITelemetry telemetry, BarButtonItem item, Action execute, Func<bool> enable)
        {
            _telemetry = telemetry;
            Item = item;
            item.ItemClick += Click;
            Execute = execute;
            Enable = enable;
        }

        public SimpleLink(ITelemetry telemetry, BarButtonItem item, Action execute, Func<bool> enable, Func<string> caption)
            : this(telemetry, item, execute, enable)
        {
            Caption = caption;
        }

        public SimpleLink(ITelemetry telemetry, BarButtonItem item, Action execute, Func<bool> enable, Func<string> caption, LinkOptions options)
            : this(telemetry, item, execute, enable, caption)
        {
            // Passing options replaces both defaults, so Customizable becomes false unless the
            // Customizable flag is set.
            HideWhenDisabled = options.HasFlag(LinkOptions.HideWhenDisabled);
            Customizable = options.HasFlag(LinkOptions.Customizable);
        }

        public SimpleLink(ITelemetry telemetry, BarButtonItem item, Action execute, Func<bool> enable, Func<bool> visible, Func<string> caption, LinkOptions options)
            : this(telemetry, item, execute, enable, caption, options)
        {
            Visible = visible;
        }

        protected virtual void ExecuteLink()
        {
            Execute();
        }

        internal static void TrackClick(ITelemetry telemetry, BarItem item, BarItemLink? link)
        {
            telemetry.TrackEvent("Click", item.GetEventProperties(link));
        }

        private void Click(object sender, EventArgs e)
        {
            // Only clicks that carry ItemClickEventArgs are recorded.
            if (e is DevExpress.XtraBars.ItemClickEventArgs args) TrackClick(_telemetry, Item, args.Link);

            // The action is queued rather than run inside the click handler, so Enabled is checked
            // when it actually runs; a click on an item disabled in between is still tracked but
            // does nothing.
            Main.Singleton.BeginInvoke(() =>
            {
                if (!Item.Enabled) return;
                // Refreshes are held back while the action runs and resumed in finally, so a
                // throwing action cannot leave them suspended; one full refresh follows
                // afterwards.
                UILinker.SuspendInvalidations();
                try
                {
                    ExecuteLink();
                }
                finally
                {
                    UILinker.ResumeInvalidations();
                }
                if (Item.Name == "FileExit") return;
                Main.Singleton.UILinker.Invalidate();
            });
        }

        public virtual void Invalidate()
        {
            if (Enable is not null)
            {
                Item.Enabled = Enable();
                // A Visible function, when given, takes precedence over HideWhenDisabled and is
                // applied at the end.
                if (Visible is null)
                    SetVisible(Item.Enabled || !HideWhenDisabled);
            }
            else
            {
                // Without an Enable function the item is always enabled and shown.
                Item.Enabled = true;
                if (Visible is null)
                    SetVisible(true);
            }

            if (Caption is not null) Item.Caption = Caption();
            if (Visible is not null) SetVisible(Visible());
        }

        private void SetVisible(bool visible)
        {
            if (visible)
            {
                // Non-customizable items are shown only at runtime, keeping them out of the
                // quick-access command list.
                Item.Visibility = Customizable ? BarItemVisibility.Always : BarItemVisibility.OnlyInRuntime;
            }
            else
            {
                // A hidden customizable item still appears while customizing; a hidden
                // non-customizable one never does.
                Item.Visibility = Customizable ? BarItemVisibility.OnlyInCustomizing : BarItemVisibility.Never;
            }
        }
    }
}
