/*
 * Shows a resizable popup below a position in the Daxscilla editor, listing autocomplete items
 * narrowed by the typed filter text and by seven type toggle buttons. Show stores the full item
 * list and filter, places or moves the popup, then calls UpdateShownItems, which FilterItems and
 * every toggle change also call. The editor forwards navigation keys through HandleKey, and clicks
 * on the popup hand focus back to the editor. A double-click commits the selected item through the
 * editor's AutoComplete method, and moving the owning form hides the popup.
 */
using System.Data;
using SydeLor.Contracts;
using SydeLor.Features.AutoComplete;
using Microsoft.AnalysisServices.Tabular;

namespace SydeLor.PopupControl;

public sealed class AutoCompletePopup : UserControl, IAutoCompletePopup<AutoCompleteItem>
{
    private Popup popup;
    private Daxscilla parent;
    /// <summary>
    /// Current filter text, used both for matching items and for the label shown above the list.
    /// </summary>
    private string itemFilter;
    /// <summary>
    /// Set once the user moves the selection with navigation keys, so that later filtering keeps
    /// their choice instead of resetting to the default selection; Show clears it.
    /// </summary>
    private bool arrowKeysUsed;

    private System.ComponentModel.IContainer components = null;
    private ToolStripEx toolStrip1;
    private ToolStripButton toolStripButton1;
    private ToolStripButton toolStripButton2;
    private ToolStripButton toolStripButton3;
    private ToolStripButton toolStripButton4;
    private ToolStripButton toolStripButton5;
    private AutoCompleteListView listView1;
    private ColumnHeader columnHeader1;
    private Label label1;
    private ToolStripButton toolStripButton6;
    private ToolStripButton toolStripButton7;

    /// <summary>
    /// Reports whether the Popup window is shown, not this control's own visibility.
    /// </summary>
    public bool Visible => popup.Visible;

