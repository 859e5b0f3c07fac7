/*
 * Holds one immutable sort key: a model type, one of its property names, and a direction.
 * Ascending is derived from the stored descending flag and is not stored on its own.
 */
namespace UtilsLite.Collections
{
    using System;
    using System.Text;
    using UtilsLite.Diagnostics;
    using UtilsLite.Extensions;
    public class SortingInfo
    {
        private readonly Type m_modelType;
        private readonly string m_propertyName;
        private readonly bool m_descending;

        /// <summary>
        /// Defaults to ascending order.
        /// </summary>
        public SortingInfo(Type modelType, string propertyName)
            : this(modelType, propertyName, false)
        {
        }

        public SortingInfo(Type modelType, string propertyName, bool descending)
        {
            // The property name is only checked to be non-empty with trim off, so a name of spaces
            // passes. The code does not check that the property exists on the model type.
            Check.That<PreCondition>()
                .WithId("151019153655")
                    .IsNotNull(modelType)
                .WithId("151019151415")
                    .IsNotNullOrEmpty(propertyName, trim: false);

            m_modelType = modelType;
            m_propertyName = propertyName;
            m_descending = descending;
        }

        public Type ModelType
        {
            get
            {
                return m_modelType;
            }
        }

        public string PropertyName
        {
            get
            {
                return m_propertyName;
            }
        }

        public bool Descending
        {
            get
            {
                return m_descending;
            }
        }

        public bool Ascending
        {
            get
            {
                return m_descending == false;
            }
        }

        /// <summary>
        /// Produces the model's simple name, a dot, then the property name. Only descending order
        /// adds a suffix, so a descending sort on "Name" ends with ".Name DESC".
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(ModelType.GetSimpleName());
            builder.Append(".");
            builder.Append(m_propertyName);

            if (Descending)
                builder.Append(" DESC");

            return builder.ToString();
        }
    }
}
