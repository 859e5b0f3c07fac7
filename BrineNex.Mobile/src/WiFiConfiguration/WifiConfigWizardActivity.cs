/*
 * Runs a step-by-step Wi-Fi configuration wizard on Android, with each step shown as a fragment in
 * one content frame. The constructor maps each step model type to a fragment factory, choosing one
 * of two step sets by WiFiConfigWizard.UseOldConfiguration. StartMe creates the shared
 * WiFiConfigWizard.Current and launches the activity. OnStart subscribes to the wizard's events
 * and starts it, and each step change is posted through a pause handler that OnPause pauses and
 * OnResume resumes. Finish, abort and back handling clear WiFiConfigWizard.Current and pick the
 * next screen from the most recent login. The activity also turns Wi-Fi on by opening the system
 * Wi-Fi panel and waiting, and, when a fake Wi-Fi manager is injected, polls debug properties to
 * drive the fakes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

using AndroidX.Fragment.App;

using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Patterns;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Wizards;

using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.OldWiFiConfiguration;
using BrineNex.Mobile.Support;
using BrineNex.Mobile.WiFiConfiguration.Wizards;
using BrineNex.Mobile.Core.Broker;
using BrineNex.Mobile.Bridge.WiFiConfiguration;


namespace BrineNex.Mobile.WiFiConfiguration
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/ConfigWifiWizard")]
    public class WifiConfigWizardActivity : FragmentActivityBase, ISsidClickHandler,
        ViewTreeObserver.IOnGlobalLayoutListener, MapsFragment.IStateChangedListener,
        UtilsLite.Droid.IKeyboardVisibilityChangedListener, // To call your fragment's OnKeyboardVisibilityChanged method
        IWiFiEnabler
    {
        #region Private constants ====================================
        /// <summary>
        /// Tag under which the one step fragment is added to the content frame; _LoadStep and
        /// OnStart look the fragment up by this tag to decide whether to remove or reload it.
        /// </summary>
        private const string k_stepTag = "1E1904E7-046D-4CCA-AE80-9CDA512C3965";

        #endregion

        #region Private fields =======================================
        /// <summary>
        /// Shared helper whose CreateContext is passed as the context factory to
        /// WiFiConfigWizard.Create in StartMe.
        /// </summary>
        private static readonly Injectable<WiFiConfigWizardHelper> ms_wizardHelper = new Injectable<WiFiConfigWizardHelper>();

        /// <summary>
        /// Maps step model type to fragment factory. It is filled only in the constructor, and
        /// Dictionary.Add throws on a repeated key, so each model type has exactly one factory.
        /// </summary>
        private readonly Dictionary<Type, Func<IWizStepFragment>> m_stepFactories = new Dictionary<Type, Func<IWizStepFragment>>();

        /// <summary>
        /// Delivers LoadStep messages to _HandleMessage; it is paused in OnPause and resumed in
        /// OnResume.
        /// </summary>
        private PauseHandlerDelegate m_pauseHandler;

        /// <summary>
        /// Created in OnCreate with the value 200 and fed by OnGlobalLayout; it reports back
        /// through OnKeyboardVisibilityChanged.
        /// </summary>
        private KeyboardVisibilityDetector<WifiConfigWizardActivity> m_detector;

        /// <summary>
        /// Exists only while a fake Wi-Fi manager is injected: it is created in OnStart and
        /// cancelled in OnStop to end the debug-property polling loop.
        /// </summary>
        private CancellationTokenSource m_cancellationTokenSource;
        #endregion

        #region Public ctor ===========================================
        /// <summary>
        /// Default constructor
        /// </summary>
        public WifiConfigWizardActivity()
        {
            // The flag is read once per instance, so an activity keeps the step set chosen when it
            // was built. _useOldCfg also controls action bar titles, rewinding in OnStart and
            // abort routing.
            if (WiFiConfigWizard.UseOldConfiguration)
            {
                this._useOldCfg = true;
                _Register<SearchWiFiAccessPointStep.StepModel>(() => new SearchWiFiAccessPointStepFragment());
                _Register<ChooseWiFiNetworkStep.StepModel>(() => new ChooseWifiNetworkStepFragment());
                _Register<ConfigureWiFiNetworkStep.StepModel>(() => new ConfigureWiFiNetworkStepFragment());
                _Register<EnterPlantDataStep.StepModel>(() => new EnterPlantDataStepFragment());
                _Register<EnterPlantGpsCoordsStep.StepModel>(() => new EnterPlantGpsCoordsStepFragment());
                _Register<ConfirmPlantGpsCoordsStep.StepModel>(() => new ConfirmPlantGpsCoordsStepFragment());
                _Register<ConfirmAssociationBetweenFinalUserAndGatewayStep.StepModel>(() => new ConfirmAssociationBetweenFinalUserAndGatewayStepFragment());
                _Register<DiferAssociationBetweenFinalUserAndGatewayStep.StepModel>(() => new DiferAssociationBetweenFinalUserAndGatewayStepFragment());
                _Register<GatewayRegistrationStep.StepModel>(() => new GatewayRegistrationStepFragment());
                _Register<NotInListStep.StepModel>(() => new NotInListStepFragment());
                _Register<AskWiFiScanRuntimePermissionsStep.StepModel>(() => new AskWiFiScanRuntimePermissionsStepFragment());
                _Register<ConnectAndroidPhoneToWiFiAccessPointStep.StepModel>(() => new ConnectAndroidPhoneToWiFiAccessPointStepFragment());

            }
            else
            {
                _Register<AddProductStep.StepModel>(() => new AddProductStepFragment());
                _Register<EnterProductSerialStep.StepModel>(() => new EnterProductSerialStepFagment());
                _Register<ReadInstructionsStep.StepModel>(() => new ReadInstructionsStepFragment());
                _Register<StartScanForApStep.StepModel>(() => new StartScanForApStepFragment());
                _Register<ScanningForApStep.StepModel>(() => new ScanningForApStepFragment());
                _Register<ManualConnectAPStep.StepModel>(() => new ManualConnectAPStepFragment());
                _Register<WifiRetrivingListStep.StepModel>(() => new WifiRetrivingListStepFragment());
                _Register<WifiFoundStep.StepModel>(() => new WifiFoundStepFragment());
                _Register<WifiEnterHiddenNetworkStep.StepModel>(() => new WifiEnterHiddenNetworkStepFragment());
                _Register<WifiConnectingStep.StepModel>(() => new WifiConnectingStepFragment());
                _Register<WifiErrorStep.StepModel>(() => new WifiErrorStepFragment());
                _Register<EnterPlantRegistrationStep.StepModel>(() => new EnterPlantRegistrationStepFragment());
                // Both sets register EnterPlantDataStep and GatewayRegistrationStep models. In
                // this set the plant-data model gets the no-map fragment, not the one the old set
                // uses.
                _Register<EnterPlantDataStep.StepModel>(() => new EnterNoMapPlantRegistrationStepFragment());
                _Register<GatewayRegistrationStep.StepModel>(() => new GatewayRegistrationStepFragment());
                _Register<CompletedGatewayRegistrationStep.StepModel>(() => new CompletedGatewayRegistrationStepFragment());
                _Register<AssistanceAskGwRegistrationStep.StepModel>(() => new AssistanceAskGwRegistrationStepFragment());
                _Register<AssistanceGatewayRegistrationStep.StepModel>(() => new AssistanceGatewayRegistrationStepFragment());
                _Register<ErrorGatewayRegistrationStep.StepModel>(() => new ErrorGatewayRegistrationStepFragment());
            }

        }

        #endregion

        #region Private methods =======================================
        /// <summary>
        /// The constraint ties each factory to fragments typed by the same model. The key is the
        /// exact type, so _LoadStep finds a factory only when step.Model's runtime type equals a
        /// registered TModel, not a subclass of one.
        /// </summary>
        private void _Register<TModel>(Func<IWizStepFragment<TModel>> factory)
            where TModel : WizStepModel, new()
        {
            m_stepFactories.Add(typeof(TModel), factory);
        }

        /// <summary>
        /// Compares the "Caller" extra, which StartMe fills with the starting context's type full
        /// name, against TActivity's full name. If the extra is missing, the null never equals a
        /// type name, so the result is false.
        /// </summary>
        private bool _IsCalledBy<TActivity>()
            where TActivity : Activity
        {
            var caller = Intent.GetStringExtra("Caller");
            return typeof(TActivity).FullName == caller;
        }

        /// <summary>
        /// Swaps the step fragment in two transactions. The first removes any tagged fragment and
        /// commits even when it is empty. The second runs only if the wizard has a current step, so
        /// with no current step the frame is left empty. With no wizard at all, nothing is touched.
        /// </summary>
        private void _LoadStep()
        {
            var wizard = WiFiConfigWizard.Current;
            if (wizard == null) return;

            var transaction = SupportFragmentManager.BeginTransaction();
            var oldFragment = SupportFragmentManager.FindFragmentByTag(k_stepTag);
            if (oldFragment != null)
            {
                transaction.Remove(oldFragment);
            }
            transaction.Commit();

            var step = wizard.CurrentStep;
            if (step != null)
            {
                var modelType = step.Model.GetType();

                // Fails the precondition when the current step's model has no factory, for example
                // a step that belongs only to the other step set.
                Check.That<PreCondition>().WithId("170407123530").IsTrue(m_stepFactories.ContainsKey(modelType));
                var factory = m_stepFactories[modelType];

                transaction = SupportFragmentManager.BeginTransaction();
                var fragment = factory();
                // Only the old step set sets the title here. New-set steps keep the current title,
                // which can be changed through SetToolbarTitle.
                if (_useOldCfg)
                {
                    if (fragment.IsProductRegistrationStep)
                    {
                        _SetActionBarTitle(Resources.GetString(Resource.String.oldParing_title_plantRegistration));
                    }
                    else
                    {
                        _SetActionBarTitle(Resources.GetString(Resource.String.paring_title));
                    }
                }
                transaction.Add(Resource.Id.contentFrame, fragment.TheFragment, k_stepTag);
                transaction.Commit();
            }
        }

        #endregion

        #region Public properties ===================================
        /// <summary>
        /// Services are resolved through each injectable's `_` member. This dialer is paused
        /// between OnStart and OnStop.
        /// </summary>
        public readonly Injectable<IBrokerChannelDialer> BrokerChannelDialer = new Injectable<IBrokerChannelDialer>();

        public readonly Injectable<FakeWiFiConfigProvider> FakeWiFiConfigProvider = new Injectable<FakeWiFiConfigProvider>();

        public readonly Injectable<IWiFiManager> WiFiManager = new Injectable<IWiFiManager>();

        public readonly Injectable<IWiFiConfigManager> WiFiConfigManager = new Injectable<IWiFiConfigManager>();

        public readonly Injectable<IGwRegistrationProxyAdapter> GwRegistrationProxy = new Injectable<IGwRegistrationProxyAdapter>();

        public readonly Injectable<IMobileAppProxy> MobileAppProxy = new Injectable<IMobileAppProxy>();

        public readonly Injectable<IAuthService> AuthService = new Injectable<IAuthService>();

        /// <summary>
        /// StartMe starts the wizard from the manager's current activity when there is one, and
        /// falls back to the context passed in.
        /// </summary>
        public static LazyInjectable<MyActivityManager> TheActivityManager =
            new LazyInjectable<MyActivityManager>();

        private Injectable<IPlantService> PlantService = new Injectable<IPlantService>();
        private bool _useOldCfg;

        protected override bool _IgnoreOperationFailed => true;

        protected override bool _DataSynchronizationEnabled => false;

        protected override bool _CheckBlockingErrorsOnStart => false;

        public override string ScreenName => ScreenClassName._.WifiConfigWizard;

        #endregion

        #region Activity overrides ===================================
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Background work that is not awaited: it requests the user's plants for the current
            // gateway, cancelled after 20 seconds, and prepares the country cache. Its result and
            // any exception are not observed by this method.
            Task.Run(() =>
            {
                var plant = Database._.Plants.TryGet(AppState._.CurrentGatewayId);
                PlantService._.MyPlants(AppState._.AuthToken, plant, new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);
                Singleton<CountryCache>.Instance.EnsureReadyAsync();
            });

            // Created before the wizard check, so the field is set on every path out of OnCreate.
            m_pauseHandler = new PauseHandlerDelegate(_HandleMessage);

            var w = WiFiConfigWizard.Current;
            // Without a current wizard there is no step to show, so the activity finishes before
            // inflating its layout.
            if (w == null)
            {
                Finish();
                return;
            }

            SetContentView(Resource.Layout.ContainerActivityLayout);
            _SetToolbarAsActionBar(true);

            m_detector = KeyboardVisibilityDetector.Create(this, 200);
        }

        protected override void OnStart()
        {
            base.OnStart();

            // While visible, this activity is the Wi-Fi enabler and broker dialing is paused;
            // OnStop undoes both.
            WiFiManager._.WiFiEnabler = this;
            BrokerChannelDialer._.Pause = true;

            // A fake Wi-Fi manager simulates what the debug properties say; they are read again
            // while the screen is visible.
            if (WiFiManager._ is IFakeWiFiManager)
            {
                m_cancellationTokenSource = new CancellationTokenSource();
                _FetchMobileDebugPropsLoopAsync(m_cancellationTokenSource.Token);
            }

            var wizard = WiFiConfigWizard.Current;
            if (wizard != null)
            {
                // The rewind request is used up here in both modes, but only the old step set
                // actually rewinds; the new set just clears the flag.
                if (WiFiConfigWizard.RewindRequired)
                {
                    WiFiConfigWizard.RewindRequired = false;
                    if (_useOldCfg)
                    {
                        wizard.Rewind();
                    }
                }

                // A fragment already in the frame is reloaded only if it does not hold the model
                // of the current, or else the start, step. When no tagged fragment exists, nothing
                // is loaded here.
                var fragment = SupportFragmentManager.FindFragmentByTag(k_stepTag) as IWizStepFragment;
                if (fragment != null)
                {
                    var model = wizard.CurrentOrStartStep.Model;
                    if (!fragment.HasModel(model))
                    {
                        _LoadStep();
                    }
                }

                // Handlers are attached before Start so events raised while starting reach this
                // activity. OnStop detaches the same four handlers.
                wizard.StepChanged += _Handle_Wizard_StepChanged;
                wizard.Finished += _Handle_Wizard_Finished;
                wizard.Aborted += _Handle_Wizard_Aborted;
                wizard.BeforeLeavingStep += _Handle_Wizard_BeforeLeavingStep;
                wizard.Start();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();

            // Mirrors OnStart: it releases the enabler role, resumes broker dialing, stops any
            // polling loop and detaches the wizard handlers.
            WiFiManager._.WiFiEnabler = null;
            BrokerChannelDialer._.Pause = false;
            m_cancellationTokenSource?.Cancel();

            var wizard = WiFiConfigWizard.Current;
            if (wizard != null)
            {
                wizard.StepChanged -= _Handle_Wizard_StepChanged;
                wizard.Finished -= _Handle_Wizard_Finished;
                wizard.Aborted -= _Handle_Wizard_Aborted;
                wizard.BeforeLeavingStep -= _Handle_Wizard_BeforeLeavingStep;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            m_pauseHandler.Resume();
        }

        protected override void OnPause()
        {
            base.OnPause();
            m_pauseHandler.Pause();
        }

        /// <summary>
        /// Only LoadStep is acted on; any other message code is ignored.
        /// </summary>
        private void _HandleMessage(Message obj)
        {
            switch (obj.What)
            {
                case MessageWhat.LoadStep:
                    _LoadStep();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Polls every 3000 ms until the token is cancelled. A cancellation during the delay throws
        /// TaskCanceledException, which ends the loop quietly; any other exception goes to
        /// ExceptionManager and also ends it. Because of ConfigureAwait(false), later rounds may
        /// run off the UI thread.
        /// </summary>
        private async void _FetchMobileDebugPropsLoopAsync(CancellationToken token)
        {
            try
            {
                while (!token.IsCancellationRequested)
                {
                    await _FetchMobileDebugProps(token).ConfigureAwait(false);
                    await Task.Delay(3000, token).ConfigureAwait(false);
                }

            }
            catch (TaskCanceledException)
            {
                // Task canceled
            }
            catch (Exception exc)
            {
                ExceptionManager.Manage(exc);
            }
        }

        /// <summary>
        /// One polling round. If the internet is unreachable or the result is unsuccessful, the
        /// round is skipped and no fake is changed. On success, each injected service is checked on
        /// its own and updated only if it is the fake type.
        /// </summary>
        private async Task _FetchMobileDebugProps(CancellationToken token)
        {
            Logger.WriteInfo("FETCHING MOBILE DEBUG PROPS");
            ProxyResult<MobileDebugPropertiesDTO> result;
            try
            {
                result = await MobileAppProxy._.MobileDebugProperties(token);
            }
            catch (InternetUnreachableException)
            {
                return;
            }

            if (result.Success)
            {
                var properties = result.Result;

                var fake = WiFiManager._ as IFakeWiFiManager;
                if (fake != null)
                {
                    fake.GatewayMacAddressRetrieved = properties.GatewayMacRetrieved;
                    fake.AccessPointFound = properties.AccessPointFound;
                    fake.ConnectionToAccessPointSucceeded = properties.ConnectionToAccessPointSucceeded;
                }

                var fakeConfgMgr = WiFiConfigManager._ as IFakeWiFiConfigManager;
                if (fakeConfgMgr != null)
                {
                    // The value is compared in lower case. For example, "REM2" becomes "rem2",
                    // installs the provider's Rem2 config and marks the download as succeeded. A
                    // null value becomes empty, falls to default and marks the download as failed.
                    switch ((properties.DownloadedWiFiConfig ?? string.Empty).ToLower())
                    {
                        case "rem2":
                            fakeConfgMgr.MockConfig = FakeWiFiConfigProvider._.Rem2();
                            fakeConfgMgr.DownloadSucceeded = true;
                            break;
                        case "rem3":
                            fakeConfgMgr.MockConfig = FakeWiFiConfigProvider._.Rem3();
                            fakeConfgMgr.DownloadSucceeded = true;
                            break;
                        default:
                            fakeConfgMgr.DownloadSucceeded = false;
                            break;
                    }
                }

                var fakeGwReg = GwRegistrationProxy._ as MockGwRegistrationProxyAdapter;
                if (fakeGwReg != null)
                {
                    fakeGwReg.Succeeded = properties.GatewayRegistrationSucceeded;
                }
            }
        }


        /// <summary>
        /// Subscribed and unsubscribed with the other wizard handlers; it takes no action.
        /// </summary>
        private void _Handle_Wizard_BeforeLeavingStep(object sender, EventArgs<IWizStep> e)
        {
        }

        /// <summary>
        /// Does not touch fragments directly. It posts LoadStep so that _LoadStep runs through the
        /// pause handler.
        /// </summary>
        private void _Handle_Wizard_StepChanged(object sender, EventArgs<eWizDirection> e)
        {
            var msg = m_pauseHandler.ObtainMessage(MessageWhat.LoadStep);
            m_pauseHandler.SendMessage(msg);
        }

        /// <summary>
        /// Clears the wizard first, then routes. If the activity was started from
        /// CommunicationErrorActivity, it just closes. Otherwise routing depends on the latest
        /// login, _useOldCfg and the plant count.
        /// </summary>
        private async void _Handle_Wizard_Aborted(object sender, EventArgs<IWizStep> e)
        {
            WiFiConfigWizard.Current = null;
            if (_IsCalledBy<CommunicationErrorActivity>())
            {
                Finish();
                return;
            }

            var currentLogin = Database._.Logins.TryGetMostRecent();
            // With no login, this goes straight to login. With the old step set, it also goes to
            // login when the login is not remembered and not IsCat.
            if (currentLogin == null || (!currentLogin.RememberMe() && _useOldCfg && !currentLogin.IsCat))
            {
                LoginActivity.StartMe(this);
                Finish();
                return;
            }

            //new behaviour if user don't have a plant, force logout-login
            if (Database._.Plants.All().Count == 0 && _useOldCfg && !currentLogin.IsCat)
            {
                await AuthService._.SignOut();
                LoginActivity.StartMe(this);
            }
            else
            {
                AppLauncherActivity.StartAsRoot(this);
            }
            Finish();
        }

        /// <summary>
        /// Looks at the final step models and takes the first one that carries a gateway serial.
        /// </summary>
        private void _Handle_Wizard_Finished(object sender, EventArgs<IList<WizStepModel>> e)
        {
            var serialStep = e.Value.OfType<IWizStepModelWithSerial>().FirstOrDefault();
            Login login = Database._.Logins.TryGetMostRecent();

            // Like the IsCat check below, a missing login counts as not IsCat.
            if (serialStep != null && login?.IsCat != true)
            {
                var serial = serialStep.GatewaySerial;
                var plant = Database._.Plants.TryGetBySerial(serial);
                if (plant != null)
                {
                    GuideActivity.StartAsRoot(this, plant.GatewayId);
                }
            }
            else if (login?.IsCat == true)
            {
                AppLauncherActivity.StartAsRoot(this);
            }

            // Cleared on every finish path, so a later StartMe or OnStart sees no stale wizard.
            WiFiConfigWizard.Current = null;
            Finish();
        }
        #endregion

        /// <summary>
        /// Back is first offered to the wizard's Back command, re-evaluated so Enabled reflects the
        /// current step. If the command is disabled, the result depends on the step type.
        /// </summary>
        public override void OnBackPressed()
        {
            var wizard = WiFiConfigWizard.Current;
            if (wizard == null)
            {
                base.OnBackPressed();
            }
            else
            {
                wizard.Back.Evaluate();
                if (wizard.Back.Enabled)
                {
                    wizard.Back.Execute();
                    return;
                }
                // On the first product step and on the completed-registration step, back closes
                // the wizard and activity without asking.
                if (wizard.CurrentStep is AddProductStep)
                {
                    WiFiConfigWizard.Current = null;
                    Finish();
                    return;
                }
                else
                {
                    if (wizard.CurrentStep is CompletedGatewayRegistrationStep)
                    {
                        WiFiConfigWizard.Current = null;
                        Finish();
                        return;
                    }
                    else
                    {
                        // On the Wi-Fi error step, confirming restarts the wizard and keeps the
                        // activity open. The cancel action is null, so declining only dismisses
                        // the dialog.
                        if (wizard.CurrentStep is WifiErrorStep)
                        {
                            string ok = Resources.GetString(Resource.String.paring_backmsg_backtobeginning);
                            string cancel = Resources.GetString(Resource.String.back);
                            MessageBox._.ShowConfirm(this, Resources.GetString(Resource.String.paring_backmsg), () =>
                            {
                                wizard.Restart();
                                return;
                            }, null, Resources.GetString(Resource.String.paring_title), ok, cancel, false);
                        }
                        else
                        {
                            string ok = Resources.GetString(Resource.String.paring_backmsg_backtobeginning);
                            string cancel = Resources.GetString(Resource.String.back);
                            // On any other step, confirming aborts the wizard, clears it, and then
                            // does the default back.
                            MessageBox._.ShowConfirm(this, Resources.GetString(Resource.String.paring_backmsg), () =>
                            {
                                wizard.Abort();
                                WiFiConfigWizard.Current = null;
                                base.OnBackPressed();
                                return;
                            }, null, Resources.GetString(Resource.String.paring_title), ok, cancel, false);
                        }
                    }
                }

            }
        }
        #region Public static methods ================================
        /// <summary>
        /// Creates and starts <c>WifiConfigWizardActivity</c> activity
        /// </summary>
        /// <param name="context">Context used for starting activity</param>
        /// <param name="useOldCfg">If <c>true</c> then old configuration screens will be used</param>
        /// <exception cref="PreConditionException">
        ///                     <para>170424140217</para>
        ///                     <para><paramref name="context"/> is <c>null</c></para>
        /// </exception>
        public static void StartMe(Context context,
            bool useOldCfg = false,
            bool reConfigureWifi = false)
        {
            // Throws PreConditionException with this id when context is null, before anything is
            // posted to the UI thread.
            Check.That<PreCondition>().WithId("170424140217").IsNotNull(context);

            DroidUIThread.Run(() =>
            {
                // Only one wizard is current at a time; an existing one is aborted and cleared
                // before the new one is created.
                if (WiFiConfigWizard.Current != null)
                {
                    WiFiConfigWizard.Current.Abort();
                    WiFiConfigWizard.Current = null;
                }

                WiFiConfigWizard.Create(() => ms_wizardHelper.Value.CreateContext(), useOldCfg, reConfigureWifi);
                var intent = new Intent(context, typeof(WifiConfigWizardActivity));
                intent.SetFlags(ActivityFlags.SingleTop);
                // The NewTask flag is set only on Lollipop or below, and only when the context is
                // not an Activity.
                if (DroidVersion.IsAndroidLollipopOrBelow() && !(context is Activity))
                {
                    intent.SetFlags(ActivityFlags.NewTask);
                }
                // _IsCalledBy reads this extra back when routing an abort.
                intent.PutExtra(IntentKeys.CallerType, context.GetType().FullName);
                (TheActivityManager._.CurrentActivity ?? context).StartActivity(intent);
            });
        }
        #endregion

        #region ISsidClickHandler implementation =====================
        /// <summary>
        /// Forwards the tap to the fragment in the content frame if it handles SSID clicks;
        /// otherwise the tap is dropped.
        /// </summary>
        public void OnSsidClick(string ssid)
        {
            if (SupportFragmentManager.FindFragmentById(Resource.Id.contentFrame)
                is ISsidClickHandler handler)
            {
                handler.OnSsidClick(ssid);
            }
        }

        /// <summary>
        /// Copies the map state into the model of the current step
        /// </summary>
        /// <param name="state">The state of the map</param>
        void MapsFragment.IStateChangedListener.OnChanged(MapsFragment.MyState state)
        {
            // The map state is copied only into a GPS-coordinates step or a plant-registration
            // step; on any other step it is ignored.
            var wizard = WiFiConfigWizard.Current;
            if (wizard == null) return;

            if (wizard.CurrentStep is EnterPlantGpsCoordsStep gpsStep)
            {
                var model = gpsStep.Model;
                model.Longitude.Value = state.Longitude;
                model.Latitude.Value = state.Latitude;
                model.Country.Value = state.Country;
                model.Admin1.Value = state.Admin1;
                model.Admin2.Value = state.Admin2;
                model.City.Value = state.City;
                model.PostalCode.Value = state.PostalCode;
                model.Street.Value = state.Street;
            }
            else if (wizard.CurrentStep is EnterPlantRegistrationStep registration)
            {
                var model = registration.Model;
                model.Longitude.Value = state.Longitude;
                model.Latitude.Value = state.Latitude;
                model.Country.Value = state.Country;
                model.Admin1.Value = state.Admin1;
                model.Admin2.Value = state.Admin2;
                model.City.Value = state.City;
                model.PostalCode.Value = state.PostalCode;
                model.Street.Value = state.Street;
            }
        }
        #endregion

        #region Private static fields =================================
        /// <summary>
        /// Message code sent by _Handle_Wizard_StepChanged and handled by _HandleMessage.
        /// </summary>
        public static class MessageWhat
        {
            public const int LoadStep = 2;
        };
        private static class IntentKeys
        {
            /// <summary>
            /// Same key that _IsCalledBy reads as the literal "Caller".
            /// </summary>
            public const string CallerType = "Caller";
        };

        #endregion

        /// <summary>
        /// Holds the pending Wi-Fi enable task between EnableOrDisableWiFi and _OnActionWifiResult,
        /// which clears it.
        /// </summary>
        public TaskCompletionSource<Null> m_tcs;

        /// <summary>
        /// Disabling does nothing and returns a completed task. Enabling opens the system Wi-Fi
        /// panel for a result and registers a Wi-Fi state receiver that holds the same completion
        /// source. The returned task completes when either side completes it. After that, the
        /// receiver is unregistered and this activity is brought back with ClearTop and SingleTop.
        /// </summary>
        Task IWiFiEnabler.EnableOrDisableWiFi(bool enable)
        {
            if (enable)
            {
                m_tcs = new TaskCompletionSource<Null>();

                UtilsLite.Droid.ActivityHelper.RunOnUiThreadIfRequired(this, async () =>
                {
                    _StartActivityForResult(new Intent("android.settings.panel.action.WIFI"), _OnActionWifiResult);
                    var filter = new IntentFilter();
                    filter.AddAction("android.net.wifi.WIFI_STATE_CHANGED");
                    var receiver = new WiFiStateChangedBroadcastReceiver();
                    receiver.TaskCompletionSource.Value = m_tcs;
                    Application.Context.RegisterReceiver(receiver, filter);
                    await m_tcs.Task;
                    Application.Context.UnregisterReceiver(receiver);

                    var intent = new Intent(this, typeof(WifiConfigWizardActivity));
                    intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    StartActivity(intent);
                });

                return m_tcs.Task;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Static result callback. It clears the field before completing, so a second callback
        /// finds null and does nothing. TrySetResult does not throw if the receiver already
        /// completed the task.
        /// </summary>
        private static void _OnActionWifiResult(Result result, Intent output, Activity receiver)
        {
            var currentActivity = (WifiConfigWizardActivity)receiver;
            var tcs = currentActivity.m_tcs;
            currentActivity.m_tcs = null;
            if (tcs != null)
            {
                tcs.TrySetResult(Null.Instance);
            }
        }

        /// <summary>
        /// Forwards keyboard visibility to the fragment in the content frame if it listens;
        /// otherwise the event is dropped.
        /// </summary>
        public void OnKeyboardVisibilityChanged(bool visible)
        {
            if (SupportFragmentManager.FindFragmentById(Resource.Id.contentFrame)
                is UtilsLite.Droid.IKeyboardVisibilityChangedListener handler)
            {
                handler.OnKeyboardVisibilityChanged(visible);
            }
        }

        public void OnGlobalLayout()
        {
            m_detector.OnGlobalLayout();
        }

        /// <summary>
        /// Public wrapper that lets other code set the action bar title through the base class.
        /// </summary>
        public void SetToolbarTitle(string title)
        {
            _SetActionBarTitle(title);
        }

        /// <summary>
        /// Public wrapper around the base class's back-button visibility setter.
        /// </summary>
        public void SetBackButtonVisible(bool isVisible)
        {
            _SetBackButtonVisible(isVisible);
        }
    }
}
