/*
 * Immutable geographic item with a numeric id, a name and a child flag, plus a sentinel undefined
 * item and a conversion to a transfer object. Equality and hashing use only the id, so two items
 * with the same id and different names compare equal. Through IGeonamesItem, the id is exposed as
 * text.
 */
using System;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Presentation.Geonames
{
    public class GeonamesItem : IGeonamesItem
    {
        private readonly long m_id;
        private readonly string m_name;
        private readonly bool m_hasChildren;

        /// <summary>
        /// Sentinel values shared by Undefined() and by ToDTO's null case.
        /// </summary>
        public const string UndefinedName = "__UNDEFINED__";
        public const long UndefinedId = -1;

        public GeonamesItem(long id, string name, bool hasChildren)
        {
            this.m_id = id;
            this.m_name = name;
            this.m_hasChildren = hasChildren;
        }

        public long Id
        {
            get { return this.m_id; }
        }

        public string Name
        {
            get { return this.m_name; }
        }

        public bool HasChildren
        {
            get { return this.m_hasChildren; }
        }

        public static GeonamesItem Undefined()
        {
            return new GeonamesItem(UndefinedId, UndefinedName, false);
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            GeonamesItem other = obj as GeonamesItem;

            if (other == null)
            {
                return false;
            }

            // Name and HasChildren are ignored here, which keeps Equals consistent with
            // GetHashCode.
            return m_id.Equals(other.m_id);
        }

        public override int GetHashCode()
        {
            return m_id.GetHashCode();
        }

        /// <summary>
        /// Explicit implementation: only callers holding an IGeonamesItem see this string form, for
        /// example id 42 gives "42".
        /// </summary>
        string IGeonamesItem.Id
        {
            get { return m_id.ToString(); }
        }
    }

    public static class GeonamesItemHelper
    {
        public static GeonameDTO ToDTO(this GeonamesItem self)
        {
            if (self == null)
            {
                // A null item maps to the sentinel id and name, and HasChildren is not set.
                return new GeonameDTO {Id = GeonamesItem.UndefinedId, Name = GeonamesItem.UndefinedName};
            }

            return new GeonameDTO {Id = self.Id, HasChildren = self.HasChildren, Name = self.Name};
        }
    }
}
