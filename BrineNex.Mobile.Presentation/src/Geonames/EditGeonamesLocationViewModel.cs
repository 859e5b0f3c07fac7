/*
 * A view model for editing a plant's location as a chain of choices: country, first-level
 * division, second-level division and city, plus a free-text address, saved for the plant
 * identified by the gateway id. Init fills the country list from CountryCache and restores any
 * stored location from the local database as one-item lists. Each level's Changed handler clears
 * the levels below it and recomputes which pickers are visible. LoadAdmin1, LoadAdmin2 and
 * LoadCities fetch the children of the current parent selection from the geonames proxy. Save runs
 * _DoValidate, builds a Location and sends it through the plant service.
 */
namespace BrineNex.Mobile.Presentation.Geonames
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using BrineNex.Common.Communications.Models;
    using BrineNex.Mobile.Communications;
    using BrineNex.Mobile.Communications.Proxies;
    using BrineNex.Mobile.Core;
    using BrineNex.Mobile.Core.Infrastructure;
    using BrineNex.Mobile.Core.Services;
    using BrineNex.Mobile.Entities;
    using BrineNex.Mobile.Entities.Repos;
    using UtilsLite;
    using UtilsLite.Collections;
    using UtilsLite.Diagnostics;
    using UtilsLite.Extensions;
    using UtilsLite.Patterns;
    using UtilsLite.Patterns.Mvvm;

    public class EditGeonamesLocationViewModel : VwModelWithMessage
    {
        /// <summary>
        /// Sentinel held in Address while the selected country does not allow address entry;
        /// Country.Changed swaps it back to an empty string when a country that allows addresses is
        /// chosen.
        /// </summary>
        private const string k_undefined = "__UNDEFINED__";

        /// <summary>
        /// Passed to the plant service on save, and used in Init as the key for looking up the
        /// plant whose stored location is restored.
        /// </summary>
        private readonly string m_gatewayId;

        /// <summary>
        /// Dependencies are public Injectable fields, read through their _ member at the moment
        /// each call needs them.
        /// </summary>
        public readonly Injectable<IGeonamesLocationTextProvider> TextProvider = new Injectable<IGeonamesLocationTextProvider>();

        public readonly Injectable<IGeonameProxy> GeonameProxy = new Injectable<IGeonameProxy>();

        public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();

        public readonly Injectable<IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment>();

        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();

        public readonly Injectable<IPlantService> PlantService = new Injectable<IPlantService>();

        public EditGeonamesLocationViewModel(string gatewayId)
        : base (false)
        {
            // A null or empty id fails this precondition before any state is built.
            Check.That<PreCondition>()
                .WithId("190326091203")
                .IsNotNullOrEmpty(gatewayId);

            m_gatewayId = gatewayId;

            // Only the first level can be shown at start; the lower pickers and the address appear
            // as selections are made.
            Admin2Visible.Value = false;
            CityVisible.Value = false;
            AddressVisible.Value = false;

            // A new country invalidates every lower level, so all selections and lists below it
            // are reset before visibility is recomputed.
            Country.Changed += (sender, e) =>
            {
                Admin1.Value = null;
                Admin1List.Value = EmptyList<GeonamesItem>.Instance;
                Admin2.Value = null;
                Admin2List.Value = EmptyList<GeonamesItem>.Instance;
                City.Value = null;
                CityList.Value = EmptyList<GeonamesItem>.Instance;

                var csrCountry = Country.Value;

                Admin1Visible.Value = csrCountry != null;
                Admin2Visible.Value = false;
                CityVisible.Value = false;
                AddressVisible.Value = false;

                if (csrCountry != null)
                {
                    // An address the user already typed is kept across country changes; only the
                    // sentinel is replaced, so the field never shows it.
                    if (csrCountry.EnteringAddressEnabled)
                    {
                        if (Address.Value == k_undefined)
                        {
                            Address.Value = string.Empty;
                        }
                    }
                    else
                    {
                        Address.Value = k_undefined;
                    }
                }
            };

            // Only Admin2Visible is decided here, from whether the chosen division has children;
            // city and address visibility are left to the Admin2 and City handlers.
            Admin1.Changed += (sender, e) =>
            {
                Admin2.Value = null;
                Admin2List.Value = EmptyList<GeonamesItem>.Instance;
                City.Value = null;
                CityList.Value = EmptyList<GeonamesItem>.Instance;

                if (Admin1.Value == null)
                {
                    Admin2Visible.Value = false;
                    CityVisible.Value = false;
                    AddressVisible.Value = false;
                    return;
                }

                Admin2Visible.Value = Admin1.Value.HasChildren;
            };

            Admin2.Changed += (sender, e) =>
            {
                City.Value = null;
                CityList.Value = EmptyList<GeonamesItem>.Instance;

                if (Admin2.Value == null)
                {
                    CityVisible.Value = false;
                    AddressVisible.Value = false;
                    return;
                }

                // With no country, CityVisible keeps its current value, because the country's
                // EnteringCityEnabled flag decides whether a city can be picked.
                if (Country.Value != null)
                {
                    CityVisible.Value = Country.Value.EnteringCityEnabled;
                }
            };

            City.Changed += (sender, e) =>
            {
                // The address stays hidden while no country is selected.
                AddressVisible.Value = Country.Value != null && Country.Value.EnteringAddressEnabled;
            };

            // Each command is declared as depending on one property, with an enabled predicate
            // over it: Init only while no countries are loaded, and each Load command only while
            // its parent selection is set.
            this.Command(x => x.Init)
                .DependsOn(x => x.CountryList)
                .Enabled(x => x.CountryList.Value.IsNullOrEmpty())
                .Execute(_Init);

            this.Command(x => x.LoadAdmin1)
                .DependsOn(x => x.Country)
                .Enabled(x => x.Country.IsNotNull())
                .Execute(_LoadAdmin1);

            this.Command(x => x.LoadAdmin2)
                .DependsOn(x => x.Admin1)
                .Enabled(x => x.Admin1.IsNotNull())
                .Execute(_LoadAdmin2);

            this.Command(x => x.LoadCities)
                .DependsOn(x => x.Admin2)
                .Enabled(x => x.Admin2.IsNotNull())
                .Execute(_LoadCities);

            this.Command(x => x.Save)
                .AlwaysEnabled()
                .Execute(_Save);
        }

        /// <summary>
        /// The Ex properties carry an ErrorText that _DoValidate fills; the plain properties hold
        /// the option lists and visibility flags bound by the view.
        /// </summary>
        public ObservablePropertyEx<CountryItem> Country { get; protected set; }

        public ObservableProperty<IList<CountryItem>> CountryList { get; protected set; }

        public ObservablePropertyEx<GeonamesItem> Admin1 { get; protected set; }

        public ObservableProperty<IList<GeonamesItem>> Admin1List { get; protected set; }

        public ObservableProperty<bool> Admin1Visible { get; protected set; }

        public ObservablePropertyEx<GeonamesItem> Admin2 { get; protected set; }

        public ObservableProperty<IList<GeonamesItem>> Admin2List { get; protected set; }

        public ObservableProperty<bool> Admin2Visible { get; protected set; }

        public ObservablePropertyEx<GeonamesItem> City { get; protected set; }

        public ObservableProperty<IList<GeonamesItem>> CityList { get; protected set; }

        public ObservableProperty<bool> CityVisible { get; protected set; }

        public ObservablePropertyEx<string> Address { get; protected set; }

        public ObservableProperty<bool> AddressVisible { get; protected set; }

        public IMvvmCommand Init { get; protected set; }

        public IMvvmCommand LoadAdmin1 { get; protected set; }

        public IMvvmCommand LoadAdmin2 { get; protected set; }

        public IMvvmCommand LoadCities { get; protected set; }

        public IMvvmCommand Save { get; protected set; }

        /// <summary>
        /// Checks run from the top level down and stop at the first missing field, so one error is
        /// reported at a time; for example, with a country chosen but no Admin1, only Admin1 gets
        /// an error.
        /// </summary>
        protected override void _DoValidate()
        {
            if (Country.IsNull())
            {
                Country.ErrorText.Value = TextProvider._.CountryIsMandatory;
                return;
            }

            if (Admin1.IsNull())
            {
                Admin1.ErrorText.Value = TextProvider._.Admin1IsMandatory;
                return;
            }

            // Admin2 is required only when the chosen Admin1 has children; a division with none
            // can be saved without a second level.
            if (Admin2.IsNull() && Admin1.Value.HasChildren)
            {
                Admin2.ErrorText.Value = TextProvider._.Admin2IsMandatory;
                return;
            }

            // A city is required only if the country allows city entry and the city picker is
            // visible; _LoadCities hides it when no cities come back, which also lifts this
            // requirement.
            if (City.IsNull() && Country.Value.EnteringCityEnabled && CityVisible)
            {
                City.ErrorText.Value = TextProvider._.CityIsMandatory;
                return;
            }

            // This is the last check, so no return is needed after it.
            if (Address.IsNullOrBlank() && Country.Value.EnteringAddressEnabled)
            {
                Address.ErrorText.Value = TextProvider._.AddressIsMandatory;
            }
        }

        /// <summary>
        /// The stored location is shown as one-item lists built from its saved ids and names, so
        /// the pickers display it without a server call; full lists come from the Load commands.
        /// </summary>
        private async void _Init(object[] args)
        {
            try
            {
                await _LoadCountries(args);

                var csrPlantId = m_gatewayId;

                if (!csrPlantId.IsNullOrBlank())
                {
                    var csrPlant = Database._.Plants.TryGet(csrPlantId);

                    var csrLocation = csrPlant?.Location?.CleanedLocation();

                    if (csrLocation != null)
                    {
                        // Countries are matched by code; if none matches, Country becomes null.
                        var csrSelectedCountry = CountryList.Value.EmptyIfNull().FirstOrDefault(x => x.Code == csrLocation.CountryCode);
                        Country.Value = csrSelectedCountry;

                        // hasChildren is derived from the saved location: with Admin2Id 0 the item
                        // has no children, so Admin2Visible stays false and validation does not
                        // require Admin2.
                        Admin1List.Value =
                            new GeonamesItem(csrLocation.Admin1Id, csrLocation.Admin1Name, csrLocation.Admin2Id > 0)
                            .Enumerate()
                            .ToArray();

                        // These lists and selections are assigned only after Country, because the
                        // Country.Changed handler clears them; likewise Admin1 is set before
                        // Admin2 because Admin1.Changed clears the Admin2 and City state.
                        Admin1.Value = Admin1List.Value.FirstOrDefault();

                        if (csrLocation.Admin2Id > 0)
                        {
                            Admin2List.Value =
                                new GeonamesItem(csrLocation.Admin2Id, csrLocation.Admin2Name, csrLocation.CityId > 0)
                                .Enumerate()
                                .ToArray();

                            Admin2.Value = Admin2List.Value.FirstOrDefault();
                        }

                        // A saved CityId of 0 or less leaves the city empty.
                        if (csrLocation.CityId > 0)
                        {
                            CityList.Value =
                                new GeonamesItem(csrLocation.CityId, csrLocation.CityName, false)
                                .Enumerate()
                                .ToArray();

                            City.Value = CityList.Value.FirstOrDefault();
                        }

                        // Assigned last so the stored address overrides whatever value
                        // Country.Changed left, including the sentinel.
                        Address.Value = csrLocation.Address;
                    }
                }
            }
            catch (Communications.InternetUnreachableException)
            {
                UserMessage.Show(TextProvider._.InternetUnreachableError, UtilsLite.Patterns.Mvvm.UserMessage.eIcon.Warning, UtilsLite.Patterns.Mvvm.UserMessage.eStyle.Popup);
            }
            catch (TaskCanceledException)
            {
                // noop
            }
            finally
            {
                // The first Action in args, if any, is invoked as a completion callback whether
                // loading succeeded, failed or was cancelled.
                args.OfType<Action>().FirstOrDefault()?.Invoke();
            }
        }

        /// <summary>
        /// args is not used; each cached country is copied into a CountryItem that keeps its code,
        /// display name and the two entry flags that drive visibility and validation.
        /// </summary>
        private async Task _LoadCountries(object[] args)
        {
            var csrCountries = await CountryCache.Instance.Countries(CancellationToken.None);

            CountryList.Value = 
                csrCountries
                .Select(
                    x => new CountryItem(
                            x.Code,
                            x.DisplayName,
                            x.EnteringCityEnabled,
                            x.EnteringAddressEnabled))
                .ToArray();
        }

        /// <summary>
        /// Queries first-level divisions for the selected country code in the system culture; the
        /// list is replaced only on success, and a failed call leaves the previous list in place.
        /// </summary>
        private async void _LoadAdmin1(object[] args)
        {
            try
            {
                var csrAuthToken = AppState._.AuthToken;

                var csrSystemCulture = AppEnvironment._.SystemCulture;

                var csrProxyResult =
                    await GeonameProxy._
                    .Admin1Divisions(
                        csrAuthToken,
                        Country.Value.Code,
                        csrSystemCulture,
                        CancellationToken.None);

                if (csrProxyResult.Success)
                {
                    var csrAdmin1Array =
                        csrProxyResult.Result.Items
                        .Select(
                            x =>
                            new GeonamesItem(
                                id: x.Id,
                                name: x.Name,
                                hasChildren: x.HasChildren))
                            .ToArray();

                        Admin1List.Value = csrAdmin1Array;
                }
                else
                {
                    UserMessage.Show(TextProvider._.ServerError, UtilsLite.Patterns.Mvvm.UserMessage.eIcon.Warning, UtilsLite.Patterns.Mvvm.UserMessage.eStyle.Popup);
                }
            }
            catch (Communications.InternetUnreachableException)
            {
                UserMessage.Show(TextProvider._.InternetUnreachableError, UtilsLite.Patterns.Mvvm.UserMessage.eIcon.Warning, UtilsLite.Patterns.Mvvm.UserMessage.eStyle.Popup);
            }
            catch (TaskCanceledException)
            {
                // noop
            }
            finally
            {
                args.OfType<Action>().FirstOrDefault()?.Invoke();
            }
        }

        /// <summary>
        /// Same pattern as _LoadAdmin1, but asks for the child divisions of the selected Admin1 id.
        /// </summary>
        private async void _LoadAdmin2(object[] args)
        {
            try
            {
                var csrAuthToken = AppState._.AuthToken;

                var csrSystemCulture = AppEnvironment._.SystemCulture;

                var csrProxyResult =
                    await GeonameProxy._
                    .ChildDivisions(
                        authToken: csrAuthToken,
                        geonameId: Admin1.Value.Id,
                        culture: csrSystemCulture,
                        cancellationToken: CancellationToken.None);

                if (csrProxyResult.Success)
                {
                    var csrAdmin2Array =
                        csrProxyResult.Result.Items
                        .Select(
                            x =>
                            new GeonamesItem(
                                id: x.Id,
                                name: x.Name,
                                hasChildren: x.HasChildren))
                            .ToArray();

                    Admin2List.Value = csrAdmin2Array;
                }
                else
                {
                    UserMessage.Show(TextProvider._.ServerError, UtilsLite.Patterns.Mvvm.UserMessage.eIcon.Warning, UtilsLite.Patterns.Mvvm.UserMessage.eStyle.Popup);
                }
            }
            catch (Communications.InternetUnreachableException)
            {
                UserMessage.Show(TextProvider._.InternetUnreachableError, UtilsLite.Patterns.Mvvm.UserMessage.eIcon.Warning, UtilsLite.Patterns.Mvvm.UserMessage.eStyle.Popup);
            }
            catch (TaskCanceledException)
            {
                // noop
            }
            finally
            {
                args.OfType<Action>().FirstOrDefault()?.Invoke();
            }
        }

        /// <summary>
        /// Same pattern, asking for the cities under the selected Admin2 id.
        /// </summary>
        private async void _LoadCities(object[] args)
        {
            try
            {
                var csrAuthToken = AppState._.AuthToken;

                var csrSystemCulture = AppEnvironment._.SystemCulture;

                var csrProxyResult =
                    await GeonameProxy._
                    .DescendantCities(
                        authToken: csrAuthToken,
                        geonameId: Admin2.Value.Id,
                        culture: csrSystemCulture,
                        cancellationToken: CancellationToken.None);

                if (csrProxyResult.Success)
                {
                    var csrCitiesArray =
                        csrProxyResult.Result.Items
                        .Select(
                            x =>
                            new GeonamesItem(
                                id: x.Id,
                                name: x.Name,
                                hasChildren: x.HasChildren))
                            .ToArray();

                    CityList.Value = csrCitiesArray;
                    // The city picker is shown only when the country allows cities and at least
                    // one was returned; for example, an empty result sets CityVisible false even
                    // in a country that allows cities.
                    CityVisible.Value = Country.Value.EnteringCityEnabled && csrCitiesArray.Any();
                }
                else
                {
                    UserMessage.Show(TextProvider._.ServerError, UtilsLite.Patterns.Mvvm.UserMessage.eIcon.Warning, UtilsLite.Patterns.Mvvm.UserMessage.eStyle.Popup);
                }
            }
            catch (Communications.InternetUnreachableException)
            {
                UserMessage.Show(TextProvider._.InternetUnreachableError, UtilsLite.Patterns.Mvvm.UserMessage.eIcon.Warning, UtilsLite.Patterns.Mvvm.UserMessage.eStyle.Popup);
            }
            catch (TaskCanceledException)
            {
                // noop
            }
            finally
            {
                args.OfType<Action>().FirstOrDefault()?.Invoke();
            }
        }

        /// <summary>
        /// Validation must pass before any request is built; an error stops the save and nothing is
        /// sent.
        /// </summary>
        private async void _Save(object[] obj)
        {
            Validate();
            if (AnyError())
            {
                // Each error text goes on its own line, joined with CRLF.
                var csrCommaSeparatedErrors = Errors().Values.ToCommaSeparatedString("\r\n");
                UserMessage.Show(csrCommaSeparatedErrors, UtilsLite.Patterns.Mvvm.UserMessage.eIcon.Error);
                return;
            }

            // The token comes from the Save command and is passed to the plant service call below.
            var csrCanceller = Save.CancellationToken();

            // Running is true for the whole request and reset in the finally block, on both
            // success and failure.
            Save.Running.Value = true;

            // Country and Admin1 are non-null here because validation reports an error for each
            // when missing.
            var csrLocation =
                new Location
                {
                    Address = Address.Value,
                    Admin1Id = Admin1.Value.Id,
                    Admin1Name = Admin1.Value.Name,
                    CountryCode = Country.Value.Code,
                };

            // Admin2 and City are optional, so their ids and names are copied only when a
            // selection exists.
            if (Admin2.Value != null)
            {
                csrLocation.Admin2Id = Admin2.Value.Id;
                csrLocation.Admin2Name = Admin2.Value.Name;
            }

            if (City.Value != null)
            {
                csrLocation.CityId = City.Value.Id;
                csrLocation.CityName = City.Value.Name;
            }

            try
            {
                var csrSetLocationResult = 
                    await PlantService._
                    .SetLocation(AppState._.AuthToken, m_gatewayId, csrLocation, csrCanceller);

                // A call that completes but reports failure gets the same server error message as
                // an unexpected exception.
                if (!csrSetLocationResult.Success)
                {
                    UserMessage.Show(TextProvider._.ServerError, UtilsLite.Patterns.Mvvm.UserMessage.eIcon.Warning);
                }
            }
            catch (Communications.InternetUnreachableException)
            {
                UserMessage.Show(TextProvider._.InternetUnreachableError);
            }
            catch (TaskCanceledException)
            {
                // noop
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are passed to ExceptionManager before the user sees a
                // generic server error, so they do not escape this async void method.
                ExceptionManager.Manage(ex);

                UserMessage.Show(TextProvider._.ServerError, UtilsLite.Patterns.Mvvm.UserMessage.eIcon.Warning);
            }
            finally
            {
                // Always clears the running flag, even after a cancellation or an error.
                Save.Running.Value = false;
            }
        }
    }
}
