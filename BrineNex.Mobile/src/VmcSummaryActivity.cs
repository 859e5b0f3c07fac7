/*
 * Lists every zone of the current gateway, marks whether each one is a ventilation zone, and opens
 * VmcActivity for a tapped row. _Initialize builds the Item list once, from the gateway's zones
 * and the zone numbers that VmcHelper.GetVmcZones returns for the stored synoptic. The adapter
 * keeps a reference to that list and binds each DataHolder row to one Item. Row clicks go through
 * the adapter's ItemClick event, which finds the zone by number and starts VmcActivity.
 * _Initialize has to run before the adapter is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Heating;
using AndroidX.RecyclerView.Widget;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class VmcSummaryActivity : ActivityWithDrawerBase
    {
        private LinearLayoutManager m_layoutManager;
        private Adapter m_adapter;
        public readonly Injectable<IVmcService> VmcService = new Injectable<IVmcService>();

        public override string ScreenName => ScreenClassName._.VmcSummary;

        /// <summary>
        /// The RecyclerView is looked up on each access rather than cached.
        /// </summary>
        private RecyclerView _RecyclerView => FindViewById<RecyclerView>(Resource.Id.vmc_RecyclerView);

        protected override bool _CheckBlockingErrorsOnStart => false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.vmc_summary);
            _SetToolbarWithDrawer();
            _SetAndShowToolbarTitle(Application.Context.Resources.GetString(Resource.String.Vmc_Title));

            // Must come before the adapter is created. _Initialize replaces m_visibleItems with a
            // new list, so an adapter built earlier would keep the empty initial list.
            _Initialize();

            m_layoutManager = new LinearLayoutManager(this);
            _RecyclerView.SetLayoutManager(m_layoutManager);
            m_adapter = new Adapter(m_visibleItems, this);
            _RecyclerView.SetAdapter(m_adapter);
        }

        private void _Initialize()
        {
            var gatewayId = AppState._.CurrentGatewayId;
            IList<Zone> zones = Database._.Zones.Where(gatewayId);

            // When no synoptic is stored, a new one carrying only the gateway id is passed to
            // GetVmcZones.
            var synoptic = Database._.VmcSynoptics.TryGet(gatewayId) ?? new VmcSynoptic {GatewayId = gatewayId};
            // A set gives each zone's membership check a constant-time lookup.
            HashSet<int> vmcZones = new HashSet<int>(VmcHelper.GetVmcZones(synoptic));

            // Rows follow the order returned by Zones.Where. For example, zones 1, 2 and 3 with a
            // synoptic listing only zone 2 give rows marked disabled, enabled and disabled.
            m_visibleItems = zones.Select(x => new Item(x, vmcZones.Contains(x.ZoneNumber))).ToList();
        }

        /// <summary>
        /// The field initializer runs before OnCreate, and its value is replaced in _Initialize.
        /// </summary>
        private List<Item> m_visibleItems = new List<Item>();

        public class Item
        {
            public Item(Zone zone, bool isVmcZone)
            {
                Zone = zone;
                IsVmcZone = isVmcZone;
            }

            public Zone Zone { get; }
            public int ZoneNumber => Zone.ZoneNumber;
            /// <summary>
            /// Name and Subtitle are resolved from application resources on every access, not
            /// stored.
            /// </summary>
            public string Name => ZoneHelper.NameOrDefault(Zone, Application.Context.Resources.GetString(Resource.String.Common_ZoneDefaultName));
            public bool IsVmcZone { get; }

            public string Subtitle => IsVmcZone
                ? Application.Context.Resources.GetString(Resource.String.Vmc_Summary_Enabled)
                : Application.Context.Resources.GetString(Resource.String.Vmc_Summary_Disabled);
        }

        private class DataHolder : RecyclerView.ViewHolder
        {
            public ImageView ImgZoneState { get; }
            public TextView TxtZoneName { get; }
            public TextView TxtZoneState { get; }
            /// <summary>
            /// Set by OnBindViewHolder. Because the click handler reads it at click time, a
            /// recycled holder reports the item it was last bound to.
            /// </summary>
            public Item Observable { get; set; }

            public DataHolder(View itemView, Action<int, string> listener) : base(itemView)
            {
                TxtZoneName = itemView.FindViewById<TextView>(Resource.Id.item_vmc_title);
                TxtZoneState = itemView.FindViewById<TextView>(Resource.Id.item_vmc_subtitle);
                ImgZoneState = itemView.FindViewById<ImageView>(Resource.Id.item_vmc_icon);
                // Attached once, when the holder is created, and not again on each rebind.
                itemView.Click += (sender, e) =>
                {
                    var zoneNumber = Observable.ZoneNumber;
                    var zoneName = Observable.Name;
                    listener(zoneNumber, zoneName);
                };
            }

            public void Refresh()
            {
                if (Observable == null)
                    return;
                TxtZoneName.Text = Observable.Name;
                TxtZoneState.Text = Observable.Subtitle;
                // Ventilation zones get the ventilation icon and all other zones the heating icon.
                ImgZoneState.SetImageResource(Observable.IsVmcZone ? Resource.Drawable.ventilation : Resource.Drawable.fujitsu_heating);
            }
        }

        private class Adapter : RecyclerView.Adapter
        {
            private readonly List<Item> m_visibleItems;
            private readonly VmcSummaryActivity m_activity;
            public event Action<int, string> ItemClick;

            public Adapter(List<Item> visibleItems, VmcSummaryActivity activity)
            {
                m_visibleItems = visibleItems;
                m_activity = activity;

                // Assigned with "=", so this lookup is the event's first handler. Tapping the row
                // for zone 3 finds the first Item whose ZoneNumber is 3 and opens VmcActivity with
                // its Zone.
                ItemClick = (i, s) =>
                {
                    Zone zone = m_visibleItems.First(x => x.ZoneNumber == i).Zone;
                    VmcActivity.StartMe(m_activity,zone);
                };
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var dataHolder = (DataHolder) holder;
                dataHolder.Observable = m_visibleItems[position];
                dataHolder.Refresh();
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                // attachToRoot is false because RecyclerView attaches the row view itself. The
                // holder's clicks are routed through _OnClick to ItemClick.
                return new DataHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_vmc_summary, parent, false), _OnClick);
            }

            private void _OnClick(int zoneNumber, string zoneName)
            {
                ItemClick?.Invoke(zoneNumber, zoneName);
            }


            /// <summary>
            /// Counts the same list object that OnBindViewHolder indexes into.
            /// </summary>
            public override int ItemCount => m_visibleItems.Count;
        }
    }
}
