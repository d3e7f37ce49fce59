using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using WelriTia.Shared.Services;
using WelriTia.UI.DxExtensions;
using WelriTia.UI.Models;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;

namespace WelriTia.UI.Dialogs;

/// <summary>
/// The preferences dialog's frame: a search box and the tree of pages on the left, the chosen page on
/// the right. The pages are built by the Configure* methods on the preferences in effect; nothing is
/// written to them until <see cref="Apply"/> (the host's OK).
/// </summary>
public partial class PreferencesDialog
{
    private readonly FluentCreatorInstance fluent;
    private readonly Preferences tePrefs;
    private readonly UiPreferences uiPrefs;
    private readonly TextEdit txtSearch = new() { Dock = DockStyle.Top, Name = "txtSearch" };
    private readonly TreeList treeList = new() { Dock = DockStyle.Fill, Name = "treeList" };
    private readonly TreeListColumn treeListColumn1;
    private readonly ListBoxControl lstResults = new() { Dock = DockStyle.Fill, Name = "lstResults", Visible = false };
    private readonly XtraScrollableControl pagePanel = new() { Dock = DockStyle.Fill, Name = "pagePanel" };
    private LabelControl versionLabel;

    /// <summary>Every page and every setting on them, as the search finds them.</summary>
    internal List<PreferenceSearchItem> SearchItems { get; } = new();

    internal PreferencesDialog(Preferences tePrefs, UiPreferences uiPrefs, IPolicies policies)
    {
        this.tePrefs = tePrefs;
        this.uiPrefs = uiPrefs;
        // a page may show a setting of the other preferences (the recent-item counts on the UI page)
        fluent = new FluentCreatorInstance(tePrefs, uiPrefs);
        Name = nameof(PreferencesDialog);
        Size = new Size(900, 600);

        treeListColumn1 = treeList.Columns.AddVisible("Caption", DesignerStrings.PreferencesDialog_treeListColumn1_Caption);
        treeList.OptionsView.ShowColumns = false;
        treeList.OptionsView.ShowIndicator = false;
        treeList.OptionsBehavior.Editable = false;
        treeList.FocusedNodeChanged += (s, e) => ShowPage(e.Node?.Tag as LayoutControl);
        txtSearch.Properties.NullValuePrompt = Strings.SearchPreferences;
        txtSearch.ToolTip = Strings.SearchPreferencesTooltip;
        txtSearch.EditValueChanged += (s, e) => ShowResults(Search(txtSearch.Text));
        lstResults.SelectedIndexChanged += (s, e) => { if (lstResults.SelectedItem is SearchResult r) Navigate(r.Item); };

        var left = new PanelControl { Dock = DockStyle.Left, Width = 230 };
        left.Controls.Add(treeList);
        left.Controls.Add(lstResults);
        left.Controls.Add(txtSearch);
        Controls.Add(pagePanel);
        Controls.Add(left);

        ConfigureUserInterfacePage(fluent, uiPrefs);
        ConfigureModelingOperationsPage(fluent, tePrefs, uiPrefs);
        ConfigureProxySettingsPage(fluent, tePrefs);
        ConfigureUpdatedAndFeedbackPage(fluent, tePrefs, uiPrefs, policies);
        fluent.Arrange();
        BuildTree();
        treeList.FocusedNode = SearchItems.FirstOrDefault(i => i.Page != null)?.NavigationNode;
    }

    /// <summary>The page on show.</summary>
    internal LayoutControl CurrentPage => pagePanel.Controls.OfType<LayoutControl>().FirstOrDefault();

    /// <summary>The pages under their parents (one tree node per caption), and the search items of pages and settings.</summary>
    private void BuildTree()
    {
        var parents = new Dictionary<string, TreeListNode>();
        foreach (var page in fluent.Pages)
        {
            TreeListNode parent = null;
            if (page.ParentCaption != null && !parents.TryGetValue(page.ParentCaption, out parent))
            {
                parents[page.ParentCaption] = parent = treeList.AppendNode(new object[] { page.ParentCaption }, null, null);
                SearchItems.Add(new PreferenceSearchItem { DisplayPath = page.ParentCaption, PreferenceName = page.ParentCaption, NavigationNode = parent, ItemType = PreferenceSearchItemType.Navigation, SearchableTerms = { page.ParentCaption } });
            }
            var node = treeList.AppendNode(new object[] { page.Caption }, parent, page.Layout);
            var path = page.ParentCaption == null ? page.Caption : page.ParentCaption + " / " + page.Caption;
            SearchItems.Add(new PreferenceSearchItem { DisplayPath = path, PreferenceName = page.Caption, Page = page.Layout, NavigationNode = node, ItemType = PreferenceSearchItemType.Navigation, SearchableTerms = { page.Caption } });
            foreach (var entry in fluent.Entries.Where(e => e.Page == page))
            {
                var item = new PreferenceSearchItem
                {
                    DisplayPath = path + " / " + entry.Section, PreferenceName = entry.Caption, Description = entry.Tooltip,
                    Page = page.Layout, PreferenceControl = entry.Control, NavigationNode = node, ItemType = PreferenceSearchItemType.Preference
                };
                item.SearchableTerms.AddRange(new[] { entry.Caption, entry.Section, entry.PropertyName }.Where(t => !string.IsNullOrEmpty(t)));
                SearchItems.Add(item);
            }
        }
        treeList.ExpandAll();
    }

