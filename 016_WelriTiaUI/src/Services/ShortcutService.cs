/*
 * Gathers every bindable command from three sources into one sorted, bindable list: editor
 * keyboard commands, the fold commands and valid bar manager items. It keeps a per-scope lookup
 * from key to command, used for conflict checks and reassignment. Customizations are read from and
 * written to UiPreferences under the "Custom" entry, keyed by "Category.Name". ReloadShortcuts or
 * InitCustomizations must run first, because the lookup is built there. Every change rebuilds the
 * lookup and raises ShortcutsCustomized.
 */
using SydeLor;
using SydeLor.Commands;
using DevExpress.XtraBars;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using WelriTia.UI.Actions;
using static SydeLor.Commands.DaxscillaCommands;

namespace WelriTia.UI.Services
{
    internal class ShortcutService : IShortcutService
    {
        private readonly IBarManagerProvider barManagerProvider;
        /// <summary>
        /// One converter shared by all members, always used with invariant strings so saved text
        /// does not depend on the UI culture.
        /// </summary>
        private static readonly KeysConverter KC = new KeysConverter();
        /// <summary>The editors' folding commands, whose shortcuts are customized like the others.</summary>
        private static readonly DaxscillaCommand[] foldCommands =
            [DaxscillaCommand.CollapseAllFolds, DaxscillaCommand.ExpandAllFolds, DaxscillaCommand.ToggleAllFolds,
             DaxscillaCommand.CollapseFold, DaxscillaCommand.ExpandFold, DaxscillaCommand.ToggleFold];

        public bool hasModifications;
        /// <summary>
        /// Keyed by the exact Scope value of each command. Within a scope it maps every customized
        /// key to one command.
        /// </summary>
        private Dictionary<CommandShortcutScope, Dictionary<Keys, CommandShortcut>> shortcutCache;

        public BindingList<CommandShortcut> Shortcuts { get; } = new BindingList<CommandShortcut>();

        public ShortcutService(IBarManagerProvider barManagerProvider)
        {
            this.barManagerProvider = barManagerProvider;
        }

        public void Reset()
        {
            foreach(var shortcut in Shortcuts)
            {
                shortcut.Reset();
            }

            BuildShortcutCache();
            OnShortcutsCustomized();
        }

        public const string CustomizationName = "Custom";
        private const string None = "none";

        /// <summary>
        /// Accepts the three forms ApplyAndSave writes: a single string, a list of strings, or a
        /// JSON array once deserialized. Example: "Ctrl+S" gives [Control | S]. An empty value, or
        /// one containing "none", means explicitly unassigned and gives an empty list rather than
        /// the default. The default is returned only when there is no entry, the value has another
        /// type, or a list conversion throws.
        /// </summary>
        public static IEnumerable<Keys> GetCustomizedShortcuts([Localizable(false)] string commandCategory, [Localizable(false)] string commandName, IEnumerable<Keys> defaultIfUnassigned)
        {
            if (UiPreferences.Current.KeyboardCustomizations.TryGetValue(CustomizationName, out var cs)
                && cs.TryGetValue(GetShortcutId(commandCategory, commandName), out var value))
            {
                try
                {
                    if (value is string s)
                    {
                        if (string.IsNullOrWhiteSpace(s)) return [];
                        if (s.Contains(None, StringComparison.OrdinalIgnoreCase)) return [];

                        try
                        {
                            // If this conversion throws, the method returns an empty list rather
                            // than the default.
                            if (KC.ConvertFromInvariantString(s) is Keys keys) return [keys];
                        }
                        catch
                        {
                            return [];
                        }
                    }
                    else if (value is IList<string> ls)
                    {
                        if (ls.Count == 0) return [];
                        // Entries that do not convert to Keys are dropped by OfType. A conversion
                        // that throws is caught by the outer handler, which falls back to the
                        // default.
                        return ls.Select(s => KC.ConvertFromInvariantString(s)).OfType<Keys>().ToList();
                    }
                    else if (value is JArray ja)
                    {
                        if (ja.Count == 0) return [];
                        return ja.Select(s => KC.ConvertFromInvariantString(s.ToString())).OfType<Keys>().ToList();
                    }
                }
                catch
                {
                    // Swallow, in case of invalid, old, deprecated or unsupported customizations
                }
            }

            return defaultIfUnassigned;
        }

        [Localizable(false)]
        private static string GetShortcutId(string commandCategory, string commandName) =>
            commandCategory + "." + commandName;

        public bool HasCustomizations => Shortcuts.Any(s => s.IsCustomized);

        public event EventHandler ShortcutsCustomized;

        public void ReloadShortcuts()
        {     
            var scintillaShortcuts = Keyboard.Commands
                        .Select(c => (CommandShortcut)CommandShortcutFactory.FromScintillaCommand(c));

            var foldingShortcuts = foldCommands
                        .Select(c => CommandShortcutFactory.FromDaxscillaCommand(c));

            var commandShortcuts = barManagerProvider.BarManager.Items
                        .Where(i => CommandShortcutFactory.IsValidCommand(i))
                        .Select(i => CommandShortcutFactory.FromBarItem(i) );

            // Change notifications are switched off while the list is cleared and refilled, so no
            // per-item ListChanged events fire during the rebuild.
            Shortcuts.RaiseListChangedEvents = false;
            Shortcuts.Clear();
            // Sorting by category and then name also sets which command wins a key when two in one
            // scope share it, since BuildShortcutCache keeps the first.
            foreach(var si in scintillaShortcuts.Concat(foldingShortcuts).Concat(commandShortcuts).OrderBy(s => s.Category).ThenBy(s => s.Name))
            {
                Shortcuts.Add(si);
            }
            Shortcuts.RaiseListChangedEvents = true;

            BuildShortcutCache();
            OnShortcutsCustomized();
        }

