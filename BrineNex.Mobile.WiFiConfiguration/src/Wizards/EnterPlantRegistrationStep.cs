/*
 * Collects the plant's map position, address and nickname in a wizard step, then moves on to
 * GatewayRegistrationStep once the model validates. Initialization first wires the Next and Abort
 * commands, then subscribes to the wizard's Changed event so the map marker and camera are placed
 * from the device position, from the country data in the wizard context, or from fixed values. It
 * then fetches the country list from the geoname proxy and replaces the list and map that the
 * model built locally from CountryHelper. Validate and StepModel._DoValidate work together: the
 * model sets per-field error texts, and the step joins them into one user message. A second,
 * minimal step only finishes the wizard when Next runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;
using UtilsLite;
using JetBrains.Annotations;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public class EnterPlantRegistrationStep : WizStepBase<EnterPlantRegistrationStep.StepModel>, IValidatableWizStep
    {
        public readonly Injectable<IGeolocationService> GeolocationService = new Injectable<IGeolocationService>();
        public readonly Injectable<IGeonameProxyAdapter> GeonameProxy = new Injectable<IGeonameProxyAdapter>();

        /// <summary>
        /// The commands are wired before the first await, so Next and Abort work while the country
        /// request is still running; everything after the await runs later.
        /// </summary>
        protected async override void _Initialize([NotNull] StepModel model)
        {
            // Next re-evaluates its enabled state whenever any listed field changes, but the field
            // rules are only applied inside _Next.
            VwModelHelper.Command(model, x => x.Next)
                .DependsOn(x => x.Longitude)
                .DependsOn(x => x.Latitude)
                .DependsOn(x => x.Country)
                .DependsOn(x => x.Admin1)
                .DependsOn(x => x.Admin2)
                .DependsOn(x => x.City)
                .DependsOn(x => x.PostalCode)
                .DependsOn(x => x.Street)
                .DependsOn(x => x.Nickname)

                .Enabled(_NextEnabled)
                .Execute(_Next);

            VwModelHelper.Command(model, x => x.Abort)
                .AlwaysEnabled()
                .Execute(_Abort);

            _location:
            {
                // This handler runs on every wizard Changed event, not just once, so the marker is
                // recomputed from the current position each time.
                Wizard.Changed += delegate (object sender, EventArgs args)
                {
                    var coords = GeolocationService.@_.CurrentPosition();

                    // With a known device position only the marker moves; the camera keeps
                    // whatever bounds it already had.
                    if (coords != null)
                    {
                        model.Marker.Value = new MapCircle
                        {
                            Latitude = coords.Latitude,
                            Longitude = coords.Longitude,
                            Radius = 100,
                        };

                    }
                    else
                    {
                        var marker = WizardContextHelper.MapCountryMarker(_Context);
                        var bounds = WizardContextHelper.MapCountryBounds(_Context);

                        // If either the country marker or the bounds is missing, both are replaced
                        // together so that marker and camera never come from different sources.
                        if (marker == null || bounds == null)
                        {   // rome - reasonable fallback
                            model.Marker.Value = new MapCircle
                            {
                                Longitude = 12.492274,
                                Latitude = 41.890442,
                                Radius = 100,
                            };

                            model.Camera.Value = new MapCameraBounds(
                                neLat: 47.092,
                                neLng: 18.7975999,
                                swLat: 35.4897,
                                swLng: 6.6267201
                            );
                        }
                        else
                        {
                            model.Marker.Value = new MapCircle
                            {
                                Latitude = marker.Latitude,
                                Longitude = marker.Longitude,
                                Radius = 100,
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

            }

            _countries:
            {
                // The step's cancellation token goes both to the proxy call and to the retry loop,
                // so cancelling the wizard stops the retries as well.
                var result = await RetryHelper.RunAndRetry(() => GeonameProxy.@_.Countries(CancellationToken), CancellationToken, 6, 500, null, "GeonameProxy.Countries");

                // On failure the list and map built from CountryHelper when the model was created
                // stay in place.
                if (result.Success)
                {
                    // Both collections are cleared before refilling, so the server list replaces
                    // the local one instead of merging with it; in CountryMap a repeated code
                    // keeps its last entry.
                    Model.EnabledCountries.Clear();
                    Model.EnabledCountries.AddRange(result.Result.Select(x => x.Code));
                    Model.CountryMap.Clear();
                    result.Result.Each(x => Model.CountryMap[x.Code] = x);
                }
            }
        }

        private void _Abort([NotNull] Object[] obj)
        {
            Wizard.Value.Abort();
        }

        /// <summary>
        /// Always true, so Next is never greyed out; invalid input is caught by Validate when the
        /// command runs.
        /// </summary>
        private bool _NextEnabled([NotNull] StepModel model)
        {
            return true;
        }

        private void _Next([NotNull] Object[] args)
        {
            if (!Validate())
            {
                // Marking the failing properties dirty makes their error texts visible even in
                // fields the user never touched; the wizard stays on this step.
                Model.MarkPropertiesHavingErrorAsDirty();
                return;
            }

            var step = new GatewayRegistrationStep(oldImplementation: false);
            _GoTo(step);
        }

        public bool Validate()
        {
            // Model.Validate runs StepModel._DoValidate, which fills the ErrorText of each failing
            // field.
            Model.Validate();

            if (Model.AnyError())
            {
                // For example, a blank Country and a missing Latitude give two texts joined by
                // "\r\n" into one error message.
                var messages = Model.Errors().Values
                    .ToCommaSeparatedString("\r\n");

                ObservablePropertyHelper.Show(Model.UserMessage, messages, UserMessage.eIcon.Error);
                return false;
            }
            else
            {
                // Clearing the message on success removes any error left from an earlier failed
                // attempt.
                Model.UserMessage.Value = null;
                return true;
            }
        }

        protected override void _AddTargets(TargetsBuilder targets)
        {
            targets.Add<GatewayRegistrationStep>();
        }

        public override bool IsBackAllowed()
        {
            return false;
        }

        public class StepModel : WizStepModel, IWizStepModelWithSerial
        {
            public readonly Injectable<IWiFiConfigTextProvider> TextProvider = new Injectable<IWiFiConfigTextProvider>();

            public ObservableProperty<MapCameraBounds> Camera { get; protected set; }
            public ObservableProperty<MapCircle> Marker { get; protected set; }

            public ObservablePropertyEx<String> GatewaySerial { get; protected set; }

            public ObservablePropertyEx<Double?> Longitude { get; set; }
            public ObservablePropertyEx<Double?> Latitude { get; set; }

            public ObservablePropertyEx<String> Country { get; set; }
            public ObservablePropertyEx<String> Admin1 { get; set; }
            public ObservablePropertyEx<String> Admin2 { get; set; }
            public ObservablePropertyEx<String> City { get; set; }
            public ObservablePropertyEx<String> PostalCode { get; set; }
            public ObservablePropertyEx<String> Street { get; set; }

            public ObservablePropertyEx<String> Nickname { get; set; }

            public IMvvmCommand Abort { get; protected set; }

            /// <summary>
            /// Both collections start with CountryHelper's enabled countries, so validation has a
            /// country list even before the remote fetch finishes.
            /// </summary>
            public readonly List<String> EnabledCountries = new List<string>(_EnabledCountries());
            public readonly Dictionary<String, CountryDTO> CountryMap = new Dictionary<String, CountryDTO>(_CountryMap());

            /// <summary>
            /// Dictionary.Add throws if CountryHelper yields two countries with the same two-letter
            /// code; the address and city flags both come from IsAddressRequired.
            /// </summary>
            private static IDictionary<String, CountryDTO> _CountryMap()
            {
                var result = new Dictionary<String, CountryDTO>(CountryHelper.EnabledCountries().Count());

                foreach (var it in CountryHelper.EnabledCountries())
                {
                    var code = CountryHelper.TwoLettersCode(it);

                    result.Add(code, new CountryDTO
                    {
                        Code = code,
                        DisplayName = it.ToString(),
                        EnteringAddressEnabled = CountryHelper.IsAddressRequired(it),
                        EnteringCityEnabled = CountryHelper.IsAddressRequired(it),
                    });
                }
                return result;
            }

            private static IEnumerable<String> _EnabledCountries()
            {
                return CountryHelper.EnabledCountries().Select(x => CountryHelper.TwoLettersCode(x));
            }

            /// <summary>
            /// The street is only required once the country is non-blank and supported. Nickname
            /// fails only on null, so an empty string passes. Latitude and Longitude are only
            /// checked for presence, not range.
            /// </summary>
            protected override void _DoValidate()
            {
                if (Country.Value.IsNullOrBlank(trim: true))
                {
                    Country.ErrorText.Value = TextProvider.@_.AddressIsMandatory;
                }
                else
                {
                    var code = Country.Value;

                    if (!EnabledCountries.Contains(code))
                    {
                        Country.ErrorText.Value = TextProvider.@_.CountryNotSupported;
                    }
                    else if (Street.IsNullOrBlank(trim: true))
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

                if (Nickname.Value == null)
                {
                    Nickname.ErrorText.Value = TextProvider.@_.NicknameIsMandatory;
                }
            }
        }
    }

    /// <summary>
    /// Has no work, no timeout handling and no targets; its Next command only finishes the wizard.
    /// </summary>
    public class CompletedGatewayRegistrationStep : WorkerWizStepBase<CompletedGatewayRegistrationStep.StepModel>
    {
        public CompletedGatewayRegistrationStep()
            : base(timeoutSeconds: 0)
        {
        }

        protected override void _OnTimeout()
        {
        }

        protected override async Task _PerformWork()
        {
        }

        protected override void _AddTargets(TargetsBuilder targets)
        {
        }

        public override bool IsBackAllowed()
        {
            return false;
        }

        protected override void _Initialize([NotNull] StepModel model)
        {
            VwModelHelper.Command(model, x => x.Next).AlwaysEnabled().Execute(x => _Finish());
        }

        public class StepModel : WizStepModel
        {
        }
    }
}
