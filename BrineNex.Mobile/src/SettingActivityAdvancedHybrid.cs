/*
 * Shows the advanced hybrid-system settings for the current gateway and sends them to the server.
 * OnCreate reads the stored plant data from the local database to preselect two spinners and a
 * quiet-mode switch. The save handler sends the three values to the plant service one after
 * another. Each spinner position is turned into an enum through a dictionary whose Keys and Values
 * enumerate in the same order. Database and PlantService are injected and must be set before
 * OnCreate runs, because it reads Database right away.
 */
using InternetUnreachableException = BrineNex.Mobile.Communications.InternetUnreachableException;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using BrineNex.Common.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;



namespace BrineNex.Mobile
{
  [Activity(Theme= "@style/Theme.Default", ScreenOrientation = ScreenOrientation.Portrait)]
  public class SettingActivityAdvancedHybrid : FragmentActivityBase
  {
    private Spinner m_spTankHybridMode;
    private Spinner m_spTankChangeMode;
    private Switch m_quietModeSwitch;

    /// <summary>
    /// Maps each hybrid mode to its label. Values fill the spinner, and Keys turn a spinner
    /// position back into an enum both when loading and when saving.
    /// </summary>
    private readonly Dictionary<eHybridMode, string> m_hybridModeMap = new Dictionary<eHybridMode, string>();
    private readonly Dictionary<eHybridTankChargeMode, string> m_hybridTankChargeModeModeMap = new Dictionary<eHybridTankChargeMode, string>();

    
    [UtilsLite.Patterns.Inject]
    public IDatabase Database { get; set; }

    [UtilsLite.Patterns.Inject]
    public IPlantService PlantService { get; set; }

    protected override void OnCreate(Bundle bundle)
    {
      base.OnCreate(bundle);
      SetContentView(Resource.Layout.SettingAdvHybridActivity);

      this._SetToolbarAsActionBar(true);
      SupportActionBar.Title = Resources.GetString(Resource.String.advanced_settings);

      // Plant data is looked up by the current gateway id. The same record is read again below for
      // the quiet flag.
      var plantData = Database.PlantData.Get(AppState.Value.CurrentGatewayId);

      var hybridMode = plantData.HybridMode.Value;
      var tankChargeMode = plantData.HybridTankChargeMode.Value;

      m_spTankHybridMode = FindViewById<Spinner>(Resource.Id.spTankHybridMode);
      var listHybridMode = new List<string>(3);
      m_hybridModeMap.Add(eHybridMode.Economic, Resources.GetString(Resource.String.strategic_mode_economic));
      m_hybridModeMap.Add(eHybridMode.Confort, Resources.GetString(Resource.String.strategic_mode_normal));
      m_hybridModeMap.Add(eHybridMode.Green, Resources.GetString(Resource.String.strategic_mode_green));

      listHybridMode.AddRange(m_hybridModeMap.Values);
      var adapterSpTankHybridMode = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerItem, listHybridMode);
      adapterSpTankHybridMode.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
      m_spTankHybridMode.Adapter = adapterSpTankHybridMode;
      // Preselects the stored mode by its key position. For example, a stored Green is the third
      // key, so position 2 shows the green label.
      m_spTankHybridMode.SetSelection(m_hybridModeMap.Keys.IndexOf(hybridMode));
      m_spTankChangeMode = FindViewById<Spinner>(Resource.Id.spTankChangeMode);
      var listTankChangeModeMode = new List<string>(3);

      m_hybridTankChargeModeModeMap.Add(eHybridTankChargeMode.BestPerformance, Resources.GetString(Resource.String.strategic_tank_charge_mode_after_cutoff_performance));
      m_hybridTankChargeModeModeMap.Add(eHybridTankChargeMode.Comfort, Resources.GetString(Resource.String.strategic_tank_charge_mode_after_cutoff_comfort));
      m_hybridTankChargeModeModeMap.Add(eHybridTankChargeMode.BestConsumption, Resources.GetString(Resource.String.strategic_tank_charge_mode_after_cutoff_consumption));

