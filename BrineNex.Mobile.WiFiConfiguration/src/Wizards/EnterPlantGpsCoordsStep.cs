/*
 * Holds a wizard step where the user enters a plant's country, administrative areas, city, postal
 * code, street and GPS coordinates. Initialization wires the Next and Abort commands. It places
 * the map marker whenever the wizard changes, and replaces the built-in country list with one
 * fetched from the geoname proxy. Next validates the model, copies the values by property name
 * into a new confirmation step and moves to it. The step cannot be left by going back.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BrineNex.Common.Communications.Models;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public class EnterPlantGpsCoordsStep : WizStepBase<EnterPlantGpsCoordsStep.StepModel>, IValidatableWizStep
    {
        public class StepModel : WizStepModel
        {
            /// <summary>
            /// Supplies the localized error texts assigned in _DoValidate.
            /// </summary>
            public readonly Injectable<IWiFiConfigTextProvider> TextProvider =
                new Injectable<IWiFiConfigTextProvider>();

            /// <summary>
            /// Starts with the two-letter codes of CountryHelper's enabled countries; _Initialize
            /// replaces it after a successful fetch, and validation checks Country.Value against
            /// it.
            /// </summary>
            public readonly List<string> EnabledCountries = new List<string>(_EnabledCountries());

            /// <summary>
            /// Keyed by two-letter country code; _Next reads it to decide whether the confirmation
            /// step requires city and street.
            /// </summary>
            public readonly Dictionary<string, CountryDTO> CountryMap =
                new Dictionary<string, CountryDTO>(_CountryMap());

            public ObservableProperty<MapCameraBounds> Camera
            {
                get;
                protected set;
            }

            public ObservableProperty<MapCircle> Marker
            {
                get;
                protected set;
            }

            public ObservablePropertyEx<string> GatewaySerial
            {
                get;
                protected set;
            }

            public ObservableProperty<bool> GatewaySerialEditable
            {
                get;
                protected set;
            }

            public ObservablePropertyEx<double?> Longitude
            {
                get;
                set;
            }

            public ObservablePropertyEx<double?> Latitude
            {
                get;
                set;
            }

            public ObservablePropertyEx<string> Country
            {
                get;
                set;
            }

            public ObservablePropertyEx<string> Admin1
            {
                get;
                set;
            }

            public ObservablePropertyEx<string> Admin2
            {
                get;
                set;
            }

            public ObservablePropertyEx<string> City
            {
                get;
                set;
            }

            public ObservablePropertyEx<string> PostalCode
            {
                get;
                set;
            }

            public ObservablePropertyEx<string> Street
            {
                get;
                set;
            }

            public IMvvmCommand Abort
            {
                get;
                protected set;
            }

            /// <summary>
            /// Both the address and the city flag come from the same IsAddressRequired result, and
            /// Dictionary.Add throws if two enabled countries map to the same code.
            /// </summary>
            private static IDictionary<string, CountryDTO> _CountryMap()
            {
                var result = new Dictionary<string, CountryDTO>(CountryHelper.EnabledCountries().Count());
                foreach (var i in CountryHelper.EnabledCountries())
                {
                    var key = CountryHelper.TwoLettersCode(i);
                    result.Add(key, new CountryDTO
                    {
                        Code = key,
                        DisplayName = i.ToString(),
                        EnteringAddressEnabled = CountryHelper.IsAddressRequired(i),
                        EnteringCityEnabled = CountryHelper.IsAddressRequired(i)
                    });
                }
                return result;
            }

            private static IEnumerable<string> _EnabledCountries()
            {
                return CountryHelper.EnabledCountries().Select(x => CountryHelper.TwoLettersCode(x));
            }

            /// <summary>
            /// Each failing check writes ErrorText on its own property. Country and Street are
            /// exclusive branches: a blank country gets AddressIsMandatory, an unlisted code gets
            /// CountryNotSupported, and Street is checked only for a listed country. Coordinates
            /// are checked for presence only, not range. For example, Country "XX" not in the list
            /// and Latitude null yields two errors, Country and Latitude, and Street is not
            /// checked.
            /// </summary>
            protected override void _DoValidate()
            {
                if (Country.Value.IsNullOrBlank(true))
                {
                    Country.ErrorText.Value = TextProvider.@_.AddressIsMandatory;
                }
                else
                {
                    string i = Country.Value;
                    if (!EnabledCountries.Contains(i))
                    {
                        Country.ErrorText.Value = TextProvider.@_.CountryNotSupported;
                    }
                    else if (Street.IsNullOrBlank(true))
                    {
                        Street.ErrorText.Value = TextProvider.@_.AddressIsMandatory;
                    }
                }
                if (!Latitude.Value.HasValue)
                {
                    Latitude.ErrorText.Value = TextProvider.@_.InvalidLatitude;
                }
                if (!Longitude.Value.HasValue)
                {
                    Longitude.ErrorText.Value = TextProvider.@_.InvalidLongitude;
                }
            }
        }
        /// <summary>
        /// Provides the device position used to place the marker when the wizard changes.
        /// </summary>
        public readonly Injectable<IGeolocationService> GeolocationService = new Injectable<IGeolocationService>();

        /// <summary>
        /// Source of the country list that replaces the CountryHelper defaults.
        /// </summary>
        public readonly Injectable<IGeonameProxyAdapter> GeonameProxy = new Injectable<IGeonameProxyAdapter>();

        /// <summary>
        /// Commands and the Changed handler are registered before the first await, so they exist
        /// even if the country fetch is slow or fails.
        /// </summary>
        protected async override void _Initialize(StepModel model)
        {
            // Next re-evaluates its enabled state when any listed property changes; since
            // _NextEnabled returns true, input is actually checked by Validate inside _Next.
            model.Command(x => x.Next)
                .DependsOn(x => x.Longitude)
                .DependsOn(x => x.Latitude)
                .DependsOn(x => x.Country)
                .DependsOn(x => x.Admin1)
                .DependsOn(x => x.Admin2)
                .DependsOn(x => x.City)
                .DependsOn(x => x.PostalCode)
                .DependsOn(x => x.Street)
                .Enabled(_NextEnabled)
                .Execute(_Next);
            model.Command(x => x.Abort)
                .AlwaysEnabled()
                .Execute(_Abort);
            // Runs on every wizard change. A known device position moves only the marker; the
            // other branches also reset the camera.
            Wizard.Changed += delegate
            {
                var position = GeolocationService.@_.CurrentPosition();
                if (position != null)
                {
                    model.Marker.Value = new MapCircle
                    {
                        Latitude = position.Latitude,
                        Longitude = position.Longitude,
                        Radius = 100
                    };
                }
                else
                {
                    // Both the marker and the bounds from the wizard context must be present; if
                    // either is null, the fixed marker and camera values below are used instead.
                    var marker = WizardContextHelper.MapCountryMarker(_Context);
                    var bounds = WizardContextHelper.MapCountryBounds(_Context);
                    if (marker == null || bounds == null)
                    {
                        model.Marker.Value = new MapCircle
                        {
                            Longitude = 12.492274,
                            Latitude = 41.890442,
                            Radius = 100
                        };
                        model.Camera.Value = new MapCameraBounds(47.092, 18.7975999, 35.4897, 6.6267201);
                    }
                    else
                    {
                        model.Marker.Value = new MapCircle
                        {
                            Latitude = marker.Latitude,
                            Longitude = marker.Longitude,
                            Radius = 100
                        };
                        model.Camera.Value = new MapCameraBounds
                        {
                            NeLatitude = bounds.NeLatitude,
                            NeLongitude = bounds.NeLongitude,
                            SwLatitude = bounds.SwLatitude,
                            SwLongitude = bounds.SwLongitude
                        };
                    }
                }
            };
            // Fetches countries through RetryHelper under the step's cancellation token, using the
            // retry settings passed here.
            var countriesResult = await RetryHelper.RunAndRetry(
                                                            () => GeonameProxy.@_.Countries(CancellationToken),
                                                            CancellationToken, 6, 500, null, "GeonameProxy.Countries");
            // On failure, both collections keep their CountryHelper defaults. On success, they are
            // cleared first so the fetched list replaces the defaults rather than merging with
            // them.
            if (countriesResult.Success)
            {
                Model.EnabledCountries.Clear();
                Model.EnabledCountries.AddRange(
                    countriesResult.Result.Select(x => x.Code)
                );
                Model.CountryMap.Clear();
                // The indexer, unlike Add, overwrites, so a repeated code keeps its last DTO.
                countriesResult.Result.Each(x => Model.CountryMap[x.Code] = x);
            }
        }

        /// <summary>
        /// Abort stays enabled regardless of input and hands off to the wizard.
        /// </summary>
        private void _Abort(object[] obj)
        {
            Wizard.Value.Abort();
        }

        /// <summary>
        /// Keeps Next clickable at all times, so the user sees validation messages instead of a
        /// disabled button.
        /// </summary>
        private bool _NextEnabled(StepModel model)
        {
            return true;
        }

        /// <summary>
        /// When validation fails, the properties with errors are marked dirty so their error texts
        /// become visible, and navigation stops.
        /// </summary>
        private void _Next(object[] args)
        {
            if (!Validate())
            {
                Model.MarkPropertiesHavingErrorAsDirty();
                return;
            }
            var confirmPlantGpsCoords = new ConfirmPlantGpsCoordsStep();
            var countryCode = Model.Country.Value.EmptyIfNull();
            // A code missing from the map gets a DTO that requires both city and street.
            var countryDto = Model.CountryMap.GetValueOrDefault(
                countryCode,
                () => new CountryDTO()
                {
                    EnteringAddressEnabled = true,
                    EnteringCityEnabled = true,
                    Code = countryCode
                });
            confirmPlantGpsCoords.Model.CityRequired = countryDto.EnteringCityEnabled;
            confirmPlantGpsCoords.Model.StreetRequired = countryDto.EnteringAddressEnabled;
            // ToDictionary throws if two confirmation properties share a name. Source properties
            // with no same-named counterpart are skipped.
            var confirmModelProperties =
                confirmPlantGpsCoords.Model.ObservableProperties.ToDictionary(x => x.Name.Value);
            foreach (var i in Model.ObservableProperties)
            {
                if (confirmModelProperties.ContainsKey(i.Name))
                {
                    confirmModelProperties[i.Name].Value = i.Value;
                }
            }
            _GoTo(confirmPlantGpsCoords);
        }

        /// <summary>
        /// Runs the model's validation and joins all error texts with CRLF into one error message.
        /// On success it clears UserMessage so a stale error does not stay on screen.
        /// </summary>
        public bool Validate()
        {
            Model.Validate();
            if (Model.AnyError())
            {
                string errorsString = Model.Errors().Values.ToCommaSeparatedString("\r\n");
                ObservablePropertyHelper.Show(Model.UserMessage, errorsString, UserMessage.eIcon.Error);
                return false;
            }
            Model.UserMessage.Value = null;
            return true;
        }

        /// <summary>
        /// The confirmation step is the only declared navigation target.
        /// </summary>
        protected override void _AddTargets(TargetsBuilder targets)
        {
            targets.Add<ConfirmPlantGpsCoordsStep>();
        }

        /// <summary>
        /// Returning to the previous step from here is not allowed.
        /// </summary>
        public override bool IsBackAllowed()
        {
            return false;
        }
    }

}
