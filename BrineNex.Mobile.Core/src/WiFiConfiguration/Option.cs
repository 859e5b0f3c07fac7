/*
 * Holds a chosen value of type T along with the list of choices allowed for it. Both are filled
 * from strings: when T is string the text is stored as is, and otherwise it goes through
 * ConvertTo<T>. AddOption and SetValue return the instance so that calls can be chained. Clone
 * gives the copy its own Options list, so adding to one list leaves the other unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using UtilsLite;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Core.WiFiConfiguration
{
    public class Option<T> : ICloneable
    {
        //Types
        //Members
        //(De)Constructors
        public Option()
        {
            Options = new List<T>();
        }

        //Properties
        public IList<T> Options { get; set; }
        public T Value { get; set; }
        public bool IsHexEncoded { get; set; }

        #region Methods

        public Option<T> AddOption(string value)
        {
            // Calling GetType on a null string throws NullReferenceException, so neither AddOption
            // nor SetValue accepts null.
            if (typeof (T) == value.GetType())
            {
                Options.Add((T) (object) value);
            }
            else
            {
                Options.Add(value.ConvertTo<T>());
            }
            return this;
        }

        public Option<T> SetValue(string value)
        {
            if (typeof (T) == value.GetType())
            {
                Value = (T) (object) value;
            }
            else
            {
                Value = value.ConvertTo<T>();
            }
            return this;
        }

        #endregion

        public override string ToString()
        {
            // When Value is null, this returns an empty string instead of throwing.
            if (Value.IsNullReference())
                return string.Empty;

            return Value.ToString();
        }

        //IClonable
        public Option<T> Clone()
        {
            // The options list is copied and IsHexEncoded carried over, as WiFiCfgOption does.
            return new Option<T> {Value = Value, Options = Options.ToList(), IsHexEncoded = IsHexEncoded};
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
