/*
 * Maps key combinations to editor command ids and runs the matched command when a key is pressed
 * in the editor. The two live tables are static, so a Rebind through any instance changes
 * shortcuts for every editor. The default tables never change and back GetDefaultShortcut and
 * GetDefaultCommand. Each instance hooks its editor's KeyDown in the constructor and resolves ids
 * through that editor's commands.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Windows.Forms;
using SydeLor;

namespace SydeLor.Commands
{
    public class DaxscillaShortcuts
    {
        private readonly Daxscilla daxscilla;

        /// <summary>
        /// Values above 1000 are DaxscillaCommand ids. No value appears twice, so the reverse maps
        /// below can be built without duplicate keys.
        /// </summary>
        private static readonly IReadOnlyDictionary<Keys, int> defaultShortcutsToCommands =
            new Dictionary<Keys, int>
            {
                {Keys.Control | Keys.Space, (int)DaxscillaCommand.ShowAutoComplete},
                {Keys.Control | Keys.Shift | Keys.Space, (int)DaxscillaCommand.ShowCalltip},
                {Keys.Control | Keys.R, (int)DaxscillaCommand.RefactorRename},
                {Keys.Control | Keys.J, (int)DaxscillaCommand.FormatLine},
                {Keys.Control | Keys.Shift | Keys.OemOpenBrackets, (int)DaxscillaCommand.CollapseAllFolds},
                {Keys.Control | Keys.Shift | Keys.OemCloseBrackets, (int)DaxscillaCommand.ExpandAllFolds},
                {Keys.Control | Keys.Shift | Keys.OemSemicolon, (int)DaxscillaCommand.ToggleAllFolds},
                {Keys.Control | Keys.OemOpenBrackets, (int)DaxscillaCommand.CollapseFold},
                {Keys.Control | Keys.OemCloseBrackets, (int)DaxscillaCommand.ExpandFold},
                {Keys.Control | Keys.OemSemicolon, (int)DaxscillaCommand.ToggleFold},
                {Keys.Control | Keys.Z, 1},
                {Keys.Control | Keys.Y, 2},
                {Keys.Control | Keys.X, 3},
                {Keys.Control | Keys.C, 4},
                {Keys.Control | Keys.V, 5},
                {Keys.Control | Keys.A, 7},
                {Keys.Delete, 6}
            }.ToImmutableDictionary();

        private static readonly IReadOnlyDictionary<int, Keys> defaultCommandsToShortcuts =
            defaultShortcutsToCommands.ToImmutableDictionary(i => i.Value, i => i.Key);

        /// <summary>
        /// The two mutable maps must stay inverse of each other, and Rebind keeps them so. In
        /// commandsToShortcuts, Keys.None (0) marks an unbound command, which has no entry in
        /// shortcutsToCommands.
        /// </summary>
        private static readonly Dictionary<Keys, int> shortcutsToCommands =
            defaultShortcutsToCommands.ToDictionary(i => i.Key, i => i.Value);

        private static readonly Dictionary<int, Keys> commandsToShortcuts =
            defaultShortcutsToCommands.ToDictionary(i => i.Value, i => i.Key);

        internal DaxscillaShortcuts(Daxscilla daxscilla)
        {
            this.daxscilla = daxscilla;

            daxscilla.KeyDown += DaxscillaOnKeyDown;
        }

        private void DaxscillaOnKeyDown(object? sender, KeyEventArgs e)
        {
            var command = GetCommand(e.KeyData);
            // Unmapped keys and BaseCommand instances return without setting Handled, so the key
            // goes on to the editor's normal handling.
            if (command == null || command is BaseCommand)
            {
                return;
            }

            // The key is consumed even when CanExecute is false, so a bound shortcut does not also
            // produce a character.
            e.Handled = true;
            e.SuppressKeyPress = true;

            if (command.CanExecute)
            {
                command.Execute();
            }
        }

        /// <summary>
        /// Only commands in the default table can be rebound, and passing 0 as keys unbinds the
        /// command. Example: Rebind(1010, Ctrl+R) frees Ctrl+J, sets RefactorRename (1002) to 0,
        /// maps Ctrl+R to 1010 and returns true.
        /// </summary>
        public static bool Rebind(int command, Keys keys)
        {
            if (!commandsToShortcuts.ContainsKey(command))
            {
                return false;
            }

            var oldKeys = commandsToShortcuts[command];
            if (oldKeys == keys)
            {
                return false;
            }

            // Zero means the command was unbound, so there is no entry to remove.
            if (oldKeys != 0)
            {
                shortcutsToCommands.Remove(oldKeys);
            }

            if (keys != 0)
            {
                // If another command already used these keys, it loses them here and is left
                // unbound.
                if (shortcutsToCommands.TryGetValue(keys, out var previousCommand))
                {
                    commandsToShortcuts[previousCommand] = 0;
                }

                shortcutsToCommands[keys] = command;
            }

            commandsToShortcuts[command] = keys;

            return true;
        }

        /// <summary>
        /// Returns Keys.None for ids that have no entry.
        /// </summary>
        public static Keys GetShortcut(int daxscillaCommandId)
        {
            return commandsToShortcuts.GetValueOrDefault(daxscillaCommandId);
        }

        public static Keys GetDefaultShortcut(int daxscillaCommandId)
        {
            return defaultCommandsToShortcuts.GetValueOrDefault(daxscillaCommandId);
        }

        /// <summary>
        /// Uses the current binding rather than the default, so the result follows any Rebind.
        /// </summary>
        public ICommand? GetCommand(Keys keys)
        {
            return shortcutsToCommands.TryGetValue(keys, out var commandKey) ? daxscilla.commands[commandKey] : null;
        }

        public ICommand? GetDefaultCommand(Keys keys)
        {
            return defaultShortcutsToCommands.TryGetValue(keys, out var commandKey) ? daxscilla.commands[commandKey] : null;
        }
    }
}
