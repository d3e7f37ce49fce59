using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace WelriTia.PropertyGridUI.Converters;

/// <summary>
/// Specifies that this enum field should be displayed in the properties window.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal class EnumBrowsableAttribute : Attribute
{
    public EnumBrowsableAttribute(bool browsable)
    {
        Browsable = browsable;
    }

    public bool Browsable { get; }
}

/// <summary>
/// Converter that will use the EnumBrowsable attribute to determine which enum value should display in the properties window.
/// </summary>
internal class EnumBrowsableConverter : EnumConverter
{
    private readonly Type _enumType;

    public EnumBrowsableConverter(Type type) : base(type)
    {
        _enumType = type;
    }

    /// <summary>
    /// Enum fields without the attribute are shown. Only fields marked EnumBrowsable(false) are
    /// hidden. Values whose ToString has no matching field, such as combined flags, also stay
    /// visible.
    /// </summary>
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        var list = Enum.GetValues(_enumType)
            .Cast<Enum>()
            .Where(e =>
                _enumType.GetField(e.ToString())?.GetCustomAttribute<EnumBrowsableAttribute>()?.Browsable ?? true)
            .ToList();
        return new StandardValuesCollection(list);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        return true;
    }
    
    /// <summary>
    /// Exclusive, so the property grid offers a fixed list and free text cannot be entered.
    /// </summary>
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
        return true;
    }
}
