/*
 * Shows the results of a DAX Optimizer analysis for one object, built in code by
 * InitializeComponent. In the designer no service is resolved, so SetObjectAnalysis is for run
 * time only. SetObjectAnalysis reads the object's issues through the service's navigation view
 * model and fills the editor and the list from them. Choosing an item in the list then works on
 * the same issue objects.
 */
using DevExpress.XtraEditors;
using Dax.Optimizer.Contracts;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.DaxOptimizer;
using WelriTia.UI.Controls;
using WelriTia.UI.Services;

namespace WelriTia.UI.Views.DaxOptimizer
{
    /// <summary>
    /// The DAX Optimizer results document: the analysed object's DAX, read-only, with each issue
    /// highlighted in its colour, and the list of the object's issues (largest impact first);
    /// choosing an issue selects its code and shows its description.
    /// </summary>
    internal class DaxOptimizerCodeView : BaseUIView
    {
        private readonly IDaxOptimizerService service;
        private LabelControl barHeaderText, lblIssueDescription;
        private SplitContainerControl splitContainerControl1;
        private DaxEditor daxEditor;
        private ListBox issueList;
        private IList<MeasureIssue> issues = [];

        public DaxOptimizerCodeView()
        {
            InitializeComponent();
            if (Program.DesignMode) return;
            service = Program.DI<IDaxOptimizerService>();
        }

        internal ObjectAnalysis ObjectAnalysis { get; private set; }
        internal IList<MeasureIssue> Issues => issues;
        internal string Code => daxEditor.Text;

        public void SetObjectAnalysis(ObjectAnalysis objectAnalysis)
        {
            ObjectAnalysis = objectAnalysis;
            var nav = service.NavigationViewModel;
            // A missing recommendations list is passed as empty, and any workspace, model or
            // version that isn't loaded passes a null id.
            issues = nav.Data.GetMeasureIssues(objectAnalysis, nav.Recommendations ?? [], nav.Workspace?.WorkspaceId, nav.Model?.ModelId, nav.ModelVersion?.VpaxId).Issues;
            barHeaderText.Text = DesignerStrings.DaxOptimizerCodeView_barHeaderText_Caption.Replace("[Measure]", objectAnalysis.ObjectName);
            // The editor is made writable only while the helper writes the code and its
            // highlights, and is then locked again.
            daxEditor.scintilla.ReadOnly = false;
            DaxOptimizerEditorHelper.SetObjectAnalysis(daxEditor, nav.Data.Model, objectAnalysis, issues);
            daxEditor.scintilla.ReadOnly = true;
            issueList.Items.Clear();
            foreach (var issue in issues) issueList.Items.Add(issue);
            // After a refill nothing is selected, so the description goes back to its prompt text.
            lblIssueDescription.Text = DesignerStrings.DaxOptimizerCodeView_lblIssueDescription_Text;
        }

        private void IssueList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (issueList.SelectedItem is not MeasureIssue issue) return;
            lblIssueDescription.Text = issue.Rule?.Description ?? issue.Name;
            // The anchor is at From and the caret at To + 1, so To is treated as the last
            // character; From 10 and To 14 select characters 10 to 14, and ScrollCaret brings the
            // end into view.
            daxEditor.scintilla.SetSelection(issue.To + 1, issue.From);
            daxEditor.scintilla.ScrollCaret();
        }

        private void IssueList_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Draw requests with index -1 carry no item.
            if (e.Index < 0) return;
            var issue = (MeasureIssue)issueList.Items[e.Index];
            e.DrawBackground();
            // The issue's colour is drawn as a swatch 10 pixels wide, inset by 2; the name starts
            // at 16 to clear it.
            using (var brush = new SolidBrush(DaxOptimizerEditorHelper.GetColorForIssue(issue)))
                e.Graphics.FillRectangle(brush, e.Bounds.X + 2, e.Bounds.Y + 2, 10, e.Bounds.Height - 4);
            TextRenderer.DrawText(e.Graphics, issue.Name, e.Font, new Rectangle(e.Bounds.X + 16, e.Bounds.Y, e.Bounds.Width - 16, e.Bounds.Height), e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            barHeaderText = new LabelControl { Dock = DockStyle.Top, AutoSizeMode = LabelAutoSizeMode.None, Height = 22, Padding = new Padding(4), Text = DesignerStrings.DaxOptimizerCodeView_barHeaderText_Caption };
            daxEditor = new DaxEditor { Dock = DockStyle.Fill };
            issueList = new ListBox { Dock = DockStyle.Fill, DrawMode = DrawMode.OwnerDrawFixed, IntegralHeight = false };
            issueList.DrawItem += IssueList_DrawItem;
            issueList.SelectedIndexChanged += IssueList_SelectedIndexChanged;
            lblIssueDescription = new LabelControl { Dock = DockStyle.Top, AutoSizeMode = LabelAutoSizeMode.Vertical, Padding = new Padding(4), Text = DesignerStrings.DaxOptimizerCodeView_lblIssueDescription_Text };
            splitContainerControl1 = new SplitContainerControl { Dock = DockStyle.Fill, Horizontal = false };
            splitContainerControl1.Panel1.Controls.Add(daxEditor);
            splitContainerControl1.Panel2.Controls.Add(issueList);
            splitContainerControl1.Panel2.Controls.Add(lblIssueDescription);
            Controls.Add(splitContainerControl1);
            Controls.Add(barHeaderText);
            Name = "DaxOptimizerCodeView";
            Size = new Size(700, 450);
            ResumeLayout(false);
        }
    }
}
