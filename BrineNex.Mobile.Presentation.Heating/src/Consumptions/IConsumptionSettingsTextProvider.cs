/*
 * Declares the texts for consumption settings: validation errors for the electric and gas cost
 * fields, plus server, aborted-operation and no-internet errors.
 */
namespace BrineNex.Mobile.Presentation.Heating.Consumptions {

    public interface IConsumptionSettingsTextProvider {
        string ElectricCostMustBeFilled { get; }
        string ElectricCostMustBeAPositiveNumber { get; }
        string GasCostMustBeAPositiveNumber { get; }
        string GasCostMustBeFilled { get; }
        string ServerError { get; }
        string OperationAborted { get; }
        string InternetUnreachableError { get; }
    }
}
