/*
 * Tells which features each eHpCascadeConfig offers and how PlantFeatures are classed for
 * consumption views. Each predicate is a switch in which any value it does not list returns false.
 * Two groups of configurations emerge: HasTimeProgTemperatures and HasStorageTemperature are true
 * only for the four TimeProgFull variants, and the other four predicates are true for those plus
 * TimeProgSimple and BoilerKombiWithProgram. OnlyCh and BoilerKombi are false everywhere.
 */
namespace BrineNex.Mobile.Entities.Infrastructure
{
    #region Usings

    #endregion

    public static class HpCascadeHelper
    {
        /// <summary>
        /// True for the six configurations with a program; OnlyCh, BoilerKombi and unlisted values
        /// return false.
        /// </summary>
        public static bool HasDhwBoost(
            this eHpCascadeConfig self
            )
        {
            switch (self)
            {
                case eHpCascadeConfig.OnlyCh:
                case eHpCascadeConfig.BoilerKombi:
                    return false;

                case eHpCascadeConfig.TimeProgSimple:
                case eHpCascadeConfig.TimeProgFull:
                case eHpCascadeConfig.TimeProgFullWithNTCTank:
                case eHpCascadeConfig.BoilerKombiWithProgram:
                case eHpCascadeConfig.TimeProgFullWithMultipleTypeTank:
                case eHpCascadeConfig.TimeProgFullWithKombiTank:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// The narrower group: TimeProgSimple and BoilerKombiWithProgram return false here even
        /// though HasTimeProgram is true for them.
        /// </summary>
        public static bool HasTimeProgTemperatures(
            this eHpCascadeConfig self
            )
        {
            switch (self)
            {
                case eHpCascadeConfig.OnlyCh:
                case eHpCascadeConfig.TimeProgSimple:
                case eHpCascadeConfig.BoilerKombi:
                case eHpCascadeConfig.BoilerKombiWithProgram:
                    return false;

                case eHpCascadeConfig.TimeProgFull:
                case eHpCascadeConfig.TimeProgFullWithNTCTank:
                case eHpCascadeConfig.TimeProgFullWithMultipleTypeTank:
                case eHpCascadeConfig.TimeProgFullWithKombiTank:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns the same answer as HasDhwBoost, HasTimeProgram and HasDhwMode for every value;
        /// they are kept as separate switches, so each can be changed alone.
        /// </summary>
        public static bool HasTemperatureSetPoints(
            this eHpCascadeConfig self
            )
        {
            switch (self)
            {
                case eHpCascadeConfig.OnlyCh:
                case eHpCascadeConfig.BoilerKombi:
                    return false;

                case eHpCascadeConfig.TimeProgSimple:
                case eHpCascadeConfig.TimeProgFull:
                case eHpCascadeConfig.TimeProgFullWithNTCTank:
                case eHpCascadeConfig.BoilerKombiWithProgram:
                case eHpCascadeConfig.TimeProgFullWithMultipleTypeTank:
                case eHpCascadeConfig.TimeProgFullWithKombiTank:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Same six configurations as HasDhwBoost.
        /// </summary>
        public static bool HasTimeProgram(
            this eHpCascadeConfig self
            )
        {
            switch (self)
            {
                case eHpCascadeConfig.OnlyCh:
                case eHpCascadeConfig.BoilerKombi:
                    return false;

                case eHpCascadeConfig.TimeProgSimple:
                case eHpCascadeConfig.TimeProgFull:
                case eHpCascadeConfig.TimeProgFullWithNTCTank:
                case eHpCascadeConfig.BoilerKombiWithProgram:
                case eHpCascadeConfig.TimeProgFullWithMultipleTypeTank:
                case eHpCascadeConfig.TimeProgFullWithKombiTank:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Same six configurations as HasDhwBoost.
        /// </summary>
        public static bool HasDhwMode(
            this eHpCascadeConfig self
            )
        {
            switch (self)
            {
                case eHpCascadeConfig.OnlyCh:
                case eHpCascadeConfig.BoilerKombi:
                    return false;

                case eHpCascadeConfig.TimeProgSimple:
                case eHpCascadeConfig.TimeProgFull:
                case eHpCascadeConfig.TimeProgFullWithNTCTank:
                case eHpCascadeConfig.BoilerKombiWithProgram:
                case eHpCascadeConfig.TimeProgFullWithMultipleTypeTank:
                case eHpCascadeConfig.TimeProgFullWithKombiTank:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Same four TimeProgFull configurations as HasTimeProgTemperatures.
        /// </summary>
        public static bool HasStorageTemperature(
            this eHpCascadeConfig self
            )
        {
            switch (self)
            {
                case eHpCascadeConfig.OnlyCh:
                case eHpCascadeConfig.TimeProgSimple:
                case eHpCascadeConfig.BoilerKombi:
                case eHpCascadeConfig.BoilerKombiWithProgram:
                    return false;

                case eHpCascadeConfig.TimeProgFull:
                case eHpCascadeConfig.TimeProgFullWithNTCTank:
                case eHpCascadeConfig.TimeProgFullWithMultipleTypeTank:
                case eHpCascadeConfig.TimeProgFullWithKombiTank:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// A cascade plant with a boiler counts as hybrid, so a PlantFeatures with
        /// IsHpCascadeSystem and HasBoiler both true returns true. A null features argument throws
        /// NullReferenceException.
        /// </summary>
        public static bool IsHybridSystemForConsumptions(this PlantFeatures features)
        {
            return features.IsHybridSystem || (features.IsHpCascadeSystem && features.HasBoiler);
        }

        /// <summary>
        /// The complement within cascades: a cascade without a boiler counts as heat pump, so any
        /// cascade plant lands in exactly one of these two methods.
        /// </summary>
        public static bool IsHpSystemForConsumptions(this PlantFeatures features)
        {
            return features.IsHpSystem || (features.IsHpCascadeSystem && !features.HasBoiler);
        }
    }
}