      listTankChangeModeMode.AddRange(m_hybridTankChargeModeModeMap.Values);
      var adapterSpTankChangeMode = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerItem, listTankChangeModeMode);
      adapterSpTankChangeMode.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
      m_spTankChangeMode.Adapter = adapterSpTankChangeMode;
      // Uses the same key-position scheme as the hybrid mode spinner, with the three charge modes
      // in the order added above.
      m_spTankChangeMode.SetSelection(m_hybridTankChargeModeModeMap.Keys.IndexOf(tankChargeMode));

      m_quietModeSwitch = FindViewById<Switch>(Resource.Id.quietModeSwitch);
      m_quietModeSwitch.Checked = Database.PlantData.Get(AppState.Value.CurrentGatewayId).HybridQuiet;

      FindViewById<Button>(Resource.Id.saveButton).Click += _Handle_BtnSave_Clicked;

      FontManager.SetTypefaceRecursive(FindViewById<View>(Resource.Id.rootLayout));
    }


    /// <summary>
    /// This is an async void event handler, so any exception other than the two caught below is not
    /// handled here.
    /// </summary>
    private async void _Handle_BtnSave_Clicked(Object sender, EventArgs e)
    {
      // The one token source is shared by the wait dialog and every service call in this save.
      var cts = new CancellationTokenSource();

      // Checks reachability before the wait dialog opens, so no request is started while offline.
      if(!ConnectivityChecker.Value.IsInternetReachable())
      {
        MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.internet_not_reachable));
        return;
      }

      // Disposing the wait handle closes the dialog when the block ends, whether the save
      // succeeded, showed an error or caught an exception.
      using(this.MessageBox.Value.ShowWait(this, cts))
      {
        try
        {
          // Turns the spinner position back into an enum. For example, position 1 gives Comfort,
          // the second key added.
          var tankChargeMode = m_hybridTankChargeModeModeMap.Keys.ElementAt(m_spTankChangeMode.SelectedItemPosition);
          var r1 = await PlantService.SetHybridSystemTankChargeMode(AppState.Value.AuthToken,AppState.Value.CurrentGatewayId, tankChargeMode, cts.Token);

          // On a failed result the remaining settings are not sent, so a failure can leave the
          // charge mode changed while the others are unchanged.
          if(!r1.Success)
          {
            MessageBox.Value.ShowError(this,Resources.GetString(Resource.String.error));
          }
          else
          {
            var hybridMode = m_hybridModeMap.Keys.ElementAt(m_spTankHybridMode.SelectedItemPosition);
            var r2 = await PlantService.SetHybridSystemHybridMode(AppState.Value.AuthToken, AppState.Value.CurrentGatewayId, hybridMode, cts.Token);

            if(!r2.Success)
            {
              MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.error));
            }
            else
            {
              // Quiet mode is sent last and only after both earlier calls succeed. When all three
              // succeed, no message is shown and the local plant data is not updated here.
              var r3 = await PlantService.SetHybridSystemQuietMode(AppState.Value.AuthToken, AppState.Value.CurrentGatewayId, m_quietModeSwitch.Checked, cts.Token);

              if(!r3.Success)
              {
                MessageBox.Value.ShowError(this, Resources.GetString(Resource.String.error));
              }
            }
          }
        }
        catch(TaskCanceledException)
        {
          MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.communication_timeout));
        }
        catch(InternetUnreachableException)
        {
          MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.internet_not_reachable));
        }
      }
    }

    /// <summary>
    /// Opens this activity from context.
    /// </summary>
    public static void Start(Activity context, Boolean b)
    {
      // Fails the precondition check when context is null, before any intent is built.
      Check.That<PreCondition>().WithId("160613115509").IsNotNull(context);

      var intent = new Intent(context, typeof(SettingActivityAdvancedHybrid));
      context.StartActivity(intent);
    }

  }
}
