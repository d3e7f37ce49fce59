/*
 * Single-key shortcut whose scope and action are given at construction. It performs no binding of
 * its own.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace WelriTia.UI.Services
{
    internal class ManualCommandShortcut : SingleKeyCommandShortcut
    {

        public Action Execute { get; }

        public ManualCommandShortcut(string category, string name, CommandShortcutScope scope, Action execute, Keys defaultShortcut)
            : base(category, name, defaultShortcut)
        {
            Scope = scope;
            Execute = execute;
        }

        public override CommandShortcutScope Scope { get; }

        public override bool Apply()
        {
            // Reports true only when the customized key differs from the first default key.
            return CustomizedShortcut != DefaultShortcuts.FirstOrDefault();
        }
    }
}
