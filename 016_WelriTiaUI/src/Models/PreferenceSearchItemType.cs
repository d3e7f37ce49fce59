namespace WelriTia.UI.Models
{
    /// <summary>A search item that is a setting on a page, or a page (or group of pages) to go to.</summary>
    public enum PreferenceSearchItemType
    {
        Preference,
        Navigation
    }
}
