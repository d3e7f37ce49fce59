/*
 * Lets a derived object decide at runtime which of its properties a TypeDescriptor consumer, such
 * as a property grid, sees and can edit. GetProperties reads the reflected properties, keeps those
 * that Browsable approves, and wraps each one in a CustomPropertyDescriptor that carries two
 * computed flags. Every other ICustomTypeDescriptor member hands off to the default TypeDescriptor
 * lookup. Derived classes change the behaviour only by overriding the three virtual hooks.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace WelriTia.TOMWrapper
{
    /// <summary>
    /// Base class for objects that decide at runtime which of their properties are browsable and editable.
    /// </summary>
    [TypeConverter(typeof(DynamicPropertyObjectConverter))]
    public abstract class DynamicPropertyObject : ICustomTypeDescriptor
    {
        /// <summary>
        /// Called once for each reflected property in GetProperties; returning false leaves that
        /// property out of the collection entirely.
        /// </summary>
        internal virtual bool Browsable(string propertyName)
        {
            return true;
        }

        /// <summary>
        /// Asked only for properties that pass Browsable and whose readOnly flag is already true.
        /// </summary>
        internal virtual bool Editable(string propertyName)
        {
            return true;
        }

        /// <summary>
        /// The default reports that no property can be reset.
        /// </summary>
        internal virtual bool CanReset(string propertyName)
        {
            return false;
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            // Passes null attributes, so both overloads share the same filtering path.
            return ((ICustomTypeDescriptor)this).GetProperties(null);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            var properties = new List<PropertyDescriptor>();

            // noCustomTypeDesc makes TypeDescriptor read the properties by reflection instead of
            // calling back into this method, which would otherwise recurse without end.
            foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(this, attributes, noCustomTypeDesc: true))
            {
                if (Browsable(prop.Name))
                {
                    // True when the underlying property is writable, or when it has either
                    // collection type even without a setter; a getter-only CalendarCollection
                    // property still gives true.
                    var readOnly = !prop.IsReadOnly || prop.PropertyType == typeof(ChangedPropertiesCollection) || 
                                   prop.PropertyType == typeof(CalendarCollection);
                    var editable = readOnly && Editable(prop.Name);

                    properties.Add(new CustomPropertyDescriptor(this, prop, readOnly, editable));
                }
            }

            return new PropertyDescriptorCollection(properties.ToArray());
        }

        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, noCustomTypeDesc: true);
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            return TypeDescriptor.GetClassName(this, noCustomTypeDesc: true);
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, noCustomTypeDesc: true);
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return TypeDescriptor.GetConverter(this, noCustomTypeDesc: true);
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, noCustomTypeDesc: true);
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, noCustomTypeDesc: true);
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, noCustomTypeDesc: true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, noCustomTypeDesc: true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, noCustomTypeDesc: true);
        }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            // Every property descriptor is resolved against this instance.
            return this;
        }
    }
}
