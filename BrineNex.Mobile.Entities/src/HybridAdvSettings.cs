/*
 * Holds hybrid-system options as two option variables and a quiet flag. It starts them at their
 * defaults and copies them through Clone.
 */
namespace BrineNex.Mobile.Entities
{
    using System;

    using UtilsLite;
    using ICloneable = UtilsLite.ICloneable;
    using UtilsLite.Extensions;

    public class HybridAdvSettings : ICloneable
    {
        /// <summary>
        /// Initialises both option variables so that Clone, which calls CloneMe on them, does not
        /// dereference null on a newly created object.
        /// </summary>
        public HybridAdvSettings()
        {
            HybridTankChargeMode = OptionVariable<eHybridTankChargeMode>.Default();
            HybridMode = OptionVariable<eHybridMode>.Default();
        }

        #region Properties

        public OptionVariable<eHybridTankChargeMode> HybridTankChargeMode { get; set; }
        public OptionVariable<eHybridMode> HybridMode { get; set; }
        public bool HybridQuiet { get; set; }

        #endregion Properties

        #region ICloneable impl

        /// <summary>
        /// The option variables are copied with CloneMe instead of being assigned, so the clone
        /// does not hold the same option variable objects.
        /// </summary>
        public object Clone()
        {
            return new HybridAdvSettings
            {
                HybridMode = HybridMode.CloneMe(),
                HybridTankChargeMode = HybridTankChargeMode.CloneMe(),
                HybridQuiet = HybridQuiet
            };
        }

        #endregion ICloneable impl
    }
}
