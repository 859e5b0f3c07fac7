/*
 * Marks an entity class with its trimmed discriminator string, and can flag it abstract so that no
 * row is turned into an instance of it.
 */
using System;
using UtilsLite.Diagnostics;

namespace SQLite.Repos
{
    [AttributeUsage(AttributeTargets.Class)]
    public class EntityDiscriminatorAttribute : Attribute
    {
        private readonly string m_value;

        public string Value => m_value;

        public bool IsAbstract { get; set; }

        public EntityDiscriminatorAttribute(string value)
        {
            Check.That<PreCondition>().WithId("190416090701").IsNotNullOrEmpty(value, true);
            // Trimming here matches the trim in the factory's Create, so a stored " dog " and
            // "dog" resolve alike.
            m_value = value.Trim();
        }
    }
}
