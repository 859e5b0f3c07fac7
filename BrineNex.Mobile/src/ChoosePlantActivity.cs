/*
 * Lists up to ten of the stored plants as buttons and finishes the login for the one the user
 * taps. The screen title depends on the boolean extra that Start puts on the intent. Each button's
 * Tag holds its plant's gateway id, and the click handler passes that id to
 * LoginWorkflow.CompleteLogin while a cancellable wait dialog is shown. On success,
 * _ManageBlockingError runs first and then MainActivity is started on a fresh task. Every other
 * outcome, and the two caught exceptions, only show a message and leave the user on this screen.
 */
#region Using Directives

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
using Android.Widget;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

#endregion

namespace BrineNex.Mobile
{
    /// <summary>
    /// The activity is locked to portrait and uses the default theme.
    /// </summary>
    [Activity(Theme = "@style/Theme.Default", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ChoosePlantActivity : FragmentActivityBase
    {
        // Properties -----------------------------------------------------------
        #region [DataMembers]
        private static class IntentKeys
        {
            // Constants
            public const string FromLogin = "fromLogin";
        }
        #endregion

        /// <summary>
        /// This limit sets both the list capacity and how many plants are taken from the database,
        /// and it matches the ten button ids in the layout. With twelve stored plants, only the
        /// first ten returned by All() get a button.
        /// </summary>
        private const int k_maxNumberOfPlant = 10;

        #region [AD_Hoc Dependencies]
        [Inject] public IDatabase Database { get; set; }

        [Inject] public ILoginWorkflow LoginWorkflow { get; set; }
        #endregion

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // A missing extra reads as false, so the edit-home title is used.
            var fromLogin = Intent.GetBooleanExtra(IntentKeys.FromLogin, false);
            var title = fromLogin ? Resources.GetString(Resource.String.chooseYourHouseTitle) : Resources.GetString(Resource.String.editHome);

            SetContentView(Resource.Layout.ChoosePlantView);
            _SetToolbarAsActionBar();
            SupportActionBar.Title = title;

            // The list follows the id order, so plant i ends up on button btnPlant(i+1).
            var buttons = new List<Button>(k_maxNumberOfPlant);
            var btnPlant1 = FindViewById<Button>(Resource.Id.btnPlant1);
            var btnPlant2 = FindViewById<Button>(Resource.Id.btnPlant2);
            var btnPlant3 = FindViewById<Button>(Resource.Id.btnPlant3);
            var btnPlant4 = FindViewById<Button>(Resource.Id.btnPlant4);
            var btnPlant5 = FindViewById<Button>(Resource.Id.btnPlant5);
            var btnPlant6 = FindViewById<Button>(Resource.Id.btnPlant6);
            var btnPlant7 = FindViewById<Button>(Resource.Id.btnPlant7);
            var btnPlant8 = FindViewById<Button>(Resource.Id.btnPlant8);
            var btnPlant9 = FindViewById<Button>(Resource.Id.btnPlant9);
            var btnPlant10 = FindViewById<Button>(Resource.Id.btnPlant10);
            buttons.Add(btnPlant1);
            buttons.Add(btnPlant2);
            buttons.Add(btnPlant3);
            buttons.Add(btnPlant4);
            buttons.Add(btnPlant5);
            buttons.Add(btnPlant6);
            buttons.Add(btnPlant7);
            buttons.Add(btnPlant8);
            buttons.Add(btnPlant9);
            buttons.Add(btnPlant10);
            FontManager.Current.SetTypeface(btnPlant1);
            FontManager.Current.SetTypeface(btnPlant2);
            FontManager.Current.SetTypeface(btnPlant3);
            FontManager.Current.SetTypeface(btnPlant4);
            FontManager.Current.SetTypeface(btnPlant5);
            FontManager.Current.SetTypeface(btnPlant6);
            FontManager.Current.SetTypeface(btnPlant7);
            FontManager.Current.SetTypeface(btnPlant8);
            FontManager.Current.SetTypeface(btnPlant9);
            FontManager.Current.SetTypeface(btnPlant10);

            // Every button is hidden first so that only buttons bound to a plant become visible.
            // For example, with 3 plants, buttons 1–3 are shown and buttons 4–10 stay Gone.
            buttons.Each((Button b) => { b.Visibility = ViewStates.Gone; });

            // Take keeps plants.Length at ten or below, which keeps buttons[i] in range in the
            // loop below.
            Plant[] plants = Database.Plants.All().Take(k_maxNumberOfPlant).ToArray();
            // valorizzo quelli disponibili
            for (int i = 0; i < plants.Length; i++)
            {
                Button btn = buttons[i];
                Plant plant = plants[i];
                // The gateway id stored here is read back by the click handler through
                // Tag.ToString().
                btn.Tag = plant.GatewayId;
                btn.Visibility = ViewStates.Visible;
                btn.Text = plant.NameOrDefault();
            }
            // azioni
            buttons.Each((btn) =>
            {
                // The handler is declared inside the lambda so that it captures its own btn and
                // therefore its own Tag. Because it is async void, anything not caught below
                // escapes the handler.
                async void onClick(object sender, EventArgs args)
                {
                    // The same source is given to the wait dialog and its token to CompleteLogin.
                    // Both are disposed, and the dialog is closed, when the handler leaves this
                    // block.
                    using (var cancelSource = new CancellationTokenSource())
                    using (this.MessageBox.Value.ShowWait(this, cancelSource))
                    {
                        try
                        {
                            var loginResult = await this.LoginWorkflow.CompleteLogin(btn.Tag.ToString(), cancelSource.Token);

                            switch (loginResult.Result)
                            {
                                case eLoginWorkflowResult.Success:
                                    // This runs before MainActivity is started. It looks up the
                                    // blocking error under the gateway id held in AppState at this
                                    // point.
                                    _ManageBlockingError();

                                    // passo alla Home
                                    var nextActivity = new Intent(this, typeof(MainActivity));
                                    // NewTask combined with ClearTask empties the back stack, so
                                    // pressing back from the home screen does not return here.
                                    nextActivity.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                                    StartActivity(nextActivity);
                                    break;

                                case eLoginWorkflowResult.NoPlantFound:
                                    MessageBox.Value.ShowInfo(this, Resources.GetText(Resource.String.infoPlantNotFound));
                                    break;

                                // A Cancelled result is reported as a communication error. A
                                // TaskCanceledException, handled below, is reported as a
                                // cancellation instead.
                                case eLoginWorkflowResult.Cancelled:
                                    MessageBox.Value.ShowError(this, Resources.GetText(Resource.String.errCommunication));
                                    break;

                                case eLoginWorkflowResult.InternetIsNotReachable:
                                    MessageBox.Value.ShowError(this, Resources.GetText(Resource.String.errClientFault));
                                    break;

                                default:
                                    // Neither catch clause handles this exception.
                                    throw new ArgumentOutOfRangeException();
                            }
                        }
                        catch (TaskCanceledException)
                        {
                            // This covers cancellation that surfaces as an exception from the
                            // awaited call, for example after the token was cancelled.
                            MessageBox.Value.ShowInfo(this, Resources.GetText(Resource.String.infoCommunicationWasCancelled));
                        }
                        catch (Communications.InternetUnreachableException)
                        {
                            MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.errClientNetworkFault));
                        }
                    }
                }

                btn.Click += onClick;
            });
        }

