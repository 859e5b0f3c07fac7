/*
 * Shows a portrait screen listing tips for reducing consumption, each as a title and body text.
 * OnCreate picks a toolbar layout from the "DRAWER" intent extra and builds the model's binding
 * list with this activity as listener. It then attaches the adapter and binds the model's Tips
 * property, so each new tip list is filtered, turned into localized text pairs, handed to the
 * adapter, and the view scrolls back to the top. Refresh on the model runs last, once the binding
 * exists. Change notifications come in through OnPropertyChanged and are run on the UI thread
 * before the binding list applies them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Consumptions;
using UtilsLite.Droid;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Reports
{
  [Activity(Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
  public class ConsumptionTipsActivity : ActivityWithDrawerBase, IPropertyChangedListener
  {
    /// <summary>
    /// The activity creates and owns its view model; OnCreate calls Refresh on it only after the
    /// binding below is registered.
    /// </summary>
    private ConsumptionTipsViewModel m_model = new ConsumptionTipsViewModel();
    /// <summary>
    /// Assigned in OnCreate from the model, with this activity as listener; OnPropertyChanged
    /// forwards model changes through it.
    /// </summary>
    private UIBindingList<ConsumptionTipsViewModel> m_bindingList;
    /// <summary>
    /// Starts as an empty list for the adapter's first layout; _SetTips later replaces it with a
    /// lazy query over the model's tips.
    /// </summary>
    private IEnumerable<TipData> Tips = new List<TipData>();

    /// <summary>
    /// Looked up through FindViewById on every access instead of being cached in a field.
    /// </summary>
    private RecyclerView TipsListView => FindViewById<RecyclerView>(Resource.Id.tipsListView);

    /// <summary>
    /// ClearTop makes Android remove the activities above an existing instance of this screen in
    /// the task, not stack another copy. The extra chooses the toolbar mode read in OnCreate.
    /// </summary>
    public static void StartMe(Context context, bool withDrawer = false)
    {
      var intent = new Intent(context, typeof(ConsumptionTipsActivity));
      intent.AddFlags(ActivityFlags.ClearTop);
      intent.PutExtra("DRAWER", withDrawer);
      context.StartActivity(intent);
    }

    #region Activity methods

    protected override void OnCreate(Bundle bundle)
    {
      base.OnCreate(bundle);

      SetContentView(Resource.Layout.consumption_tips_layout);

      // A missing extra counts as drawer mode; StartMe always writes the extra, with false unless
      // withDrawer is passed.
      if (Intent.GetBooleanExtra("DRAWER", true))
      {
        var toolbar = FindViewById<Toolbar>(Resource.Id.toolbarFragment);
        toolbar.Visibility = ViewStates.Visible;
        // In both branches only the chosen toolbar is made visible and given the
        // toolbar_action_bar id. The drawer branch uses the platform Toolbar type and the other
        // the AndroidX one.
        toolbar.Id = Resource.Id.toolbar_action_bar;

        _SetToolbarWithDrawer();
        _SetAndShowToolbarTitle(GetString(Resource.String.more_tips_consumption_reduced));
      }
      else
      {
        var toolbar = FindViewById<global::AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
        toolbar.Visibility = ViewStates.Visible;
        toolbar.Id = Resource.Id.toolbar_action_bar;

        _SetToolbarAsActionBar(true);
        _SetActionBarTitle(GetString(Resource.String.more_tips_consumption_reduced));
      }

      m_bindingList = m_model.BindingList(this);

      // The adapter gets the empty initial list; later content arrives only through Update.
      var tipsListAdapter = new Adapter(this, Tips);
      TipsListView.SetAdapter(tipsListAdapter);
      TipsListView.SetLayoutManager(new LinearLayoutManager(this));

      // Each time the model's Tips value is propagated, the callback rebuilds the adapter's items
      // and scrolls to the first row.
      m_bindingList.Binding(x => x.Tips)
        .ToUIElement(x =>
        {
          tipsListAdapter.Update(_SetTips(x));
          TipsListView.SmoothScrollToPosition(0);
        })
        .Add();

      // Called after the binding is added, so the tips produced by this refresh reach the list.
      m_model.Refresh();
    }

    /// <summary>
    /// Drops Humedad and maps every other tip in order, so [Humedad, BK_1, BK_2] gives two rows,
    /// BK_1 then BK_2. The result is a deferred LINQ query. Each enumeration, such as the adapter's
    /// Count or ElementAtOrDefault, runs the mapping again and builds new TipData objects.
    /// </summary>
    private IEnumerable<TipData> _SetTips(List<ConsumptionTipsViewModel.eTip> tips)
    {
      Tips = tips.Where(x => x != ConsumptionTipsViewModel.eTip.Humedad)
        .Select(x => _GetTipTitle(x));
      return Tips;
    }

    /// <summary>
    /// Turns a tip value into resource strings for title and body. BK_6_1 reuses the vacations
    /// title with its own body.
    /// </summary>
    private TipData _GetTipTitle(ConsumptionTipsViewModel.eTip tip)
    {
      switch (tip)
      {
        case ConsumptionTipsViewModel.eTip.CalefaccionXZonas:
          return new TipData() { Title = GetString(Resource.String.heating_by_zones_title), Body = GetString(Resource.String.heating_by_zones_detail) };
        case ConsumptionTipsViewModel.eTip.AyudaAhorro:
          return new TipData() { Title = GetString(Resource.String.save_help_title), Body = GetString(Resource.String.save_help_detail) };
        case ConsumptionTipsViewModel.eTip.ConfiguracionDia:
          return new TipData() { Title = GetString(Resource.String.day_configuration_title), Body = GetString(Resource.String.day_configuration_detail) };
        case ConsumptionTipsViewModel.eTip.ConfiguracionNoche:
          return new TipData() { Title = GetString(Resource.String.night_configuration_title), Body = GetString(Resource.String.night_configuration_detail) };
        case ConsumptionTipsViewModel.eTip.ConfiguracionVacaciones:
          return new TipData() { Title = GetString(Resource.String.vacations_configuration_title), Body = GetString(Resource.String.vacations_configuration_detail) };
        case ConsumptionTipsViewModel.eTip.BK_1:
          return new TipData() { Title = GetString(Resource.String.energy_efficiency_idea_bk1_title), Body = GetString(Resource.String.energy_efficiency_idea_bk1_body) };
        case ConsumptionTipsViewModel.eTip.BK_2:
          return new TipData() { Title = GetString(Resource.String.energy_efficiency_idea_bk2_title), Body = GetString(Resource.String.energy_efficiency_idea_bk2_body) };
        case ConsumptionTipsViewModel.eTip.BK_3:
          return new TipData() { Title = GetString(Resource.String.energy_efficiency_idea_bk3_title), Body = GetString(Resource.String.energy_efficiency_idea_bk3_body) };
        case ConsumptionTipsViewModel.eTip.BK_4:
          return new TipData() { Title = GetString(Resource.String.energy_efficiency_idea_bk4_title), Body = GetString(Resource.String.energy_efficiency_idea_bk4_body) };
        case ConsumptionTipsViewModel.eTip.BK_5:
          return new TipData() { Title = GetString(Resource.String.energy_efficiency_idea_bk5_title), Body = GetString(Resource.String.energy_efficiency_idea_bk5_body) };
        case ConsumptionTipsViewModel.eTip.BK_6:
          return new TipData() { Title = GetString(Resource.String.energy_efficiency_idea_bk6_title), Body = GetString(Resource.String.energy_efficiency_idea_bk6_body) };
        case ConsumptionTipsViewModel.eTip.BK_7:
          return new TipData() { Title = GetString(Resource.String.energy_efficiency_idea_bk7_title), Body = GetString(Resource.String.energy_efficiency_idea_bk7_body) };
        case ConsumptionTipsViewModel.eTip.BK_8:
          return new TipData() { Title = GetString(Resource.String.energy_efficiency_idea_bk8_title), Body = GetString(Resource.String.energy_efficiency_idea_bk8_body) };
        case ConsumptionTipsViewModel.eTip.BK_9:
          return new TipData() { Title = GetString(Resource.String.energy_efficiency_idea_bk9_title), Body = GetString(Resource.String.energy_efficiency_idea_bk9_body) };
        case ConsumptionTipsViewModel.eTip.BK_13:
          return new TipData() { Title = GetString(Resource.String.energy_efficiency_idea_BK_13_title), Body = GetString(Resource.String.energy_efficiency_idea_BK_13_body) };
        case ConsumptionTipsViewModel.eTip.BK_15:
          return new TipData() { Title = GetString(Resource.String.energy_efficiency_idea_bk15_title), Body = GetString(Resource.String.energy_efficiency_idea_bk15_body) };
        case ConsumptionTipsViewModel.eTip.BK_14:
          return new TipData() { Title = GetString(Resource.String.energy_efficiency_idea_bk14_title), Body = GetString(Resource.String.energy_efficiency_idea_bk14_body) };
        case ConsumptionTipsViewModel.eTip.BK_16:
          return new TipData() { Title = GetString(Resource.String.energy_efficiency_idea_bk16_title), Body = GetString(Resource.String.energy_efficiency_idea_bk16_body) };
        case ConsumptionTipsViewModel.eTip.BK_17:
          return new TipData() { Title = GetString(Resource.String.energy_efficiency_idea_bk17_title), Body = GetString(Resource.String.energy_efficiency_idea_bk17_body) };
        case ConsumptionTipsViewModel.eTip.BK_18:
          return new TipData() { Title = GetString(Resource.String.energy_efficiency_idea_bk18_title), Body = GetString(Resource.String.energy_efficiency_idea_bk18_body) };
        case ConsumptionTipsViewModel.eTip.ConfiguracionEficiencia:
          return new TipData() { Title = GetString(Resource.String.configuration_efficiency_title), Body = GetString(Resource.String.configuration_efficiency_detail) };
        case ConsumptionTipsViewModel.eTip.BK_6_1:
          return new TipData() { Title = GetString(Resource.String.vacations_configuration_title), Body = GetString(Resource.String.BK_6_1_body) };
        case ConsumptionTipsViewModel.eTip.MenosCalefaccion:
          return new TipData() { Title = GetString(Resource.String.configuration_less_heating_title), Body = GetString(Resource.String.configuration_less_heating_body) };
        case ConsumptionTipsViewModel.eTip.MenosConfortConsumo:
          return new TipData() { Title = GetString(Resource.String.configuration_less_comfort_title), Body = GetString(Resource.String.configuration_less_comfort_body) };
        case ConsumptionTipsViewModel.eTip.MismaConfortConsumo:
          return new TipData() { Title = GetString(Resource.String.configuration_same_title), Body = GetString(Resource.String.configuration_same_body) };
        case ConsumptionTipsViewModel.eTip.MasConfortConsumo:
          return new TipData() { Title = GetString(Resource.String.configuration_more_comfort_title), Body = GetString(Resource.String.configuration_more_comfort_body) };
      }
      // Any value without a case gets placeholder text built from the enum name, such as "Title of
      // X" and "Body of X".
      return new TipData() { Title = String.Format("Title of {0}", tip), Body = String.Format("Body of {0}", tip) };
    }

    private class TipData
    {
      public string Title { get; set; }
      public string Body { get; set; }
    }

    /// <summary>
    /// Finds the title and body TextViews once for each inflated row, so binding only sets their
    /// text.
    /// </summary>
    private class DataHolder : RecyclerView.ViewHolder
    {
      public TextView Title { get; }
      public TextView Body { get; }

      public DataHolder(View itemView) : base(itemView)
      {
        Title = itemView.FindViewById<TextView>(Resource.Id.title);
        Body = itemView.FindViewById<TextView>(Resource.Id.body);
      }
    }

    private class Adapter : RecyclerView.Adapter
    {
      private Context _context;
      /// <summary>
      /// The current tip sequence; ItemCount and OnBindViewHolder enumerate it each time they run.
      /// </summary>
      private IEnumerable<TipData> m_list;

      public Adapter(Context context, IEnumerable<TipData> items)
      {
        _context = context;
        m_list = items;
      }

      public override void OnBindViewHolder(RecyclerView.ViewHolder holder,
          int position)
      {
        lock (m_list)
        {
          // Binds only a DataHolder whose position is in 0..Count-1. With three tips, position 3
          // fails 3 <= 2 and the row keeps its old text. Each Any and Count call enumerates the
          // sequence again.
          if (holder is DataHolder && m_list != null && m_list.Any() && position <= m_list.Count() - 1 && position >= 0)
          {
            var item = m_list.ElementAtOrDefault(position);

            // ElementAtOrDefault gives null for a missing element of a reference type, so the row
            // is left as it was.
            if (item == null)
              return;

            var thisHolder = holder as DataHolder;
            thisHolder.Title.Text = item.Title;
            thisHolder.Body.Text = item.Body;
          }
        }
      }


      public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
      {
        // Inflated with attachToRoot false because RecyclerView attaches the row view itself.
        return new DataHolder(LayoutInflater.From(parent.Context)
            ?.Inflate(Resource.Layout.consumption_tips_item_layout, parent, false));
      }

      /// <summary>
      /// Counts by enumerating the sequence; a null list counts as zero rows.
      /// </summary>
      public override int ItemCount => m_list?.Count() ?? 0;

      public void Update(IEnumerable<TipData> list)
      {
        lock (m_list)
        {
          m_list = list;
        }
        // Runs after the new list is stored, so every visible row rebinds from the replacement
        // sequence.
        NotifyDataSetChanged();
      }
    }

    /// <summary>
    /// Model notifications can arrive off the UI thread, so the propagation that touches views is
    /// marshaled onto it first.
    /// </summary>
    public void OnPropertyChanged(VwModel sender, String propertyName)
    {
      this.RunOnUiThreadIfRequired(() =>
      {
        m_bindingList.PropagateModelChangesToUI(sender, propertyName);
      });
    }
    #endregion
  }
}
