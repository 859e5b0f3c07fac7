/*
 * Holds a temperature override with an enabled flag and an expiry time. Every disabled instance
 * counts as equal to every other, and hashing and text follow the same rule. It also offers a
 * typed copy method.
 */
using System;
using UtilsLite;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Entities
{
    /// <summary>
    /// Equality and hashing read mutable properties, so an instance stored as a dictionary key or
    /// set member must not change while it is stored.
    /// </summary>
    public class Deroga : ICloneable
    {
        public Deroga() { }
        public Deroga(bool enabled, decimal temperature, DateTime expiresOn)
        {
            Enabled = enabled;
            Temperature = temperature;
            ExpiresOn = expiresOn;
        } 
        
        public decimal Temperature { get; set; }
        public DateTime ExpiresOn { get; set; }
        public bool Enabled { get; set; }

        /// <summary>
        /// The exact runtime type is compared first, so a subclass instance never equals a Deroga.
        /// When both sides are disabled, Temperature and ExpiresOn are ignored: for example (false,
        /// 20, any date) equals (false, 25, another date).
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            var other = (Deroga) obj;
            if (Enabled != other.Enabled) return false;
            // Both disabled -> true
            if (!Enabled) return true;
            return Temperature == other.Temperature && ExpiresOn.Equals(other.ExpiresOn);
        }

        public override int GetHashCode()
        {
            // Returning 0 for every disabled instance keeps hashing consistent with Equals, which
            // treats all disabled instances as equal.
            if (!Enabled) return 0;
            // ReSharper disable NonReadonlyMemberInGetHashCode
            return (Temperature.GetHashCode() * 397 ^ ExpiresOn.GetHashCode()) * 397 ^ Enabled.GetHashCode();
            // ReSharper restore NonReadonlyMemberInGetHashCode

        }

        public override string ToString()
        {
            if (!Enabled)
                return "Disabled";
            return "{0} °C until {1}".FormatMe(Temperature, ExpiresOn);
        }

        /// <summary>
        /// The reference check makes two nulls equal. If only one side is null the result is false;
        /// otherwise Equals decides.
        /// </summary>
        public static bool operator ==(Deroga first, Deroga second)
        {
            if (ReferenceEquals(first, second))
                return true;
            if (ReferenceEquals(first, null))
                return false;
            if (ReferenceEquals(second, null))
                return false;
            return first.Equals(second);
        }

        public static bool operator !=(Deroga first, Deroga second)
        {
            return !(first == second);
        }

        #region ICloneable

        public Deroga Clone()
        {
            return new Deroga(Enabled, Temperature, ExpiresOn);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
    }
}
