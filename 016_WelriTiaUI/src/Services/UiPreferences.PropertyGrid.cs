using System.Collections.Generic;

namespace WelriTia.UI.Services
{
    internal partial class UiPreferences
    {
        public PropertyGridSettings PropertyGridSettings { get; set; } = new();
        public PublicPreviews PublicPreviews { get; set; } = new();
    }

    /// <summary>The Properties tool window's settings: the tab shown, the collapsed basic sections and
    /// whether changed properties are marked.</summary>
    internal class PropertyGridSettings
    {
        public PropertiesViewTab Tab { get; set; } = PropertiesViewTab.Basic;
        public List<string> BasicCollapsedSections { get; set; } = new();
        public bool ShowChangeIndicators { get; set; } = true;
    }

    /// <summary>Preview features the user has turned on (Preferences, public previews page).</summary>
    internal class PublicPreviews
    {
        public bool BasicPropertiesView { get; set; }
    }
}
