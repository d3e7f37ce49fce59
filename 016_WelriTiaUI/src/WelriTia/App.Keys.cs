using DevExpress.XtraBars;

namespace WelriTia;

internal partial class App
{
    /// <summary>The application state of the running program (set by the main form's constructor).</summary>
    public static App Instance { get; private set; }

    /// <summary>
    /// Runs the enabled main-form command bound to the key, for views whose controls (an embedded
    /// browser) keep keys from reaching the form.
    /// </summary>
    public void KeyPress(Keys keys)
    {
        var item = main.BarManager.Items.OfType<BarItem>().FirstOrDefault(i => i.ItemShortcut.IsExist && i.ItemShortcut.Key == keys && i.Enabled);
        item?.PerformClick();
    }
}
