/*
 * Turns model actions into menu items and keeps them current. Register binds each action to the
 * explorer's selection and the model manager's handler, adds it to the action manager, and makes
 * one item per menu its flags name. AddMenuItemLink turns a backslash path into nested sub menus
 * tagged ActionPath and creates them on demand. Each hooked menu calls InvalidateItems when it
 * opens, which re-evaluates every stored item and action pair, and clicks go through Run. Macros
 * are kept by id, together with a set of ids touched since the last sweep, so that stale macros
 * can be removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.XtraBars;
using WelriTia.Shared.Interaction;
using WelriTia.Shared.Scripting;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Utils;
using WelriTia.UI.ViewModels;

namespace WelriTia.UI.Services.Actions
{
    /// <summary>
    /// Makes the model actions and their menu items: each action is registered with the action
    /// manager under its path and gets an item in the explorer's context menu (and, when its flags say
    /// so, in the main menu's Model menu) under the sub menus its path names. Items are refreshed for
    /// the current selection each time their menu opens. Macros are actions too, made through the
    /// macro creator members.
    /// </summary>
    internal partial class ActionCreator : IActionCreator
    {
        /// <summary>
        /// Leading path segment that AddMenuItemLink resolves to the main menu item named
        /// menuModel.
        /// </summary>
        private const string ModelMenuPath = "Model";
        private readonly PopupMenu tomContextMenu;
        private readonly IMessageDialogService messageDialogService;
        private readonly IModelManagerService modelManager;
        private readonly ITabularExplorerViewModel explorer;
        private readonly IViewService viewService;
        private readonly IToolViewManager toolViewManager;
        private readonly ITelemetry telemetry;
        /// <summary>
        /// Every bar item with its action; an action flagged for both menus appears twice.
        /// InvalidateItems walks this list and DeleteMacroItem removes from it.
        /// </summary>
        private readonly List<(BarItem Item, ModelAction Action)> items = new();
        private readonly Dictionary<int, MacroAction> macros = new();
        /// <summary>
        /// Ids created or renamed since the last RemoveUnassignedMacroItems; that call deletes
        /// macros missing from here and then clears the set.
        /// </summary>
        private readonly HashSet<int> assignedMacros = new();
        /// <summary>
        /// Keeps a menu from being hooked twice, which would run InvalidateItems twice on each
        /// opening.
        /// </summary>
        private readonly HashSet<object> hookedMenus = new();
        /// <summary>
        /// Set by BeginGroup and reset by the next Register, so only that action's items start a
        /// group.
        /// </summary>
        private bool beginGroup;
        private IActionManager actionManager;

        public ActionCreator(BarManager barManager, PopupMenu tomContextMenu, IMessageDialogService messageDialogService,
            IModelManagerService modelManager, ITabularExplorerViewModel explorer, IViewService viewService,
            IToolViewManager toolViewManager, ITelemetry telemetry)
        {
            BarManager = barManager;
            this.tomContextMenu = tomContextMenu;
            this.messageDialogService = messageDialogService;
            this.modelManager = modelManager;
            this.explorer = explorer;
            this.viewService = viewService;
            this.toolViewManager = toolViewManager;
            this.telemetry = telemetry;
            // The context menu is hooked here; a main menu is hooked when AddMenuItemLink first
            // places an item in it.
            HookMenu(tomContextMenu);
            Views.TabularExplorerView.ContextMenu = tomContextMenu;
        }

        public BarManager BarManager { get; }

        /// <summary>
        /// Resolved from the program's container on first use and then cached.
        /// </summary>
        private IActionManager ActionManager => actionManager ??= Program.DI<IActionManager>();

        /// <summary>
        /// A new list on each call, so callers get a snapshot of the current macros.
        /// </summary>
        public IReadOnlyList<IScriptAction> Macros => macros.Values.ToList();

        public void BeginGroup() => beginGroup = true;

        /// <summary>
        /// Wraps the synchronous delegate in a completed task, so every action runs through the
        /// same async ExecuteAsync.
        /// </summary>
        public ModelAction CreateAction(string id, Func<Selection, Model, bool> enabled, Action<Selection, Model> execute,
            Func<Selection, Model, string> name, string caption, Context validContexts, int imageIndex, ActionFlags actionOptions)
            => CreateAction(id, enabled, (s, m) => { execute(s, m); return Task.CompletedTask; }, name, caption, validContexts, imageIndex, actionOptions);

        public ModelAction CreateAction(string id, Func<Selection, Model, bool> enabled, Func<Selection, Model, Task> execute,
            Func<Selection, Model, string> name, string caption, Context validContexts, int imageIndex, ActionFlags actionOptions)
            => Register(new ModelAction(id, enabled, execute, name, caption, validContexts, imageIndex, actionOptions));

        public MultiAction CreateMultiAction(string id, string caption, Func<Selection, Model, bool> enabled,
            Func<Selection, Model, IEnumerable<ITabularNamedObject>> subItems, Action<Selection, Model, ITabularNamedObject> execute,
            Context validContexts, int imageIndex = -1)
            => Register(new MultiAction(id, caption, enabled, subItems, execute, validContexts, imageIndex));

        /// <summary>
        /// The providers are delegates, so the action reads the explorer's selection and the
        /// handler when it is checked or run, not at registration. The group flag is read and reset
        /// before the items are added, so an action placed in both menus starts a group in each.
        /// </summary>
        private T Register<T>(T action) where T : ModelAction
        {
            action.SelectionProvider = () => explorer.Selection;
            action.HandlerProvider = () => modelManager.ModelHandler;
            ActionManager.Add(action);
            var group = beginGroup;
            beginGroup = false;
            if (action.Flags.HasFlag(ActionFlags.ContextMenu)) AddActionItem(action, action.Name, group);
            // The path gets the Model prefix: Create\Measure becomes Model\Create\Measure, which
            // lands under the Model main menu's Create sub menu.
            if (action.Flags.HasFlag(ActionFlags.ModelMenu)) AddActionItem(action, ModelMenuPath + "\\" + action.Name, group);
            return action;
        }

        private void AddActionItem(ModelAction action, string path, bool group)
        {
            BarItem item;
            // A multi action gets a sub menu whose buttons are rebuilt on each popup, because its
            // targets depend on the selection.
            if (action is MultiAction multi)
            {
                var subItem = new BarSubItem(BarManager, action.GetCaption());
                subItem.Popup += (s, e) => FillMultiAction(subItem, multi);
                item = subItem;
            }
            else
            {
                var button = new BarButtonItem(BarManager, action.GetCaption()) { ImageIndex = action.ImageIndex, Hint = action.ToolTip };
                // Passes no argument, so Run first checks Enabled against the current selection.
                button.ItemClick += (s, e) => Run(action, null);
                item = button;
            }
            // Named by action id; DeleteMacroItem finds items by their action, not by this name.
            item.Name = action.Id;
            items.Add((item, action));
            var link = AddMenuItemLink(path, item, -1);
            if (group && link != null) link.BeginGroup = true;
        }

        private void FillMultiAction(BarSubItem subItem, MultiAction action)
        {
            // Clearing first drops the buttons of the previous opening before the current targets
            // are added.
            subItem.ItemLinks.Clear();
            foreach (var (name, arg) in action.ArgNames.Select(t => (t.Item1, t.Item2)))
            {
                var button = new BarButtonItem(BarManager, name);
                // Each button captures its own object, so a click runs the action for that target.
                button.ItemClick += (s, e) => Run(action, arg);
                subItem.AddItem(button);
            }
        }

        /// <summary>
        /// Runs an action from its menu item; a failure is shown, not thrown at the menu. An action that
        /// reads a source is awaited, so the window's messages (which its continuations need) keep flowing.
        /// </summary>
        private async void Run(ModelAction action, object arg)
        {
            try
            {
                // Sub-item clicks pass their object and skip this check; MultiAction.Execute
                // checks that object and the selection itself.
                if (arg == null && !action.Enabled(null)) return;
                telemetry?.TrackEvent("Action:" + action.Id);
                // A multi action runs through its own synchronous Execute, because it is built
                // with no execute delegate for ExecuteAsync to call.
                if (action is MultiAction) action.Execute(arg);
                else await action.ExecuteAsync(arg);
            }
            catch (Exception ex)
            {
                // The exception message is shown under the action's caption. For an undoable
                // action, ExecuteAsync has already rolled the step back.
                messageDialogService.ShowError(action.GetCaption(), ex.Message);
            }
        }

        public void AddMenuItem(string fullPath, BarItem barItem, int index = -1) => AddMenuItemLink(fullPath, barItem, index);

        /// <summary>
        /// Puts the item under the sub menus its path names (the last segment is the item itself). A path
        /// that starts with a main menu's name ("Model\...") goes into that menu; any other path into
        /// the explorer's context menu.
        /// </summary>
        private BarItemLink AddMenuItemLink(string fullPath, BarItem barItem, int index)
        {
            // Model\Create\Measure, with a main menu named menuModel, starts in that menu, then
            // finds or creates the Create sub menu and adds the item there. Create\Measure starts
            // in the context menu. A one-segment path is never matched to a main menu.
            var segments = fullPath.Split('\\');
            BarItemLinkCollection links = tomContextMenu.ItemLinks;
            var first = 0;
            if (segments.Length > 1 && FindMainMenu(segments[0]) is { } mainMenu)
            {
                links = mainMenu.ItemLinks;
                HookMenu(mainMenu);
                first = 1;
            }
            for (var i = first; i < segments.Length - 1; i++)
            {
                // Matched by caption and the ActionPath tag, so actions with a common prefix share
                // one sub menu, and untagged sub menus with the same caption are not reused.
                var sub = links.Select(l => l.Item).OfType<BarSubItem>().FirstOrDefault(s => s.Caption == segments[i] && s.Tag as string == "ActionPath");
                if (sub == null)
                {
                    sub = new BarSubItem(BarManager, segments[i]) { Tag = "ActionPath" };
                    links.Add(sub);
                }
                links = sub.ItemLinks;
            }
            // An item made without a manager is added to this one before it is linked.
            if (barItem.Manager == null) BarManager.Items.Add(barItem);
            // A negative or out-of-range index appends at the end.
            return index < 0 || index >= links.Count ? links.Add(barItem) : links.Insert(index, barItem);
        }

        /// <summary>
        /// Tagged path sub menus are skipped, so a menu created for a path is never taken as a main
        /// menu.
        /// </summary>
        private BarSubItem FindMainMenu(string name) => BarManager.Items.OfType<BarSubItem>()
            .FirstOrDefault(m => m.Name == "menu" + name && m.Tag as string != "ActionPath");

        private void HookMenu(object menu)
        {
            // HashSet.Add returns false for a menu already hooked.
            if (!hookedMenus.Add(menu)) return;
            if (menu is PopupMenu popup) popup.BeforePopup += (s, e) => InvalidateItems();
            else if (menu is BarSubItem sub) sub.Popup += (s, e) => InvalidateItems();
        }

        /// <summary>Enables, shows and captions each action's items for the current selection.</summary>
        internal void InvalidateItems()
        {
            foreach (var (item, action) in items)
            {
                // Passing null makes each action read the current selection.
                var enabled = action.Enabled(null);
                item.Enabled = enabled;
                // Hidden only when disabled and flagged HideWhenDisabled; other disabled items
                // stay visible but greyed.
                item.Visibility = enabled || !action.HideWhenDisabled ? BarItemVisibility.Always : BarItemVisibility.Never;
                // Multi actions keep their creation caption; other captions may follow the
                // selection, as Delete's does.
                if (action is not MultiAction) item.Caption = action.GetCaption();
            }
            // A sub menu whose items are all hidden is hidden too.
            foreach (var sub in BarManager.Items.OfType<BarSubItem>().Where(s => s.Tag as string == "ActionPath"))
                sub.Visibility = sub.ItemLinks.Any(l => l.Item.Visibility != BarItemVisibility.Never) ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        #region Macros
        public void CreateMacroItem(int id, string name, Func<Selection, Model, bool> enabled, Action<Selection, Model> execute, Context validContexts, string toolTip = null)
        {
            // Marked before any early return, so an unchanged macro survives the next
            // RemoveUnassignedMacroItems.
            assignedMacros.Add(id);
            if (macros.TryGetValue(id, out var existing))
            {
                // Same name: the existing items stay. A new name needs items at the new path, so
                // the old macro is deleted, which also drops its mark, and the id is marked again.
                if (existing.Name == name) return;
                DeleteMacroItem(id);
                assignedMacros.Add(id);
            }
            var macro = new MacroAction(id, name, enabled, execute, validContexts) { ToolTip = toolTip, Creator = this };
            macros[id] = macro;
            Register(macro);
        }

        public void UpdateMacroItemName(int id, string newName)
        {
            if (!macros.TryGetValue(id, out var macro)) return;
            // Rebuilds the macro from its stored delegates, contexts and tool tip under the new
            // name.
            CreateMacroItem(id, newName, macro.EnabledFunc, macro.ExecuteFunc, macro.ValidContexts, macro.ToolTip);
        }

        public void DeleteMacroItem(int id)
        {
            if (!macros.TryGetValue(id, out var macro)) return;
            macros.Remove(id);
            assignedMacros.Remove(id);
            // The matches are copied first because items is changed inside the loop; each item's
            // links are disposed before the item leaves the bar manager.
            foreach (var (item, _) in items.Where(i => i.Action == macro).ToList())
            {
                foreach (var link in item.Links) link.Dispose();
                BarManager.Items.Remove(item);
                items.Remove((item, macro));
            }
        }

        /// <summary>Removes the macro items not created or renamed since the last call (macros deleted meanwhile).</summary>
        public void RemoveUnassignedMacroItems()
        {
            // With macros 1, 2 and 3, and only 1 and 3 created since the last call, macro 2 is
            // deleted and the set is cleared for the next round.
            foreach (var id in macros.Keys.Where(id => !assignedMacros.Contains(id)).ToList()) DeleteMacroItem(id);
            assignedMacros.Clear();
        }

        /// <summary>A macro as an action: its name is its menu path; it runs as one undo step.</summary>
        private sealed class MacroAction : ModelAction, IScriptAction
        {
            /// <summary>
            /// The id is Macro plus the number, so it is unique per macro id; Default flags put it
            /// in both menus.
            /// </summary>
            public MacroAction(int id, string name, Func<Selection, Model, bool> enabled, Action<Selection, Model> execute, Context validContexts)
                : base("Macro" + id, enabled, (s, m) => { execute(s, m); return Task.CompletedTask; }, null, name, validContexts, -1, ActionFlags.Default)
            {
                MacroId = id;
                EnabledFunc = enabled;
                ExecuteFunc = execute;
            }

            public int MacroId { get; }
            public Func<Selection, Model, bool> EnabledFunc { get; }
            public Action<Selection, Model> ExecuteFunc { get; }
            public ActionCreator Creator { get; set; }
            public string MacroPath => Name;

            /// <summary>
            /// Runs Execute on a selection of the given objects, ignoring arg and skipping the
            /// Enabled check that the base version makes.
            /// </summary>
            public void ExecuteWithSelection(object arg, IEnumerable<ITabularNamedObject> alternateSelection)
                => Execute(new Selection(alternateSelection));

            /// <summary>
            /// Goes back to the creator, which rebuilds the macro's items under the new name.
            /// </summary>
            public void UpdateMacroName(string newName) => Creator.UpdateMacroItemName(MacroId, newName);
        }
        #endregion
    }
}
