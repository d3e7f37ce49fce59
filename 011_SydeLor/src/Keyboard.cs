using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ScintillaNET;

namespace SydeLor
{
    /// <summary>
    /// Keyboard shortcuts for all editors: fixed defaults plus a process-wide custom overlay that
    /// takes precedence.
    /// </summary>
    public static class Keyboard
    {
        /// <summary>
        /// Command ids with no member in the Command enum; they are cast to Command where needed.
        /// </summary>
        public const int Cut = 2177;
        public const int Copy = 2178;
        public const int Paste = 2179;
        public const int Clear = 2180;

        static Keyboard()
        {
            // Start with no custom bindings
            CustomBindings = [];
        }
        /// <summary>
        /// Each key combination maps to one command, but one command may have several combinations,
        /// as DeleteBack and NewLine do.
        /// </summary>
        private static readonly Dictionary<Keys, Command> defaultBindings = new Dictionary<Keys, Command>
        {
            { Keys.Down, Command.LineDown },
            { Keys.Down | Keys.Shift, Command.LineDownExtend },
            { Keys.Down | Keys.Control, Command.LineScrollDown },
            { Keys.Down | Keys.Shift | Keys.Alt, Command.LineDownRectExtend },
            { Keys.Up, Command.LineUp },
            { Keys.Up | Keys.Shift, Command.LineUpExtend },
            { Keys.Up | Keys.Control, Command.LineScrollUp },
            { Keys.Up | Keys.Shift | Keys.Alt, Command.LineUpRectExtend },
            { Keys.OemOpenBrackets | Keys.Control, Command.ParaUp },
            { Keys.OemOpenBrackets | Keys.Control | Keys.Shift, Command.ParaUpExtend },
            { Keys.OemCloseBrackets | Keys.Control, Command.ParaDown },
            { Keys.OemCloseBrackets | Keys.Control | Keys.Shift, Command.ParaDownExtend },
            { Keys.Left, Command.CharLeft },
            { Keys.Left | Keys.Shift, Command.CharLeftExtend },
            { Keys.Left | Keys.Control, Command.WordLeft },
            { Keys.Left | Keys.Control | Keys.Shift, Command.WordLeftExtend },
            { Keys.Left | Keys.Shift | Keys.Alt, Command.CharLeftRectExtend },
            { Keys.Right, Command.CharRight },
            { Keys.Right | Keys.Shift, Command.CharRightExtend },
            { Keys.Right | Keys.Control, Command.WordRight },
            { Keys.Right | Keys.Control | Keys.Shift, Command.WordRightExtend },
            { Keys.Right | Keys.Shift | Keys.Alt, Command.CharRightRectExtend },
            { Keys.Left | Keys.Alt, Command.WordPartLeft },
            { Keys.Divide | Keys.Control | Keys.Shift, Command.WordPartLeftExtend },
            { Keys.Right | Keys.Alt, Command.WordPartRight },
            { Keys.OemBackslash | Keys.Control | Keys.Shift, Command.WordPartRightExtend },
            { Keys.Home, Command.VcHome },
            { Keys.Home | Keys.Shift, Command.VcHomeExtend },
            { Keys.Home | Keys.Control, Command.DocumentStart },
            { Keys.Home | Keys.Control | Keys.Shift, Command.DocumentStartExtend },
            { Keys.Home | Keys.Alt, Command.HomeDisplay },
            { Keys.Home | Keys.Shift | Keys.Alt, Command.VcHomeRectExtend },
            { Keys.End, Command.LineEnd },
            { Keys.End | Keys.Shift, Command.LineEndExtend },
            { Keys.End | Keys.Control, Command.DocumentEnd },
            { Keys.End | Keys.Control | Keys.Shift, Command.DocumentEndExtend },
            { Keys.End | Keys.Alt, Command.LineEndDisplay },
            { Keys.End | Keys.Shift | Keys.Alt, Command.LineEndRectExtend },
            { Keys.PageUp, Command.PageUp },
            { Keys.PageUp | Keys.Shift, Command.PageUpExtend },
            { Keys.PageUp | Keys.Shift | Keys.Alt, Command.PageUpRectExtend },
            { Keys.PageDown, Command.PageDown },
            { Keys.PageDown | Keys.Shift, Command.PageDownExtend },
            { Keys.PageDown | Keys.Shift | Keys.Alt, Command.PageDownRectExtend },
            { Keys.Delete, (Command)Clear },
            { Keys.Delete | Keys.Shift, (Command)Cut },
            { Keys.Delete | Keys.Control, Command.DelWordRight },
            { Keys.Delete | Keys.Control | Keys.Shift, Command.DelLineRight },
            { Keys.Insert, Command.EditToggleOvertype },
            { Keys.Insert | Keys.Shift, (Command)Paste },
            { Keys.Insert | Keys.Control, (Command)Copy },
            { Keys.Escape, Command.Cancel },
            { Keys.Back, Command.DeleteBack },
            { Keys.Back | Keys.Shift, Command.DeleteBack },
            { Keys.Back | Keys.Control, Command.DelWordLeft },
            { Keys.Back | Keys.Alt, Command.Undo },
            { Keys.Back | Keys.Control | Keys.Shift, Command.DelLineLeft },
            { Keys.Z | Keys.Control, Command.Undo },
            { Keys.Y | Keys.Control, Command.Redo },
            { Keys.X | Keys.Control, (Command)Cut },
            { Keys.C | Keys.Control, (Command)Copy },
            { Keys.V | Keys.Control, (Command)Paste },
            { Keys.A | Keys.Control, Command.SelectAll },
            { Keys.Tab, Command.Tab },
            { Keys.Tab | Keys.Shift, Command.BackTab },
            { Keys.Enter, Command.NewLine },
            { Keys.Enter | Keys.Shift, Command.NewLine },
            { Keys.Add | Keys.Control, Command.ZoomIn },
            { Keys.Subtract | Keys.Control, Command.ZoomOut },
            { Keys.L | Keys.Control, Command.LineCut },
            { Keys.L | Keys.Control | Keys.Shift, Command.LineDelete },
            { Keys.T | Keys.Control | Keys.Shift, Command.LineCopy },
            { Keys.T | Keys.Control, Command.LineTranspose },
            { Keys.D | Keys.Control, Command.SelectionDuplicate },
        };

