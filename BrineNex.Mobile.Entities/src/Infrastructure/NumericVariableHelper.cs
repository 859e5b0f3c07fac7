/*
 * Extension helpers on NumericVariable: a defined check, getting and setting the range, rounding
 * to the step, and scaling. Approximate and Multiply write to the object Clone returns, while the
 * Range setter changes the variable in place.
 */
namespace BrineNex.Mobile.Entities.Infrastructure
{
    #region Usings

    using BrineNex.Common.UnitOfMeasures;
    using System;
    using UtilsLite;
    using UtilsLite.Diagnostics;

    #endregion

    public static class NumericVariableHelper
    {
        public static bool IsDefined(
            this NumericVariable self
            )
        {
            if (self==null)
            {
                return false;
            }
            // Undefined means Step, Min and Max are all within 1e-9 of zero; Value is ignored. So
            // Min 0, Max 0, Step 0 with Value 5 is undefined, while Step 0.5 alone makes it
            // defined.
            return !(Math.Abs(self.Step) < (double) 1e-9 && Math.Abs(self.Min) < (double) 1e-9 &&
                     Math.Abs(self.Max) < (double) 1e-9);
        }

        public static Range<double> Range(
            this NumericVariable self
            )
        {
            if (self==null)
            {
                return UtilsLite.Range<double>.Empty;
            }
            else
            {
                return new Range<double>(self.Min,self.Max);
            }
        }

        /// <summary>
        /// Sets the bounds, then clamps Value into them: with range 10 to 20, Value 25 becomes 20
        /// and Value 5 becomes 10. The bounds are not checked for order.
        /// </summary>
        public static void Range(
            this NumericVariable self,
            Range<double> range
            )
        {
            Check
                .That<PreCondition>()
                .WithId("180828083531").IsNotNull(self)
                .WithId("180828083316").IsNotNull(range);
            self.Min = range.LowerBound;
            self.Max = range.UpperBound;
            if (self.Value < self.Min)
            {
                self.Value = self.Min;
            }
            if (self.Value > self.Max)
            {
                self.Value = self.Max;
            }
        }

        public static NumericVariable Approximate(
            this NumericVariable self
            )
        {
            if (self==null)
            {
                return null;
            }
            // Undefined variables and a zero step are returned as is, so
            // BusValueConverter.Approximate is never called with a zero step.
            if (!self.IsDefined() || Convert.ToDecimal(self.Step)==0)
            {
                return self;
            }
            var res                         = self.Clone();
            res.Value = BusValueConverter.Approximate(res.Value, res.Step);
            res.Max = BusValueConverter.Approximate(res.Max, res.Step);
            res.Min = BusValueConverter.Approximate(res.Min, res.Step);
            return res;
        }

        public static NumericVariable ApproximateIfRequired(
            this NumericVariable self,
            Plant plant
            )
        {
            Check.That<PreCondition>().WithId("191022163414").IsNotNull(plant);

            // Only US customary plants are rounded; any other plant gets the input back unchanged,
            // null included.
            if (plant.MeasurementSystem!=Entities.eMeasurementSystem.UsCustomary)
            {
                return self;
            }

            return self.Approximate();
        }

        /// <summary>
        /// Value, Min, Max and Step are all scaled, so Step 0.5 with multiplier 2 becomes 1. A
        /// negative multiplier leaves Min above Max, because the bounds are not swapped.
        /// </summary>
        public static NumericVariable Multiply(
            this NumericVariable self,
            double multiplier
            )
        {
            if(self==null)
            {
                return null;
            }
            var res = self.Clone();
            res.Value = self.Value * multiplier;
            res.Max = self.Max * multiplier;
            res.Min = self.Min * multiplier;
            res.Step = self.Step * multiplier;
            return res;
        }
    }
}
