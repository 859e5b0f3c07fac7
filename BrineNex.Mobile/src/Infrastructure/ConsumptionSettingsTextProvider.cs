/*
 * Supplies the localized validation and error messages for the consumption cost settings. Every
 * property looks its string up in the application resources each time it is read, so no text is
 * cached.
 */
using System;
using Android.App;
using BrineNex.Mobile.Presentation.Heating.Consumptions;

namespace BrineNex.Mobile.Infrastructure
{
    public class ConsumptionSettingsTextProvider : IConsumptionSettingsTextProvider
    {
        public string ElectricCostMustBeFilled => Application.Context.Resources.GetString(Resource.String.ErrSettingsElectricCostMustBeFilled);

        public string ElectricCostMustBeAPositiveNumber =>
            Application.Context.Resources.GetString(Resource.String.ErrSettingsElectricCostMustBeAPositiveNumber);

        public string GasCostMustBeAPositiveNumber => Application.Context.Resources.GetString(Resource.String.ErrSettingsGasCostMustBeAPositiveNumber);

        public string GasCostMustBeFilled => Application.Context.Resources.GetString(Resource.String.ErrSettingsGasCostMustBeFilled);

        /// <summary>
        /// These three generic messages read the same resources that WiFiConfigTextProvider uses
        /// for its matching properties.
        /// </summary>
        public string ServerError => Application.Context.Resources.GetString(Resource.String.MsgServerError);
        public string OperationAborted => Application.Context.Resources.GetString(Resource.String.MessageOperationAborted);
        public string InternetUnreachableError => Application.Context.Resources.GetString(Resource.String.MessageInternetUnreachableError);
    }
}
