using DevExpress.XtraEditors;
using WelriTia.TOMWrapper;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Services;

/// <summary>
/// Lets the user pick model objects: a search field above a list of the objects' names, filtered as the
/// user types. Cancel leaves the choice unmade; Clear (when allowed) chooses nothing.
/// </summary>
internal class DialogService(IOwnerFormProvider ownerFormProvider) : IDialogService
{
    public T SelectItem<T>(IEnumerable<T> items, out bool cancel, T initialItem = null, bool allowClear = true, string caption = null) where T : TabularNamedObject
    {
        // There is at most one initial item. Clear or Cancel gives an empty list, so null comes
        // back.
        var chosen = Show(items, false, initialItem == null ? [] : [initialItem], allowClear, caption, out cancel);
        return chosen.FirstOrDefault();
    }

    /// <summary>
    /// Multiple choice never offers Clear.
    /// </summary>
    public IList<T> SelectItems<T>(IEnumerable<T> items, out bool cancel, IEnumerable<T> initialItems = null, string caption = null) where T : TabularNamedObject
        => Show(items, true, initialItems ?? [], false, caption, out cancel);

    private IList<T> Show<T>(IEnumerable<T> items, bool multiple, IEnumerable<T> initial, bool allowClear, string caption, out bool cancel) where T : TabularNamedObject
    {
        // The items are listed once, because Fill runs again on every keystroke.
        var all = items.ToList();
        using var form = new XtraForm { Text = caption ?? "", StartPosition = FormStartPosition.CenterParent, Size = new Size(400, 500), MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false };
        var search = new TextBox { Dock = DockStyle.Top };
        var list = new ListBox { Dock = DockStyle.Fill, SelectionMode = multiple ? SelectionMode.MultiExtended : SelectionMode.One, DisplayMember = nameof(TabularNamedObject.Name), IntegralHeight = false };
        var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
        var cancelButton = new Button { Text = Strings.Cancel, DialogResult = DialogResult.Cancel };
        var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
        var clearButton = new Button { Text = Strings.Clear, DialogResult = DialogResult.Ignore, Visible = allowClear };
        buttons.Controls.AddRange([cancelButton, okButton, clearButton]);
        // The list is added first, so it docks last and fills the space between the search field
        // and the buttons.
        form.Controls.AddRange([list, search, buttons]);
        form.AcceptButton = okButton;
        form.CancelButton = cancelButton;

        var selected = new HashSet<T>(initial);
        void Fill()
        {
            list.BeginUpdate();
            list.Items.Clear();
            // A case-insensitive substring match; an empty search matches every name.
            foreach (var item in all.Where(i => i.Name.IndexOf(search.Text, StringComparison.OrdinalIgnoreCase) >= 0))
            {
                var index = list.Items.Add(item);
                if (selected.Contains(item)) list.SetSelected(index, true);
            }
            list.EndUpdate();
        }
        search.TextChanged += (_, _) => Fill();
        // Double-clicking a name accepts the selection, as OK does.
        list.DoubleClick += (_, _) => { if (list.SelectedItem != null) form.DialogResult = DialogResult.OK; };
        Fill();

        var result = form.ShowDialog(ownerFormProvider.OwnerForm);
        // Closing the form also counts as Cancel. Clear (Ignore) gives cancel false and an empty
        // list.
        cancel = result == DialogResult.Cancel;
        return result == DialogResult.OK ? list.SelectedItems.Cast<T>().ToList() : [];
    }
}
