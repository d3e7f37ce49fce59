using System.Collections.Generic;

namespace WelriTia
{
    partial class Main
    {
        /// <summary>
        /// The default shortcut of a main-window bar item, by the item's name (the shortcut list's "Reset" value).
        /// Empty for now: the bar items the designer creates carry their own ItemShortcut, and no list of
        /// defaults beyond those is in the first commit.
        /// </summary>
        internal static readonly IReadOnlyDictionary<string, Keys> DefaultKeyBindings = new Dictionary<string, Keys>();
    }
}
