using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelriTia.Shared.Interaction;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services.Actions
{
    /// <summary>
    /// An action on the current selection of the model: enabled for the contexts it names and when
    /// its own condition holds; run as one undo step unless its flags say otherwise.
    /// </summary>
    public class ModelAction : IBaseAction
    {
        private readonly Func<Selection, Model, bool> enabled;
        private readonly Func<Selection, Model, Task> execute;
        private readonly Func<Selection, Model, string> name;
        internal Func<Selection> SelectionProvider { get; set; }
        internal Func<ITabularModelHandler> HandlerProvider { get; set; }

        public ModelAction(string id, Func<Selection, Model, bool> enabled, Func<Selection, Model, Task> execute,
            Func<Selection, Model, string> name, string caption, Context validContexts, int imageIndex, ActionFlags flags)
        {
            Id = id;
            this.enabled = enabled;
            this.execute = execute;
            this.name = name;
            Name = caption;
            ValidContexts = validContexts;
            ImageIndex = imageIndex;
            Flags = flags;
        }

        public string Id { get; }
        /// <summary>The action's path ("Create\Measure"): the key it is registered and found under.</summary>
        public string Name { get; }
        public string ToolTip { get; set; }
        public Context ValidContexts { get; }
        public int ImageIndex { get; }
        public ActionFlags Flags { get; }
        public bool HideWhenDisabled => Flags.HasFlag(ActionFlags.HideWhenDisabled);

        protected Selection Selection => SelectionProvider?.Invoke();
        protected Model Model => HandlerProvider?.Invoke()?.Model;

        /// <summary>The last segment of the path, or what the name function makes of the current selection.</summary>
        public string GetCaption()
        {
            var caption = Selection is { } selection && Model is { } model ? name?.Invoke(selection, model) : null;
            return caption ?? Name.Split('\\').Last();
        }

        /// <summary>
        /// Enabled when a model is loaded, the selection's context is one the action is valid in
        /// (an action valid for the model needs no selection) and its condition holds.
        /// </summary>
        public virtual bool Enabled(object arg)
        {
            var model = Model;
            var selection = arg as Selection ?? Selection;
            if (model == null || selection == null) return false;
            if (ValidContexts != Context.None && !selection.Context.HasX(ValidContexts)
                && !(ValidContexts.HasFlag(Context.Model) && selection.Context == Context.None)) return false;
            return enabled == null || enabled(selection, model);
        }

        public virtual void Execute(object arg) => ExecuteAsync(arg).GetAwaiter().GetResult();

        /// <summary>Runs the action on the given objects instead of the current selection, when it is enabled for them.</summary>
        public void ExecuteWithSelection(object arg, IEnumerable<ITabularNamedObject> objects)
        {
            var selection = new Selection(objects);
            var provider = SelectionProvider;
            SelectionProvider = () => selection;
            try
            {
                if (Enabled(arg ?? selection)) Execute(arg ?? selection);
            }
            finally
            {
                SelectionProvider = provider;
            }
        }

        public async Task ExecuteAsync(object arg)
        {
            var handler = HandlerProvider?.Invoke();
            var selection = arg as Selection ?? Selection;
            if (handler == null || selection == null) return;
            if (!Flags.HasFlag(ActionFlags.Undoable))
            {
                await execute(selection, handler.Model);
                return;
            }
            handler.BeginUpdate(GetCaption());
            var failed = true;
            try
            {
                await execute(selection, handler.Model);
                failed = false;
            }
            finally
            {
                // A failed action leaves no half-done step behind.
                handler.EndUpdate(rollback: failed);
            }
        }
    }

    /// <summary>
    /// An action with one sub-item per object that the current selection and model offer (a table to
    /// move to, a perspective to show in, ...): executing it with one of those objects as argument.
    /// </summary>
    public class MultiAction : ModelAction, IModelMultiAction
    {
        private readonly Func<Selection, Model, IEnumerable<ITabularNamedObject>> subItems;
        private readonly Action<Selection, Model, ITabularNamedObject> executeItem;

        public MultiAction(string id, string caption, Func<Selection, Model, bool> enabled,
            Func<Selection, Model, IEnumerable<ITabularNamedObject>> subItems, Action<Selection, Model, ITabularNamedObject> execute,
            Context validContexts, int imageIndex)
            : base(id, enabled, null, null, caption, validContexts, imageIndex, ActionFlags.Default)
        {
            this.subItems = subItems;
            executeItem = execute;
        }

        public string Path => Name;

        /// <summary>The sub-items for the current selection: each object's name and the object.</summary>
        public IEnumerable<Tuple<string, object>> ArgNames =>
            Selection is { } selection && Model is { } model
                ? subItems(selection, model).Select(o => Tuple.Create(o.Name, (object)o))
                : Enumerable.Empty<Tuple<string, object>>();

        public override bool Enabled(object arg) => base.Enabled(arg is ITabularNamedObject ? null : arg) && ArgNames.Any();

        /// <summary>Runs the action for the object given as argument (one of <see cref="ArgNames"/>).</summary>
        public override void Execute(object arg)
        {
            var handler = HandlerProvider?.Invoke();
            if (handler == null || arg is not ITabularNamedObject item || Selection is not { } selection) return;
            handler.BeginUpdate(Name.Split('\\').Last() + " " + item.Name);
            var failed = true;
            try
            {
                executeItem(selection, handler.Model, item);
                failed = false;
            }
            finally
            {
                handler.EndUpdate(rollback: failed);
            }
        }
    }
}
