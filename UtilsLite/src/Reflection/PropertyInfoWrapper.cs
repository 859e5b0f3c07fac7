/*
 * Exposes a reflected property through delegates on object that call GetValue and SetValue with no
 * index arguments, so callers can read and write it without knowing its type at compile time.
 */
using System;
using System.Reflection;

namespace UtilsLite.Reflection
{
    /// <summary>
    /// A property with its getter and setter as delegates on object. Setter is null for a property
    /// that cannot be written.
    /// </summary>
    public class PropertyInfoWrapper : IPropertyInfo
    {
        private readonly PropertyInfo m_property;
        private readonly Func<object, object> m_getter;
        private readonly Action<object, object> m_setter;

        public PropertyInfoWrapper(PropertyInfo property)
        {
            m_property = property;
            // Getter stays null for a property that has no get accessor.
            if (property.CanRead)
            {
                m_getter = obj => property.GetValue(obj, null);
            }
            if (property.CanWrite)
            {
                // CanWrite is true for a private setter too, so ReadOnly is false for such a
                // property.
                m_setter = (obj, value) => property.SetValue(obj, value, null);
            }
        }

        public PropertyInfo Property
        {
            get { return m_property; }
        }

        public Func<object, object> Getter
        {
            get { return m_getter; }
        }

        public Action<object, object> Setter
        {
            get { return m_setter; }
        }

        public bool ReadOnly
        {
            get { return m_setter == null; }
        }

        public string Name
        {
            get { return m_property.Name; }
        }

        public Type OwnerType
        {
            // DeclaringType is the class that declares the property, which may be a base of the
            // type it was looked up on.
            get { return m_property.DeclaringType; }
        }

        public override string ToString()
        {
            return OwnerType.Name + "." + Name;
        }
    }
}
