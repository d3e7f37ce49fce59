using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WelriTia.UI.ViewModels
{
    /// <summary>
    /// The display options of the perspective editor (its toolbar toggles bind to them by name).
    /// </summary>
    public class PerspectiveEditorViewModel : EditorOptionsViewModel, IPerspectiveEditorViewModel
    {
        private bool hiddenObjects;
        private bool showFolders;

        public bool HiddenObjects { get => hiddenObjects; set => Set(ref hiddenObjects, value); }
        public bool ShowFolders { get => showFolders; set => Set(ref showFolders, value); }
    }

    /// <summary>
    /// The display options of the metadata translation editor: which objects and which translated
    /// properties (names, descriptions, display folders) it lists.
    /// </summary>
    public class MetadataTranslationEditorViewModel : EditorOptionsViewModel, IMetadataTranslationEditorViewModel
    {
        private bool hiddenObjects;
        private bool names = true;
        private bool descriptions;
        private bool displayFolders;

        public bool HiddenObjects { get => hiddenObjects; set => Set(ref hiddenObjects, value); }
        public bool Names { get => names; set => Set(ref names, value); }
        public bool Descriptions { get => descriptions; set => Set(ref descriptions, value); }
        public bool DisplayFolders { get => displayFolders; set => Set(ref displayFolders, value); }
    }

    /// <summary>
    /// Options of a view, read and written by property name (IViewModel) and raising PropertyChanged
    /// when a value changes.
    /// </summary>
    public abstract class EditorOptionsViewModel : IViewModel, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void SetValue<T>(T value, string propertyName) => GetType().GetProperty(propertyName).SetValue(this, value);
        public T GetValue<T>(string propertyName) => (T)GetType().GetProperty(propertyName).GetValue(this);

        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value)) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
