/*
 * Runs the portrait sign-in screen. On creation it fills the user name from the most recent stored
 * login, unless that login belongs to a demo user, and it strips spaces from both fields as they
 * are typed. The login button runs the injected login workflow with the app's assembly version.
 * The workflow result then leads to a message, the Wi-Fi setup landing page, a communication-error
 * screen, the guide or the home screen, and most of these also finish this activity. If the
 * launching Intent carries a StartActivityIntent token that resolves to a saved Intent, OnCreate
 * starts that Intent instead and skips toolbar setup. A wait dialog and disabled inputs cover each
 * login attempt, and MyState.RunOnce limits the OnStart perf dump to its first pass.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Support;
using BrineNex.Mobile.WiFiConfiguration;
using Java.Lang;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using Boolean=System.Boolean;
using Exception=System.Exception;
using String=System.String;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppThemeCaret", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LoginActivity : FragmentActivityBase<LoginActivity.MyState>
    {
        #region Constants

        /// <summary>
        /// Extra keys that OnCreate reads from the Intent that launched this activity.
        /// </summary>
        public class IntentKeys
        {
            public const String StartActivityIntent = "StartActivityIntent";
            /// <summary>
            /// OnCreate reads this extra through a literal with the same text; when it is true, the
            /// stored password is filled in as well as the user name.
            /// </summary>
            public const string FromAuthFailed = "FromAuthFailed";
        }

        #endregion

        #region Fields

        private EditText m_txtUsr;
        private EditText m_txtPwd;
        private Button m_btnLogin;
        private Button m_btnForgotPassword;
        private CheckBox m_checkBoxPassword;

        /// <summary>
        /// Services resolved through Injectable and reached through its _ or Value member.
        /// </summary>
        public readonly Injectable<ILoginWorkflow> LoginWorkflow = new Injectable<ILoginWorkflow>();
        public readonly Injectable<AppState> WritableAppState = new Injectable<AppState>();
        public readonly Injectable<IWiFiManager> WiFiManager = new Injectable<IWiFiManager>();
        public readonly Injectable<IAppPaths> AppPaths = new Injectable<IAppPaths>();
        public readonly Injectable<IDemoEnvironment> DemoEnvironment = new Injectable<IDemoEnvironment>();

        public class MyState
        {
            /// <summary>
            /// Set by OnStart after its first pass, so the perf events file is written only while
            /// this flag is still false.
            /// </summary>
            public bool RunOnce { get; set; }
        }

        #endregion

        #region Base class overrides

        public override String ScreenName => ScreenClassName._.Login;

        protected override Boolean _IgnoreOperationFailed => true;

        protected override Boolean _CheckBlockingErrorsOnStart => false;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_login);

            m_txtUsr = FindViewById<EditText>(Resource.Id.txtUsr);
            m_txtPwd = FindViewById<EditText>(Resource.Id.txtPwd);

            m_btnLogin = FindViewById<Button>(Resource.Id.btnLogin);
            m_checkBoxPassword = FindViewById<CheckBox>(Resource.Id.checkBoxPassword);
            m_btnForgotPassword = FindViewById<Button>(Resource.Id.btnForgotPassword);

            m_txtUsr.TextChanged += TxtUsr_TextChanged;
            m_txtPwd.TextChanged += TxtPwd_TextChanged;

            m_btnForgotPassword.Click += _Handle_BtnForgotPassword_Click;

            m_checkBoxPassword.CheckedChange += CheckBoxPassword_CheckedChange;
            m_btnLogin.Click += _Handle_BtnLogin_Click;

            //Init with username/password as stored in DB (if desired (i.e.: it's not demo mode or demo-as-user)
            var login = Database.Value.Logins.TryGetMostRecent();
            // A null result means no login is stored, and both fields then stay empty; a demo
            // user's name is never copied into the field.
            if (login != null && !DemoEnvironment._.IsDemoUser(login.UserName))
            {
                m_txtUsr.Text = login.UserName;

                // The password is restored only when the screen was reopened after failed
                // authentication; a missing extra counts as false.
                if(Intent.GetBooleanExtra("FromAuthFailed", false))
                    m_txtPwd.Text = login.Password;
            }

            if (Intent != null)
            {
                // The extra holds a token for a TempDataRegistry entry; both the parsed handle and
                // the object it yields may be null, so each is checked before use.
                using (var tokenHandle = TempDataRegistry.Handle<Intent>.TryParse(Intent.GetStringExtra(IntentKeys.StartActivityIntent)))
                {
                    if (tokenHandle != null)
                    {
                        var resumeIntent = tokenHandle.TryGetObject();
                        if (resumeIntent != null)
                        {
                            // Starting the saved Intent returns early, so on this path the toolbar
                            // and the title set below are never applied.
                            StartActivity(resumeIntent);
                            return;
                        }
                    }
                }
            }

            _SetToolbarAsActionBar(true);
            _SetActionBarTitle(Resources.GetString(Resource.String.Common_Label_AppTitle));
        }
        /// <summary>
        /// Removes every space from the password while it is typed; setting Text raises TextChanged
        /// again, and that second pass finds no space and changes nothing.
        /// </summary>
        private void TxtPwd_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (m_txtPwd.Text.Contains(" "))
            {
                m_txtPwd.Text = m_txtPwd.Text.Replace(" ", "");
            }
            // Runs on every change, not only after stripping, so the caret always ends up after
            // the last character.
            m_txtPwd.SetSelection(m_txtPwd.Text.Length);
        }

        /// <summary>
        /// Applies the same space stripping to the user name, moving that caret only after a strip,
        /// and then also moves the password caret to its end.
        /// </summary>
        private void TxtUsr_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (m_txtUsr.Text.Contains(" "))
            {
                m_txtUsr.Text = m_txtUsr.Text.Replace(" ", "");
                m_txtUsr.SetSelection(m_txtUsr.Text.Length);
            }
            m_txtPwd.SetSelection(m_txtPwd.Text.Length);
        }

        /// <summary>
        /// Opens the password recovery page in a web view; the URL options carry the user name of
        /// the most recent stored login, or AppOptions.None when none is stored.
        /// </summary>
        private void _Handle_BtnForgotPassword_Click(object sender, System.EventArgs e)
        {
            var l = Database._.Logins.TryGetMostRecent();

            var opt = AppOptions.None;
            if (l != null)
                opt = AppOptions.FromUser(l.UserName);

            var url = AppSettings.Value.PasswordRecoveryUrl(opt);
            WebViewActivity.StartMe(this, url);
        }

        protected override void OnStart()
        {
            base.OnStart();

            if(!_State.RunOnce)
            {
	            PerfEvents.Add(typeof(LoginActivity).FullName + ".OnStart");

				// When perf collection is enabled, the events recorded so far are written to the
				// "login" perf file, formatted with the it-IT culture.
				if(PerfEvents.Enabled)
					File.WriteAllText(AppPaths.Value.PerfEventsFilePath("login"), PerfEvents.Dump(CultureInfo.GetCultureInfo("it-IT")));

	            _State.RunOnce = true;
            }
        }

        protected override Boolean _DataSynchronizationEnabled => false;

        /// <summary>
        /// Switches the login button and both text fields together; the forgot-password button and
        /// the show-password checkbox stay usable.
        /// </summary>
        private void _EnableControls(Boolean enable)
        {
            m_btnLogin.Enabled = enable;
            m_txtPwd.Enabled = enable;
            m_txtUsr.Enabled = enable;
        }

        private void CheckBoxPassword_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Toggles masking: a field without PasswordTransformationMethod gets one and shows
            // dots, while a masked field has it removed and shows plain text.
            if (!(m_txtPwd.TransformationMethod is PasswordTransformationMethod))
                m_txtPwd.TransformationMethod = new PasswordTransformationMethod();
            else
                m_txtPwd.TransformationMethod = null;
            // Puts the caret back at the end after the transformation changes.
            m_txtPwd.SetSelection(m_txtPwd.Text.Length);
        }

        private async void _Handle_BtnLogin_Click(object sender, EventArgs e)
        {
			// Clears earlier perf events so the log covers only this login attempt.
			PerfEvents.Clear();

			PerfEvents.Add(typeof(LoginActivity).FullName + "._Handle_BtnLogin_Click");

            var usr = m_txtUsr.Text.Trim();
            var pwd = m_txtPwd.Text.Trim();

            // The token source is handed to the wait dialog; when its token is cancelled, the
            // workflow's TaskCanceledException is caught below and shown as a cancelled-by-user
            // message.
            var cancelToken = new CancellationTokenSource();
            using (System.IDisposable d = MessageBox.Value.ShowWait(this, cancelToken))
            {
                // Disables the inputs now and re-enables them when the block exits, including the
                // early returns and any exception. Being nested inside the wait dialog's using,
                // the inputs are re-enabled before the dialog is disposed.
                using(DisposableAction.Create(() => { _EnableControls(false); }, () => { _EnableControls(true); }))
                {
                    //Check username and password
                    if (usr.IsNullOrBlank())
                    {
                        MessageBox.Value.ShowInfo(this, Resources.GetText(Resource.String.Login_CredMissingErr_Message_), null);
                        return;
                    }
                    // Both values were trimmed, so input made only of whitespace counts as
                    // missing, and the workflow is not called.
                    if (pwd.IsNullOrBlank())
                    {
                        MessageBox.Value.ShowInfo(this, Resources.GetText(Resource.String.Login_PwdMissingErr_Message_), null);
                        return;
                    }

                    //Get version App to authenticate
                    var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                    // The executing assembly's version is passed to the workflow with the
                    // credentials and a fixed string argument.
                    var version = assembly.GetName().Version;

                    try
                    {
                        //Execute login workflow
                        var workflowResult = await LoginWorkflow._.Login(usr, pwd, version, "com.calvidex.syvononet", cancelToken.Token);
                        Logger.WriteDebug("LoginWorkflow returned: " + workflowResult);

                        // If PrivacyUserActivity.CheckIfStartMe returns true, this activity
                        // finishes before the workflow result is examined, so no other navigation
                        // or message follows.
                        if (PrivacyUserActivity.CheckIfStartMe(this))
                        {
                            this.Finish();
                            return;
                        }

                        // The authentication failures show a message and keep this screen open for
                        // another try; the other listed results navigate away.
                        switch (workflowResult.Result)
                        {
                            case eLoginWorkflowResult.AuthenticationFailed_OldPassword:
                                MessageBox.Value.ShowInfo(this, Resources.GetText(Resource.String.Login_ExpiredPwdErr_Message_), null);
                                return;
                            case eLoginWorkflowResult.AuthenticationFailed:
                            case eLoginWorkflowResult.AuthFailed:
                                MessageBox.Value.ShowInfo(this, Resources.GetText(Resource.String.Login_WrongCred_Message_), null);
                                return;
                            // Both Wi-Fi wizard results, and a UserIsCat result, start the same
                            // landing page and finish this screen.
                            case eLoginWorkflowResult.InvokeWiFiWizard_SoftAp:
                                WifiCfgLandingPageActivity.StartMe(this);
                                Finish();
                                return;
                            case eLoginWorkflowResult.InvokeWiFiWizard_MyAp:
                            case eLoginWorkflowResult.UserIsCat: // the landing page has its own layout for a technical assistance user
                                WifiCfgLandingPageActivity.StartMe(this);
                                Finish();
                                return;
                            // Missing gateway or plant, communication, server or bus error, and
                            // unavailable setting or zone all share the server-error screen.
                            case eLoginWorkflowResult.NoGateway:
                            case eLoginWorkflowResult.NoPlants:
                            case eLoginWorkflowResult.CommunicationError:
                            case eLoginWorkflowResult.ServerError:
                            case eLoginWorkflowResult.BusAccessError:
                            case eLoginWorkflowResult.SettingParameterUnavailable:
                            case eLoginWorkflowResult.NoZones:
                                CommunicationErrorActivity.StartMe(this, workflowResult.GatewayId, workflowResult.GatewaySerial,
                                    CommunicationErrorActivity.eErrorType.ServerError);
                                Finish();
                                return;
                            // The two 48-hour offline results share the Offline48H error type,
                            // while the plain offline results below use Offline.
                            case eLoginWorkflowResult.CriticalOffline48:
                            case eLoginWorkflowResult.GatewayOffline48h:
                                CommunicationErrorActivity.StartMe(this, workflowResult.GatewayId, workflowResult.GatewaySerial,
                                    CommunicationErrorActivity.eErrorType.Offline48H);
                                Finish();
                                return;
                            case eLoginWorkflowResult.Offline:
                            case eLoginWorkflowResult.GatewayOffline:
                                CommunicationErrorActivity.StartMe(this, workflowResult.GatewayId, workflowResult.GatewaySerial,
                                    CommunicationErrorActivity.eErrorType.Offline);
                                Finish(); 
                                return;
                            // The guide (demo, first log in) is opened without finishing this screen,
                            // so Back returns to sign-in.
                            case eLoginWorkflowResult.DemoNotReady:
                            case eLoginWorkflowResult.ShowGuide:
                                GuideActivity.StartMe(this, AppState._.CurrentGatewayId, true);
                                return;
                            // The home screen is pre-initialized for the gateway, and that is
                            // awaited before it starts. This screen is not finished here, and
                            // leaving the switch re-enables the inputs.
                            case eLoginWorkflowResult.Success:
                                await HomeActivity.PreInitialize(workflowResult.GatewayId);
                                HomeActivity.StartMe((Android.App.Activity) this, workflowResult.GatewayId);

                                break;

                            default:
                                // Any result not listed here throws, and the general catch below
                                // turns that into the generic error message plus an exception
                                // report.
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                    catch (TaskCanceledException)
                    {
                        MessageBox.Value.ShowInfo(this, Resources.GetText(Resource.String.LoginActivity_CancelledByUser), null);
                    }
                    catch (Communications.InternetUnreachableException)
                    {
                        MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.Login_Exception_Internet_Unreachable), null);
                    }
                    catch (Exception ex)
                    {
						MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.LoginActivity_GenericError), null);
                        // Reports the failure with the workflow as the diagnosable object; the as
                        // cast passes null when the workflow does not implement
                        // IDiagnosableObject.
                        MyApplication.SignalUnhandledException(new UnhandledException(LoginWorkflow._ as IDiagnosableObject, ex));
                    }
                }
            }
        }

        /// <summary>
        /// Opens the sign-in screen from another activity. ClearTop with SingleTop reuses a
        /// LoginActivity already in the task and clears the activities above it, instead of
        /// stacking a new instance. A null context fails the precondition check.
        /// </summary>
        public static void StartMe(Android.App.Activity context)
        {
            Check.That<PreCondition>().WithId("191010105436").IsNotNull(context);

            var intent = new Intent(context, typeof(LoginActivity));
            intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);

            context.StartActivity(intent);
        }

        #endregion
    }
}
