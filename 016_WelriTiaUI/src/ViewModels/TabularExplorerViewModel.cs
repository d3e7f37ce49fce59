/*
 * Keeps the explorer's selection and tree filter flags, and tells listeners only about real
 * changes. SetSelection replaces the immutable Selection object only when the ordered list
 * differs; each flag setter goes through Set, which skips equal values. GetValue and SetValue let
 * callers reach any of these properties by its name, through reflection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WelriTia.Shared.Interaction;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.ViewModels
{
    /// <summary>
    /// The explorer's state: the objects selected in the tree (what the actions, the property grid and
    /// the editors work on) and which kinds of objects the tree shows. Every change raises
    /// PropertyChanged with the property's name; the selection empties when the model is unloaded.
    /// </summary>
    internal class TabularExplorerViewModel : ITabularExplorerViewModel, ISelectionProvider
    {
        /// <summary>
        /// Starts as an empty selection, so Selection is never null, even before the first
        /// SetSelection.
        /// </summary>
        private Selection selection = new(Enumerable.Empty<ITabularNamedObject>());
        /// <summary>
        /// Partitions, info columns and changed-only start off; every other kind starts shown.
        /// </summary>
        private bool showMeasures = true, showColumns = true, showHierarchies = true, showPartitions, showCalendars = true,
            showFolders = true, showHidden = true, showInfoColumns, showTableGroups = true, showChangedOnly;

        public TabularExplorerViewModel(IModelHandlerProvider modelHandlerProvider)
        {
            // Goes through SetSelection, so an unload while nothing is selected raises no event.
            modelHandlerProvider.ModelUnloaded += (s, e) => SetSelection(Enumerable.Empty<ITabularNamedObject>());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Selection Selection => selection;

        /// <summary>Makes the objects the selection (folders and groups included, in the given order).</summary>
        public void SetSelection(IEnumerable<ITabularNamedObject> objects)
        {
            // Copied to a list once, so the input is enumerated a single time, both for the
            // comparison and for the new Selection.
            var list = objects.ToList();
            // Order counts: going from [A, B] to [B, A] makes a new selection and raises
            // PropertyChanged, while the same objects in the same order do nothing.
            if (list.SequenceEqual(selection.Direct)) return;
            selection = new Selection(list);
            OnPropertyChanged(nameof(Selection));
        }

        public bool ShowMeasures { get => showMeasures; set => Set(ref showMeasures, value, nameof(ShowMeasures)); }
        public bool ShowColumns { get => showColumns; set => Set(ref showColumns, value, nameof(ShowColumns)); }
        public bool ShowHierarchies { get => showHierarchies; set => Set(ref showHierarchies, value, nameof(ShowHierarchies)); }
        public bool ShowPartitions { get => showPartitions; set => Set(ref showPartitions, value, nameof(ShowPartitions)); }
        public bool ShowCalendars { get => showCalendars; set => Set(ref showCalendars, value, nameof(ShowCalendars)); }
        public bool ShowFolders { get => showFolders; set => Set(ref showFolders, value, nameof(ShowFolders)); }
        public bool ShowHidden { get => showHidden; set => Set(ref showHidden, value, nameof(ShowHidden)); }
        public bool ShowInfoColumns { get => showInfoColumns; set => Set(ref showInfoColumns, value, nameof(ShowInfoColumns)); }
        public bool ShowTableGroups { get => showTableGroups; set => Set(ref showTableGroups, value, nameof(ShowTableGroups)); }
        public bool ShowChangedOnly { get => showChangedOnly; set => Set(ref showChangedOnly, value, nameof(ShowChangedOnly)); }

        /// <summary>
        /// Raising nothing when the value is equal lets a bound toggle write back its own value
        /// without causing another change notification.
        /// </summary>
        private void Set(ref bool field, bool value, string propertyName)
        {
            if (field == value) return;
            field = value;
            OnPropertyChanged(propertyName);
        }

        protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// GetProperty returns null for a name with no public property, so an unknown name throws
        /// here and in GetValue.
        /// </summary>
        public void SetValue<T>(T value, string propertyName) => GetType().GetProperty(propertyName).SetValue(this, value);

        public T GetValue<T>(string propertyName) => (T)GetType().GetProperty(propertyName).GetValue(this);
    }
}