        protected void OnShortcutsCustomized()
        {
            ShortcutsCustomized?.Invoke(this, EventArgs.Empty);
        }

        public void ResetShortcuts()
        {
            foreach(var command in Shortcuts)
            {
                command.Reset();
            }

            BuildShortcutCache();
            OnShortcutsCustomized();
        }

        [Localizable(false)]
        private void BuildShortcutCache()
        {
            // With no shortcuts the previous lookup, if any, is left in place.
            if (Shortcuts.Count == 0)
                return;

            shortcutCache = new Dictionary<CommandShortcutScope, Dictionary<Keys, CommandShortcut>>();

            foreach (var scopedCommands in Shortcuts.GroupBy(s => s.Scope).ToList())
            {
                var lookup = new Dictionary<Keys, CommandShortcut>();
                foreach (var command in scopedCommands)
                {
                    foreach (var shortcut in command.CustomizedShortcuts)
                    {
                        // TryAdd keeps the first command met for a key, so a duplicate within a
                        // scope does not throw.
                        lookup.TryAdd(shortcut, command);                     
                    }
                }

                shortcutCache.Add(scopedCommands.Key, lookup);
            }
        }

        public bool IsKeyInUse(CommandShortcutScope scope, Keys key, out CommandShortcut commandShortcut)
        {
            commandShortcut = null;

            // The scope is treated as bit flags. Every defined scope value that shares a bit with
            // the requested one is searched, in enum order, and the first hit is returned.
            foreach (CommandShortcutScope cacheKey in Enum.GetValues<CommandShortcutScope>())
            {
                if ((cacheKey & scope) > 0)
                {
                    if (shortcutCache.TryGetValue(cacheKey, out Dictionary<Keys, CommandShortcut> cache))
                    {
                        if (cache.TryGetValue(key, out commandShortcut))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public bool RemoveShortcut(CommandShortcut command, Keys shortcut)
        {
            return RemoveShortcut(command, shortcut, true);
        }
        /// <summary>
        /// AssignShortcut passes rebuildCache false because it rebuilds once after adding the new
        /// key.
        /// </summary>
        private bool RemoveShortcut(CommandShortcut command, Keys shortcut, bool rebuildCache)
        {
            // A single-key command is unassigned by setting its key to None, and only if the key
            // matches.
            if (command is SingleKeyCommandShortcut kcs && kcs.CustomizedShortcut == shortcut)
            {
                kcs.CustomizedShortcut = Keys.None;
                if (rebuildCache) BuildShortcutCache();
                OnShortcutsCustomized();
                return true;
            }

            // Multi-key commands lose the key from the list they expose. The change event is
            // raised even if the key was not in the list.
            if (command.CustomizedShortcuts is IList<Keys> multiKeys)
            {
                var success = multiKeys.Remove(shortcut);
                if (success && rebuildCache) BuildShortcutCache();

                OnShortcutsCustomized();
                return success;
            }

            return false;
        }

        public bool AssignShortcut(CommandShortcut command, Keys shortcut)
        {
            // A key already held in the same scope is first taken from the command that holds it,
            // so each key maps to one command per scope.
            if (shortcutCache.TryGetValue(command.Scope, out var cache))
            {
                if (cache.TryGetValue(shortcut, out CommandShortcut conflict))
                {
                    RemoveShortcut(conflict, shortcut, false);
                }
            }

            if (command.AddCustomizedShortcut(shortcut))
            {
                BuildShortcutCache();
                OnShortcutsCustomized();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads the shortcuts on first use, then applies only the customized ones.
        /// </summary>
        public void InitCustomizations()
        {
            if (Shortcuts.Count == 0)
            {
                ReloadShortcuts();
            }

            foreach (var shortcut in Shortcuts)
            {
                if (shortcut.IsCustomized)
                {
                    shortcut.Apply();
                }
            }
        }

        public void ApplyAndSave()
        {
            var defaultKeyboardCustomizations = new Dictionary<string, object>();

            // The whole "Custom" entry is replaced, so commands that are not customized leave no
            // saved entry and use their defaults when read back.
            UiPreferences.Current.KeyboardCustomizations[CustomizationName] = defaultKeyboardCustomizations;

            foreach (var shortcut in Shortcuts)
            {
                shortcut.Apply();
                if (shortcut.IsCustomized)
                {
                    // The value written follows what GetCustomizedShortcuts reads. A single-key
                    // command is saved as one string. A multi-key command with exactly one key is
                    // also saved as one string, and any other count as a string array. An empty
                    // array is read back as no shortcuts.
                    defaultKeyboardCustomizations[shortcut.ToString()] = shortcut is SingleKeyCommandShortcut s
                      ? KC.ConvertToInvariantString(s.CustomizedShortcut)
                      : shortcut.CustomizedShortcuts.Count() == 1
                            ? KC.ConvertToInvariantString(shortcut.CustomizedShortcuts.First())
                            : shortcut.CustomizedShortcuts.Select(k => KC.ConvertToInvariantString(k)).ToArray();
                }
            }
        }
    }
}
