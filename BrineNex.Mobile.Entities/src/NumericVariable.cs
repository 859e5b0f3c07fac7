/*
 * Holds a numeric setting with a minimum, a maximum, a current value and a step, plus a copy
 * method and a fluent value setter.
 */
using UtilsLite;

namespace BrineNex.Mobile.Entities
{
    public class NumericVariable : ICloneable
    {
        public NumericVariable() { }
        /// <summary>
        /// The arguments come in min, max, value, step order, which differs from the property
        /// order. Value is stored without being compared to Min or Max.
        /// </summary>
        public NumericVariable(double min, double max, double value, double step)
        {
            Step = step;
            Min = min;
            Max = max;
            Value = value;
        }
        public double Step { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public double Value { get; set; }

        #region ICloneable

        public NumericVariable Clone()
        {
            return new NumericVariable(Min, Max, Value, Step);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public NumericVariable WithValue(double value)
        {
            // Changes this instance and returns it rather than a copy. Call Clone first to leave
            // the original untouched.
            Value = value;
            return this;
        }

        #endregion
    }
}
