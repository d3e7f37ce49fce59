/*
 * Abstract base for one keyboard-bindable command, identified by a category and a name. Subclasses
 * supply the default and customized key lists, the scope in which keys must be unique, and how
 * customizations are added, applied and reset. ShortcutService collects these objects and drives
 * those members.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace WelriTia.UI.Services
{
    internal abstract class CommandShortcut
    {
        /// <summary>
        /// ToString and FullName both produce "Category.Name" from this template, for example
        /// "Edit.Copy". ShortcutService stores saved customizations under the ToString text and
        /// looks them up with the same format.
        /// </summary>
        private const string FullNameTemplate = "{0}.{1}";

        public abstract IEnumerable<Keys> DefaultShortcuts { get; }

        public abstract IEnumerable<Keys> CustomizedShortcuts { get; }

        /// <summary>
        /// The return value matters to callers: ShortcutService rebuilds its key lookup and raises
        /// its change event only when this returns true.
        /// </summary>
        public abstract bool AddCustomizedShortcut(Keys shortcut);

        public abstract bool IsCustomized { get; }

        public abstract bool SupportsMultipleShortcuts { get; }

        public string Category { get; }

        public string Name { get; }

        public override string ToString()
        {
            return string.Format(FullNameTemplate, Category, Name);
        }

        public string FullName => string.Format(FullNameTemplate, Category, Name);

        public abstract CommandShortcutScope Scope { get; }

        public abstract bool Apply();

        public abstract void Reset();

        protected CommandShortcut(string category, string name)
        {
            Category = category;
            Name = name;
        }
    }
}
