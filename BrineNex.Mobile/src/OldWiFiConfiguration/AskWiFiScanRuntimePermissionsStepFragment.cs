/*
 * Gates a Wi-Fi setup wizard step on location access. The Next button first asks for the fine
 * location runtime permission, then checks whether geolocation is on, and if it is off tries to
 * have Google Play Services turn it on. Each path ends by executing either the step model's Next
 * command or its Ignore command. The flow is asynchronous: the permission reply re-enters
 * _TryGoNext, the settings check reports back through OnResult, and a resolution dialog reports
 * through a handler registered under a request code.
 */
using Android.App;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.WiFiConfiguration;
using BrineNex.Mobile.WiFiConfiguration.Wizards;
using System;
using UtilsLite.Droid;
using UtilsLite.Droid.RuntimePermissions;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using static Android.Gms.Common.Apis.GoogleApiClient;
using Object = Java.Lang.Object;
using ExceptionManager = UtilsLite.Diagnostics.ExceptionManager;
using StepModel = BrineNex.Mobile.WiFiConfiguration.Wizards.AskWiFiScanRuntimePermissionsStep.StepModel;

namespace BrineNex.Mobile.OldWiFiConfiguration
{
    public class AskWiFiScanRuntimePermissionsStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>, IUIBindingListHolder, IResultCallback
    {
        public Injectable<GeolocationManager> GeolocationManager = new Injectable<GeolocationManager>();

        public Injectable<GooglePlayServicesHelper> GooglePlayServicesHelper = new Injectable<GooglePlayServicesHelper>();
        private View m_rootView;
        private UIBindingList<StepModel> m_bindingList;
        /// <summary>
        /// Binds the enabled state of the Next and Ignore buttons to the model commands of the same
        /// names, using Model as it is set when the view is created.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflate the layout for this fragment
            m_rootView = inflater.Inflate(Resource.Layout.AskRuntimePermissions, container, false);

            //View bindings

            m_bindingList = VwModelHelper.BindingList(Model, this);

            m_bindingList.Binding(_ => _.Next).ToUIElement(enabled => btnNext.Enabled = enabled).Add();
            m_bindingList.Binding(_ => _.Ignore).ToUIElement(enabled => btnIgnore.Enabled = enabled).Add();

            btnNext.Click += _Handle_BtnNext_Click;

            btnIgnore.Click += delegate
            {
                Model.Ignore.Execute();
            };

            return m_rootView;
        }

        public IUIBindingList UIBindingList => m_bindingList;
        
        public StepModel Model { get; set; }

        private void _Handle_BtnNext_Click(object sender, EventArgs e)
        {
            _TryGoNext();
        }

        /// <summary>
        /// The permission callback calls this again once the permission is granted, so the
        /// geolocation checks below run in the same order on both paths. If Activity is null, the
        /// permission check is skipped and the flow goes straight to the geolocation checks.
        /// </summary>
        private void _TryGoNext()
        {
            // Note: access to fine location permissions is required.

            if (Activity != null && !RuntimePermissionsHelper.HasAccessFineLocationRuntimePermissions(Activity))
            {
                // deniedPerms lists the requested permissions that were refused. An empty list
                // means fine location was granted and the flow starts over; otherwise the step is
                // skipped through Ignore.
                Action<System.Collections.Generic.IEnumerable<string>> onPermissionRequestCompleted = deniedPerms =>
                {
                    // If all premissions are granted, proceed
                    if (deniedPerms.IsEmpty())
                        _TryGoNext();
                    else
                        Model.Ignore.Execute();
                };

                RuntimePermissionsService.RequestPermissions(Android.Manifest.Permission.AccessFineLocation.Enumerate(), onPermissionRequestCompleted);

                return;
            }

            // At this point we have location permissions
            // Still, we need to check whether geo location services are enabled

            if (GeolocationManager._.IsGeolocationActive())
            {
                Model.Next.Execute();
                return;
            }

            // Without Google Play Services, geolocation cannot be turned on from here, so the step
            // is skipped.
            if (!GooglePlayServicesHelper._.IsGooglePlayServicesAvailable())
            {
                Model.Ignore.Execute();
                return;
            }

            // Google Play Services are available!
            // Try to activate geolocation using Google Api

            _TryActivateGeolocationUsingGoogleApi();
        }

        /// <summary>
        /// Creates a Google API client for location services and asks whether the current device
        /// settings can serve a low-power location request. The check is issued without waiting for
        /// Connect to finish. The answer goes to OnResult because this fragment is the result
        /// callback.
        /// </summary>
        private void _TryActivateGeolocationUsingGoogleApi()
        {
            GoogleApiClient apiClient = new Builder(Activity).AddApi(Android.Gms.Location.LocationServices.API).Build();
            apiClient.Connect();

            var builder = new LocationSettingsRequest.Builder();
            builder.AddLocationRequest(new LocationRequest().SetPriority(LocationRequest.PriorityLowPower));
            var task = LocationServices.SettingsApi.CheckLocationSettings(apiClient, builder.Build());
            task.SetResultCallback(this);
        }

        /// <summary>
        /// Maps the settings status to an outcome: Success goes to Next, SettingsChangeUnavailable
        /// goes to Ignore, and any other status is treated as resolvable through a system dialog.
        /// </summary>
        public void OnResult(Object arg)
        {
            var result = (LocationSettingsResult)arg;
            var status = result.Status;
            switch (status.StatusCode)
            {
                case LocationSettingsStatusCodes.Success:
                    // Location settings are already satisfied.
                    Model.Next.Execute();
                    break;

                case LocationSettingsStatusCodes.SettingsChangeUnavailable:
                    // At this point, geolocation is not active and it can not be activated

                    Model.Ignore.Execute();
                    break;

                default:
                    try
                    {
                        // The handler finds the step through the wizard when the activity result
                        // arrives, instead of using this fragment's Model. It does nothing if the
                        // wizard's current step is no longer this kind of step. Results other than
                        // Ok and Canceled leave the step waiting.
                        int requestCode = ActivityResultHandlerRegistry.Register(
                            new ActivityResultHandler(
                                (res, data, activity) =>
                                {
                                    if (!(WiFiConfigWizard.Current?.CurrentStep is AskWiFiScanRuntimePermissionsStep step))
                                        return;

                                    if (res == Result.Ok)
                                        step.Model.Next.Execute();
                                    else if (res == Result.Canceled)
                                        step.Model.Ignore.Execute();
                                }));

                        // The request code returned by the registry ties the dialog's activity
                        // result back to the handler above.
                        status.StartResolutionForResult(Activity, requestCode);

                    }
                    catch (Exception ex)
                    {
                        // If the dialog cannot be started, the error is passed to the exception
                        // manager and the step is skipped rather than left waiting.
                        ExceptionManager.Manage(ex);
                        Model.Ignore.Execute();
                    }
                    break;
            }
        }

        private Button btnNext => m_rootView.FindViewById<Button>(Resource.Id.btnNext);

        private Button btnIgnore => m_rootView.FindViewById<Button>(Resource.Id.btnIgnore);
    }
}
