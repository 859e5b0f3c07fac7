/*
 * Edits a plant's energy-cost settings: currency, gas type, gas energy unit, and gas and
 * electricity prices. Refresh works out from the plant's features which cost fields apply, then
 * loads the stored settings (or built defaults) into the observable properties, unless IsDirty is
 * set. A gas type change rebuilds the energy-unit choices from the converter repository. Save
 * validates, sends a DTO built from the visible fields to the plant service, clears IsDirty on
 * success and always ends with Refresh. Stored-settings updates for the current gateway are
 * applied through the same path as Refresh.
 */
using BrineNex.Common.Communications.Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite;
using BrineNex.Common.UnitOfMeasures;
using System.Linq.Expressions;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Presentation.Infrastructure;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;
using System.Threading;
using SQLite.Repos;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Presentation.Heating.Consumptions
{
    public class ConsumptionSettingsViewModel : VwModelBase
    {    
        #region Public Properties

        /// <summary>
        /// While true, _Refresh leaves every field as it is so unsaved edits are kept; a successful
        /// save sets it back to false.
        /// </summary>
        public ObservableProperty<bool> IsDirty { get; protected set; }

        /// <summary>
        /// Nullable so an empty entry can be told apart from zero; validation rejects null only
        /// when the gas field applies to the plant.
        /// </summary>
        public ObservablePropertyEx<double?> GasCost { get; protected set; }

        public ObservablePropertyEx<double?> ElectricityCost { get; protected set; }

        public ObservablePropertyEx<eCurrency> Currency { get; protected set; }

        public ObservablePropertyEx<eGasType> GasType { get; protected set; }

        public ObservablePropertyEx<eGasEnergyUnit> GasEnergyUnit { get; protected set; }

        public ObservableProperty<CompareableList<int, string>> CurrencyOptions { get; protected set; }

        public ObservableProperty<CompareableList<int, string>> GasTypeOptions { get; protected set; }

        /// <summary>
        /// Starts empty in the constructor and is filled by _OnGasTypeChanged with the units that
        /// suit the selected gas type.
        /// </summary>
        public ObservableProperty<CompareableList<int, string>> GasEnergyUnitOptions { get; protected set; }

        public IMvvmCommand Save { get; protected set; }

        #endregion

        #region Injectable Properties

        /// <summary>
        /// Gives the unit converter for a gas genre; its CanConvert answers decide which energy
        /// units are offered.
        /// </summary>
        public readonly Injectable<IEnergyConverterRepository> ConverterRepository = new Injectable<IEnergyConverterRepository>();
        public readonly Injectable<IPlantService> PlantService = new Injectable<IPlantService>();
        public readonly Injectable<IConsumptionSettingsTextProvider> TextProvider = new Injectable<IConsumptionSettingsTextProvider>();
        public readonly Injectable<ICurrencyTextProvider> CurrencyTextProvider = new Injectable<ICurrencyTextProvider>();
        public readonly Injectable<IGasTypeTextProvider> GasTypeTextProvider = new Injectable<IGasTypeTextProvider>();

        #endregion

        #region CTOR

        public ConsumptionSettingsViewModel()
            : base(false)
        {
            // The command is never disabled; input is checked inside _Save, and errors are shown
            // as a message instead.
            VwModelHelper.Command<ConsumptionSettingsViewModel>(this, x => x.Save).AlwaysEnabled()
                .Execute(_Save);

            // Option keys are the enum's int values, so a selection maps straight back to the
            // enum; the texts come from the text providers.
            CurrencyOptions.Value = new CompareableList<int, string>(EnumHelper<eCurrency>.Values.ToDictionary(x =>
           {
               return (int) x;
           }, CurrencyTextProvider.Value.TextFor));
            GasTypeOptions.Value = new CompareableList<int, string>(EnumHelper<eGasType>.Values.ToDictionary(x =>
            {
                return (int) x;
            }, x => GasTypeTextProvider._.TextFor(x)));

            GasEnergyUnitOptions.Value = new CompareableList<int, string>();

            // Fires on user changes and also when _Refresh assigns GasType, so the unit list
            // always follows the current gas type.
            GasType.Changed += (sender, evt) =>
            {
                _OnGasTypeChanged();
            };
        }

        #endregion

        #region Protected Implementation

        /// <summary>
        /// Checks only the cost fields that apply to the view type. Before the first Refresh,
        /// m_viewType is null, so neither block runs and nothing is flagged. Null gives the "must
        /// be filled" text and a negative value gives the "positive number" text; zero passes. For
        /// example, -1.5 gets the positive-number error and 0 is accepted.
        /// </summary>
        protected override void _DoValidate()
        {
            if (m_viewType == eViewType.Both || m_viewType == eViewType.OnlyElectricity)
            {
                if (ElectricityCost.Value == null)
                {
                    ElectricityCost.ErrorText.Value = TextProvider._.ElectricCostMustBeFilled;
                }
                else if (ElectricityCost.Value < 0)
                {
                    ElectricityCost.ErrorText.Value = TextProvider._.ElectricCostMustBeAPositiveNumber;
                }
            }

            if (m_viewType == eViewType.Both || m_viewType == eViewType.OnlyGas)
            {
                if (GasCost.Value == null)
                {
                    GasCost.ErrorText.Value = TextProvider._.GasCostMustBeFilled; ;
                }
                else if (GasCost.Value < 0)
                {
                    GasCost.ErrorText.Value = TextProvider._.GasCostMustBeAPositiveNumber;
                }
            }
        }
        #endregion

        #region Public Implementation

        /// <summary>
        /// Only TaskCanceledException and InternetUnreachableException are caught; other exceptions
        /// leave the method after the finally block has reset Running and called Refresh.
        /// </summary>
        private async void _Save(object[] obj)
        {
           Validate();

           var errorId = "Error";

           // All validation errors are joined, one per line, into a single user message, and the
           // method returns before Running is set.
           if (AnyError())
           {
              //Show into textbox
              UserMessage.Value = new UserMessage(Errors().Select(x => x.Value).ToCommaSeparatedString(Environment.NewLine));
              return;
           }

           var token = CancellationToken.None;

           // The command arguments may carry a CancellationToken; the first one found is passed to
           // the service call, otherwise the call cannot be cancelled.
           if (obj.OfType<CancellationToken>().Any())
           {
              token = obj.OfType<CancellationToken>().First();
           }

           try
           {
              Save.Running.Value = true;
              // Clears the marker left by an earlier failed save; each failure path below sets it
              // to errorId.
              Save.ErrorText.Value = String.Empty;

                  // Costs for hidden fields are sent as null, so a cost that does not apply to the
                  // plant is not submitted; each enum is mapped to its DTO counterpart.
                  var gc = new ConsumptionsSettingsDTO {

                     Currency = Currency.Value.Map().To<eCurrencyDTO>(),
                     ElectricityCost = ElectricityCost.IsVisible ? ElectricityCost.Value : null,                     
                     GasCost = GasCost.IsVisible ? GasCost.Value : null,
                     GasType = GasType.Value.Map().To<eGasTypeDTO>(),
                     GasEnergyUnit = GasEnergyUnit.Value.Map().To<eGasEnergyUnitDTO>()
                 };

                 var setResult = await PlantService.Value.SetConsumptionsSettings(AppState._.AuthToken, AppState._.CurrentGatewayId, gc, token);

              if (!setResult.Success)
                  {
                     //Server error

                     ObservablePropertyHelper.Show(UserMessage, TextProvider._.ServerError);
                     Save.ErrorText.Value = errorId;                     
                     return;
                  }
                // Clearing the flag here lets the Refresh in the finally block load the stored
                // settings again; after a failure the flag is unchanged.
                IsDirty.Value = false;
           }
           catch (TaskCanceledException)
           {
               //Show into textbox
               ObservablePropertyHelper.Show(UserMessage, TextProvider._.OperationAborted);
               Save.ErrorText.Value = errorId;               
           }
           catch (InternetUnreachableException)
           {
               //Show into textbox               
               ObservablePropertyHelper.Show(UserMessage, TextProvider._.InternetUnreachableError);
               Save.ErrorText.Value = errorId;
           }
           finally
           {
              Save.Running.Value = false;

              // Runs after success, failure or cancellation alike, reloading visibility and values
              // from the local database.
              Refresh();              
           }
        }

        private enum eViewType
        {
            OnlyElectricity,
            OnlyGas,
            Both
        }

        /// <summary>
        /// Null until the first Refresh. After that it is kept, so later changes to the plant
        /// features do not change which fields are shown.
        /// </summary>
        private eViewType? m_viewType;

        public override void Refresh()
        {
            var gatewayId = AppState._.TakeSnapshot().CurrentGatewayId;

            var features = Database._.PlantFeatures.Get(gatewayId);
            // The view type is worked out only on the first call; later calls reuse the stored
            // value.
            m_viewType = m_viewType ?? _SetViewType(features);

            Currency.IsVisible.Value = true;
            GasType.IsVisible.Value = m_viewType == eViewType.OnlyGas || m_viewType == eViewType.Both;
            GasEnergyUnit.IsVisible.Value = m_viewType == eViewType.OnlyGas || m_viewType == eViewType.Both;
            GasCost.IsVisible.Value = m_viewType == eViewType.OnlyGas || m_viewType == eViewType.Both;
            ElectricityCost.IsVisible.Value = m_viewType == eViewType.OnlyElectricity || m_viewType == eViewType.Both;			
     
            // When no settings are stored for this gateway, defaults are built so the form still
            // has values to show.
            var settings = Database._.ConsumptionSettings.TryGet(gatewayId) ?? _DefaultConsumptionSettings(gatewayId);            

            _Refresh(settings);
        }
        #endregion

        #region Public Implementation

        /// <summary>
        /// Queues a fetch that ignores any cached copy. The gateway comes from the snapshot taken
        /// now, while the auth token is read from AppState when the operation runs.
        /// </summary>
        public void SynchronizeDataWithBackend()
        {
            var appState = AppState._.TakeSnapshot();
            var op = new DelegateAsyncOperation<IResultInfo<ConsumptionSettings>>(appState, "GetConsumptionsSettings",
                async x =>
                {
                    return await PlantService.Value.GetConsumptionsSettings(AppState._.AuthToken, appState.CurrentGatewayId,
                        CacheExpirationPolicy.AlwaysExpired, CancellationToken.None);
                });

            OperationQueue._.Enqueue(op);
        }

        private void _Refresh(ConsumptionSettings settings)
        {            
            if (IsDirty)
            {
                //Skip refresh
                return;
            }

            Currency.Value = settings.Currency;            
            GasEnergyUnit.Value = settings.GasEnergyUnit;
            // GasTypeOrDefault is used so the form still gets a gas type when the stored value may
            // not supply one.
            GasType.Value = settings.GasTypeOrDefault();
            GasCost.Value = settings.GasCost;
            ElectricityCost.Value = settings.ElectricityCost;

            //To resolve list items according to settings.GasType
            _OnGasTypeChanged();
        }
        #endregion

        #region Protected Implementation

        /// <summary>
        /// Does nothing for electricity-only plants; a null view type still rebuilds the list.
        /// Keeps only the units that the gas genre's converter can reach from kWh. If the current
        /// unit is not among them, the first offered unit is chosen; for example, a stored m3 that
        /// the new genre cannot convert is replaced. The converter must offer at least one unit,
        /// because First() throws on an empty dictionary.
        /// </summary>
        private void _OnGasTypeChanged()
        {
            if (m_viewType != eViewType.OnlyElectricity)
            {
                var gt = GasType.Value.Map().To<eGasGenre>();               

                var converter = ConverterRepository._.For(gt);

                var options = EnumHelper<eGasEnergyUnit>.Values.
                                Where(x => converter.CanConvert(eGasEnergyUnit.kWh, x)).
                                ToArray().
                                ToDictionary(x =>
                               {
                                   return (int)x;
                               }, x => GasTypeTextProvider._.GasEnergyUnit(x));

                GasEnergyUnitOptions.Value = new CompareableList<int, string>(options);
                var val = (int)GasEnergyUnit.Value;
                if (!options.ContainsKey(val))
                {
                    GasEnergyUnit.Value = (eGasEnergyUnit)options.First().Key;
                }
            }
        }

        /// <summary>
        /// Heat-pump systems get electricity only; hybrid systems and every other plant get both
        /// cost kinds.
        /// </summary>
        private eViewType _SetViewType(PlantFeatures features)
        {
            if (HpCascadeHelper.IsHpSystemForConsumptions(features))
            {
                return eViewType.OnlyElectricity;
            }
            else if (HpCascadeHelper.IsHybridSystemForConsumptions(features))
            {
                return eViewType.Both;
            }
            else
            {
                return eViewType.Both;
            }
        }

        /// <summary>
        /// The default currency comes from the country of the most recent login, falling back to
        /// Euro. Gas type defaults to natural gas and the unit to m3, a unit that _OnGasTypeChanged
        /// may then replace.
        /// </summary>
        private ConsumptionSettings _DefaultConsumptionSettings(string gatewayId)
        {
            var lastLogin = Database._.Logins.TryGetMostRecent();
            return new ConsumptionSettings
            {
                Currency = CurrencyHelper.GetDefaultCurrency(lastLogin.CountryCode).GetOrElse(eCurrency.Euro),
                GasType = eGasType.NaturalGas,
                GasEnergyUnit = eGasEnergyUnit.m3,
                GatewayId = gatewayId,
                LastUpdate = Clock._.Now
            };
        }
    
        /// <summary>
        /// Ignores entities that are not consumption settings, and settings that belong to a
        /// gateway other than the current one.
        /// </summary>
        protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<IEntity> e)
        {
            var settings = e.Value as ConsumptionSettings;

            if (settings == null)
            {
                return;
            }

            if (settings.GatewayId == AppState._.CurrentGatewayId)
            {
                _Refresh(settings);
            }
        }
        #endregion
    }
}
