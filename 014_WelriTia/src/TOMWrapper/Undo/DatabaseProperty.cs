namespace WelriTia.TOMWrapper.Undo;

/// <summary>
/// Property keys addressing properties of the <i>model root</i> part object – the <c>Database</c> object owning
/// the whole model tree. A key has the form <c>Prefix + Name</c>, i.e. <c>Database.ModelAnnotations</c>.
///
/// <para>The prefix keeps the keys distinct from the model's own attribute names. The dot cannot
/// appear in a CLR property name, so a prefixed key never collides with a real attribute key on any node.</para>
/// </summary>
internal static class DatabaseProperty
{
    /// <summary>The <c>$owner</c> name carried by role operations on the model root's part collections.</summary>
    public const string OwnerPropertyName = "Database";

    /// <summary>The key prefix identifying a model-root property op: <c>Database.ModelAnnotations</c>, ….</summary>
    public const string Prefix = "Database.";

    /// <summary>The model-root property op key for <paramref name="propertyName"/>.</summary>
    public static string Key(string propertyName) => Prefix + propertyName;

    /// <summary>Extracts the wrapped property name from a model-root property op key; false if the key is not one.</summary>
    public static bool TryGetName(string propertyKey, out string propertyName)
    {
        // A strictly longer key is required, so the bare prefix "Database." is rejected and a
        // match always yields a non-empty name.
        if (propertyKey != null && propertyKey.Length > Prefix.Length)
        {
            // The name is sliced before the prefix is checked. For example,
            // "Database.ModelAnnotations" gives "ModelAnnotations".
            propertyName = propertyKey[Prefix.Length..];
            // Guard against the unprefixed keys colliding by anything other than this exact prefix.
            if (propertyKey.StartsWith(Prefix, StringComparison.Ordinal)) return true;
        }

        // This is also reached when the length test passed but the prefix did not match, so the
        // sliced name is cleared here.
        propertyName = null;
        return false;
    }
}
