/*
 * Shows the 15-minute time slots from DerogaTimeAdapter for the current zone and scrolls so the
 * stored deroga expiry sits near the top. A row click stores the chosen slot in CurrentTime and
 * then raises TimeSelected.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using UtilsLite;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
    public class TimeListFragment : FragmentBase
    {
        private DerogaTimeAdapter m_adapter;
        /// <summary>
        /// A public delegate field rather than an event, so outside code can also assign or invoke
        /// it directly.
        /// </summary>
        public EventHandler TimeSelected;

        [Inject]
        public IDatabase Database { get; set; }

        [Inject]
        public IClock Clock { get; set; }
        public DateTime? CurrentTime { get; private set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var zoneData = Database.ZoneData.Get(AppState.Value.CurrentGatewayId, AppState.Value.CurrentZoneNumber);
            var view = inflater.Inflate(Resource.Layout.TimeListFragment, container, false);
            var listViewItemClockTime = view.FindViewById<ListView>(Resource.Id.LiViewListTTime);
            // The stored expiry gets the selected highlight only if it exactly equals one of the
            // generated slots.
            m_adapter = new DerogaTimeAdapter(base.Activity, Clock, zoneData.Deroga.ExpiresOn);

            listViewItemClockTime.Adapter = m_adapter;
            listViewItemClockTime.ItemClick += _Handle_ListView_ItemClick;
            _SetListViewIndex(listViewItemClockTime, m_adapter.GetIndexOf(zoneData.Deroga.ExpiresOn));

            return view;
        }

        private static void _SetListViewIndex(AdapterView listView, int index)
        {
            // Scrolls to one row above the found slot so it appears second in the list. An index
            // of 0 or -1 (not found) scrolls to the top; an index of 5 scrolls to 4.
            listView.SetSelection((index - 1) < 0 ? 0 : (index - 1));
        }

        private void _Handle_ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // CurrentTime is set before the callback so handlers can read the chosen slot.
            CurrentTime = m_adapter[e.Position];
            if (TimeSelected != null)
                TimeSelected(sender, EventArgs.Empty);
        }
    }
}
