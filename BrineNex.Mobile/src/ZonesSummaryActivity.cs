/*
 * Shows one summary row per heating zone, hot-water (DHW) circuit or buffer in a scrolling list,
 * and opens the time-program editor for whichever row is tapped. OnCreate builds a view model
 * whose ZoneItems binding feeds _UpdateZoneItems. That method filters out hidden virtual zones and
 * hands the result to the adapter. The adapter binds each row to a DataHolder, which picks an icon
 * and status text from the row's kind and mode. Database events are only listened to between
 * OnStart and OnStop, and model changes reach the list through OnPropertyChanged on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Infrastructure;
using BrineNex.Mobile.TimeProgramming;
using Newtonsoft.Json;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile
{
  [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
  public class ZonesSummaryActivity : ActivityWithDrawerBase, IPropertyChangedListener
  {
    /// <summary>
    /// Created once in OnCreate and kept for the activity's lifetime; its ZoneItems list is also
    /// the adapter's first data source.
    /// </summary>
    ZoneSummaryViewModel m_model;
    /// <summary>
    /// Carries the ZoneItems-to-_UpdateZoneItems binding; OnStart refreshes through it and
    /// OnPropertyChanged pushes model changes through it.
    /// </summary>
    UIBindingList<ZoneSummaryViewModel> m_bindingList;
    readonly public Injectable<IVirtualZonesHelper> VirtualZonesHelper = new Injectable<IVirtualZonesHelper>();

    public override string ScreenName => ScreenClassName.Value.ZonesSummary;

    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      // The layout must be set before _EventsAndModelBindings runs, because _RecyclerView looks
      // the list up in the current content view.
      SetContentView(Resource.Layout.time_prog_summary_screen);
      _SetToolbarWithDrawer();
      _SetAndShowToolbarTitle(GetString(Resource.String.screen_title_time_prog_summary));

      _EventsAndModelBindings();
    }

    protected override void OnStart()
    {
      base.OnStart();

      // Paired with StopListeningDbEvents in OnStop, so database events reach the model only while
      // the screen is started; RefreshUI then pushes the current state into the list.
      m_model.StartListeningDbEvents();
      m_bindingList.RefreshUI();
    }

    protected override void OnStop()
    {
      base.OnStop();
      m_model.StopListeningDbEvents();
      // Swaps in a fresh binding list carrying the same ZoneItems binding, and the next OnStart
      // refreshes through this new instance.
      m_bindingList = m_model.BindingList(this);
      m_bindingList.Binding(vm => vm.ZoneItems).ToUIElement(_UpdateZoneItems).Add();
    }

    void _EventsAndModelBindings()
    {
      m_model             = new ZoneSummaryViewModel();
      m_bindingList       = m_model.BindingList(this);
      // Each ZoneItems change from the model is routed to _UpdateZoneItems, which owns the
      // filtering and adapter update.
      m_bindingList.Binding(vm => vm.ZoneItems).ToUIElement(_UpdateZoneItems).Add();

      m_layoutManager = new LinearLayoutManager(this);
      _RecyclerView.SetLayoutManager(m_layoutManager);
      // The adapter starts on the model's own list, so rows exist before the first binding update
      // arrives.
      m_adapter = new Adapter(m_model.ZoneItems);
      _RecyclerView.SetAdapter(m_adapter);
      m_adapter.ItemClick += _Handle_Item_Click;
    }

    void _UpdateZoneItems(CompareableList<ZoneSummaryViewModel.Item> zoneItems)
    {
      if (zoneItems != null)
      {
        // Filtering applies only to plants with virtual zones; otherwise every row from the model
        // is shown unchanged.
        if (Database.Value.PlantFeatures.Get(AppState.Value.CurrentGatewayId).HasVirtualZones)
        {
          // Zone numbers of the current gateway's zones that are not hidden.
          var zones = Database.Value.Zones.Where(AppState.Value.CurrentGatewayId).Where(x => !x.IsHidden).Select(x => x.ZoneNumber);
          // DHW rows always stay, and any other row stays only if its ZoneNumber is in the visible
          // set. Example: zones 1, 2 and 3 with zone 2 hidden leave the rows for zones 1 and 3
          // plus DHW.
          zoneItems = zoneItems.Where(x => zones.Contains(x.ZoneNumber) || x.IsDhw).ToCompareableList();
        }
      }
      // A null list is passed through as is, and the adapter then reports zero rows.
      m_adapter.NotifyDataSetChanged(zoneItems);
    }

    void _Handle_Item_Click(ZoneSummaryViewModel.Item item)
    {
      // Buffer is tested first, then DHW, and any other row is treated as a regular zone opened by
      // its ZoneNumber.
      if (item is ZoneSummaryViewModel.BufferItem)
        TimeProgActivity.StartMeForBuffer(this, item.Name);
      else if (item is ZoneSummaryViewModel.DhwItem)
        TimeProgActivity.StartMeForDhw(this, item.Name);
      else
        TimeProgActivity.StartMeForZone(this, item.ZoneNumber, item.Name);
    }

    public void OnPropertyChanged(VwModel sender, string  propertyName)
    {
      // Change notifications may arrive off the UI thread, so propagation into the views is
      // marshalled there first.
      this.RunOnUiThreadIfRequired(() => { m_bindingList.PropagateModelChangesToUI(sender, propertyName); });
    }

    #region ==================================== UI Setup ==================================================

    LinearLayoutManager              m_layoutManager;
    Adapter                          m_adapter;

    /// <summary>
    /// Looked up on every access instead of cached; valid only after SetContentView.
    /// </summary>
    RecyclerView _RecyclerView       => FindViewById<RecyclerView>(Resource.Id.recyclerView);

    /// <summary>
    /// View holder for one row; the adapter sets Item and Position before every Refresh.
    /// </summary>
    class DataHolder : RecyclerView.ViewHolder
    {
      public ZoneSummaryViewModel.Item Item     { get; set; }
      public int                       Position { get; set; }

      ImageView _ImgZoneState { get; }
      TextView  _TxtZoneName  { get; }
      TextView  _TxtZoneProgState  { get; }
      View      _ItemView { get; }

      public DataHolder(View itemView, Action<ZoneSummaryViewModel.Item> listener) : base(itemView)
      {
        _TxtZoneName        = itemView.FindViewById<TextView>(Resource.Id.zoneName);
        _TxtZoneProgState   = itemView.FindViewById<TextView>(Resource.Id.zoneProgStateMessage);
        _ImgZoneState       = itemView.FindViewById<ImageView>(Resource.Id.zoneStateImage);
        _ItemView           = itemView;

        // The lambda reads Item when the click happens, so a recycled holder reports the row it is
        // currently bound to.
        itemView.Click += (sender, e) => listener(Item);
      }

      public void Refresh()
      {
        // Rows with an invalid mode show only the name and a "--" placeholder, with the icon
        // hidden, and return before the content description is set.
        if (!Item.Mode.IsValid())
        {
          _TxtZoneName.Text = Item.Name;
          _TxtZoneProgState.Text = "--";
          _ImgZoneState.Visibility = ViewStates.Gone;
          return;
        }

        // Content descriptions tag each row by its kind; zone rows are numbered from the adapter
        // position plus one, so position 0 gives "prog-zone-1" even when DHW or buffer rows come
        // first.
        if (Item is ZoneSummaryViewModel.BufferItem)
          _ItemView.ContentDescription = $"prog-buffer";
        else if(Item is ZoneSummaryViewModel.DhwItem)
          _ItemView.ContentDescription = $"prog-dhw";
        else
          _ItemView.ContentDescription = $"prog-zone-{Position+1}";

        _ImgZoneState.Visibility = ViewStates.Visible;
        _TxtZoneName.Text        = Item.Name;
        // DHW rows accept SummerOn, Auto, On, Eco, Manual, Holiday and DhwOff. Summer and DhwOff
        // use the crossed-circle icon, and the others share the other icon with their own text.
        if (Item.IsDhw)
        {
          switch (Item.Mode)
          {
          case ZoneSummaryViewModel.eMode.SummerOn:
            _ImgZoneState.SetImageResource(Resource.Drawable.circled_cross);
            // With null-conditional access, the text becomes null if the application context has
            // no resources.
            _TxtZoneProgState.Text = Application.Context.Resources?.GetString(Resource.String.const_text_prog_status_off);
            break;
          case ZoneSummaryViewModel.eMode.Auto:
          // A BSB plant's hot water on, or on in its eco mode.
          case ZoneSummaryViewModel.eMode.On:
          case ZoneSummaryViewModel.eMode.Eco:
            _ImgZoneState.SetImageResource(Resource.Drawable.cross_circle);
            _TxtZoneProgState.Text = Application.Context.Resources?.GetString(Resource.String.const_text_prog_status_on);
            break;
          case ZoneSummaryViewModel.eMode.Manual:
            _ImgZoneState.SetImageResource(Resource.Drawable.cross_circle);
            _TxtZoneProgState.Text = Application.Context.Resources?.GetString(Resource.String.const_text_prog_status_manual);
            break;
          case ZoneSummaryViewModel.eMode.Holiday:
            _ImgZoneState.SetImageResource(Resource.Drawable.cross_circle);
            _TxtZoneProgState.Text = Application.Context.Resources?.GetString(Resource.String.const_text_prog_status_holiday);
            break;
          case ZoneSummaryViewModel.eMode.DhwOff:
            _ImgZoneState.SetImageResource(Resource.Drawable.circled_cross);
            _TxtZoneProgState.Text = Application.Context.Resources?.GetString(Resource.String.const_text_prog_status_dhw_off);
            break;
          default:
            // Any other mode on a DHW row throws, which aborts binding of this row.
            throw new ArgumentOutOfRangeException();
          }
          return;
        }

        // Buffer rows accept only SummerOn, Auto and Manual, and map them to the same icons and
        // texts as regular zones.
        if (Item.IsBuffer)
        {
          switch (Item.Mode)
          {
          case ZoneSummaryViewModel.eMode.SummerOn:
            _ImgZoneState.SetImageResource(Resource.Drawable.prog_zone_inactive);
            _TxtZoneProgState.Text = Application.Context.Resources?.GetString(Resource.String.const_text_prog_status_off);
            break;
          case ZoneSummaryViewModel.eMode.Auto:
            _ImgZoneState.SetImageResource(Resource.Drawable.prog_zone_active);
            _TxtZoneProgState.Text = Application.Context.Resources?.GetString(Resource.String.const_text_prog_status_on);
            break;
          case ZoneSummaryViewModel.eMode.Manual:
            _ImgZoneState.SetImageResource(Resource.Drawable.prog_manual);
            _TxtZoneProgState.Text = Application.Context.Resources?.GetString(Resource.String.const_text_prog_status_manual);
            break;
          default:
            throw new ArgumentOutOfRangeException();
          }
          return;
        }

        // Regular zones map Eco and Reduced to the eco text and share icons between Manual,
        // NoTimedProg and ZoneHoliday.
        switch (Item.Mode)
        {
        case ZoneSummaryViewModel.eMode.SummerOn:
          _ImgZoneState.SetImageResource(Resource.Drawable.prog_zone_inactive);
          _TxtZoneProgState.Text = Application.Context.Resources?.GetString(Resource.String.const_text_prog_status_off);
          break;
        case ZoneSummaryViewModel.eMode.Auto:
          _ImgZoneState.SetImageResource(Resource.Drawable.prog_zone_active);
          _TxtZoneProgState.Text = Application.Context.Resources?.GetString(Resource.String.const_text_prog_status_on);
          break;
        case ZoneSummaryViewModel.eMode.Manual:
          _ImgZoneState.SetImageResource(Resource.Drawable.prog_manual);
          _TxtZoneProgState.Text = Application.Context.Resources?.GetString(Resource.String.const_text_prog_status_manual);
          break;
        // Only regular zones accept NoTimedProg, Comfort, Reduced and ZoneHoliday. The same modes on
        // a DHW or buffer row throw.
        case ZoneSummaryViewModel.eMode.NoTimedProg:
          _ImgZoneState.SetImageResource(Resource.Drawable.prog_manual);
          _TxtZoneProgState.Text = Application.Context.Resources?.GetString(Resource.String.const_text_prog_status_no_time_prog);
          break;
        case ZoneSummaryViewModel.eMode.Comfort:
          _ImgZoneState.SetImageResource(Resource.Drawable.prog_thumb_up_man);
          _TxtZoneProgState.Text = Application.Context.Resources?.GetString(Resource.String.const_text_prog_status_comfort);
          break;
        case ZoneSummaryViewModel.eMode.Eco:
        // A BSB zone in reduced.
        case ZoneSummaryViewModel.eMode.Reduced:
          _ImgZoneState.SetImageResource(Resource.Drawable.prog_thumb_up_man);
          _TxtZoneProgState.Text = Application.Context.Resources?.GetString(Resource.String.const_text_prog_status_eco);
          break;
        case ZoneSummaryViewModel.eMode.ZoneHoliday:
          _ImgZoneState.SetImageResource(Resource.Drawable.prog_manual);
          _TxtZoneProgState.Text = Application.Context.Resources?.GetString(Resource.String.zones_prog_state_message_holiday);
          break;
        default:
          throw new ArgumentOutOfRangeException();
        }
      }
    }

    /// <summary>
    /// Feeds ZoneSummaryViewModel items to DataHolder rows and raises ItemClick when a row is
    /// tapped.
    /// </summary>
    class Adapter : RecyclerView.Adapter
    {
      public event Action<ZoneSummaryViewModel.Item> ItemClick;
      /// <summary>
      /// Replaced wholesale by NotifyDataSetChanged(list); it starts out as the model's ZoneItems
      /// list.
      /// </summary>
      List<ZoneSummaryViewModel.Item>                m_list;

      public Adapter(List<ZoneSummaryViewModel.Item> items)
      {
        m_list = items;
      }

      public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
      {
        var item             = (DataHolder)holder;
        // Item and Position must be set before Refresh, which reads both.
        item.Item            = m_list[position];
        item.Position        = position;
        item.Refresh();
      }

      public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
      {
        // Inflated without attaching to the parent, because the RecyclerView adds the row itself.
        var itemView = LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.item_zone_time_prog, parent, false);
        // Each holder invokes the event at click time, so handlers subscribed after the holder was
        // created still receive clicks.
        return new DataHolder(itemView, item => ItemClick?.Invoke(item));
      }

      /// <summary>
      /// A null list counts as empty rather than failing.
      /// </summary>
      public override int ItemCount => m_list?.Count ?? 0;

      public void NotifyDataSetChanged(List<ZoneSummaryViewModel.Item> list)
      {
        m_list = list;
        // Signals a full redraw, so every visible row is rebound and refreshed from the new list.
        NotifyDataSetChanged();
      }
    }

    #endregion
  }
}
