/*
 * Lets the user view and edit consumption cost settings for the current gateway: currency, gas
 * type, gas energy unit, gas cost and electricity cost. Values live in a
 * ConsumptionSettingsViewModel; a binding list pushes model changes into the views, and
 * OnPropertyChanged feeds it from the model on the UI thread. Pickers open a RadioButtonActivity
 * and write the choice back into the model, while cost text is parsed into the model only when
 * Confirm runs the Save command. Save's Running flag drives a wait popup and closes the screen on
 * success. Going back returns a boolean extra telling the caller whether the stored settings hold
 * the costs this plant needs.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Consumptions;
using BrineNex.Mobile.Infrastructure;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
namespace BrineNex.Mobile.Reports
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppThemeCaret")]
    public class ConsumptionSettingsActivity : FragmentActivityBase<ConsumptionActivity.MyState>, IPropertyChangedListener
    {
        #region members
        /// <summary>
        /// Single model instance for the activity's life; m_bindingList is built from it in
        /// OnCreate, so the binding list must not be used before OnCreate runs.
        /// </summary>
        private readonly ConsumptionSettingsViewModel m_model = new ConsumptionSettingsViewModel();
        private UIBindingList<ConsumptionSettingsViewModel> m_bindingList;

        #region dialogs
        /// <summary>
        /// Holds the wait popup while Save is running and is null otherwise; _Handle_Save_Running
        /// uses the null check to finish only after a popup it opened has closed.
        /// </summary>
        private IDisposable m_waitPopup;

        #endregion
        #endregion

        #region properties

        public override string ScreenName => this.ScreenClassName._.ConsumptionSettings;

        protected override bool _CheckBlockingErrorsOnStart => false;

        public readonly Injectable<IGasTypeTextProvider> GasTypeTextProvider = new Injectable<IGasTypeTextProvider>();

        /// <summary>
        /// Extra key under which a boolean result is returned to the caller in OnBackPressed.
        /// </summary>
        public class ResultIntentKey
        {
            public static string Result => "Result";
        }
        #endregion

        #region activity events

        /// <summary>
        /// With unsaved edits, the user is asked to confirm and, if they do, leaves with Result
        /// false. Otherwise the result reflects the stored settings, not the edits on screen.
        /// </summary>
        public override void OnBackPressed()
        {
            var gatewayId = this.AppState._.CurrentGatewayId;
            var plantFeatures = this.Database._.PlantFeatures.Get(gatewayId);
            var savedSettings = this.Database._.ConsumptionSettings.TryGet(plantFeatures.GatewayId);

            // Only reached when stored settings exist, because _CheckSavedChanges returns false
            // for null; with no stored row the user leaves without a prompt and the result is
            // false.
            if (_CheckSavedChanges(savedSettings))
            {
                this.MessageBox._.ShowConfirm(
                    this,
                    GetString(Resource.String.Message_SaveApplyPopupBody_Generic),
                    () =>
                    {
                        var backIntent = new Intent();
                        backIntent.PutExtra(ResultIntentKey.Result, false);
                        this.SetResult(Result.Ok, backIntent);
                        base.OnBackPressed();
                    });

                // Returning here leaves the screen open until the user confirms; cancelling the
                // prompt keeps them on it.
                return;
            }

            var savedResult = false;
            if (savedSettings != null)
            {
                // The required costs depend on the plant type: a hybrid needs both electricity and
                // gas cost, a heat pump only electricity cost, and anything else only gas cost.
                // For example, a heat pump plant with ElectricityCost 0.25 and GasCost null
                // returns true.
                if (HpCascadeHelper.IsHybridSystemForConsumptions(plantFeatures))
                {
                    savedResult = savedSettings.ElectricityCost != null && savedSettings.GasCost != null;
                }
                else if (HpCascadeHelper.IsHpSystemForConsumptions(plantFeatures))
                {
                    savedResult = savedSettings.ElectricityCost != null;
                }
                else
                {
                    savedResult = savedSettings.GasCost != null;
                }
            }

            var resultIntent = new Intent();
            resultIntent.PutExtra(ResultIntentKey.Result, savedResult);
            this.SetResult(Result.Ok, resultIntent);
            base.OnBackPressed();
        }


        /// <summary>
        /// Compares the five edited model fields with the stored row; any difference counts as an
        /// unsaved change.
        /// </summary>
        private bool _CheckSavedChanges(ConsumptionSettings settings)
        {
            if (settings == null)
            {
                return false;
            }

            return settings.GasEnergyUnit != m_model.GasEnergyUnit.Value ||
                settings.Currency != m_model.Currency.Value ||
                settings.GasType != m_model.GasType.Value ||
                settings.ElectricityCost != m_model.ElectricityCost.Value ||
                settings.GasCost != m_model.GasCost.Value;
        }


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ConsumptionSettingsActivity);
            _SetToolbarAsActionBar();
            _SetActionBarTitle(GetString(Resource.String.Consumption_Settings_Title));

            // Each binding maps one model property to a view update. Visibility bindings show or
            // hide whole rows, so cost fields hidden for this plant type are also skipped on
            // Confirm.
            m_bindingList = m_model.BindingList(this);
            m_bindingList
                .Binding(x => x.GasType.IsVisible)
                .ToUIElement(x => LytGasType.VisibleOrGone(x))
                .Add();

            m_bindingList
                .Binding(x => x.GasEnergyUnit.IsVisible)
                .ToUIElement(x => LytGasUnit.VisibleOrGone(x))
                .Add();

            m_bindingList
                .Binding(x => x.GasCost.IsVisible)
                .ToUIElement(x => LytGasCost.VisibleOrGone(x))
                .Add();

            m_bindingList
                .Binding(x => x.ElectricityCost.IsVisible)
                .ToUIElement(x => LytEnergyCost.VisibleOrGone(x))
                .Add();

            m_bindingList
                .Binding(x => x.Currency)
                .ToUIElement(x => TxtCurrencyName.Text = CurrencyHelper.GetCurrencySymbol(x))
                .Add();

            m_bindingList
                .Binding(x => x.GasType)
                .ToUIElement(x => TxtGasType.Text = this.GasTypeTextProvider._.TextFor(x))
                .Add();

            m_bindingList
                .Binding(x => x.GasEnergyUnit)
                .ToUIElement(x => TxtGasUnity.Text = this.GasTypeTextProvider._.GasEnergyUnit(x))
                .Add();

            // Cost text is written with the double's default ToString, so a null cost shows an
            // empty field.
            m_bindingList
                .Binding(x => x.ElectricityCost)
                .ToUIElement(x => TxtEnergyCost.Text = x.ToString())
                .Add();

            m_bindingList
                .Binding(x => x.GasCost)
                .ToUIElement(x => TxtGasCost.Text = x.ToString())
                .Add();

            // Save's Running flag is bound so the wait popup opens and closes with the command.
            m_bindingList
                .Binding(x => x.Save.Running)
                .ToUIElement(_Handle_Save_Running)
                .Add();

            LytCurrencyName.Click += _Handle_LytCurrencyName_Click;
            LytGasType.Click += _Handle_LytGasType_Click;
            LytGasUnit.Click += _Handle_LytGasUnit_Click;
            BtnConfirm.Click += _Handle_BtnConfirm_Click;

            // Text watchers are attached after the bindings so the separator fix-up also runs on
            // text set by the ElectricityCost and GasCost bindings.
            this.TxtEnergyCost.AfterTextChanged += _Handle_TxtEnergyCost_AfterTextChanged;
            this.TxtGasCost.AfterTextChanged += _Handle_TxtGasCost_AfterTextChanged;
        }

        private void _Handle_TxtGasCost_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            // The handler is detached while it runs, because setting Text inside
            // _ManageDecimalSeparatorCharacter would raise AfterTextChanged again and re-enter
            // this method.
            TxtGasCost.AfterTextChanged -= _Handle_TxtGasCost_AfterTextChanged;
            _ManageDecimalSeparatorCharacter(TxtGasCost);
            TxtGasCost.AfterTextChanged += _Handle_TxtGasCost_AfterTextChanged;
        }

        private void _Handle_TxtEnergyCost_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            TxtEnergyCost.AfterTextChanged -= _Handle_TxtEnergyCost_AfterTextChanged;
            _ManageDecimalSeparatorCharacter(TxtEnergyCost);
            TxtEnergyCost.AfterTextChanged += _Handle_TxtEnergyCost_AfterTextChanged;
        }

        /// <summary>
        /// Rewrites the other separator into the one the current culture uses for currency. With
        /// "." as separator, typing "1,5" becomes "1.5". Only one character is swapped for another,
        /// so the length is unchanged and the saved cursor position is still valid.
        /// </summary>
        private void _ManageDecimalSeparatorCharacter (EditText editText)
        {
            var selStart = editText.SelectionStart;

            if (SystemCulture.Current.NumberFormat.CurrencyDecimalSeparator == ".")
            {
                if (editText.Text.Contains(","))
                {
                    editText.Text = editText.Text.Replace(",", ".");
                    editText.SetSelection(selStart);
                }
            }
            else
            {
                if (editText.Text.Contains("."))
                {
                    editText.Text = editText.Text.Replace(".", ",");
                    editText.SetSelection(selStart);
                }
            }
        }

        /// <summary>
        /// On true, the popup is shown with the Save command itself. On false, the popup is
        /// disposed; if Save reported an error the screen stays open so the user can see it,
        /// otherwise the activity finishes.
        /// </summary>
        private void _Handle_Save_Running(bool x)
        {
            if (x)
            {
                this.m_waitPopup = this.MessageBox._.ShowWait(this, m_model.Save, Resources.GetString(Resource.String.Core_ServerRequestWaitPopupText));
            }
            else
            {
                // A false value with no popup, such as the initial binding refresh, does nothing.
                if (this.m_waitPopup != null)
                {
                    this.m_waitPopup.Dispose();
                    this.m_waitPopup = null;

                    if (!m_model.Save.ErrorText.Value.IsNullOrBlank())
                    {
                        return;
                    }

                    Finish();
                }
            }
        }


        /// <summary>
        /// Cost fields are copied into the model only here and only when their row is visible.
        /// Empty or unparseable text stores null rather than failing; for example, "abc" gives
        /// GasCost null.
        /// </summary>
        void _Handle_BtnConfirm_Click(object sender, EventArgs e)
        {
            if (m_model.GasCost.IsVisible)
            {
                m_model.GasCost.Value = !double.TryParse(TxtGasCost.Text, out double gasCost) ? (double?)null : gasCost;
            }

            if (m_model.ElectricityCost.IsVisible)
            {
                m_model.ElectricityCost.Value = !double.TryParse(TxtEnergyCost.Text, out double energyCost) ? (double?)null : energyCost;
            }

            m_model.Save.Execute();
        }

        /// <summary>
        /// The current value, cast to int, preselects an item in the picker. A cancelled picker
        /// leaves the model unchanged.
        /// </summary>
        void _Handle_LytGasUnit_Click(object sender, EventArgs e)
        {
            var items = m_model.GasEnergyUnitOptions.Value.Select(x => new RadioButtonActivity.Item(x)).ToList();
            var intent = RadioButtonActivity.BuildIntent(this, GetString(Resource.String.ConsumptionSettingsActivity_Ad_GasEnergyUnit_Title), string.Empty, items, (int)m_model.GasEnergyUnit.Value, accessibilityPrefix: "gas-unit-measure-");
            this.MyStartActivityForResult(intent, (result, intentRes, argRes) =>
            {
                if (result != Result.Ok)
                {
                    return;
                }

                // A missing extra reads as -1 and is cast to the enum as is.
                var selectedItem = (eGasEnergyUnit)intentRes.GetIntExtra(RadioButtonActivity.ResultIntentKey.Result, -1);
                // IsDirty is combined with "|", so once it is true it stays true; it becomes true
                // only when the picked unit differs from the current one.
                m_model.IsDirty.Value = m_model.IsDirty | selectedItem != m_model.GasEnergyUnit.Value;
                m_model.GasEnergyUnit.Value = selectedItem;
            });
        }

        /// <summary>
        /// Same flow as the gas unit picker, applied to the gas type.
        /// </summary>
        private void _Handle_LytGasType_Click(object sender, EventArgs e)
        {
            var items = m_model.GasTypeOptions.Value.Select(x => new RadioButtonActivity.Item(x)).ToList();
            var intent = RadioButtonActivity.BuildIntent(this, Resources.GetString(Resource.String.ConsumptionSettingsActivity_Ad_GasType_Title), string.Empty, items, (int)m_model.GasType.Value, accessibilityPrefix: "gas-type-");
            this.MyStartActivityForResult(intent, (result, intentRes, argRes) =>
            {
                if (result != Result.Ok)
                {
                    return;
                }

                var selectedItem = (eGasType)intentRes.GetIntExtra(RadioButtonActivity.ResultIntentKey.Result, -1);
                m_model.IsDirty.Value = m_model.IsDirty | selectedItem != m_model.GasType.Value;
                m_model.GasType.Value = selectedItem;
            });
        }

        /// <summary>
        /// Same flow as the gas unit picker, applied to the currency.
        /// </summary>
        void _Handle_LytCurrencyName_Click(object sender, EventArgs e)
        {
            var items = m_model.CurrencyOptions.Value.Select(x => new RadioButtonActivity.Item(x)).ToList();
            var intent = RadioButtonActivity.BuildIntent(this, Resources.GetString(Resource.String.ConsumptionSettingsActivity_Ad_Currency_Title), string.Empty, items, (int)m_model.Currency.Value, accessibilityPrefix: "choice-currency-");
            this.MyStartActivityForResult(intent, (result, intentRes, argRes) =>
            {
                if (result != Result.Ok)
                {
                    return;
                }

                var selectedItem = (eCurrency)intentRes.GetIntExtra(RadioButtonActivity.ResultIntentKey.Result, -1);
                m_model.IsDirty.Value = m_model.IsDirty | selectedItem != m_model.Currency.Value;
                m_model.Currency.Value = selectedItem;
            });
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Database listening is paired with OnStop so the model only reacts to database events
            // while the screen is visible. The UI is then refreshed to reflect any changes made
            // while it was stopped.
            m_model.StartListeningDbEvents();
            m_bindingList.RefreshUI();

            //// Alla prima visualizzazione della schermata eseguo la synchronize.
            if (!_State.RunOnce)
            {
                // The flag is set before the call, so the sync is requested at most once for this
                // state object even if it later fails.
                _State.RunOnce = true;
                m_model.SynchronizeDataWithBackend();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            // Stops the database listening begun in OnStart.
            m_model.StopListeningDbEvents();
        }
        #endregion

        #region implementations - Events

        /// <summary>
        /// Model notifications may come from other threads, so UI updates and message popups are
        /// marshalled to the UI thread first.
        /// </summary>
        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            this.RunOnUiThreadIfRequired(() =>
            {
                m_bindingList.PropagateModelChangesToUI(sender, propertyName);
                MessageBoxHelper.EventuallyShowMessage(this.MessageBox.Value, this, sender, propertyName);
            });
        }
        #endregion
        #region public methods

        public static void StartMe(Context context)
        {
            var intent = new Intent(context, typeof(ConsumptionSettingsActivity));
            // ClearTop means that if this activity is already in the task, the activities above it
            // are closed instead of a second copy being stacked.
            intent.AddFlags(ActivityFlags.ClearTop);
            context.StartActivity(intent);
        }
        #endregion
        #region myViewFinder
        /// <summary>
        /// Each view accessor calls FindViewById on every access, so they return views only after
        /// SetContentView in OnCreate.
        /// </summary>
        public ViewGroup LytCurrencyName => FindViewById<ViewGroup>(Resource.Id.LytCurrencyName);
        public ViewGroup LytGasType => FindViewById<ViewGroup>(Resource.Id.LytGasType);
        public ViewGroup LytGasUnit => FindViewById<ViewGroup>(Resource.Id.LytGasUnit);
        public ViewGroup LytGasCost => FindViewById<ViewGroup>(Resource.Id.LytGasCost);
        public ViewGroup LytEnergyCost => FindViewById<ViewGroup>(Resource.Id.LytEnergyCost);

        public TextView TxtCurrencyName => FindViewById<TextView>(Resource.Id.TxtCurrencyName);
        public TextView TxtGasType => FindViewById<TextView>(Resource.Id.TxtGasType);
        public TextView TxtGasUnity => FindViewById<TextView>(Resource.Id.TxtGasUnity);
        public EditText TxtEnergyCost => FindViewById<EditText>(Resource.Id.TxtEnergyCost);
        public EditText TxtGasCost => FindViewById<EditText>(Resource.Id.TxtGasCost);
        public Button BtnConfirm => FindViewById<Button>(Resource.Id.BtnConfirm);

        #endregion

        /// <summary>
        /// Per-screen state holding only the flag that stops OnStart from repeating the backend
        /// sync.
        /// </summary>
        public class MyState
        {
            public bool RunOnce { get; set;}
        }
    }
}
