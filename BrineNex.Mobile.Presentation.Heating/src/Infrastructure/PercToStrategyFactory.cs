/*
 * Converts between a temperature and a 0-to-1 fraction, using the temperature range and heating
 * flag that the context supplies. Create returns a straight linear map when the context has
 * virtual zones and a three-segment linear map otherwise. Each strategy instance is built lazily
 * once and then shared, because it keeps no state and reads the context on every call.
 */
using System;

namespace BrineNex.Mobile.Presentation.Heating.Infrastructure
{
    public static class PercToStrategyFactory
    {
        private static readonly Lazy<IPercToTempStrategy> ms_linear = new Lazy<IPercToTempStrategy>( () => new LinearStrategy() );
        private static readonly Lazy<IPercToTempStrategy> ms_cooling = new Lazy<IPercToTempStrategy>( () => new CoolingNonLinearStrategy() );
        private static readonly Lazy<IPercToTempStrategy> ms_heating = new Lazy<IPercToTempStrategy>( () => new HeatingNonLinearStategy() );
        private static readonly Lazy<IPercToTempStrategy> ms_segmented = new Lazy<IPercToTempStrategy>( () => new SegmentedLinearStrategy() );
        
        public static IPercToTempStrategy Create( IPercToTempStrategyContext context )
        {
            if(context.HasVirtualZones)
                return ms_linear.Value;
            else
                return ms_segmented.Value;
        }
    }
    
    /// <summary>
    /// X1 and X3 are the fraction breakpoints of the segmented map. The trigger percents place the
    /// matching temperature breakpoints inside the range, with separate values for heating and
    /// cooling.
    /// </summary>
    class PercToStrategyBase
    {
        public const double X0                      = 0.0;
        public const double X1                      = 0.27;
        public const double X2                      = 0.5;
        public const double X3                      = 0.73;
        public const double X4                      = 1.0;
        public const double LeftTriggerHeatingPercent      = 0.375;
        public const double LeftTriggerCoolingPercent      = 0.6275;
        public const double RightTriggerHeatingPercent     = 0.625;
        public const double RightTriggerCoolingPercent     = 0.7605;

        /// <summary>
        /// Worked example for heating with a range of 10 to 30. The triggers are 17.5 and 22.5, the
        /// outer slopes are 7.5/0.27 ≈ 27.78 and the central slope is 5/0.46 ≈ 10.87. So fractions
        /// 0, 0.27, 0.73 and 1 map to 10, 17.5, 22.5 and 30.
        /// </summary>
        protected Parameters _Params( IPercToTempStrategyContext context )
        {
            var      tempRange = ( double ) context.Range.LowerBound;
            Parameters result      = new Parameters();
            var      percLeft  = context.IsHeating ? LeftTriggerHeatingPercent : LeftTriggerCoolingPercent;
            var      percRight = context.IsHeating ? RightTriggerHeatingPercent : RightTriggerCoolingPercent;
            var      deltaPerc = ( double ) (context.Range.UpperBound - context.Range.LowerBound);
            var      highRange = (( double ) context.Range.UpperBound);
            
            result.LeftTrigger  = tempRange + percLeft * deltaPerc;
            result.RightTrigger = tempRange + percRight * deltaPerc;
            result.LeftlSlope   = (result.LeftTrigger - tempRange) / X1;
            // The right segment spans 1 − X3, which equals X1.
            result.RightlSlope  = (highRange - result.RightTrigger) / X1;
            result.CentralSlope = (result.RightTrigger - result.LeftTrigger) / (X3 - X1);
            result.LeftOffset    = tempRange;
            result.CentralOffset = result.LeftTrigger   - X1 * result.CentralSlope;
            // Makes a fraction of 1 land exactly on the upper bound.
            result.RightOffset   = highRange - 1 * result.RightlSlope;
            return result;
        }

        internal class Parameters
        {
            public double Med        { get; set; }
            public double LateralSlope { get; set; }
            public double LeftlSlope   { get; set; }
            public double RightlSlope  { get; set; }
            public double CentralSlope { get; set; }
            public double LeftOffset   { get; set; }
            public double RightOffset  { get; set; }
            public double CentralOffset { get; set; }
            public double LeftTrigger  { get; set; }
            public double RightTrigger { get; set; }
        }
    }

