/*
 * Builds the About window in code and fills it in two stages. The constructor lays out the labels
 * and links and, outside design mode, fetches the activation flow and the telemetry session id
 * from the service container. Each time the window is shown, OnShown rewrites the build number and
 * the licence labels from the activation flow's current state. Links run plain actions through the
 * Link helper, which wires the click and an optional tooltip. Changing the licence key closes the
 * window first, then resets and reruns the activation.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using DevExpress.XtraEditors;
using WelriTia.Licensing.Client;
using WelriTia.Shared.Services;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using OnlineResources = WelriTia.Shared.Services.OnlineResources;

namespace WelriTia.UI.Dialogs
{
    /// <summary>
    /// The Help menu's About window (the main form keeps one instance): the edition, build, copyright and
    /// session id, the licence details as the activation flow knows them, and links to change the licence
    /// key, get the DAX Optimizer redemption code, purchase a licence and read the terms.
    /// </summary>
    internal class AboutForm : XtraForm
    {
        /// <summary>
        /// Stays null in design mode, because the constructor returns before fetching it; OnShown
        /// reads its state with a null-conditional, so a missing flow shows as not activated.
        /// </summary>
        private readonly IActivationFlow activationFlow;
        private readonly LabelControl lblTitle, lblEdition, lblBuild, lblCopyright, label1, lblSessionId;
        private readonly LabelControl lblLicenseTo, lblLicenseType, lblLicenseInstallationDetails;
        private readonly HyperlinkLabelControl lblChangeLicenseKey, lblDaxOptimizerRedemptionCode, lblLicenseTerms, lblPrivacyPolicy, lblWebsite;
        private readonly GroupControl groupControl1;
        private readonly PictureEdit picLogo;
        private readonly SimpleButton btnPurchase;
        private readonly ToolTip toolTip = new();

        public AboutForm()
        {
            Text = Strings.AboutTE3CustomDialogTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(480, 400);

            picLogo = new PictureEdit { Location = new Point(12, 12), Size = new Size(64, 64), SvgImage = Properties.Resources.logo_white };
            picLogo.Properties.NullText = DesignerStrings.AboutForm_picLogo_Properties_NullText;
            lblTitle = Label(DesignerStrings.AboutForm_lblTitle_Text, 90, 12);
            lblTitle.Font = new Font(Font.FontFamily, 16f, FontStyle.Bold);
            lblEdition = Label(DesignerStrings.AboutForm_lblEdition_Text, 90, 48);
            lblBuild = Label(DesignerStrings.AboutForm_lblBuild_Text, 90, 68);
            lblCopyright = Label(DesignerStrings.AboutForm_lblCopyright_Text, 90, 88);
            label1 = Label(DesignerStrings.AboutForm_label1_Text, 90, 108);
            // Left empty here and filled from the telemetry service at the end of the constructor;
            // it sits to the right of label1 at x=170.
            lblSessionId = Label("", 170, 108);

            groupControl1 = new GroupControl { Text = DesignerStrings.AboutForm_groupControl1_Text, Location = new Point(12, 140), Size = new Size(456, 190) };
            // Controls added to groupControl1 are positioned relative to the group, so (10, 30)
            // places this label below the group's caption.
            lblLicenseTo = Label(DesignerStrings.AboutForm_lblLicenseTo_Text, 10, 30);
            lblLicenseType = Label(DesignerStrings.AboutForm_lblLicenseType_Text, 10, 52);
            lblLicenseInstallationDetails = Label(DesignerStrings.AboutForm_lblLicenseInstallationDetails_Text, 10, 74);
            lblChangeLicenseKey = Link(DesignerStrings.AboutForm_lblChangeLicenseKey_Text, 10, 110, DesignerStrings.AboutForm_lblChangeLicenseKey_ToolTip, ChangeLicenseKey);
            // The returned task is discarded, so the click handler returns at once without waiting
            // for the code to be shown.
            lblDaxOptimizerRedemptionCode = Link(DesignerStrings.AboutForm_lblDaxOptimizerRedemptionCode_Text, 10, 132, DesignerStrings.AboutForm_lblDaxOptimizerRedemptionCode_ToolTip,
                () => _ = Program.DI<IDaxOptimizerRedemptionCodeService>().ShowRedemptionCodeAsync());
            btnPurchase = new SimpleButton { Text = DesignerStrings.AboutForm_btnPurchase_Text, Location = new Point(300, 150), Size = new Size(140, 26) };
            btnPurchase.Click += (_, _) => OpenLink(OnlineResources.WelriTiaUrl);
            groupControl1.Controls.AddRange([lblLicenseTo, lblLicenseType, lblLicenseInstallationDetails, lblChangeLicenseKey, lblDaxOptimizerRedemptionCode, btnPurchase]);

            lblLicenseTerms = Link(DesignerStrings.AboutForm_lblLicenseTerms_Text, 12, 350, null, () => OpenLink(OnlineResources.LicenseTermsUrl));
            lblPrivacyPolicy = Link(DesignerStrings.AboutForm_lblPrivacyPolicy_Text, 140, 350, null, () => OpenLink(OnlineResources.PrivacyPolicyUrl));
            lblWebsite = Link(DesignerStrings.AboutForm_lblWebsite_Text, 268, 350, null, () => OpenLink(OnlineResources.WelriTiaUrl));
            Controls.AddRange([picLogo, lblTitle, lblEdition, lblBuild, lblCopyright, label1, lblSessionId, groupControl1, lblLicenseTerms, lblPrivacyPolicy, lblWebsite]);

            // In the designer no services are available, so the constructor stops after the layout
            // with activationFlow null and the session id blank.
            if (Program.DesignMode) return;
            activationFlow = Program.DI<IActivationFlow>();
            lblSessionId.Text = Program.DI<ITelemetry>().SessionId;
        }

        private static LabelControl Label(string text, int x, int y) => new() { Text = text, Location = new Point(x, y) };

        private HyperlinkLabelControl Link(string text, int x, int y, string toolTipText, Action click)
        {
            var link = new HyperlinkLabelControl { Text = text, Location = new Point(x, y) };
            // The sender and event arguments are dropped so that each link can take a
            // parameterless action.
            link.Click += (_, _) => click();
            // A null tooltip text adds no tooltip; only the change-key and redemption-code links
            // pass one.
            if (toolTipText != null) toolTip.SetToolTip(link, toolTipText);
            return link;
        }

        /// <summary>Shows the build and the licence as it stands each time the window opens.</summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The designer text carries a sample build number: the running build takes its place.
            lblBuild.Text = Regex.Replace(DesignerStrings.AboutForm_lblBuild_Text, @"\d+(\.\d+)+", PublicVersion.DisplayBuild);
            // Only an activated licence or one whose seat reservation has expired yields licence
            // details; any other state, or no flow, gives null, and the labels show not activated
            // or stay blank.
            var info = activationFlow?.State is ActivationState.Activated or ActivationState.SeatReservationExpired ? activationFlow.ActivationInfo : null;
            lblEdition.Text = info == null ? Strings.NotActivated : $"{DesignerStrings.AboutForm_lblTitle_Text} {info.GetEdition()}";
            // Only the non-blank parts are joined: a name and an e-mail with an empty organisation
            // give "name, e-mail" with no empty slot between them.
            lblLicenseTo.Text = info == null ? "" : string.Join(", ", new[] { info.Name, info.Organization, info.Email }.Where(s => !string.IsNullOrWhiteSpace(s)));
            // The licence's own description is preferred; without one, the description of its type
            // is shown.
            lblLicenseType.Text = info == null ? Strings.NotActivated : info.LicenseDescription ?? info.Type.GetDescription();
            // For example, 2 installations in use out of 3 allowed shows "2 / 3".
            lblLicenseInstallationDetails.Text = info == null ? "" : $"{info.InstallationsInUse} / {info.MaxInstallations}";
            lblDaxOptimizerRedemptionCode.Visible = info.GetDaxOptimizerEligibility() != ThirdPartyServiceEligibility.Never;
        }

        /// <summary>
        /// Removes the licence key assigned on this machine and runs the activation anew; the main form reacts
        /// to the new state as at start.
        /// </summary>
        private async void ChangeLicenseKey()
        {
            // The window closes before the reset is awaited, so it is no longer shown while the
            // activation runs again.
            Close();
            // The two steps are awaited in turn: the new activation run starts only once the reset
            // has completed.
            await activationFlow.Reset();
            await activationFlow.RunAsync();
        }

        /// <summary>
        /// UseShellExecute lets the shell open the URL with its default handler; without it,
        /// Process.Start would try to run the URL as a program.
        /// </summary>
        private static void OpenLink(string url) => Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
    }
}
