/*
 * Shows a list of recorded actions, each with a localized title, an icon and a local-time
 * timestamp. OnCreate builds a RecyclerView around the nested Adapter, seeded from the view
 * model's Items, and binds Items so every model update reaches Adapter.SetDataSource. The view
 * model listens to database events only between OnStart and OnStop. Its property-change callbacks
 * arrive in OnPropertyChanged, which moves them onto the UI thread before the binding list passes
 * them to the adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using UtilsLite.Droid;
using ActivityHelper = UtilsLite.Droid.ActivityHelper;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile
{
  [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
  public class ActionHistoryActivity : FragmentActivityBase, IPropertyChangedListener
  {

    public override string ScreenName
    {
      get
      {
        return ScreenClassName._.ActionHistory;
      }
    }

    protected override void OnCreate(Android.OS.Bundle bundle)
    {
      base.OnCreate(bundle);
      SetContentView(Resource.Layout.action_list);
      _SetToolbarAsActionBar(true);
      _SetActionBarTitle(Resources.GetString(Resource.String.ID_ACTION_HISTORY));
      // The adapter starts with the model's current items so rows can exist before any binding
      // update, but its context stays unset until SetDataSource first runs.
      var adapter = new Adapter(m_model.Items.Value);
      var recyclerView = FindViewById<RecyclerView>(Resource.Id.action_history_list_view);
      recyclerView.SetLayoutManager(new LinearLayoutManager(this));
      recyclerView.SetAdapter(adapter);
      // Each change to Items pushes the new sequence into the adapter together with the
      // application context, which the adapter keeps for string lookups.
      m_bindingList = m_model.BindingList(this);
      m_bindingList.Binding(x => x.Items)
        .ToUIElement((x) => adapter.SetDataSource(x, Application.Context))
        .Add();

      // Runs after the binding is added so that the model's current state is applied to the UI.
      m_bindingList.RefreshUI();
    }

    public static void StartMe(Context context)
    {
      var intent = new Intent(context, typeof(ActionHistoryActivity));
      context.StartActivity(intent);
    }

    protected override void OnStart()
    {
      base.OnStart();

      // Pairs with OnStop, so database events feed the model only while the screen is visible.
      m_model.StartListeningDbEvents();
    }

    protected override void OnStop()
    {
      base.OnStop();

      m_model.StopListeningDbEvents();
    }

    public void OnPropertyChanged(VwModel sender, string propertyName)
    {
      // Model callbacks may come from a background thread, and views may only be touched on the UI
      // thread, so the UI update is marshalled there when needed.
      ActivityHelper.RunOnUiThreadIfRequired(this, () => m_bindingList.PropagateModelChangesToUI(sender, propertyName));
    }

    /// <summary>
    /// Created with the activity instance, so it already exists when OnCreate seeds the adapter and
    /// sets up the bindings.
    /// </summary>
    private readonly ActionHistoryViewModel m_model = new ActionHistoryViewModel();

    /// <summary>
    /// Holds the three views of one row so binding does not look them up again on each reuse.
    /// </summary>
    private class DataHolder : RecyclerView.ViewHolder
    {
      public DataHolder(View view) : base(view)
      {
        TxtTitle = view.FindViewById<TextView>(Resource.Id.txt_title);
        TxtSubtitle = view.FindViewById<TextView>(Resource.Id.txt_subtitle);
        ImgItemIcon = view.FindViewById<ImageView>(Resource.Id.img_item_icon);
      }

      public ImageView ImgItemIcon { get; set; }
      public TextView TxtTitle { get; set; }
      public TextView TxtSubtitle { get; set; }
    }

    /// <summary>
    /// Turns an array snapshot of ActionHistoryItem into rows. Title and icon come from the item's
    /// kind, and the subtitle comes from its timestamp.
    /// </summary>
    private class Adapter : RecyclerView.Adapter
    {
      public Adapter(IEnumerable<ActionHistoryItem> actions)
      {
        // A null source gives an empty list. ToArray takes a snapshot, so later changes to the
        // source do not show until SetDataSource is called.
        m_actions = actions.EmptyIfNull().ToArray();
      }

      public void SetDataSource(IEnumerable<ActionHistoryItem> actions, Context context)
      {
        m_context = context;
        // Only the key sequence is compared. For example, old keys [1,2,3] against new [1,3,2]
        // differ, so the list is replaced and redrawn. New items with keys [1,2,3] but changed
        // timestamps keep the old array, so nothing is redrawn.
        bool hasSameKeys = actions.EmptyIfNull().Select(x => x.Key).SequenceEqual(m_actions.Select(x => x.Key));

        if (!hasSameKeys)
        {
          m_actions = actions.EmptyIfNull().ToArray();
          NotifyDataSetChanged();
        }
      }

      public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
      {
        var viewHolder = (DataHolder) holder;
        // The position indexes the current snapshot and always lies below ItemCount, because both
        // read the same array.
        var action = m_actions[position].ActionKind;
        viewHolder.TxtTitle.Text = _GetSubTitle(action);
        // The stored UTC time is converted to the device's local zone and formatted with the
        // current culture.
        viewHolder.TxtSubtitle.Text = m_actions[position].UtcTimestamp.ToLocalTime().ToString();
        viewHolder.ImgItemIcon.SetImageResource(_GetIcon(m_actions[position].ActionKind));
      }

      /// <summary>
      /// Every handled kind maps to its own localized string. This relies on m_context, which only
      /// SetDataSource assigns, and any kind not listed throws.
      /// </summary>
      private string _GetSubTitle(eActionKind actionKind)
      {
        switch (actionKind)
        {
          case eActionKind.Holiday:
            return m_context.GetText(Resource.String.ID_HOLIDAY);
          case eActionKind.BackupRestored:
            return m_context.GetText(Resource.String.ID_ACTION_BACKUP_RESTORED);
          case eActionKind.TemperatureChanged:
            return m_context.GetText(Resource.String.ID_ACTION_TEMPERATURE_CHANGED);
          case eActionKind.ReplanningChanged:
            return m_context.GetText(Resource.String.ID_ACTION_REPLANNING_CHANGED);
          case eActionKind.FunctionalityChanged:
            return m_context.GetText(Resource.String.ID_ACTION_FUNCTIONALITY_CHANGED);
          case eActionKind.HotWaterAdditionalCycleChanged:
            return m_context.GetText(Resource.String.ID_ACTION_ADDITIONAL_HOT_WATER_CHANGED);
          case eActionKind.LeaveReasonSet:
            return m_context.GetText(Resource.String.ID_ACTION_LEAVE_REASON_SET);
          case eActionKind.StartTimeChanged:
            return m_context.GetText(Resource.String.ID_ACTION_START_TIME_CHANGED);
          case eActionKind.TimeProgInstalled:
            return m_context.GetText(Resource.String.ID_ACTION_TIME_PROG_INSTALLED);
          case eActionKind.TimeProgRestored:
            return m_context.GetText(Resource.String.ID_ACTION_TIME_PROG_RESTORED);
          case eActionKind.TimeStatusChanged:
            return m_context.GetText(Resource.String.ID_ACTION_TIME_STATUS_CHGANGED);
          case eActionKind.TimeProgRemoved:
            return m_context.GetText(Resource.String.ID_ACTION_TIME_PROG_REMOVED);
          case eActionKind.NightModeChanged:
            return m_context.GetText(Resource.String.ID_ACTION_NIGHT_MODE_CHANGED);
          case eActionKind.DayModeChanged:
            return m_context.GetText(Resource.String.ID_ACTION_DAY_MODE_CHANGED);
          case eActionKind.CoolingModChanged:
            return m_context.GetText(Resource.String.ID_ACTION_COOLING_MODE_CHANGED);
          case eActionKind.BackupManuallyPerformed:
            return m_context.GetText(Resource.String.ID_ACTION_BACKUP_MANUALLY_PERFORMED);
          case eActionKind.RestoreManuallyPerformed:
            return m_context.GetText(Resource.String.ID_ACTION_RESTORE_MANUALLY_PERFORMED);
          case eActionKind.BackupRestoreAuto:
            return m_context.GetText(Resource.String.ID_ACTION_BACKUP_RESTORE_AUTO);
          case eActionKind.HeatingProgram:
            return m_context.GetText(Resource.String.ID_ACTION_HEATING_PROGRAM);
          case eActionKind.EcoMode:
            return m_context.GetText(Resource.String.ID_ACTION_ECOMODE);
          case eActionKind.WorkMode:
            return m_context.GetText(Resource.String.ID_ACTION_WORKMODE);
          case eActionKind.TemperatureSetpoint:
            return m_context.GetText(Resource.String.ID_ACTION_TEMPERATURE_SETPOINT);
          case eActionKind.AdvancedHeatingSettings:
            return m_context.GetText(Resource.String.ID_ACTION_ADVANCED_HEATING_SETTINGS);
          case eActionKind.AdvancedSanitarySettings:
            return m_context.GetText(Resource.String.ID_ACTION_ADVANCED_SANITARY_SETTINGS);
        }

        // A kind added to the enum without a case here makes binding that row throw.
        throw new ArgumentOutOfRangeException("actionKind", actionKind, null);
      }

      /// <summary>
      /// Several kinds share one drawable. For example, all four time-program kinds use the
      /// day/night plan icon, and Holiday shares the night icon. Any kind not listed throws.
      /// </summary>
      private int _GetIcon(eActionKind actionKind)
      {
        switch (actionKind)
        {
          case eActionKind.BackupRestored:
            return Resource.Drawable.ic_history_backup_restored;
          case eActionKind.TemperatureChanged:
            return Resource.Drawable.ic_history_temperature_changed;
          case eActionKind.ReplanningChanged:
            return Resource.Drawable.ic_history_replanning;
          case eActionKind.FunctionalityChanged:
          case eActionKind.HotWaterAdditionalCycleChanged:
            return Resource.Drawable.ic_history_functionality;
          case eActionKind.StartTimeChanged:
          case eActionKind.LeaveReasonSet:
            return Resource.Drawable.ic_history_start_time;
          case eActionKind.TimeProgRemoved:
          case eActionKind.TimeProgInstalled:
          case eActionKind.TimeStatusChanged:
          case eActionKind.TimeProgRestored:
            return Resource.Drawable.ic_history_day_night_plan;
          case eActionKind.NightModeChanged:
          case eActionKind.Holiday:
            return Resource.Drawable.ic_history_night;
          case eActionKind.DayModeChanged:
            return Resource.Drawable.ic_history_day;
          case eActionKind.CoolingModChanged:
          case eActionKind.BackupManuallyPerformed:
            return Resource.Drawable.ic_history_cooling;
          case eActionKind.RestoreManuallyPerformed:
            return Resource.Drawable.ic_history_backup;
          case eActionKind.BackupRestoreAuto:
            return Resource.Drawable.ic_history_backup_auto_restored;
          case eActionKind.HeatingProgram:
            return Resource.Drawable.ic_history_heating_program;
          case eActionKind.EcoMode:
            return Resource.Drawable.ic_history_eco;
          case eActionKind.WorkMode:
            return Resource.Drawable.ic_history_workmode;
          case eActionKind.TemperatureSetpoint:
            return Resource.Drawable.ic_history_temperature_setpoint;
          case eActionKind.AdvancedHeatingSettings:
            return Resource.Drawable.ic_history_advanced_heating;
          case eActionKind.AdvancedSanitarySettings:
            return Resource.Drawable.ic_history_advanced_sanitary;
        }

        throw new ArgumentOutOfRangeException("actionKind", actionKind, null);
      }

      public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
      {
        // The view is inflated against the parent for layout parameters but not attached to it,
        // because RecyclerView attaches rows itself.
        View view = LayoutInflater.From(parent.Context)
          .Inflate(Resource.Layout.action_list_item, parent, false);
        return new DataHolder(view);
      }

      public override int ItemCount
      {
        get
        {
          return m_actions.Count;
        }
      }

      /// <summary>
      /// Replaced only when the key sequence changes. Never null after construction.
      /// </summary>
      private IList<ActionHistoryItem> m_actions;
      /// <summary>
      /// Null until the first SetDataSource call.
      /// </summary>
      private Context m_context;
    }

    private UIBindingList<ActionHistoryViewModel> m_bindingList;
  }
}
