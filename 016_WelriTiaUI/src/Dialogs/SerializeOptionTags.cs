namespace WelriTia.UI.Dialogs;

/// <summary>The names the serialization settings show for the object levels a model folder is split into.</summary>
internal static class SerializeOptionTags
{
    /// <summary>The level's own name ("Tables/Columns"): the resources hold no other names for the levels.</summary>
    public static string GetTagsLocalizedName(string tag) => tag;
}