        /// <summary>
        /// Takes the first stored blocking error for the current gateway, if there is one. It
        /// builds an ErrorPageActivity intent carrying the gateway id, description and fault code.
        /// That intent is sent to MainActivity as a StartActivityMessage, so MainActivity opens the
        /// error page rather than this activity. With no blocking error, the method does nothing.
        /// </summary>
        void _ManageBlockingError()
        {
            var blockingError = Database.BlockingErrors.Where(AppState.Value.CurrentGatewayId).FirstOrDefault();
            if (blockingError != null)
            {
                var errorViewActivityIntent = new Intent(this, typeof(ErrorPageActivity));
                errorViewActivityIntent.PutExtra("GatewayId", blockingError.GatewayId);
                errorViewActivityIntent.PutExtra("Description", blockingError.ErrorDescription);
                errorViewActivityIntent.PutExtra("FaultCode", blockingError.FaultCode);

                ActivityManager.Value.SendMessage<MainActivity>(new StartActivityMessage(errorViewActivityIntent));
            }
        }

        /// <summary>
        /// Entry point for opening this screen. The fromLogin flag chooses the title shown in
        /// OnCreate.
        /// </summary>
        public static void Start(Activity context, bool fromLogin)
        {
            // A null context fails this precondition check, which carries the given id.
            Check.That<PreCondition>().WithId("160512153238").IsNotNull(context);

            var intent = new Intent(context, typeof(ChoosePlantActivity));
            intent.PutExtra(IntentKeys.FromLogin, fromLogin);

            context.StartActivity(intent);
        }
    }
}
