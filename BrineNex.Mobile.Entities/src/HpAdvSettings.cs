/*
 * Holds two heat-pump switches and produces independent copies of them.
 */
namespace BrineNex.Mobile.Entities
{
    using System;

    using UtilsLite;
    using ICloneable = UtilsLite.ICloneable;
    using UtilsLite.Extensions;

    public class HpAdvSettings : ICloneable
    {
        #region Properties

        public Boolean HeatingPumpBoostDhw { get; set; }
        public Boolean HeatingPumpQuiet { get; set; }

        #endregion Properties

        /// <summary>
        /// Virtual so that a subclass can override it to copy its extra fields as well; this
        /// version only copies the two flags.
        /// </summary>
        public virtual Object Clone()
        {
            return new HpAdvSettings
            {
                HeatingPumpBoostDhw = HeatingPumpBoostDhw,
                HeatingPumpQuiet = HeatingPumpQuiet
            };
        }
    }
}
