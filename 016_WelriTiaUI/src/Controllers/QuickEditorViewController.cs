/*
 * Keeps track of which expression object and property the quick editor edits, and which editor
 * that property needs. An explorer selection of one object or a GoTo call moves the editor,
 * pushing the previous target onto the back stack and emptying the forward stack. Navigate moves
 * entries between the two stacks and skips any whose object is gone. SetEditObject is the single
 * place that switches the target: it raises EditObjectPropertyChanging before the switch and the
 * link and property notifications after it. The model service's events keep this state in step,
 * clearing it on deletion or unload and signalling a reload of the text after changes and updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Dax.Analyzer;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Utils;
using WelriTia.UI.Events;
using WelriTia.UI.Services;
using WelriTia.UI.ViewModels;
using WelriTia.UI.Views;

namespace WelriTia.UI.Controllers
{
    /// <summary>The editor the quick editor shows for the expression property being edited.</summary>
    internal enum EditorType
    {
        /// <summary>
        /// Used when nothing is edited or the property's expression type has no editor; AllowEdit
        /// is then false and GetExpression returns an empty string.
        /// </summary>
        Disabled,
        Dax,
        M,
        Sql
    }

    /// <summary>
    /// The state behind the quick editor: the object and expression property it edits (following the
    /// explorer's selection, or what is navigated to), the editor that property needs, the back and
    /// forward history, and reading and writing the expression through the object (one undo step per
    /// write).
    /// </summary>
    internal class QuickEditorViewController : INotifyPropertyChanged
    {
        private const int ExpressionImageIndex = 9;

        private readonly IModelManagerService modelManagerService;
        /// <summary>
        /// Back stack, with the most recent earlier target on top; Navigate skips entries whose
        /// Object is null or removed.
        /// </summary>
        private readonly Stack<WeakEditObjectReference> history = new();
        /// <summary>
        /// Forward stack: NavigateBack fills it, and GoTo empties it whenever it records a back
        /// entry.
        /// </summary>
        private readonly Stack<WeakEditObjectReference> future = new();
        private IExpressionObject editObject;
        private ExpressionProperty editObjectProperty;
        /// <summary>
        /// Starts empty rather than null, so the Contains check in the EditObjectProperty setter
        /// works before any object is set.
        /// </summary>
        private IReadOnlyList<ExpressionProperty> editObjectProperties = Array.Empty<ExpressionProperty>();
        private EditorType editorType = EditorType.Disabled;

        public QuickEditorViewController() : this(Program.DI<IModelManagerService>(), Program.DI<TabularExplorerViewModel>()) { }

        internal QuickEditorViewController(IModelManagerService modelManagerService, TabularExplorerViewModel explorer)
        {
            this.modelManagerService = modelManagerService;
            modelManagerService.ObjectChanged += ModelManagerService_ObjectChanged;
            // Only the editor is cleared; entries for the deleted object stay in the stacks and
            // are skipped later through IsRemoved.
            modelManagerService.ObjectDeleted += (s, e) => { if (e.TabularObject == editObject) SetEditObject(null, null); };
            modelManagerService.UpdateComplete += ModelManagerService_UpdateComplete;
            // Unloading empties both stacks as well as the editor, so back and forward stay
            // disabled until new navigation.
            modelManagerService.ModelUnloaded += (s, e) =>
            {
                SetEditObject(null, null);
                history.Clear();
                future.Clear();
                OnPropertyChanged(nameof(CanNavigateBack));
                OnPropertyChanged(nameof(CanNavigateForward));
            };
            if (explorer != null) explorer.PropertyChanged += (s, e) =>
            {
                // The editor follows a selection of one object; other selections leave it where it is.
                if (e.PropertyName == nameof(explorer.Selection) && explorer.Selection.Direct.Count() == 1)
                    GoTo(explorer.Selection.Direct.First() as IExpressionObject, null);
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler ObjectLinkChanged;
        public event EventHandler<EditObjectPropertyChangingEventArgs> EditObjectPropertyChanging;
        public event EventHandler EditorTypeChanged;
        public event EventHandler ExpressionChanged;

        public Model Model => modelManagerService.ModelHandler?.Model;

        public IExpressionObject EditObject => editObject;

        public IReadOnlyList<ExpressionProperty> EditObjectProperties => editObjectProperties;

        /// <summary>The property edited; setting another one of the object's properties switches to it.</summary>
        public ExpressionProperty EditObjectProperty
        {
            get => editObjectProperty;
            set
            {
                // Ignored with no object, for the same property, or for a property the object does
                // not offer. The changing event then carries the old property, raised before the
                // switch.
                if (editObject == null || value == editObjectProperty || !editObjectProperties.Contains(value)) return;
                EditObjectPropertyChanging?.Invoke(this, new EditObjectPropertyChangingEventArgs(editObject, editObjectProperty));
                editObjectProperty = value;
                UpdateEditorType();
                OnPropertyChanged(nameof(EditObjectProperty));
            }
        }

        public EditorType EditorType => editorType;

        public bool AllowEdit => editObject != null && !editObject.IsRemoved && editorType != EditorType.Disabled;

        public bool CanNavigateBack => history.Count > 0;
        public bool CanNavigateForward => future.Count > 0;

        /// <summary>
        /// Line endings are reduced to "\n" ("a\r\nb" gives "a\nb"), and a null expression reads as
        /// empty.
        /// </summary>
        public string GetExpression() => editObject == null || editorType == EditorType.Disabled
            ? string.Empty
            : (editObject.GetExpression(editObjectProperty) ?? string.Empty).Replace("\r", "");

        /// <summary>Writes the text to the edited property (an unchanged text is not written).</summary>
        public void SetExpression(string expression)
        {
            // Comparing with the normalized text means text that differs from the stored value
            // only by "\r" is not written, and so adds no undo step.
            if (!AllowEdit || expression == GetExpression()) return;
            editObject.SetExpression(editObjectProperty, expression);
        }

        /// <summary>The DAX expression being edited, for the DAX editor's analysis (null for other editors).</summary>
        public ReferencingObject GetReferencingObject() =>
            editorType == EditorType.Dax && editObject is IDaxDependantObject dax ? dax.GetReferencingObject(editObjectProperty) : null;

        public string GetPropertyDescription(ExpressionProperty property) =>
            editObject == null ? property.ToString() : property.GetDescription(editObject.ObjectType);

        public int GetPropertyImage(ExpressionProperty property) => ExpressionImageIndex;

        /// <summary>
        /// Edits the object (on the behavior's property, else its default one); the object edited
        /// before goes into the back history. An object with no expression leaves the editor empty.
        /// </summary>
        public void GoTo(IExpressionObject obj, IPreselectEditorObjectBehavior behavior)
        {
            var property = PickProperty(obj, behavior);
            // Re-selecting the current target records no history and raises no events.
            if (obj == editObject && property == editObjectProperty) return;
            // Only a move from one object to another is recorded. Starting from an empty editor,
            // or clearing it with a null object (as a selection that is not an IExpressionObject
            // gives), leaves the stacks alone.
            if (editObject != null && obj != null)
            {
                history.Push(new WeakEditObjectReference(editObject, editObjectProperty));
                future.Clear();
                OnPropertyChanged(nameof(CanNavigateBack));
                OnPropertyChanged(nameof(CanNavigateForward));
            }
            SetEditObject(obj, property);
        }

        public void NavigateBack() => Navigate(history, future);
        public void NavigateForward() => Navigate(future, history);

        private void Navigate(Stack<WeakEditObjectReference> from, Stack<WeakEditObjectReference> to)
        {
            // Entries whose object is gone or was deleted are dropped.
            while (from.Count > 0)
            {
                var entry = from.Pop();
                if (entry.Object == null || entry.Object.IsRemoved) continue;
                if (editObject != null) to.Push(new WeakEditObjectReference(editObject, editObjectProperty));
                SetEditObject(entry.Object, entry.Property);
                break;
            }
            OnPropertyChanged(nameof(CanNavigateBack));
            OnPropertyChanged(nameof(CanNavigateForward));
        }

        /// <summary>
        /// Tried in order: the behavior's preselected property if the object offers it, then the
        /// object's default if offered, then its first property. Null, when the object has none,
        /// makes SetEditObject clear the editor.
        /// </summary>
        private static ExpressionProperty? PickProperty(IExpressionObject obj, IPreselectEditorObjectBehavior behavior)
        {
            if (obj == null) return null;
            var properties = obj.GetExpressionProperties().ToList();
            if (behavior?.PreselectEditorProperty is ExpressionProperty preselected && properties.Contains(preselected)) return preselected;
            return obj.DefaultExpressionProperty is ExpressionProperty d && properties.Contains(d) ? d : properties.Count > 0 ? properties[0] : null;
        }

        private void SetEditObject(IExpressionObject obj, ExpressionProperty? property)
        {
            if (editObject != null) EditObjectPropertyChanging?.Invoke(this, new EditObjectPropertyChangingEventArgs(editObject, editObjectProperty));
            // An object without an expression property is not kept as the edit object.
            editObject = property == null ? null : obj;
            editObjectProperties = editObject?.GetExpressionProperties().ToList() ?? (IReadOnlyList<ExpressionProperty>)Array.Empty<ExpressionProperty>();
            // The property is never null; with no object it falls back to Expression, and
            // UpdateEditorType still gives Disabled because editObject is null.
            editObjectProperty = property ?? ExpressionProperty.Expression;
            OnPropertyChanged(nameof(EditObjectProperties));
            // The property list and editor type are brought up to date before the link and
            // property notifications, so handlers read a consistent state.
            UpdateEditorType();
            ObjectLinkChanged?.Invoke(this, EventArgs.Empty);
            OnPropertyChanged(nameof(EditObject));
            OnPropertyChanged(nameof(EditObjectProperty));
        }

        private void UpdateEditorType()
        {
            // Any expression type other than DAX, M or SQL leaves the editor disabled.
            var type = editObject == null ? EditorType.Disabled : editObjectProperty.GetExpressionType() switch
            {
                ExpressionPropertyType.Dax => EditorType.Dax,
                ExpressionPropertyType.MExpression => EditorType.M,
                ExpressionPropertyType.SqlExpression => EditorType.Sql,
                _ => EditorType.Disabled
            };
            // EditorTypeChanged fires only on an actual change of editor.
            if (type == editorType) return;
            editorType = type;
            EditorTypeChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ModelManagerService_ObjectChanged(object sender, ObjectChangedEventArgs e)
        {
            if (editObject == null || e.TabularObject != editObject) return;
            // A rename refreshes the link, and a change to the property whose name matches the
            // edited expression for this object type triggers a reload of the text. Any other
            // property is ignored.
            if (e.PropertyName == "Name") ObjectLinkChanged?.Invoke(this, EventArgs.Empty);
            else if (e.PropertyName == editObjectProperty.GetName(editObject.ObjectType)) ExpressionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>An undo or redo of the expression raises no ObjectChanged: the text is read again after each update.</summary>
        private void ModelManagerService_UpdateComplete(object sender, EventArgs e)
        {
            if (editObject == null) return;
            // An object that an update removed is dropped from the editor; otherwise the text is
            // read again.
            if (editObject.IsRemoved) SetEditObject(null, null);
            else ExpressionChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
