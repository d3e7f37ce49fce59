using System;
using System.Reflection;
using Microsoft.AnalysisServices.Tabular;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Utils;

namespace WelriTia;

internal static class TabularNamedObjectExtension
{
    // The Id property of NamedMetadataObject is not public and may be declared on one of
    // its base types, so the type chain is searched. The value of the Id is read from its
    // non-public "value" field.
    static readonly PropertyInfo IdProperty = FindIdProperty();
    /// <summary>
    /// Null when the Id property is not found; GetObjectId then returns null.
    /// </summary>
    static readonly FieldInfo IdValueField = IdProperty?.PropertyType.GetField(
        "value",
        BindingFlags.Instance | BindingFlags.NonPublic);

    static PropertyInfo FindIdProperty()
    {
        for (System.Type type = typeof(NamedMetadataObject); type != null && type != typeof(object); type = type.BaseType)
        {
            // Each level is searched with DeclaredOnly because GetProperty does not return private
            // members of base types.
            PropertyInfo property = type.GetProperty(
                "Id",
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (property != null) return property;
        }
        return null;
    }

    /// <summary>
    /// Gets the database value of the ID of this Tabular Analysis Services object,
    /// or <c>null</c> if the ID cannot be read or is zero.
    /// </summary>
    public static ulong? GetObjectId(this TabularNamedObject obj)
    {
        if (obj?.MetadataObject == null || IdProperty == null || IdValueField == null) return null;

        object idValue = IdProperty.GetValue(obj.MetadataObject);
        if (idValue == null) return null;

        // Unboxing throws if the field is not a ulong.
        ulong value = (ulong)IdValueField.GetValue(idValue);
        // Zero counts as having no ID.
        return value == 0 ? null : value;
    }

}
