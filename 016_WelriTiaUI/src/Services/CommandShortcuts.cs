using SydeLor.Commands;
using DevExpress.XtraBars;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Base for command shortcuts that support only a single keyboard shortcut (e.g. Dax keyboard or Quick Editor).
    /// </summary>
    internal abstract class SingleKeyCommandShortcut : CommandShortcut
    {
        protected SingleKeyCommandShortcut(string category, string name, Keys defaultShortcut) : base(category, name)
        {
            this.DefaultShortcut = defaultShortcut;
            // DefaultShortcuts reads DefaultShortcut, so it must be assigned first. With no stored
            // customization, FirstOrDefault yields Keys.None.
            this.CustomizedShortcut = ShortcutService.GetCustomizedShortcuts(category, name, DefaultShortcuts).FirstOrDefault();
        }
        public override bool SupportsMultipleShortcuts => false;
        /// <summary>
        /// Only the single values are compared, so a default of Keys.None that is still unbound
        /// counts as not customized.
        /// </summary>
        public override bool IsCustomized => DefaultShortcut != CustomizedShortcut;
        
        public Keys DefaultShortcut { get; }

        /// <summary>
        /// Provides an enumerable with a single element of the default shortcut, or an empty enumerable if the default is <see cref="Keys.None"/>.
        /// </summary>
        public override IEnumerable<Keys> DefaultShortcuts { get => DefaultShortcut != Keys.None ? Enumerable.Repeat(DefaultShortcut, 1) : Enumerable.Empty<Keys>(); }

        public Keys CustomizedShortcut { get; set; }

        /// <summary>
        /// Provides an enumerable with a single element of the customized shortcut, or an empty enumerable if the customized shortcut is <see cref="Keys.None"/>.
        /// </summary>
        public override IEnumerable<Keys> CustomizedShortcuts { get => CustomizedShortcut != Keys.None ? Enumerable.Repeat(CustomizedShortcut, 1) : Enumerable.Empty<Keys>(); }
        /// <summary>
        /// Only the stored value changes. The bar item keeps its old shortcut until Apply runs.
        /// </summary>
        public override void Reset() => this.CustomizedShortcut = DefaultShortcut;

        public override bool AddCustomizedShortcut(Keys shortcut)
        {
            // No change has been made with duplicate shortcut
            if (shortcut == CustomizedShortcut) {
                return false;
            }

            // Since only a single customized shortcut is supported, adding a new customized key will overwrite any existing.
            CustomizedShortcut = shortcut;
            return true;
        }
    }

    /// <summary>
    /// Represents a command shortcut that is associated with a <see cref="BarItem"/> shown in the main BarManager.
    /// </summary>
    internal class BarManagerCommandShortcut : SingleKeyCommandShortcut
    {
        internal BarItem Item { get; }

        /// <summary>
        /// The TOM Explorer command with which this item is associated (<see cref="WelriTia.Command"/>).
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "This member is referenced through reflection in WelriTia.Command")]
        public int CommandId { get; }

        public override CommandShortcutScope Scope { get; }

        internal BarManagerCommandShortcut(BarItem item, string category, string name, CommandShortcutScope scope, Keys defaultShortcut) : base(category, name, defaultShortcut)
        {
            this.Scope = scope;
            this.Item = item;
        }

        public override bool Apply()
        {
            // A missing or non-existing ItemShortcut counts as Keys.None, so an unbound
            // customization on an unbound item makes no change.
            var prevShortcut = (Item.ItemShortcut?.IsExist ?? false ? Item.ItemShortcut.Key : Keys.None);

            if (CustomizedShortcut != prevShortcut)
            {
                // Keys.None removes the shortcut and hides its label, rather than binding an empty
                // key.
                if (CustomizedShortcut == Keys.None) {
                    Item.ItemShortcut = null;
                    Item.ShowItemShortcut = DevExpress.Utils.DefaultBoolean.False;
                }
                else {
                    Item.ItemShortcut = new DevExpress.XtraBars.BarShortcut(CustomizedShortcut);
                    Item.ShowItemShortcut = DevExpress.Utils.DefaultBoolean.True;
                }

                // True only when the item was actually changed, so callers can tell whether
                // anything was applied.
                return true;
            }

            return false;
        }
    }
}