    /// <summary>
    /// The items whose name, terms or description hold every word of the text, best first: a match in
    /// the name counts most, then one in the terms, then one in the description. Empty text finds nothing.
    /// </summary>
    internal List<PreferenceSearchItem> Search(string text)
    {
        var words = (text ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return new List<PreferenceSearchItem>();
        static bool Has(string s, string w) => s != null && s.IndexOf(w, StringComparison.CurrentCultureIgnoreCase) >= 0;
        foreach (var item in SearchItems)
            item.RelevanceScore = words.All(w => Has(item.PreferenceName, w) || item.SearchableTerms.Any(t => Has(t, w)) || Has(item.Description, w))
                ? words.Sum(w => (Has(item.PreferenceName, w) ? 10 : 0) + (item.SearchableTerms.Any(t => Has(t, w)) ? 5 : 0) + (Has(item.Description, w) ? 1 : 0))
                : 0;
        return SearchItems.Where(i => i.RelevanceScore > 0).OrderByDescending(i => i.RelevanceScore).ThenBy(i => i.DisplayPath).ToList();
    }

    /// <summary>While there is search text, its results take the tree's place.</summary>
    private void ShowResults(List<PreferenceSearchItem> results)
    {
        var searching = !string.IsNullOrWhiteSpace(txtSearch.Text);
        lstResults.Items.Clear();
        foreach (var result in results) lstResults.Items.Add(new SearchResult(result));
        lstResults.Visible = searching;
        treeList.Visible = !searching;
    }

    /// <summary>Shows the item's page and focuses its setting.</summary>
    internal void Navigate(PreferenceSearchItem item)
    {
        if (item.NavigationNode != null) treeList.FocusedNode = item.NavigationNode;
        if (item.Page != null) ShowPage(item.Page);
        if (item.PreferenceControl != null)
        {
            pagePanel.ScrollControlIntoView(item.PreferenceControl);
            item.PreferenceControl.Focus();
        }
    }

    private void ShowPage(LayoutControl page)
    {
        if (page == null || CurrentPage == page) return;
        pagePanel.Controls.Clear();
        pagePanel.Controls.Add(page);
    }

    /// <summary>Writes every page's values to the preferences.</summary>
    internal void Apply() => fluent.Apply();

    private sealed record SearchResult(PreferenceSearchItem Item)
    {
        public override string ToString() => Item.ItemType == PreferenceSearchItemType.Preference ? Item.PreferenceName + " (" + Item.DisplayPath + ")" : Item.DisplayPath;
    }

    private string GetVersionText() => Strings.WelriTia + " " + PublicVersion.DisplayBuild;

    /// <summary>Checks for a newer release now, reporting the result (no update, or the one found).</summary>
    private void UpdateCheck()
    {
        _ = Program.DI<IUpgradeService>().UpgradeCheckAsync(false, tePrefs.CheckForUpdatesMajorOnly ? UpgradeMode.MajorOnly : UpgradeMode.Default);
    }

    private void ClearRecentFilesList() => Program.DI<IMruManager>().ClearFiles();

    private void ClearRecentModelsList() => Program.DI<IMruManager>().ClearModels();

    private void ClearRecentServersList() => Program.DI<IRecentServersManager>().Clear();

    private void ClearAllRecentItemsLists()
    {
        ClearRecentFilesList();
        ClearRecentModelsList();
        ClearRecentServersList();
    }

    /// <summary>Lists the policies in effect when an organization manages some of the settings.</summary>
    private static void AddManagedByYourOrganizationSection(FluentCreatorInstance fluent, IPolicies policies)
    {
        if (!policies.HasEnterprisePolicies && policies.ValuesInEffect.Count == 0) return;
        fluent.AddSection(Strings.ManagedByYourOrganization, null, null, Strings.ManagedByYourOrganizationTooltip)
            .AddLabel(Strings.ManagedByYourOrganizationDescription);
        foreach (var value in policies.ValuesInEffect)
            fluent.AddLabel(value.Name + ": " + Convert.ToString(value.Value, CultureInfo.CurrentCulture));
    }
}
