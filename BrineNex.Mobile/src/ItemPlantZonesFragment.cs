/*
 * Shows one plant's name and up to six zone buttons for a gateway, each opening an edit screen.
 * NewInstance stores the gateway id in the fragment arguments, and GatewayId reads it back with
 * the same property-name key. OnCreateView binds the buttons, attaches click handlers and reveals
 * one button per zone, then calls RefreshUI to fill in the names. RefreshUI reads the plant and
 * zones again, so it can be called later to update the labels.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using UtilsLite.Reflection;

namespace BrineNex.Mobile
{
    public class ItemPlantZonesFragment : FragmentBase
    {
        /// <summary>
        /// One slot per zone button, filled in order by OnCreateView; zone i in the database list
        /// maps to slot i.
        /// </summary>
        readonly Button[] m_zonesButtons = new Button[6];
        /// <summary>
        /// Separator i sits between buttons i and i+1; the last slot stays null because nothing
        /// follows the sixth button.
        /// </summary>
        readonly View[] m_zoneSeparators = new View[6];

        Button m_plantButton;

        /// <summary>
        /// Injected from outside; it must be set before OnCreateView, which reads plants and zones
        /// through it.
        /// </summary>
        [Inject]
        public IDatabase Database { get; set; }

        public static ItemPlantZonesFragment NewInstance(string gatewayId)
        {
            Check.That<PreCondition>().WithId("151015115303").IsNotNullOrEmpty(gatewayId);

            ItemPlantZonesFragment itemPlantZonesFragment = new ItemPlantZonesFragment();

            var args = new Bundle();
            // The key is derived from the GatewayId property name, so it matches the lookup in the
            // GatewayId getter.
            args.PutString(ReflectionHelper.PropertyName<ItemPlantZonesFragment, string>(null, x => x.GatewayId), gatewayId);
            itemPlantZonesFragment.Arguments = args;

            return itemPlantZonesFragment;
        }

        /// <summary>
        /// Reads the arguments on every access instead of caching, so it works only on instances
        /// created with these arguments set.
        /// </summary>
        public string GatewayId { get { return Arguments.GetString(ReflectionHelper.PropertyName(this, x => x.GatewayId)); } }

        public void RefreshUI()
        {
            Plant plant = Database.Plants.Get(GatewayId);
            m_plantButton.Text = plant.NameOrDefault();

            IList<Zone> zones = Database.Zones.Where(GatewayId);
                        
            for (int i = 0; i < zones.Count; i++)
            {
                // Zones without their own name show the localized default zone name.
                m_zonesButtons[i].Text = zones[i].NameOrDefault(Resources.GetString(Resource.String.defaultZoneName));
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // check if plant exists
            Plant plant = Database.Plants.Get(GatewayId);

            View view = inflater.Inflate(Resource.Layout.vw_item_plantzones, container, false);

            m_plantButton = view.FindViewById<Button>(Resource.Id.plant_button);
            // Reads GatewayId when clicked, so the edit screen gets the id from the arguments.
            m_plantButton.Click += (o, e) =>
            {
                Intent intent = new Intent(Activity, typeof (EditPlantActivity));
                intent.PutExtra("gatewayId", GatewayId);
                StartActivity(intent);
            };


            m_zonesButtons[0] = view.FindViewById<Button>(Resource.Id.zone_button_1);
            m_zonesButtons[1] = view.FindViewById<Button>(Resource.Id.zone_button_2);
            m_zonesButtons[2] = view.FindViewById<Button>(Resource.Id.zone_button_3);
            m_zonesButtons[3] = view.FindViewById<Button>(Resource.Id.zone_button_4);
            m_zonesButtons[4] = view.FindViewById<Button>(Resource.Id.zone_button_5);
            m_zonesButtons[5] = view.FindViewById<Button>(Resource.Id.zone_button_6);

            m_zoneSeparators[0] = view.FindViewById<View>(Resource.Id.zone_separator_1);
            m_zoneSeparators[1] = view.FindViewById<View>(Resource.Id.zone_separator_2);
            m_zoneSeparators[2] = view.FindViewById<View>(Resource.Id.zone_separator_3);
            m_zoneSeparators[3] = view.FindViewById<View>(Resource.Id.zone_separator_4);
            m_zoneSeparators[4] = view.FindViewById<View>(Resource.Id.zone_separator_5);
            m_zoneSeparators[5] = null;


            IList<Zone> zones = Database.Zones.Where(GatewayId);
            for (int i = 0; i < zones.Count; ++i)
            {
                // Copying into a variable declared inside the loop gives each click handler its
                // own zone; capturing the shared loop counter would send every click to the index
                // left after the loop ends.
                Zone zone = zones[i];
                m_zonesButtons[i].Click += (o, e) =>
                {
                    Intent intent = new Intent(Activity, typeof(EditZoneActivity));
                    intent.PutExtra("gatewayId", zone.GatewayId);
                    intent.PutExtra("zoneNumber", zone.ZoneNumber);
                    StartActivity(intent);
                };
                m_zonesButtons[i].Visibility = ViewStates.Visible;

                // Each visible button after the first also reveals the separator above it; with
                // three zones, buttons 0 to 2 show and separators 0 and 1 show.
                if (i - 1 >= 0)
                    if (m_zoneSeparators[i - 1] != null)
                        m_zoneSeparators[i - 1].Visibility = ViewStates.Visible;
            }



            // Runs after all buttons are bound, since RefreshUI writes into m_plantButton and
            // m_zonesButtons.
            RefreshUI();
            return view;
        }
    }
}
