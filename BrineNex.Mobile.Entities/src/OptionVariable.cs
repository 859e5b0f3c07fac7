/*
 * Pairs a selected enum-like value with the list of values the user may pick. It provides a copy
 * method and a factory that allows every defined value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite;

namespace BrineNex.Mobile.Entities
{
    public class OptionVariable<TEnum> : ICloneable
        where TEnum : struct, IComparable, IFormattable
    {
        public OptionVariable() { AllowedOptions = new List<TEnum>(); }
        public OptionVariable(TEnum value, params TEnum[] allowedOptions)
        {
            Value = value;
            AllowedOptions = allowedOptions.ToList();
        }
        public OptionVariable(TEnum value, IEnumerable<TEnum> allowedOptions)
        {
            Value = value;
            // ToList gives this instance its own list. Clone passes AllowedOptions through here,
            // so the copy's list is independent of the source's.
            AllowedOptions = allowedOptions.ToList();
        }
        public IList<TEnum> AllowedOptions { get; set; }
        public TEnum Value { get; set; }

        #region ICloneable

        public OptionVariable<TEnum> Clone()
        {
            return new OptionVariable<TEnum>(Value, AllowedOptions);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        public static OptionVariable<TEnum> Default()
        {
            // Values are sorted by their integer form, so Default selects the lowest-numbered
            // member and allows them all. An enum with no values makes First throw.
            var all = EnumHelper<TEnum>.Values.OrderBy(x => Convert.ToInt32(x)).ToList();
            return new OptionVariable<TEnum>(all.First(), all);
        }
    }
}
