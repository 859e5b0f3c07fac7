/*
 * Shows a portrait Android screen for reading and editing heating settings, backed by a view model
 * that loads and saves them. OnCreate builds a binding list that connects view-model properties to
 * rows, text views, switches and spinners. Visibility bindings show or hide each row, and two-way
 * bindings copy widget state back whenever PropagateUIChangesToModel runs. Changes in the view
 * model arrive through OnPropertyChanged and are applied on the UI thread. Numeric values are
 * edited in a separate popup activity started for a result, and Save pushes the UI into the model
 * before executing the view model's Save command.
 */
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.RaldetraDiagnostics;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.RaldetraDiagnostics
{
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class RaldetraBoilerSettingsActivity
        : FragmentActivityBase,
          IPropertyChangedListener
    {
        /// <summary>
        /// Each activity instance owns its own view model. Loading starts in OnStart, not at
        /// construction.
        /// </summary>
        private readonly RaldetraBoilerSettingsViewModel ViewModel = new RaldetraBoilerSettingsViewModel();

        /// <summary>
        /// Holds the handle of the wait popup currently on screen. The IsLoading and IsSaving
        /// bindings share it, and whichever one turns false disposes it and clears it.
        /// </summary>
        private IDisposable m_waitPopup;
        private UIBindingList<RaldetraBoilerSettingsViewModel> m_bindingList;
        /// <summary>
        /// Supplies the token that the wait popups and the Save command receive. The IsLoading
        /// binding replaces it on every change, and the save handler replaces it just before
        /// Execute.
        /// </summary>
        private CancellationTokenSource m_cancelTokenSource;

        #region UI-element accessors
        // Common
        public LinearLayout ChMaxSetPointLayout { get { return FindViewById<LinearLayout>(Resource.Id.CHMaxSetPointLayout); } }
        /// <summary>
        /// Every accessor looks its view up again with FindViewById on each read, with no caching,
        /// so none of them can be used before SetContentView in OnCreate.
        /// </summary>
        public LinearLayout DhwSetTempLayout { get { return FindViewById<LinearLayout>(Resource.Id.DHWSetTempLayout); } }
        // Antilegionella
        public LinearLayout AntilegionellaLayout { get { return FindViewById<LinearLayout>(Resource.Id.AntilegionellaLayout); } }
        public LinearLayout AntilegionellaFreqLayout { get { return FindViewById<LinearLayout>(Resource.Id.AntilegionellaFreqLayout); } }
        private LinearLayout AntilegionellaTempLayout { get { return FindViewById<LinearLayout>(Resource.Id.AntilegionellaTempLayout); } }
        public TextView TxtChMaxSetPointValue { get { return FindViewById<TextView>(Resource.Id.txtChMaxSetPointValue); } }
        public TextView TxtChMaxSetPointUnit { get { return FindViewById<TextView>(Resource.Id.txtChMaxSetPointUnit); } }
        public TextView TxtDhwSetTempValue { get { return FindViewById<TextView>(Resource.Id.txtDhwSetTempValue); } }
        public TextView TxtDhwSetTempUnit { get { return FindViewById<TextView>(Resource.Id.txtDhwSetTempUnit); } }
        public TextView TxtAntilegionellaFreqValue { get { return FindViewById<TextView>(Resource.Id.txtAntilegionellaFreqValue); } }
        public TextView TxtAntilegionellaFreqtUnit { get { return FindViewById<TextView>(Resource.Id.txtAntilegionellaFreqUnit); } }
        private TextView TxtAntilegionellaTempValue { get { return FindViewById<TextView>(Resource.Id.txtAntilegionellaTempValue); } }
        public TextView TxtAntilegionellaTempUnit { get { return FindViewById<TextView>(Resource.Id.txtAntilegionellaTempUnit); } }
        public Switch SwitchAntilegionella { get { return FindViewById<Switch>(Resource.Id.switchAntilegionella); } }
        // Hybrid specific
        public LinearLayout HybridModeLayout { get { return FindViewById<LinearLayout>(Resource.Id.HybridModeLayout); } }
        public TextView TxtHybridModePrompt { get { return FindViewById<TextView>(Resource.Id.txtHybridModePrompt); } }
        public Spinner SpHybridMode { get { return FindViewById<Spinner>(Resource.Id.spHybridMode); } }
        // Heat-pump specific
        public LinearLayout DhwModeLayout { get { return FindViewById<LinearLayout>(Resource.Id.DHWModeLayout); } }
        public TextView TxtDhwModePrompt { get { return FindViewById<TextView>(Resource.Id.txtDhwModePrompt); } }
        public Spinner SpDhwMode { get { return FindViewById<Spinner>(Resource.Id.spDhwMode); } }
        public LinearLayout GreenModeLayout { get { return FindViewById<LinearLayout>(Resource.Id.GreenModeLayout); } }
        public TextView TxtGreenModePrompt { get { return FindViewById<TextView>(Resource.Id.txtGreenModePrompt); } }
        public Switch SwitchGreenMode { get { return FindViewById<Switch>(Resource.Id.switchGreenMode); } }
        public LinearLayout QuietModeLayout { get { return FindViewById<LinearLayout>(Resource.Id.QuietModeLayout); } }
        public TextView TxtQuietModePrompt { get { return FindViewById<TextView>(Resource.Id.txtQuietModePrompt); } }
        public Switch SwitchQuietMode { get { return FindViewById<Switch>(Resource.Id.switchQuietMode); } }
        public LinearLayout DhwBoostLayout { get { return FindViewById<LinearLayout>(Resource.Id.DHWBoostLayout); } }
        public TextView TxtDhwBoostPrompt { get { return FindViewById<TextView>(Resource.Id.txtDhwBoostPrompt); } }
        public Switch SwitchDhwBoost { get { return FindViewById<Switch>(Resource.Id.switchDhwBoost); } }
        public LinearLayout TankChargeModeLayout { get { return FindViewById<LinearLayout>(Resource.Id.TankChargeModeLayout); } }
        public TextView TxtTankChargeModePrompt { get { return FindViewById<TextView>(Resource.Id.txtTankChargeModePrompt); } }
        public Spinner SpTankChargeMode { get { return FindViewById<Spinner>(Resource.Id.spTankChargeMode); } }
        public Button BtnSave { get { return FindViewById<Button>(Resource.Id.btnSave); } }
        #endregion

        /// <summary>
        /// Order matters here: the layout must be set before any accessor is read, and the bindings
        /// are registered before the click and change handlers are attached.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.__RaldetraBoilerSettings);
            this._SetToolbarAsActionBar(true);
            // Reads the plant features for the current gateway. Hybrid and heat-pump plants get
            // the specific screen title, and every other plant gets the generic settings title.
            var plantFeatures = Database._.PlantFeatures.Get(AppState._.CurrentGatewayId);
            if (plantFeatures.IsHybridSystem || plantFeatures.IsHpSystem)
                this._SetActionBarTitle(Resources.GetString(Resource.String.screentitle_RaldetraBoilerSettings));
            else this._SetActionBarTitle(Resources.GetString(Resource.String.screentitle_Settings));

            // Underlines the four numeric values that open the numeric popup when tapped, through
            // the click handlers attached at the end of OnCreate.
            TxtChMaxSetPointValue.PaintFlags = PaintFlags.UnderlineText;
            TxtDhwSetTempValue.PaintFlags = PaintFlags.UnderlineText;
            TxtAntilegionellaFreqValue.PaintFlags = PaintFlags.UnderlineText;
            TxtAntilegionellaTempValue.PaintFlags = PaintFlags.UnderlineText;

            // The activity passes itself as the listener, so view-model property changes reach
            // OnPropertyChanged and then PropagateModelChangesToUI.
            m_bindingList = ViewModel.BindingList(this);
            // While saving, shows a wait popup with a message. The popup is tied to
            // m_cancelTokenSource, which _Handle_Save_Click sets before executing Save, so the
            // popup and the save share the same token.
            m_bindingList.Binding(x => x.IsSaving).ToUIElement(x =>
            {
                if (x)
                {
                    m_waitPopup = MessageBox._.ShowWait(this, m_cancelTokenSource, Resources.GetText(Resource.String.message_WaitPlease));
                }
                else
                {
                    if (m_waitPopup != null)
                    {
                        m_waitPopup.Dispose();
                        m_waitPopup = null;
                    }
                }
            }).Add();
            // Creates a fresh token source on every IsLoading change, whether true or false,
            // before showing the wait popup without a message or disposing it.
            m_bindingList.Binding(x => x.IsLoading).ToUIElement(x =>
            {
                m_cancelTokenSource = new CancellationTokenSource();
                if (x)
                {
                    m_waitPopup = MessageBox._.ShowWait(this, m_cancelTokenSource, null);
                }
                else
                {
                    if (m_waitPopup != null)
                    {
                        m_waitPopup.Dispose();
                        m_waitPopup = null;
                    }
                }
            }).Add();
            m_bindingList.Binding(x => x.AntilegionellaOnOff.IsVisible).ToUIElement(x => AntilegionellaLayout.VisibleOrGone(x)).Add();
            // A two-way binding. The model value sets the switch at once. The switch state is read
            // back into the model only when PropagateUIChangesToModel runs, which happens on save,
            // on a DHW spinner selection or on a green-mode toggle.
            m_bindingList.Binding(x => x.AntilegionellaOnOff).ToUIElement(x => SwitchAntilegionella.Checked = x)
                                                             .ToModelProperty(prop => prop.Value = SwitchAntilegionella.Checked).Add();
            m_bindingList.Binding(x => x.AntilegionellaFreq.IsVisible).ToUIElement(x => AntilegionellaFreqLayout.VisibleOrGone(x)).Add();
            // A null formatted string is skipped, so the text keeps its last value. The
            // temperature binding below assigns whatever value it receives.
            m_bindingList.Binding(x => x.AntilegionellaFreqFormatted).ToUIElement(x => { if (x != null) TxtAntilegionellaFreqValue.Text = x; }).Add();
            m_bindingList.Binding(x => x.AntilegionellaFreq.Label).ToUIElement(x => TxtAntilegionellaFreqtUnit.Text = x).Add();
            m_bindingList.Binding(x => x.AntilegionellaTemp.IsVisible).ToUIElement(x => AntilegionellaTempLayout.VisibleOrGone(x)).Add();
            m_bindingList.Binding(x => x.AntilegionellaTempFormatted).ToUIElement(x => TxtAntilegionellaTempValue.Text = x).Add();
            m_bindingList.Binding(x => x.AntilegionellaTemp.Label).ToUIElement(x => TxtAntilegionellaTempUnit.Text = x).Add();
            m_bindingList.Binding(x => x.MaxChAdjustable.IsVisible).ToUIElement(x => ChMaxSetPointLayout.VisibleOrGone(x)).Add();
            m_bindingList.Binding(x => x.MaxChAdjustableFormatted).ToUIElement(x => { if (x != null) TxtChMaxSetPointValue.Text = x; }).Add();
            m_bindingList.Binding(x => x.MaxChAdjustable.Label).ToUIElement(x => TxtChMaxSetPointUnit.Text = x).Add();
            m_bindingList.Binding(x => x.DhwSetTemp.IsVisible).ToUIElement(x => DhwSetTempLayout.VisibleOrGone(x)).Add();
            m_bindingList.Binding(x => x.DhwSetTempFormatted).ToUIElement(x => { if (x != null) TxtDhwSetTempValue.Text = x; }).Add();
            m_bindingList.Binding(x => x.DhwSetTemp.Label).ToUIElement(x => TxtDhwSetTempUnit.Text = x).Add();

            // The spinner is updated only once its adapter exists, and not for value 5, which
            // ChkGreenModeOnCheckedChange writes when green mode is switched on. In that case the
            // spinner keeps its previous selection.
            m_bindingList.Binding(x => x.DhwMode).ToUIElement(x =>
            {
                if (SpDhwMode.Adapter != null)
                    if (x != 5)
                        SpDhwMode.SelectedValue(x);
            })
                                                         .ToModelProperty(prop =>
                                                         {
                                                             if (SpDhwMode.Adapter != null)
                                                             {
                                                                 // The spinner selection overwrites DhwMode only
                                                                 // while the view model's GreenMode is false. With
                                                                 // green mode on, the 5 set by the switch handler is
                                                                 // kept.
                                                                 if (ViewModel.GreenMode.Value == false)
                                                                     prop.Value = ((SpinnerItem<int>)SpDhwMode.SelectedItem).Value;
                                                             }
                                                         }).Add();
            m_bindingList.Binding(x => x.DhwMode.IsVisible).ToUIElement(x => DhwModeLayout.VisibleOrGone(x)).Add();
            // Builds the spinner adapter when the options arrive. Until then Adapter is null, and
            // both DhwMode bindings above do nothing for values that arrive earlier.
            m_bindingList.Binding(x => x.DhwModeOptions).ToUIElement(x =>
            {
                if (x != null)
                {
                    _InitDhwModeSpinner();
                }
            }).Add();

            // Follows the same pattern as DhwMode, without the value-5 exclusion or the green-mode
            // guard. It stays inactive until _InitTankChargeModeSpinner sets the adapter.
            m_bindingList.Binding(x => x.HybridSystemTankChargeMode).ToUIElement(x =>
            {
                if (SpTankChargeMode.Adapter != null)
                {
                    SpTankChargeMode.SelectedValue(x);
                }
            }).ToModelProperty(prop =>
            {
                if (SpTankChargeMode.Adapter != null)
                {
                    prop.Value = ((SpinnerItem<int>)SpTankChargeMode.SelectedItem).Value;
                }
            }).Add();
            m_bindingList.Binding(x => x.HybridSystemTankChargeMode.IsVisible).ToUIElement(x => TankChargeModeLayout.VisibleOrGone(x)).Add();
            m_bindingList.Binding(x => x.HybridSystemTankChargeModeMeta).ToUIElement(x =>
            {
                if (x != null)
                {
                    _InitTankChargeModeSpinner();
                }
            }).Add();

            m_bindingList.Binding(x => x.GreenMode.IsVisible).ToUIElement(x => GreenModeLayout.VisibleOrGone(x)).Add();
            // One-way only: the switch state never writes GreenMode back to the model. Android
            // fires CheckedChange when Checked actually changes, so a model update here also runs
            // ChkGreenModeOnCheckedChange, which sets DhwMode.
            m_bindingList.Binding(x => x.GreenMode).ToUIElement(x => SwitchGreenMode.Checked = x).Add();
            m_bindingList.Binding(x => x.QuietMode).ToUIElement(x => SwitchQuietMode.Checked = x)
                                                   .ToModelProperty(prop => prop.Value = SwitchQuietMode.Checked).Add();
            m_bindingList.Binding(x => x.QuietMode.IsVisible).ToUIElement(x => QuietModeLayout.VisibleOrGone(x)).Add();
            m_bindingList.Binding(x => x.HeatingPumpBoostDhw).ToUIElement(x => SwitchDhwBoost.Checked = x)
                                                             .ToModelProperty(prop => prop.Value = SwitchDhwBoost.Checked).Add();
            m_bindingList.Binding(x => x.HeatingPumpBoostDhw.IsVisible).ToUIElement(x => DhwBoostLayout.VisibleOrGone(x)).Add();

            // Like the tank-charge binding, this applies to SpHybridMode only after
            // InitHybridModeSpinner has assigned an adapter.
            m_bindingList.Binding(x => x.HybridSystemHybridMode).ToUIElement(x =>
            {
                if (SpHybridMode.Adapter != null)
                    SpHybridMode.SelectedValue(x);
            }).ToModelProperty(prop =>
            {
                if (SpHybridMode.Adapter != null)
                    prop.Value = ((SpinnerItem<int>)SpHybridMode.SelectedItem).Value;
            }).Add();
            m_bindingList.Binding(x => x.HybridSystemHybridModeMeta).ToUIElement(x =>
            {
                if (x != null)
                    InitHybridModeSpinner();
            }).Add();
            m_bindingList.Binding(x => x.HybridSystemHybridMode.IsVisible).ToUIElement(x => HybridModeLayout.VisibleOrGone(x)).Add();

            // Only the DHW mode spinner pushes the UI to the model as soon as an item is selected.
            // The hybrid and tank-charge spinners are read at the next propagation, for example on
            // save.
            BtnSave.Click += _Handle_Save_Click;
            TxtDhwSetTempValue.Click += _Handle_DhwSetTempValue_Click;
            TxtAntilegionellaFreqValue.Click += _Handle_AntilegionellaFreqValue_Click;
            TxtAntilegionellaTempValue.Click += _Handle_AntilegionellaTempValue_Click;
            TxtChMaxSetPointValue.Click += Handle_TxtChMaxSetPointValue_Click;
            SwitchGreenMode.CheckedChange += ChkGreenModeOnCheckedChange;
            SpDhwMode.ItemSelected += _PropagateUIChangesToModel;
        }

        /// <summary>
        /// Runs on every start. The current model values are pushed to the widgets before the view
        /// model is asked to load, if it has not loaded already.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            m_bindingList.RefreshUI();
            ViewModel.EnsureLoaded();
        }

        /// <summary>
        /// Cancels the view model's own token source, which is separate from m_cancelTokenSource
        /// used by the wait popups and Save.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            ViewModel.CancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Maps each option's key and value into a SpinnerItem&lt;int&gt; and uses the same item
        /// layout for the closed spinner and its drop-down. A new adapter replaces the old one each
        /// time the metadata binding fires with a non-null value.
        /// </summary>
        private void InitHybridModeSpinner()
        {
            var items = ViewModel.HybridSystemHybridModeMeta.Value.Options.Select(x => new SpinnerItem<int>(x.Key, x.Value));
            var heatModeAdapter = new ArrayAdapter(this, Resource.Layout.__SpinnerItem, items.ToList());
            heatModeAdapter.SetDropDownViewResource(Resource.Layout.__SpinnerItem);
            SpHybridMode.Adapter = heatModeAdapter;
        }

        /// <summary>
        /// Switching green mode on sets DhwMode to 5, and switching it off sets it to 1. The full
        /// propagation that follows may then overwrite DhwMode with the spinner selection if the
        /// view model's GreenMode is false.
        /// </summary>
        private void ChkGreenModeOnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (SwitchGreenMode.Checked)
                ViewModel.DhwMode.Value = 5;
            else
                ViewModel.DhwMode.Value = 1;
            m_bindingList.PropagateUIChangesToModel();
        }

        private void _PropagateUIChangesToModel(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            m_bindingList.PropagateUIChangesToModel();
        }

        /// <summary>
        /// Builds the DHW spinner from DhwModeOptions directly, unlike the other two spinners,
        /// which read Options from their metadata objects.
        /// </summary>
        private void _InitDhwModeSpinner()
        {
            var items = ViewModel.DhwModeOptions.Value.Select(x => new SpinnerItem<int>(x.Key, x.Value));
            var heatModeAdapter = new ArrayAdapter(this, Resource.Layout.__SpinnerItem, items.ToList());
            heatModeAdapter.SetDropDownViewResource(Resource.Layout.__SpinnerItem);
            SpDhwMode.Adapter = heatModeAdapter;
        }

        private void _InitTankChargeModeSpinner()
        {
            var items = ViewModel.HybridSystemTankChargeModeMeta.Value.Options.Select(x => new SpinnerItem<int>(x.Key, x.Value));
            var heatModeAdapter = new ArrayAdapter(this, Resource.Layout.__SpinnerItem, items.ToList());
            heatModeAdapter.SetDropDownViewResource(Resource.Layout.__SpinnerItem);
            SpTankChargeMode.Adapter = heatModeAdapter;
        }

        /// <summary>
        /// Does nothing until the view model has loaded. Otherwise it passes the title, step,
        /// decimal count, bounds and current value as intent extras. Only an Ok result changes the
        /// bound observable, so cancelling the popup leaves the value as it was.
        /// </summary>
        private void _CallNumericUpDownActivity(
            string title,
            double step,
            int decimals,
            double lowerBound,
            double upperBound,
            double inputValue,
            ObservablePropertyEx<decimal> observable)
        {
            if (!ViewModel.IsLoaded)
                return;
            var intent = new Intent(this, typeof(RaldetraNumericUpDownPopupActivity));
            intent.PutExtra("Title", title);
            intent.PutExtra("Step", step);
            intent.PutExtra("NumOfDecimals", decimals);
            intent.PutExtra("LowerBound", lowerBound);
            intent.PutExtra("UpperBound", upperBound);
            intent.PutExtra("InputValue", inputValue);
            this._StartActivityForResult(
                intent: intent,
                action: (result, data, activity) =>
                {
                    if (result == Android.App.Result.Ok)
                    {
                        // The popup's result is read as a double with -1 as the default. For
                        // example, a returned 55.5 becomes 55.5m. A missing extra yields -1, which
                        // trips the assertion before the assignment.
                        var outputValue = (decimal)data.GetDoubleExtra("OutputValue", -1);
                        Check.That<Assertion>().WithId("171031092800").IsTrue(outputValue != -1);
                        observable.Value = outputValue;
                    }
                });
        }

        /// <summary>
        /// This handler checks IsLoaded itself because the Meta values are read as arguments before
        /// _CallNumericUpDownActivity can run its own check.
        /// </summary>
        private void Handle_TxtChMaxSetPointValue_Click(object sender, EventArgs e)
        {
            if (!ViewModel.IsLoaded)
                return;
            _CallNumericUpDownActivity(
                Resources.GetText(Resource.String.atagsettings_title_ch),
                (double)ViewModel.MaxChAdjustableMeta.Value.Step,
                ViewModel.MaxChAdjustableMeta.Value.Decimals,
                (double)ViewModel.MaxChAdjustableMeta.Value.MinValue,
                (double)ViewModel.MaxChAdjustableMeta.Value.MaxValue,
                (double)ViewModel.MaxChAdjustable.Value,
                ViewModel.MaxChAdjustable);
        }

        /// <summary>
        /// Uses the antilegionella temperature metadata for step, decimals and bounds. The IsLoaded
        /// guard protects those reads, as in the other handlers.
        /// </summary>
        private void _Handle_AntilegionellaTempValue_Click(object sender, EventArgs e)
        {
            if (!ViewModel.IsLoaded)
                return;
            _CallNumericUpDownActivity(
                Resources.GetText(Resource.String.antilegionellabstemp_title),
                (double)ViewModel.AntilegionellaTempMeta.Value.Step,
                ViewModel.AntilegionellaTempMeta.Value.Decimals,
                (double)ViewModel.AntilegionellaTempMeta.Value.MinValue,
                (double)ViewModel.AntilegionellaTempMeta.Value.MaxValue,
                (double)ViewModel.AntilegionellaTemp.Value,
                ViewModel.AntilegionellaTemp);
        }

        /// <summary>
        /// Edits the antilegionella frequency through the same popup, using its own metadata for
        /// step, decimals and bounds.
        /// </summary>
        private void _Handle_AntilegionellaFreqValue_Click(object sender, EventArgs e)
        {
            if (!ViewModel.IsLoaded)
                return;
            _CallNumericUpDownActivity(
                Resources.GetText(Resource.String.antilegionellabstfreq_title),
                (double)ViewModel.AntilegionellaFreqMeta.Value.Step,
                ViewModel.AntilegionellaFreqMeta.Value.Decimals,
                (double)ViewModel.AntilegionellaFreqMeta.Value.MinValue,
                (double)ViewModel.AntilegionellaFreqMeta.Value.MaxValue,
                (double)ViewModel.AntilegionellaFreq.Value,
                ViewModel.AntilegionellaFreq);
        }

        /// <summary>
        /// On hybrid plants, or where DHW programming is supported, DHW mode 1 shows an information
        /// message instead of the popup. This check runs before the IsLoaded guard.
        /// </summary>
        private void _Handle_DhwSetTempValue_Click(object sender, EventArgs e)
        {
            var plantFeatures = Database._.PlantFeatures.Get(AppState._.CurrentGatewayId);
            if (plantFeatures.IsHybridSystem || plantFeatures.IsDhwProgSupported.ValueOrDefault())
            {
                if (ViewModel.DhwMode.Value == 1)
                {
                    MessageBox._.ShowInfo(this, Resources.GetText(Resource.String.message_dhwtempprogrammingnotavailable));
                    return;
                }
            }
            if (!ViewModel.IsLoaded)
                return;
            _CallNumericUpDownActivity(
                Resources.GetText(Resource.String.heating_screenTitle_hotWater),
                (double)ViewModel.DhwSetTempMeta.Value.Step,
                ViewModel.DhwSetTempMeta.Value.Decimals,
                (double)ViewModel.DhwSetTempMeta.Value.MinValue,
                (double)ViewModel.DhwSetTempMeta.Value.MaxValue,
                (double)ViewModel.DhwSetTemp.Value,
                ViewModel.DhwSetTemp);
        }

        /// <summary>
        /// The widget state is copied into the model first so Save sees the current switches and
        /// spinners. The new token source is assigned before Execute so the IsSaving popup picks up
        /// the same token.
        /// </summary>
        private void _Handle_Save_Click(object sender, EventArgs e)
        {
            m_bindingList.PropagateUIChangesToModel();
            m_cancelTokenSource = new CancellationTokenSource();
            ViewModel.Save.Execute(m_cancelTokenSource.Token);
        }

        /// <summary>
        /// Model changes may arrive off the UI thread, so the UI update is marshalled. The message
        /// helper is called directly on the calling thread.
        /// </summary>
        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            this.RunOnUiThreadIfRequired(() => m_bindingList.PropagateModelChangesToUI(sender, propertyName));
            MessageBoxHelper.EventuallyShowMessage(MessageBox._, this, sender, propertyName);
        }

        /// <summary>
        /// Identifies this screen by the RaldetraBoilerSettings entry in ScreenClassName.
        /// </summary>
        public override string ScreenName { get { return ScreenClassName._.RaldetraBoilerSettings; } }
    }
}
