/*
 * Builds a lookup for one root entity type from discriminator strings to concrete types. It reads
 * the attribute on the root and on every subclass in the root's assembly. Repositories then call
 * Create to turn a stored discriminator back into an instance, DiscriminatorFor to get the string
 * for a type when saving, and IsAbstract to refuse abstract types. The three collections are
 * filled in the constructor and only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace SQLite.Repos
{
    public class EntityFactory
    {
        /// <summary>
        /// Maps concrete discriminators to their types; Add throws on a repeated value, so two
        /// classes sharing one discriminator make construction fail.
        /// </summary>
        private readonly Dictionary<string, Type> m_dict = new Dictionary<string, Type>();
        private readonly HashSet<string> m_abstracts = new HashSet<string>();
        private readonly HashSet<Type> m_abstractTypes = new HashSet<Type>();

        internal EntityFactory(Type entityType)
        {
            Check.That<PreCondition>().WithId("190416102923").IsNotNull(entityType);

            var attrib = entityType.EnumerateCustomAttributes<EntityDiscriminatorAttribute>().FirstOrDefault();
            if (attrib != null)
            {
                if (attrib.IsAbstract)
                {
                    m_abstracts.Add(attrib.Value);
                    m_abstractTypes.Add(entityType);
                }
                else
                {
                    m_dict.Add(attrib.Value, entityType);
                }

                // IsSubclassOf also matches indirect subclasses, but only types in the root's own
                // assembly are scanned; if the root lacks the attribute, nothing is registered at
                // all.
                foreach (var subtype in entityType.Assembly.GetTypes().Where(x => x.IsSubclassOf(entityType)))
                {
                    attrib = subtype.EnumerateCustomAttributes<EntityDiscriminatorAttribute>().FirstOrDefault();
                    Check.That<Assertion>().WithId("190417072127").IsNotNull(attrib, "Subtype \"" + subtype.GetSimpleName() + "\" is missing \"EntityDiscriminator\" attribute");

                    if (attrib.IsAbstract)
                    {
                        m_abstracts.Add(attrib.Value);
                        m_abstractTypes.Add(subtype);
                    }
                    else
                    {
                        m_dict.Add(attrib.Value, subtype);
                    }
                }
            }
        }

        public TEntity Create<TEntity>(string discriminator)
            where TEntity : class, IEntity, new()
        {
            Check.That<PreCondition>().WithId("190423205519").IsTrue(
                !IsAbstract(typeof(TEntity)), "Entity type \"" + typeof(TEntity).GetSimpleName() + "\" is abstract");

            // A null or blank discriminator, as read from a record without one, yields a plain
            // TEntity.
            if (discriminator.IsNullOrBlank())
            {
                return new TEntity();
            }

            discriminator = discriminator.Trim();
            Check.That<Assertion>().WithId("190418185002").IsTrue(!m_abstracts.Contains(discriminator),
                "Discriminator \"" + discriminator + "\" refers to an abstract Entity");

            // Example: a stored " dog " trims to "dog" and, if a subclass declared that value, a
            // new instance of that subclass is returned cast to TEntity.
            var found = m_dict.TryGetValue(discriminator, out Type concreteType);
            Check.That<Assertion>().WithId("190417072327").IsTrue(found, "Discriminator \"" + discriminator + "\" not found");
            return (TEntity)Activator.CreateInstance(concreteType);
        }

        public string DiscriminatorFor(Type entityType)
        {
            Check.That<PreCondition>().WithId("190416173756").IsNotNull(entityType);
            // Reverse search over the concrete map; an unregistered or abstract type gets the
            // default pair, so the result is null.
            return m_dict.FirstOrDefault(x => x.Value == entityType).Key;
        }

        public bool IsAbstract(Type entityType)
        {
            Check.That<PreCondition>().WithId("190419072129").IsNotNull(entityType);
            return m_abstractTypes.Contains(entityType);
        }
    }
}
