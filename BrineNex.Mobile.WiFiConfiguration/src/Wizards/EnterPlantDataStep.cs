/*
 * Collects plant details for a Wi-Fi configuration wizard: a nickname, a gateway serial and a
 * cascading location made of country, first-level division, second-level division, city and
 * address. Change handlers on the model reset every lower level and toggle its visibility, while
 * load commands fetch each level's options from the geoname proxy. On the first start, if the
 * wizard context has a country code and no countries are loaded, Init tries the device position to
 * prefill the whole hierarchy, or else loads the plain country list, and a one-shot handler then
 * selects the context's country. Next validates the model and moves to gateway registration. Going
 * back is refused.
 */
using BrineNex.Common.Communications.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Collections;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public class EnterPlantDataStep : WizStepBase<EnterPlantDataStep.StepModel>, IValidatableWizStep
    {
        /// <summary>
        /// Set on the first _DoStart so the automatic Init runs once per step instance; returning
        /// to this step from a later one skips it.
        /// </summary>
        private bool m_runOnce;

        public readonly Injectable<IGeolocationService> GeolocationService = new Injectable<IGeolocationService>();
        public readonly Injectable<IGeonameProxyAdapter> GeonameProxy = new Injectable<IGeonameProxyAdapter>();
        public readonly Injectable<IWiFiConfigTextProvider> TextProvider = new Injectable<IWiFiConfigTextProvider>();

        /// <summary>
        /// Sentinel kept in Address while the selected country does not take an address; it is
        /// swapped for an empty string as soon as a country that takes one is chosen, so it never
        /// appears as typed input there.
        /// </summary>
        private const string k_undefined = "__UNDEFINED__";

        #region Initialization
        /// <summary>
        /// Wires the cascade handlers before the commands, so that any selection made later,
        /// including by Init, already clears and hides the levels below it.
        /// </summary>
        protected override void _Initialize(EnterPlantDataStep.StepModel model)
        {
            // Every wizard change re-reads the user name and display name from the context, so
            // they follow the context rather than being captured once.
            Wizard.Changed += (sender, args) =>
            {
                model.UserName.Value = WizardContextHelper.UserName(_Context);
                model.UserDisplayName.Value = WizardContextHelper.UserDisplayName(_Context);
            };

            model.Admin2Visible.Value = false;
            model.CityVisible.Value = false;
            model.AddressVisible.Value = false;

            // Clears all lower selections and lists and hides every level below the first
            // division, which is shown only when a country is set. Address handling, traced:
            // choosing a country without addresses stores the sentinel; switching to one with
            // addresses turns the sentinel into an empty string; switching between two countries
            // with addresses keeps what was typed; clearing the country leaves Address untouched.
            model.Country.Changed += (sender, e) =>
            {
                model.Admin1.Value = null;
                model.Admin1List.Value = EmptyList<GeonameItem>.Instance;
                model.Admin2.Value = null;
                model.Admin2List.Value = EmptyList<GeonameItem>.Instance;
                model.City.Value = null;
                model.CityList.Value = EmptyList<GeonameItem>.Instance;

                CountryItem country = model.Country.Value;
                model.Admin1Visible.Value = country != null;
                model.Admin2Visible.Value = false;
                model.CityVisible.Value = false;
                model.AddressVisible.Value = false;
                if (country != null)
                {
                    if (country.EnteringAddressEnabled)
                    {
                        if (model.Address.Value == k_undefined)
                        {
                            model.Address.Value = string.Empty;
                        }
                    }
                    else
                    {
                        model.Address.Value = k_undefined;
                    }
                }
            };

            // A new first-level division invalidates the second level and the city below it; the
            // second level is offered only when the chosen division reports children.
            model.Admin1.Changed += (sender, e) =>
            {
                model.Admin2.Value = null;
                model.Admin2List.Value = EmptyList<GeonameItem>.Instance;
                model.City.Value = null;
                model.CityList.Value = EmptyList<GeonameItem>.Instance;

                if (model.Admin1.Value == null)
                {
                    model.Admin2Visible.Value = false;
                    model.CityVisible.Value = false;
                    model.AddressVisible.Value = false;
                }
                else
                {
                    model.Admin2Visible.Value = model.Admin1.Value.HasChildren;
                }
            };

            // Precondition as noted below; the city field appears here only if the country allows
            // entering a city, and _LoadCities may hide it again when no cities come back.
            model.Admin2.Changed += (sender, e) =>
            {
                model.City.Value = null;
                model.CityList.Value = EmptyList<GeonameItem>.Instance;

                if (model.Admin2.Value == null)
                {
                    model.CityVisible.Value = false;
                    model.AddressVisible.Value = false;
                }
                else
                {
                    // Precondition: a Country is selected whenever Admin2 gets a value, since
                    // Country is dereferenced without a null check. City below checks it for null.
                    model.CityVisible.Value = model.Country.Value.EnteringCityEnabled;
                }
            };

            // Address visibility depends only on the country flag, so any change of City,
            // including a change to null, recomputes it the same way.
            model.City.Changed += (sender, e) =>
            {
                model.AddressVisible.Value = model.Country.Value != null && model.Country.Value.EnteringAddressEnabled;
            };

            // Init can run only while the country list is null or empty, so once countries are
            // loaded it cannot repopulate them.
            VwModelHelper.Command(model, x => x.Init)
                .DependsOn(x => x.CountryList)
                .Enabled(x => x.CountryList.Value.IsNullOrEmpty())
                .Execute(_Init);

            // Each load command is enabled only while its parent level has a value, which guards
            // the unchecked parent dereference in its handler.
            VwModelHelper.Command(model, x => x.LoadAdmin1)
                .DependsOn(x => x.Country)
                .Enabled(x => x.Country.IsNotNull())
                .Execute(_LoadAdmin1);

            VwModelHelper.Command(model, x => x.LoadAdmin2)
                .DependsOn(x => x.Admin1)
                .Enabled(x => x.Admin1.IsNotNull())
                .Execute(_LoadAdmin2);

            VwModelHelper.Command(model, x => x.LoadCities)
                .DependsOn(x => x.Admin2)
                .Enabled(x => x.Admin2.IsNotNull())
                .Execute(_LoadCities);

            // _NextEnabled returns true unconditionally, so the button stays enabled whatever
            // these properties hold; the real gate is Validate inside _Next.
            VwModelHelper.Command(model, x => x.Next)
                .DependsOn(x => x.Country)
                .DependsOn(x => x.Admin1)
                .DependsOn(x => x.Admin2)
                .DependsOn(x => x.City)
                .DependsOn(x => x.Address)
                .Enabled(_NextEnabled)
                .Execute(_Next);
            
            VwModelHelper.Command(model, x => x.Abort)
                .AlwaysEnabled()
                .Execute(_Abort);
        }

        /// <summary>
        /// Unsubscribes first so only the first country list assignment is handled; if no item
        /// matches the context's country code, the current selection is left as it is.
        /// </summary>
        private void _InitializeCountry(object sender, EventArgs e)
        {
            Model.CountryList.Changed -= _InitializeCountry;
            CountryItem country = Model.CountryList.Value.FirstOrDefault(x => x.Code == WizardContextHelper.CountryCode(Wizard.Value.Context));
            if (country != null)
            {
                Model.Country.Value = country;
            }
        }
        #endregion
        #region Button Handling
        private void _Abort(object[] obj)
        {
            Wizard.Value.Abort();
        }

        private bool _NextEnabled(EnterPlantDataStep.StepModel model)
        {
            return true;
        }

        /// <summary>
        /// On failure the step stays put and marks the erroneous properties dirty; on success the
        /// registration step receives the negation of NewImplementation.
        /// </summary>
        private void _Next(object[] args)
        {
            if (!Validate())
            {
                Model.MarkPropertiesHavingErrorAsDirty();
                return;
            }

            _GoTo(new GatewayRegistrationStep(!Model.NewImplementation));
        }
        #endregion
        #region Geoname location CoolCommands
        /// <summary>
        /// Prefills the location from the device position when one is available, otherwise falls
        /// back to the plain country list.
        /// </summary>
        private async void _Init(object[] args)
        {
            IGpsCoords coords = await GeolocationService.@_.CurrentPositionAsync();
            try
            {
                // Without coordinates only the country list is loaded and nothing is selected
                // here; the return still passes through finally.
                if (coords == null)
                {
                    await _LoadCountries(args);
                    return;
                }

                var askResult = await GeonameProxy.@_.HierarchyFromGpsCoords(coords.Latitude, coords.Longitude, CancellationToken);
                // A failed lookup shows a server error and leaves every list and selection as it
                // was.
                if (!askResult.Success)
                {
                    Model.UserMessage.Show(TextProvider.@_.ServerError, UserMessage.eIcon.Error, UserMessage.eStyle.Popup);
                    return;
                }

                GeonameHierarchyDTO hierarchy = askResult.Result;

                var countries = hierarchy.CountryOptions.Select(x => new CountryItem(x.Code, x.DisplayName, x.EnteringCityEnabled, x.EnteringAddressEnabled)).ToArray();
                Model.CountryList.Value = countries;
                // Country is set before any lower level because its Changed handler clears all
                // lower lists; setting it later would wipe the prefilled divisions. If no option
                // matches the hierarchy's code, Country becomes null.
                Model.Country.Value = countries.FirstOrDefault(x => x.Code == hierarchy.Country);

                // Each level is optional and set top-down, since Admin1.Changed clears the second
                // level and the city; a missing level leaves its list empty from the earlier
                // reset.
                if (hierarchy.Admin1 != null)
                {
                    // EmptyIfNull turns missing options into an empty list, in which case the
                    // selection resolves to null.
                    var admin1List = hierarchy.Admin1.Options.EmptyIfNull().Select(x => new GeonameItem(x.Id, x.Name, x.HasChildren)).ToArray();
                    Model.Admin1List.Value = admin1List;
                    Model.Admin1.Value = admin1List.FirstOrDefault(x => x.Id == hierarchy.Admin1.Id);
                }

                if (hierarchy.Admin2 != null)
                {
                    var admin2List = hierarchy.Admin2.Options.EmptyIfNull().Select(x => new GeonameItem(x.Id, x.Name, x.HasChildren)).ToArray();
                    Model.Admin2List.Value = admin2List;
                    Model.Admin2.Value = admin2List.FirstOrDefault(x => x.Id == hierarchy.Admin2.Id);
                }

                if (hierarchy.City != null)
                {
                    var cityList = hierarchy.City.Options.EmptyIfNull().Select(x => new GeonameItem(x.Id, x.Name, x.HasChildren)).ToArray();
                    Model.CityList.Value = cityList;
                    Model.City.Value = cityList.FirstOrDefault(x => x.Id == hierarchy.City.Id);
                }
            }
            catch (InternetUnreachableException)
            {
                // Unreachable internet gets its own message; a cancelled task is swallowed
                // silently and shows nothing.
                Model.UserMessage.Show(TextProvider.@_.InternetUnreachableError, UserMessage.eIcon.Error, UserMessage.eStyle.Popup);
            }
            catch (TaskCanceledException)
            {
            }
            finally
            {
                // Whatever the outcome, the first Action among the command arguments, if any, is
                // invoked; with none passed nothing happens.
                args.OfType<Action>().FirstOrDefault()?.Invoke();
            }
        }

        /// <summary>
        /// Has no handlers of its own, so its exceptions reach the catch blocks of _Init, which
        /// awaits it.
        /// </summary>
        private async Task _LoadCountries(object[] args)
        {
            var askCountriesResult = await GeonameProxy.@_.Countries(CancellationToken);
            if (!askCountriesResult.Success)
            {
                Model.UserMessage.Show(TextProvider.@_.ServerError, UserMessage.eIcon.Error, UserMessage.eStyle.Popup);
                return;
            }

            var countries = askCountriesResult.Result.Select(x => new CountryItem(x.Code, x.DisplayName, x.EnteringCityEnabled, x.EnteringAddressEnabled)).ToArray();
            Model.CountryList.Value = countries;
        }

        /// <summary>
        /// Only fills the option list for the selected country's code; picking a division is left
        /// to the user.
        /// </summary>
        private async void _LoadAdmin1(object[] args)
        {
            try
            {
                var askGeonameResult = await GeonameProxy.@_.Admin1Divisions(Model.Country.Value.Code, CancellationToken);
                if (!askGeonameResult.Success)
                {
                    Model.UserMessage.Show(TextProvider.@_.ServerError, UserMessage.eIcon.Error, UserMessage.eStyle.Popup);
                    return;
                }

                GeonameItem[] admin1List = askGeonameResult.Result.Items.Select(
                    x => new GeonameItem(x.Id, x.Name, x.HasChildren)).ToArray();
                Model.Admin1List.Value = admin1List;
            }
            catch (InternetUnreachableException)
            {
                Model.UserMessage.Show(TextProvider.@_.InternetUnreachableError, UserMessage.eIcon.Error, UserMessage.eStyle.Popup);
            }
            catch (TaskCanceledException)
            {
            }
            finally
            {
                args.OfType<Action>().FirstOrDefault()?.Invoke();
            }
        }

        private async void _LoadAdmin2(object[] args)
        {
            try
            {
                // Children are requested by the selected first-level division's Id.
                var askGeonameResult = await GeonameProxy.@_.ChildDivisions(Model.Admin1.Value.Id, CancellationToken);
                if (!askGeonameResult.Success)
                {
                    Model.UserMessage.Show(TextProvider.@_.ServerError, UserMessage.eIcon.Error, UserMessage.eStyle.Popup);
                    return;
                }

                var admin2List = askGeonameResult.Result.Items.Select(
                    x => new GeonameItem(x.Id, x.Name, x.HasChildren)).ToArray();
                Model.Admin2List.Value = admin2List;
            }
            catch (InternetUnreachableException)
            {
                Model.UserMessage.Show(TextProvider.@_.InternetUnreachableError, UserMessage.eIcon.Error, UserMessage.eStyle.Popup);
            }
            catch (TaskCanceledException)
            {
            }
            finally
            {
                args.OfType<Action>().FirstOrDefault()?.Invoke();
            }
        }

        /// <summary>
        /// Loads the cities under the selected second-level division and decides whether the city
        /// field is worth showing.
        /// </summary>
        private async void _LoadCities(object[] args)
        {
            try
            {
                var askGeonameResult = await GeonameProxy.@_.DescendantCities(Model.Admin2.Value.Id, CancellationToken);
                if (!askGeonameResult.Success)
                {
                    Model.UserMessage.Show(TextProvider.@_.ServerError, UserMessage.eIcon.Error, UserMessage.eStyle.Popup);
                    return;
                }

                var cityList = askGeonameResult.Result.Items.Select(
                    x => new GeonameItem(x.Id, x.Name, x.HasChildren)).ToArray();
                Model.CityList.Value = cityList;
                // The city field is shown only if the country allows a city and at least one city
                // came back; an empty result hides it, which also exempts City from validation
                // because that rule requires CityVisible.
                Model.CityVisible.Value = Model.Country.Value.EnteringCityEnabled && cityList.Any();
            }
            catch (InternetUnreachableException)
            {
                Model.UserMessage.Show(TextProvider.@_.InternetUnreachableError, UserMessage.eIcon.Error, UserMessage.eStyle.Popup);
            }
            catch (TaskCanceledException)
            {
            }
            finally
            {
                args.OfType<Action>().FirstOrDefault()?.Invoke();
            }
        }
        #endregion

        /// <summary>
        /// Runs the model rules, then joins every error text with CRLF into one warning; on success
        /// it clears any shown message.
        /// </summary>
        public bool Validate()
        {
            Model.Validate();
            if (Model.AnyError())
            {
                string error = Model.Errors().Values.ToCommaSeparatedString("\r\n");
                Model.UserMessage.Show(error, UserMessage.eIcon.Warning);
                return false;
            }

            Model.UserMessage.Value = null;
            return true;
        }

        /// <summary>
        /// Gateway registration is the only step this one can move to.
        /// </summary>
        protected override void _AddTargets(WizStepBase<EnterPlantDataStep.StepModel>.TargetsBuilder targets)
        {
            targets.Add<GatewayRegistrationStep>();
        }

        /// <summary>
        /// Back is always refused, so this step can only be left through Next or Abort.
        /// </summary>
        public override bool IsBackAllowed()
        {
            return false;
        }

        /// <summary>
        /// Runs the automatic location lookup and country preselection on the first start only.
        /// </summary>
        protected override void _DoStart()
        {
            // We don't want to run this over and over when returning from subsequents step
            // We must initialize the Wizard but we run only the first time
            if (!m_runOnce)
            {
                m_runOnce = true;
                // The lookup starts only when the context has a non-blank country code and no
                // countries are loaded; the handler then selects that country once the list is
                // assigned.
                if (!WizardContextHelper.CountryCode(_Context).IsNullOrBlank(true) &&
                    Model.CountryList.Value.IsNullOrEmpty())
                {
                    Model.Init.Execute();
                    Model.CountryList.Changed += _InitializeCountry;
                }
            }
        }

        /// <summary>
        /// Holds the observable state bound by the view, plus the mandatory-field rules applied
        /// before leaving the step.
        /// </summary>
        public class StepModel : WizStepModel, IWizStepModelWithSerial
        {
            /// <summary>
            /// Passed negated to GatewayRegistrationStep by _Next.
            /// </summary>
            public bool NewImplementation;

            public readonly Injectable<IWiFiConfigTextProvider> TextProvider = new Injectable<IWiFiConfigTextProvider>();

            public ObservableProperty<bool> GatewaySerialEditable { get; protected set; }

            public ObservablePropertyEx<string> Nickname { get; protected set; }
            public ObservablePropertyEx<string> GatewaySerial { get; protected set; }
            public ObservablePropertyEx<CountryItem> Country { get; protected set; }
            public ObservableProperty<IList<CountryItem>> CountryList { get; protected set; }
            public ObservablePropertyEx<GeonameItem> Admin1 { get; protected set; }
            public ObservableProperty<IList<GeonameItem>> Admin1List { get; protected set; }
            public ObservableProperty<bool> Admin1Visible { get; protected set; }
            public ObservablePropertyEx<GeonameItem> Admin2 { get; protected set; }
            public ObservableProperty<IList<GeonameItem>> Admin2List { get; protected set; }
            public ObservableProperty<bool> Admin2Visible { get; protected set; }
            public ObservablePropertyEx<GeonameItem> City { get; protected set; }
            public ObservableProperty<IList<GeonameItem>> CityList { get; protected set; }
            public ObservableProperty<bool> CityVisible { get; protected set; }
            public ObservablePropertyEx<string> Address { get; protected set; }
            public ObservableProperty<bool> AddressVisible { get; protected set; }

            public ObservablePropertyEx<string> UserName { get; protected set; }
            public ObservablePropertyEx<string> UserDisplayName { get; protected set; }

            public IMvvmCommand Init { get; protected set; }
            public IMvvmCommand LoadAdmin1 { get; protected set; }
            public IMvvmCommand LoadAdmin2 { get; protected set; }
            public IMvvmCommand LoadCities { get; protected set; }
            public IMvvmCommand Abort { get; protected set; }

            /// <summary>
            /// The serial is checked independently of the rest; the location rules stop at the
            /// first failure, so only one of them reports at a time. Example: an invalid serial, a
            /// blank nickname and no country yield errors on the serial and the nickname only.
            /// </summary>
            protected override void _DoValidate()
            {
                if (!GwSerialNumberValidator.IsValid(GatewaySerial))
                {
                    GatewaySerial.ErrorText.Value = TextProvider.@_.GatewaySerialIsInvalid;
                }

                if (Nickname.IsNullOrBlank(true))
                {
                    Nickname.ErrorText.Value = TextProvider.@_.NicknameIsMandatory;
                    return;
                }

                if (Country.IsNull())
                {
                    Country.ErrorText.Value = TextProvider.@_.CountryIsMandatory;
                    return;
                }

                if (Admin1.IsNull())
                {
                    Admin1.ErrorText.Value = TextProvider.@_.Admin1IsMandatory;
                    return;
                }

                // A second-level division is mandatory only when the chosen first-level division
                // has children.
                if (Admin2.IsNull() && Admin1.Value.HasChildren)
                {
                    Admin2.ErrorText.Value = TextProvider.@_.Admin2IsMandatory;
                    return;
                }
                // City is demanded only when the country allows entering one and the field is
                // visible, so a country whose city list came back empty passes.
                if (City.IsNull() && Country.Value.EnteringCityEnabled && CityVisible)
                {
                    City.ErrorText.Value = TextProvider.@_.CityIsMandatory;
                    return;
                }
                // Address is mandatory only for countries that take one; for the others Address
                // holds the sentinel and this rule is skipped.
                if (Address.IsNullOrBlank() && Country.Value.EnteringAddressEnabled)
                {
                    Address.ErrorText.Value = TextProvider.@_.AddressIsMandatory;
                    return;
                }
            }
        }
    }
}
