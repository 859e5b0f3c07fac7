/*
 * Immutable geographic name entry made of a numeric id, a name and a flag telling whether it has
 * child entries. Equality and hashing use only the id, so two items with the same id but different
 * names compare equal. Undefined returns a sentinel item with id -1 and a placeholder name.
 */
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public class GeonameItem : IGeonameItem
    {
        public const string UndefinedName = "__UNDEFINED__";
        public const long UndefinedId = -1;

        private readonly long m_id;
        private readonly string m_name;
        private readonly bool m_hasChildren;

        public GeonameItem(long id, string name, bool hasChildren)
        {
            m_id = id;
            m_name = name;
            m_hasChildren = hasChildren;
        }

        public long Id { get { return m_id; } }

        public string Name { get { return m_name; } }

        public bool HasChildren { get { return m_hasChildren; } }

        public static GeonameItem Undefined()
        {
            return new GeonameItem(UndefinedId, UndefinedName, false);
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a GeonameItem, null included, compares unequal.
            var that = obj as GeonameItem;

            if (that == null)
                return false;

            return m_id.Equals(that.m_id);
        }

        public override int GetHashCode()
        {
            return m_id.GetHashCode();
        }

        /// <summary>
        /// The interface sees the id as text: 42 becomes "42", and the undefined id becomes "-1".
        /// </summary>
        string IGeonameItem.Id { get { return m_id.ToString(); } }
    }
}
