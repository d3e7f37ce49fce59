/*
 * Declares the view model contracts. IViewModel gets and sets properties by name with generic
 * types, and INotifyPropertyValidation reports validation results. Two editor view models add
 * display toggles with change notification.
 */
using System.ComponentModel;

namespace WelriTia.UI.ViewModels
{
  public interface IMetadataTranslationEditorViewModel : IViewModel, INotifyPropertyChanged
  {
    bool HiddenObjects { get; set; }
    bool Names { get; set; }
    bool Descriptions { get; set; }
    bool DisplayFolders { get; set; }
  }

  interface INotifyPropertyValidation
  {
    /// <summary>
    /// Raised to report validation. GetValidation returns a ValidationStatus together with a
    /// message string for a property name.
    /// </summary>
    event System.EventHandler<PropertyValidationEventArgs> PropertyValidation;
    (ValidationStatus, string) GetValidation(string propertyName);
  }

  public interface IPerspectiveEditorViewModel : IViewModel, INotifyPropertyChanged
  {
    bool HiddenObjects { get; set; }
    bool ShowFolders { get; set; }
  }

  public interface IViewModel
  {
    void SetValue<T>(T value, string propertyName);
    T GetValue<T>(string propertyName);
  }
}