        /// <summary>
        /// Appended to the enum values so that the command list also covers these ids.
        /// </summary>
        private static readonly int[] baseCommands = new int[]
        {
            // These commands are not returned by keyboard commands
            // and require their own call to AssignCmdKey().
            // Not entirely sure of the use case here, but include them anyways.
            Cut, Copy, Paste, Clear,
        };


        /// <summary>
        /// Returns an enumerable containing all available keyboard commands.
        /// </summary>
        public static IEnumerable<int> Commands
        {
            get
            {
                // Return all keyboard commands (KeyCommand)
                // plus the other base commands that can't be detected via KeyCommand.
                // Note that we exclude Command.Null and 0.
                return Enum.GetValues(typeof(Command)).Cast<int>().Where(i => (i != (int)Command.Null) && (i != 0)).Concat(baseCommands);
            }
        }

        // https://www.scintilla.org/ScintillaDoc.html#KeyboardCommands
        /// <summary>
        /// Gets the name of the specified command.
        /// </summary>
        /// <remarks>
        /// Returns the textual representation of the <see cref="Command"/> value when defined, otherwise returns
        /// <c>null</c>.
        /// </remarks>
        public static string GetCommandName(int commandId)
        {
            // The extra ids are checked first because Enum.GetName returns null for them.
            switch (commandId)
            {
                case Cut:
                    return nameof(Cut);
                case Copy:
                    return nameof(Copy);
                case Paste:
                    return nameof(Paste);
                case Clear:
                    return nameof(Clear);
            }

            return Enum.GetName(typeof(Command), commandId);
        }

        /// <summary>
        /// Gets the default keyboard shortcuts that cause actions.
        /// </summary>
        /// <returns>
        /// A read-only dictionary where each <c>key</c> is the shortcut keys and each <c>value</c> is the respective
        /// <see cref="Command"/> to perform.
        /// </returns>
        public static IReadOnlyDictionary<Keys, Command> DefaultBindings => defaultBindings;

        /// <summary>
        /// Gets the command that should be performed when the specified shortcut key combination is pressed.
        /// </summary>
        /// <returns>
        /// The native <see cref="Command"/> to perform.
        /// </returns>
        public static Command GetCommand(Keys keyData)
        {
            // A custom entry wins even when it maps to Null, which is how a default shortcut is
            // disabled.
            if (CustomBindings.TryGetValue(keyData, out var command))
                return command;

            if (defaultBindings.TryGetValue(keyData, out command))
                return command;

            return Command.Null;
        }

        #region Helper Functions

        /// <summary>
        /// Determines if the specified keys cancel the current operation when pressed.
        /// </summary>
        public static bool IsCancel(Keys keyData) => GetCommand(keyData) == Command.Cancel;

        /// <summary>
        /// Determines if the specified keys move the caret by one character or line.
        /// </summary>
        public static bool IsCharLineNav(Keys keyData)
        {
            var command = GetCommand(keyData);
            return command == Command.LineDown
                || command == Command.CharRight
                || command == Command.LineUp
                || command == Command.CharLeft;
        }

        /// <summary>
        /// Determines if the specified keys extend the selection by one character or line.
        /// </summary>
        public static bool IsCharLineExtend(Keys keyData)
        {
            var command = GetCommand(keyData);
            return command == Command.LineDownExtend
                || command == Command.CharRightExtend
                || command == Command.LineUpExtend
                || command == Command.CharLeftExtend;
        }