    class CoolingNonLinearStrategy : IPercToTempStrategy
    {
        public double ToPerc( double temp, IPercToTempStrategyContext context)
        {
            // Uses fixed constants and ignores the context. For example, 18 is below 22 and gives
            // (18 − 10) / 80 = 0.1, which ToTemp maps back to 18.
            if(temp < 22)
                return (temp - 10) / 80.0;
            if (temp > 26)
                return (temp - 3.339) / 26.666;
            
            return (temp - 21.143) / 5.714;
        }

        public double ToTemp(double perc, IPercToTempStrategyContext context)
        {
            if(perc < 0.15)
                return perc * 80 + 10;
            if(perc > 0.85)
                return perc * 26.666 + 3.334;
            
            return perc * 5.714 + 21.143;
        }
    }

    class HeatingNonLinearStategy : IPercToTempStrategy
    {
        public double ToPerc( double temp, IPercToTempStrategyContext context )
        {
            // An arctangent curve centred on 20 degrees, which maps to 0.5. The context is not
            // used.
            return 0.5 + 0.3583      * _RadToDeg(Math.Atan((Convert.ToDouble(temp) - 20) / 410.5117));
        }

        private static double _RadToDeg(double rad) => rad / (2.0 * Math.PI) * 360.0;

        public double ToTemp(  double perc, IPercToTempStrategyContext context )
        {
            // At 0.5 the tangent term is zero, so the result is 20, matching ToPerc.
            return 410.5117 * Math.Tan(0.017453292519943295 * ((perc - 0.5) / 0.3583)) + 20.0;
        }
    }

    class SegmentedLinearStrategy : PercToStrategyBase, IPercToTempStrategy
    {
        public double ToPerc( double temp, IPercToTempStrategyContext context )
        {
            // The parameters are rebuilt from the context on every call, so a change of range or
            // mode applies at once.
            var parameters = _Params(context);

            // The trigger temperatures select the segment, mirroring the X1 and X3 breakpoints
            // used by ToTemp. Results are not clamped, so temperatures outside the range give
            // fractions below 0 or above 1.
            if (temp <= parameters.LeftTrigger)
                return (temp - parameters.LeftOffset) / parameters.LeftlSlope;
            if (temp >= parameters.RightTrigger)
                return (temp - parameters.RightOffset) / parameters.RightlSlope;
            
            return (temp - parameters.CentralOffset) / parameters.CentralSlope;
        }

        public double ToTemp( double perc, IPercToTempStrategyContext context )
        {
            var parameters = _Params(context);
            
            if (perc <= X1)
                return perc * parameters.LeftlSlope + parameters.LeftOffset;
            if (perc >= X3)
                return perc * parameters.RightlSlope + parameters.RightOffset;
            
            return perc * parameters.CentralSlope + parameters.CentralOffset;
        }
    }

    class LinearStrategy : IPercToTempStrategy
    {
        /// <inheritdoc />
        public double ToPerc( double temp, IPercToTempStrategyContext context )
        {
            // A plain, unclamped proportion within the range: for a range of 16 to 28, a
            // temperature of 22 gives 6 / 12 = 0.5. Casting temp to decimal throws
            // OverflowException for NaN. If both bounds are equal, the double division yields
            // infinity or NaN.
            var lb         = context.Range.LowerBound;
            var ub         = context.Range.UpperBound;
            var percentage = Convert.ToDouble((decimal)temp - lb) / Convert.ToDouble(ub - lb);
            return percentage;
        }

        public double ToTemp( double perc, IPercToTempStrategyContext context )
        {
            var lb       = context.Range.LowerBound;
            var ub       = context.Range.UpperBound;
            var deltaRange = Convert.ToDouble(ub - lb);
            // For a range of 16 to 28, 0.5 returns 0.5 × 12 + 16 = 22.
            return perc * deltaRange + Convert.ToDouble(lb);
        }
    }
}
