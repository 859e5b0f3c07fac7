/*
 * Supplies the consumption-settings validation and error messages as fixed strings. Each string is
 * the name of its own property, so code that shows a message gets a predictable identifier rather
 * than localized text.
 */
#region using

using System.Diagnostics.CodeAnalysis;

#endregion

namespace BrineNex.Mobile.Presentation.Heating.Consumptions
{
    public class FakeConsumptionSettingsTextProvider : TextProviderBase, IConsumptionSettingsTextProvider
    {
        public string ElectricCostMustBeFilled
        {
            [ExcludeFromCodeCoverage]
            get { return "ElectricCostMustBeFilled"; }
        }

        public string ElectricCostMustBeAPositiveNumber
        {
            [ExcludeFromCodeCoverage]
            get { return "ElectricCostMustBeAPositiveNumber"; }
        }

        public string GasCostMustBeAPositiveNumber
        {
            [ExcludeFromCodeCoverage]
            get { return "GasCostMustBeAPositiveNumber"; }
        }

        public string GasCostMustBeFilled
        {
            [ExcludeFromCodeCoverage]
            get { return "GasCostMustBeFilled"; }
        }

        public string ServerError
        {
            [ExcludeFromCodeCoverage]
            get { return "ServerError"; }
        }

        public string OperationAborted
        {
            [ExcludeFromCodeCoverage]
            get { return "OperationAborted"; }
        }

        /// <summary>
        /// Here the coverage exclusion is on the property instead of on its getter, which covers
        /// the same single accessor.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public string InternetUnreachableError
        {
            get { return "InternetUnreachableError"; }
        }
    }
}