        #endregion


        /// <summary>
        /// Gets the default keys for a specified command.
        /// </summary>
        /// <param name="commandId">The <see cref="Command"/> to query for default shortcut keys.</param>
        /// <returns>A read-only collection of keys that represent the command defaults.</returns>
        public static IList<Keys> GetDefaultBindings(int commandId) =>
            DefaultBindings.Where(b => (int)b.Value == commandId).Select(b => b.Key).ToList();

        /// <summary>
        /// Gets the current keys for a specified command.
        /// </summary>
        /// <param name="commandId">The <see cref="Command"/> to query for current shortcut keys.</param>
        /// <returns>A read-only collection of keys that represent the command.</returns>
        public static IList<Keys> GetBindings(int commandId)
        {
            // A default shortcut is listed only if no custom entry sends it to another command or
            // to Null.
            var defaults = new List<Keys>();
            foreach (var shortcut in GetDefaultBindings(commandId))
            {
                // Don't add if there's a custom binding to a different command
                if (!CustomBindings.TryGetValue(shortcut, out var command) || (int)command == commandId)
                    defaults.Add(shortcut);
            }

            var customs = CustomBindings.Where(b => (int)b.Value == commandId).Select(b => b.Key).ToList();
            defaults.AddRange(customs);

            return defaults;
        }

        /// <summary>
        /// Resets the keyboard bindings to the default bindings.
        /// </summary>
        public static void Reset()
        {
            CustomBindings.Clear();
        }

        /// <summary>
        /// Resets the keyboard binding for the specified command to the default binding.
        /// </summary>
        /// <param name="commandId">The <see cref="Command"/> to reset.</param>
        public static bool Reset(int commandId)
        {
            // Snapshot to a list first so entries can be removed from CustomBindings during the
            // loop.
            var customShortcuts = CustomBindings.Where(kvp => (int)kvp.Value == commandId).Select(kvp => kvp.Key).ToList();
            // Returns whether anything was removed; entries for this command's defaults mapped to
            // Null are not removed.
            if (customShortcuts.Count > 0)
            {
                foreach (var shortcut in customShortcuts)
                {
                    CustomBindings.Remove(shortcut);
                }
                return true;
            }

            return false;
        }


        /// <summary>
        /// Makes the command's shortcuts exactly the given set by overriding defaults in
        /// CustomBindings; returns whether anything changed.
        /// </summary>
        public static bool Rebind(int commandId, IEnumerable<Keys> shortcuts)
        {
            // Reset all existing bindings for command to default
            var changed = Reset(commandId);

            var defaultBindings = GetDefaultBindings(commandId);    // Default key bindings of 'commandId'.

            // Determines which default keys of 'commandId' to unbind and how
            foreach (var shortcut in defaultBindings
                .Except(shortcuts)
                .Where(k => !CustomBindings.ContainsKey(k))
                .ToList())
            {
                // Bind the default keys of 'commandId' to Null, unbinding them from the current binding, if necessary.
                changed = true;
                // Null masks the default in GetCommand and makes ApplyBinding skip the key.
                CustomBindings[shortcut] = Command.Null;
            }

            // Default keys of 'commandId' that are requested again go back to their default
            foreach (var shortcut in shortcuts.Intersect(defaultBindings).Where(k => CustomBindings.ContainsKey(k)).ToList())
            {
                changed = true;
                CustomBindings.Remove(shortcut);
            }

            // Determines how the custom keys are to be bound
            foreach (var shortcut in shortcuts.Except(defaultBindings).ToList())
            {
                // Bind the custom key to 'commandId'
                changed = true;
                // A key bound to another command is taken over; that command loses it.
                CustomBindings[shortcut] = (Command)commandId;
            }

            return changed;
        }

        /// <summary>
        /// Rebuilds the control's key map from scratch; must be called again on each control after
        /// bindings change.
        /// </summary>
        public static void ApplyBinding(Scintilla scintilla)
        {
            // Cleared first so keys dropped or unbound since the last call stop working.
            scintilla.ClearAllCmdKeys();

            // Assign keyboard commands to this Scintilla control.
            var combinedBindings = new Dictionary<Keys, Command>(defaultBindings);

            // Custom entries overwrite defaults for the same key, matching the precedence in
            // GetCommand.
            foreach (var kvp in CustomBindings)
            {
                combinedBindings[kvp.Key] = kvp.Value;
            }

            foreach (var kvp in combinedBindings)
            {
                var command = kvp.Value;
                if (command != Command.Null)
                {
                    // Only add command if it is not null
                    scintilla.AssignCmdKey(kvp.Key, command);
                }
            }

        }

        // Custom bindings.
        public static Dictionary<Keys, Command> CustomBindings { get; }
    }
}
