namespace WelriTia.UI.ViewModels
{
    /// <summary>The validation of a view model property changed; GetValidation gives its status and message.</summary>
    public class PropertyValidationEventArgs : EventArgs
    {
        public PropertyValidationEventArgs(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }
    }
}
