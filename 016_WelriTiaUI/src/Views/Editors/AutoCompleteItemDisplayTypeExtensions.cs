using WelriTia.UI.Resources;

namespace WelriTia.UI.Views.Editors
{
    /// <summary>
    /// Provides extension methods for AutoCompleteItemDisplayType.
    /// </summary>
    /// <remarks>
    /// This static class contains extension methods that add functionality to the AutoCompleteItemDisplayType enum,
    /// including localized description generation for autocomplete item types.
    /// </remarks>
    internal static class AutoCompleteItemDisplayTypeExtensions
    {
        /// <summary>
        /// Returns the localized description for the autocomplete item display type.
        /// </summary>
        /// <param name="type">The AutoCompleteItemDisplayType to get the description for.</param>
        /// <returns>The localized description string for the specified display type.</returns>
        /// <remarks>
        /// This extension method provides localized, user-friendly descriptions for different
        /// autocomplete item types such as measures, columns, tables, calculation groups, etc.
        /// Returns an empty string if an unknown display type is provided.
        /// </remarks>
        public static string GetDescription(this AutoCompleteItemDisplayType type)
        {
            // Values not listed here, including any enum member added later, get an empty string,
            // never null. A new member needs its own case to show a description.
            return type switch
            {
                AutoCompleteItemDisplayType.MParameter => Strings.MParameterDescription,
                AutoCompleteItemDisplayType.Measure => Strings.AutoCompleteMeasureDescription,
                AutoCompleteItemDisplayType.Column => Strings.AutoCompleteColumnDescription,
                AutoCompleteItemDisplayType.CalculatedColumn => Strings.CalculatedColumnDescription,
                AutoCompleteItemDisplayType.CalculatedTable => Strings.CalculatedTableDescription,
                AutoCompleteItemDisplayType.CalculationGroup => Strings.CalculationGroupDescription,
                AutoCompleteItemDisplayType.Variable => Strings.VariableDescription,
                AutoCompleteItemDisplayType.ExtensionColumn => Strings.ExtensionColumnDescription,
                AutoCompleteItemDisplayType.Table => Strings.AutoCompleteTableDescription,
                AutoCompleteItemDisplayType.Calendar => Strings.CalendarDescription,
                _ => string.Empty
            };
        }
    }
}