    public bool HandleKey(KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Up:
                SelectedIndex--;
                arrowKeysUsed = true;
                return true;
            case Keys.Down:
                SelectedIndex++;
                arrowKeysUsed = true;
                return true;
            case Keys.PageUp:
                // Moves by one row less than a page. With a 136-pixel client area and 17-pixel
                // rows, 136 / 17 - 1 = 7, so index 10 becomes 3, which the setter then clamps. An
                // empty list moves by 0.
                SelectedIndex = SelectedIndex - (listView1.Items.Count == 0 ? 0 : (listView1.ClientRectangle.Height / listView1.GetItemRect(0).Height) - 1);
                arrowKeysUsed = true;
                return true;
            case Keys.PageDown:
                SelectedIndex = SelectedIndex + (listView1.Items.Count == 0 ? 0 : (listView1.ClientRectangle.Height / listView1.GetItemRect(0).Height) - 1);
                arrowKeysUsed = true;
                return true;
        }
        return false;
    }


    public Color HighlightColor
    {
        get => listView1.HighlightColor;
        set => listView1.HighlightColor = value;
    }

    public Color HighlightTextColor
    {
        get => listView1.HighlightTextColor;
        set => listView1.HighlightTextColor = value;
    }

    public override Color ForeColor
    {
        get => base.ForeColor;
        set
        {
            base.ForeColor = value;
            listView1.ForeColor = value;
        }
    }

    public override Color BackColor
    {
        get => base.BackColor;
        set
        {
            base.BackColor = value;
            listView1.BackColor = value;
        }
    }

    public int SelectedIndex
    {
        // Returns -1 when nothing is selected.
        get => listView1.SelectedIndices.Count > 0 ? listView1.SelectedIndices[0] : -1;
        set
        {
            try
            {
                listView1.BeginUpdate();

                // Clamps the index into range before selecting. With 5 items, 9 becomes 4 and -1
                // becomes 0, so Up on the first row stays there. An empty list is left with no
                // selection. The finally block runs EndUpdate even on the early return.
                if (value >= listView1.Items.Count)
                {
                    value = listView1.Items.Count - 1;
                }
                listView1.SelectedIndices.Clear();
                if (listView1.Items.Count == 0)
                {
                    return;
                }
                if (value < 0)
                {
                    value = 0;
                }
                listView1.EnsureVisible(value);
                listView1.SelectedIndices.Add(value);
            }
            finally
            {
                listView1.EndUpdate();
            }
        }
    }

    /// <summary>
    /// Full unfiltered list from the last Show; null until Show runs, so UpdateShownItems does
    /// nothing before then.
    /// </summary>
    private IReadOnlyList<AutoCompleteItem> Items { get; set; }

    public AutoCompleteItem SelectedItem => (SelectedIndex < 0) ? null : listView1.AcItems[SelectedIndex];

    public AutoCompletePopup(Daxscilla parent)
    {
        // Must run first because the listView1 and toolStrip1 fields used below are created here.
        InitializeComponent();
        SetStyle(ControlStyles.SupportsTransparentBackColor, false);
        listView1.AutoCompleteSettings = parent.CodeAssistSettings;
        listView1.Click += ListView1_Click;
        listView1.DoubleClick += ListView1_DoubleClick;
        listView1.Scroll += ListView1_Scroll;
        ResizeRedraw = true;
        this.parent = parent;
        this.popup = new Popup(this)
        {
            NonInteractive = false,
            Resizable = true
        };
        toolStrip1.Click += ToolStrip1_Click;
        toolStrip1.ItemClicked += ToolStrip1_ItemClicked;
        toolStrip1.Renderer = new BackgroundImageRenderer();
    }

    private void ListView1_DoubleClick(object? sender, EventArgs e)
    {
        if (SelectedIndex >= 0)
        {
            parent.AutoComplete(SelectedItem);
        }
    }

    protected override void OnClick(EventArgs e)
    {
        // Clicks, scrolls and toolbar use on the popup give focus back to the editor, so typing
        // continues there.
        parent.Focus();
    }

    private void ToolStrip1_ItemClicked(object? sender, ToolStripItemClickedEventArgs e)
    {
        parent.Focus();
    }

    private void ToolStrip1_Click(object? sender, EventArgs e)
    {
        parent.Focus();
    }

    private void ListView1_Scroll(object? sender, ScrollEventArgs e)
    {
        parent.Focus();
    }

    private void ListView1_Click(object? sender, EventArgs e)
    {
        parent.Focus();
    }
    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
    }

    public void FilterItems(string filter)
    {
        itemFilter = filter;
        UpdateShownItems();
    }

    private void UpdateShownItems()
    {
        if (Items == null)
        {
            return;
        }
        label1.Text = AutoCompletePopupHelper.GetVisibleFilterString(itemFilter);
        // Mirrors the toggle states into EnabledImages, which is indexed by the numeric item type,
        // so every AutoCompleteItemType value must fall within 0 to 6.
        EnabledImages[(int)AutoCompleteItemType.Function] = toolStripButton1.Checked;
        EnabledImages[(int)AutoCompleteItemType.Table] = toolStripButton2.Checked;
        EnabledImages[(int)AutoCompleteItemType.Column] = toolStripButton3.Checked;
        EnabledImages[(int)AutoCompleteItemType.Measure] = toolStripButton4.Checked;
        EnabledImages[(int)AutoCompleteItemType.Variable] = toolStripButton5.Checked;
        EnabledImages[(int)AutoCompleteItemType.Keyword] = toolStripButton6.Checked;
        EnabledImages[(int)AutoCompleteItemType.KpiExpression] = toolStripButton7.Checked;
        // No toggle checked means no type restriction, so all types are enabled.
        if (EnabledImages.All(e => !e))
        {
            EnabledImages = [true, true, true, true, true, true, true];
        }
        List<AutoCompleteItem> items = [];
        bool[] shouldShowForType = new bool[7];

        // Button visibility is recorded from the text-filtered items before the type toggles
        // apply. For example, if the text matches 3 functions and 2 columns and only Columns is
        // checked, 2 items are listed while both the Functions and Columns buttons stay visible
        // and the rest are hidden.
        foreach (var item in Items
            .Where(i =>
                AutoCompletePopupHelper.FilterItem(i, 
                itemFilter, parent.CodeAssistSettings.AutoCompleteFilterMode)))
        {
            int ind = (int)item.ItemType;
            shouldShowForType[ind] = true;

            if (EnabledImages[ind])
            {
                items.Add(item);
            }
        }
        toolStripButton1.Visible = shouldShowForType[(int)AutoCompleteItemType.Function];
        toolStripButton2.Visible = shouldShowForType[(int)AutoCompleteItemType.Table];
        toolStripButton3.Visible = shouldShowForType[(int)AutoCompleteItemType.Column];
        toolStripButton4.Visible = shouldShowForType[(int)AutoCompleteItemType.Measure];
        toolStripButton5.Visible = shouldShowForType[(int)AutoCompleteItemType.Variable];
        toolStripButton6.Visible = shouldShowForType[(int)AutoCompleteItemType.Keyword];
        toolStripButton7.Visible = shouldShowForType[(int)AutoCompleteItemType.KpiExpression];

        listView1.BeginUpdate();
        listView1.FilterText = itemFilter;
        items = items.OrderBy(i => i, AutoCompleteItemComparer.Instance).ToList();

        listView1.AcItems = items;
        listView1.EndUpdate();

        // The default selection is reapplied unless the user has navigated with keys and a row is
        // still selected.
        if (listView1.SelectedIndices.Count == 0
            || !arrowKeysUsed)
        {
            if (listView1.AcItems.Count > 0)
            {
                SelectedIndex = AutoCompletePopupHelper.GetDefaultSelection
                (
                    items, 
                    itemFilter, 
                    parent.CodeAssistSettings.PreselectFromPastUsage
                );
            }
        }
        listView1.Invalidate();
    }


    public void Show(int position, IReadOnlyList<AutoCompleteItem> items, string filterString)
    {
        // Each Show starts with all toggles cleared. Each cleared button can raise CheckedChanged,
        // which refreshes using the previous Items.
        arrowKeysUsed = false;
        toolStripButton1.Checked = false;
        toolStripButton2.Checked = false;
        toolStripButton3.Checked = false;
        toolStripButton4.Checked = false;
        toolStripButton5.Checked = false;
        toolStripButton6.Checked = false;
        toolStripButton7.Checked = false;

        // Places the popup's top-left corner 3 pixels below the line at the given position, in
        // editor client coordinates that are converted to screen coordinates below.
        Point p = new Point(parent.PointXFromPosition(position), parent.PointYFromPosition(position) + parent.FontHeight + 3);
        Items = items;
        itemFilter = filterString;

        if (popup.Visible)
        {
            // An open popup is only moved. The Move handler is attached only when the popup opens,
            // and Hide detaches it only while the popup is visible, so at most one subscription is
            // kept.
            popup.Location = parent.PointToScreen(p);
        }
        else
        {
            var form = parent.FindForm();
            popup.Show(form, new Rectangle(parent.PointToScreen(p), Size));
            var panel = listView1.Parent;
            // Removing and re-adding listView1 leaves it last in its parent's Controls collection.
            panel.Controls.Remove(listView1);
            panel.Controls.Add(listView1);
            form.Move += Parent_Move;
        }
        OnResize(new EventArgs());
        UpdateShownItems();
    }

    protected override void WndProc(ref Message m)
    {
        // Messages handled by the hosting Popup's resize logic are not passed to the base control.
        if ((Parent as Popup).ProcessResizing(ref m))
        {
            return;
        }

        base.WndProc(ref m);
    }

    private void Parent_Move(object? sender, EventArgs e)
    {
        Hide();
    }

    public void Hide()
    {
        if (popup.Visible)
        {
            var form = parent.FindForm();
            if (form != null)
            {
                form.Move -= Parent_Move;
            }
            popup.Hide();
        }
    }

    /// <summary>
    /// Suppresses focus rectangles on this control.
    /// </summary>
    protected override bool ShowFocusCues => false;

    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams newParams = base.CreateParams;
            // Adds one extended window style bit to the base value and leaves the other bits
            // unchanged.
            newParams.ExStyle = newParams.ExStyle | 0x08000000;
            return newParams;
        }
    }


    /// <summary>
    /// One flag per item type, in the same index order as shouldShowForType and the seven buttons.
    /// </summary>
    private bool[] EnabledImages = new[] { true, true, true, true, true, true, true };


    /// <summary>
    /// Shared CheckedChanged handler wired to all seven toggle buttons.
    /// </summary>
    private void toolStripButton1_CheckedChanged(object sender, EventArgs e)
    {
        UpdateShownItems();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        label1 = new Label();
        listView1 = new AutoCompleteListView();
        columnHeader1 = new ColumnHeader();
        toolStrip1 = new ToolStripEx();
        toolStripButton1 = new ToolStripButton();
        toolStripButton2 = new ToolStripButton();
        toolStripButton3 = new ToolStripButton();
        toolStripButton4 = new ToolStripButton();
        toolStripButton5 = new ToolStripButton();
        toolStripButton6 = new ToolStripButton();
        toolStripButton7 = new ToolStripButton();
        toolStrip1.SuspendLayout();
        SuspendLayout();
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
        label1.Location = new Point(1, 2);
        label1.Name = "label1";
        label1.Size = new Size(38, 13);
        label1.TabIndex = 10;
        label1.Text = "label1";
        // 
        // listView1
        // 
        listView1.AcItems = null;
        listView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        listView1.AutoCompleteSettings = null;
        listView1.BorderStyle = BorderStyle.FixedSingle;
        listView1.Columns.AddRange(new ColumnHeader[] { columnHeader1 });
        listView1.FilterText = null;
        listView1.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        listView1.FullRowSelect = true;
        listView1.HeaderStyle = ColumnHeaderStyle.None;
        listView1.HighlightColor = SystemColors.Highlight;
        listView1.HighlightTextColor = SystemColors.HighlightText;
        listView1.Location = new Point(-1, 21);
        listView1.MultiSelect = false;
        listView1.Name = "listView1";
        listView1.OwnerDraw = true;
        listView1.ReturnFocusTo = null;
        listView1.ShowItemToolTips = true;
        listView1.Size = new Size(293, 139);
        listView1.TabIndex = 9;
        listView1.UseCompatibleStateImageBehavior = false;
        listView1.View = View.Details;
        // 
        // columnHeader1
        // 
        columnHeader1.Width = 291;
        // 
        // toolStrip1
        // 
        toolStrip1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        toolStrip1.AutoSize = false;
        toolStrip1.CanOverflow = false;
        toolStrip1.Dock = DockStyle.None;
        toolStrip1.GripMargin = new Padding(0);
        toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
        toolStrip1.ImageScalingSize = new Size(32, 32);
        toolStrip1.Items.AddRange(new ToolStripItem[] { toolStripButton1, toolStripButton2, toolStripButton3, toolStripButton4, toolStripButton5, toolStripButton6, toolStripButton7 });
        toolStrip1.Location = new Point(1, 161);
        toolStrip1.Name = "toolStrip1";
        toolStrip1.Padding = new Padding(0, 0, 2, 0);
        toolStrip1.Size = new Size(167, 23);
        toolStrip1.TabIndex = 8;
        toolStrip1.Text = "toolStrip1";
        // 
        // toolStripButton1
        // 
        toolStripButton1.AutoSize = false;
        toolStripButton1.BackgroundImage = Properties.Resources.Function;
        toolStripButton1.BackgroundImageLayout = ImageLayout.Center;
        toolStripButton1.CheckOnClick = true;
        toolStripButton1.DisplayStyle = ToolStripItemDisplayStyle.None;
        toolStripButton1.ImageTransparentColor = Color.Magenta;
        toolStripButton1.Margin = new Padding(0);
        toolStripButton1.Name = "toolStripButton1";
        toolStripButton1.Size = new Size(20, 19);
        toolStripButton1.Text = "Functions";
        toolStripButton1.ToolTipText = "Functions";
        toolStripButton1.CheckedChanged += toolStripButton1_CheckedChanged;
        // 
        // toolStripButton2
        // 
        toolStripButton2.AutoSize = false;
        toolStripButton2.BackgroundImage = Properties.Resources.Table;
        toolStripButton2.BackgroundImageLayout = ImageLayout.Center;
        toolStripButton2.CheckOnClick = true;
        toolStripButton2.DisplayStyle = ToolStripItemDisplayStyle.None;
        toolStripButton2.ImageTransparentColor = Color.Magenta;
        toolStripButton2.Margin = new Padding(0);
        toolStripButton2.Name = "toolStripButton2";
        toolStripButton2.Size = new Size(20, 19);
        toolStripButton2.Text = "Tables";
        toolStripButton2.ToolTipText = "Tables";
        toolStripButton2.CheckedChanged += toolStripButton1_CheckedChanged;
        // 
        // toolStripButton3
        // 
        toolStripButton3.AutoSize = false;
        toolStripButton3.BackgroundImage = Properties.Resources.Column;
        toolStripButton3.BackgroundImageLayout = ImageLayout.Center;
        toolStripButton3.CheckOnClick = true;
        toolStripButton3.DisplayStyle = ToolStripItemDisplayStyle.None;
        toolStripButton3.ImageTransparentColor = Color.Magenta;
        toolStripButton3.Margin = new Padding(0);
        toolStripButton3.Name = "toolStripButton3";
        toolStripButton3.Size = new Size(20, 19);
        toolStripButton3.Text = "Columns";
        toolStripButton3.ToolTipText = "Columns";
        toolStripButton3.CheckedChanged += toolStripButton1_CheckedChanged;
        // 
        // toolStripButton4
        // 
        toolStripButton4.AutoSize = false;
        toolStripButton4.BackgroundImage = Properties.Resources.Measure;
        toolStripButton4.BackgroundImageLayout = ImageLayout.Center;
        toolStripButton4.CheckOnClick = true;
        toolStripButton4.DisplayStyle = ToolStripItemDisplayStyle.None;
        toolStripButton4.ImageTransparentColor = Color.Magenta;
        toolStripButton4.Margin = new Padding(0);
        toolStripButton4.Name = "toolStripButton4";
        toolStripButton4.Size = new Size(20, 19);
        toolStripButton4.Text = "Measures";
        toolStripButton4.ToolTipText = "Measures";
        toolStripButton4.CheckedChanged += toolStripButton1_CheckedChanged;
        // 
        // toolStripButton5
        // 
        toolStripButton5.AutoSize = false;
        toolStripButton5.BackgroundImage = Properties.Resources.Variable;
        toolStripButton5.BackgroundImageLayout = ImageLayout.Center;
        toolStripButton5.CheckOnClick = true;
        toolStripButton5.DisplayStyle = ToolStripItemDisplayStyle.None;
        toolStripButton5.ImageTransparentColor = Color.Magenta;
        toolStripButton5.Margin = new Padding(0);
        toolStripButton5.Name = "toolStripButton5";
        toolStripButton5.Size = new Size(20, 19);
        toolStripButton5.Text = "Variables";
        toolStripButton5.ToolTipText = "Variables";
        toolStripButton5.CheckedChanged += toolStripButton1_CheckedChanged;
        // 
        // toolStripButton6
        // 
        toolStripButton6.AutoSize = false;
        toolStripButton6.BackgroundImage = Properties.Resources.Keyword;
        toolStripButton6.BackgroundImageLayout = ImageLayout.Center;
        toolStripButton6.CheckOnClick = true;
        toolStripButton6.DisplayStyle = ToolStripItemDisplayStyle.None;
        toolStripButton6.ImageTransparentColor = Color.Magenta;
        toolStripButton6.Margin = new Padding(0);
        toolStripButton6.Name = "toolStripButton6";
        toolStripButton6.Size = new Size(20, 19);
        toolStripButton6.Text = "Keywords";
        toolStripButton6.ToolTipText = "Keywords";
        toolStripButton6.CheckedChanged += toolStripButton1_CheckedChanged;
        // 
        // toolStripButton7
        // 
        toolStripButton7.AutoSize = false;
        toolStripButton7.BackgroundImage = Properties.Resources.KPI;
        toolStripButton7.BackgroundImageLayout = ImageLayout.Center;
        toolStripButton7.CheckOnClick = true;
        toolStripButton7.DisplayStyle = ToolStripItemDisplayStyle.None;
        toolStripButton7.ImageTransparentColor = Color.Magenta;
        toolStripButton7.Margin = new Padding(0);
        toolStripButton7.Name = "toolStripButton7";
        toolStripButton7.Size = new Size(20, 19);
        toolStripButton7.Text = "KPI Expressions";
        toolStripButton7.ToolTipText = "KPI Expressions";
        toolStripButton7.CheckedChanged += toolStripButton1_CheckedChanged;
        // 
        // AutoCompletePopup
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = SystemColors.Window;
        BorderStyle = BorderStyle.FixedSingle;
        Controls.Add(label1);
        Controls.Add(listView1);
        Controls.Add(toolStrip1);
        MinimumSize = new Size(163, 115);
        Name = "AutoCompletePopup";
        Size = new Size(293, 187);
        toolStrip1.ResumeLayout(false);
        toolStrip1.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Draws the toolbar with no border or background, and redraws a hovered button's image at 16
    /// by 16 on top of the base highlight so the highlight does not hide it.
    /// </summary>
    private class BackgroundImageRenderer : ToolStripProfessionalRenderer
    {
        public BackgroundImageRenderer()
        {
            RoundedEdges = false;
        }
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            base.OnRenderButtonBackground(e);
            if (e.Item.Selected)
            {
                e.Graphics.DrawImage(e.Item.BackgroundImage, 2, 1, 16, 16);
            }
        }
    }
}

/// <summary>
/// Passes every message to the base ToolStrip first, then for message 33 changes a result of 2 into
/// 1.
/// </summary>
public class ToolStripEx : ToolStrip
{
    protected override void WndProc(ref Message m)
    {
        base.WndProc(ref m);
        if (m.Msg == 33 && m.Result == (IntPtr)(2))
            m.Result = (IntPtr)(1);
    }
}
