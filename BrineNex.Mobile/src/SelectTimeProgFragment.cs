/*
 * Shows a dialog for choosing between the winter and summer time programs of a zone, and reports a
 * choice only when it differs from the preselected program. NewInstance copies the current gateway
 * id and zone number from an app state snapshot into the fragment arguments. OnCreateView loads
 * the plant and its plant data to decide which program to preselect, then wires click handlers
 * that highlight the row, raise TimeProgSelected when the choice changed, and close the dialog.
 * The map and radio list are shared between OnCreateView and those handlers and are rebuilt on
 * each view creation.
 */
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using System.Linq;
using UtilsLite.Extensions;
using UtilsLite.Droid;

namespace BrineNex.Mobile
{
    public class SelectTimeProgFragment : DialogFragment
    {
         /// <summary>
         /// Only the snapshot's gateway id and zone number are kept. They go into the argument
         /// bundle so they survive fragment re-creation, under the keys GatewayId and ZoneNum read
         /// back.
         /// </summary>
         public static SelectTimeProgFragment NewInstance(AppStateSnapshot appState)
        {
            Check.That<PreCondition>()
                .WithId("160921171758")
                .IsNotNull(appState);

            var result = new SelectTimeProgFragment();

            var args = new Bundle();
            result.Arguments = args;
            args.PutString("gatewayId", appState.CurrentGatewayId);
            args.PutInt("zoneNum", appState.CurrentZoneNumber);

            return result;
        }

        public string GatewayId
        {
            get
            {
                return this.Arguments.GetString("gatewayId");
            }
        }

        public int ZoneNum
        {
            get
            {
                return this.Arguments.GetInt("zoneNum");
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetStyle(DialogFragment.StyleNoTitle, 16974126);
        }

        public override void OnStart()
        {
            base.OnStart();

            var window = this.Dialog.Window;
            window.SetGravity(GravityFlags.Center);

            // Tapping outside dismisses without raising TimeProgSelected.
            Dialog.SetCanceledOnTouchOutside(true);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Cleared because OnCreateView may run again for the same instance, and repeated Add
            // calls would throw on existing keys.
            this.m_modeMap.Clear();
            this.m_radioButtons.Clear();

            var view = inflater.Inflate(Resource.Layout.frag_timeprog, container, false);

            m_modeMap.Add(eTimeProgKind.Winter, view.FindViewById<RelativeLayout>(Resource.Id.rlTimeProgWinter));
            m_modeMap.Add(eTimeProgKind.Summer, view.FindViewById<RelativeLayout>(Resource.Id.rlTimeProgSummer));

            var plant = m_database.Value.Plants.Get(this.GatewayId);
            var plantData = m_database.Value.PlantData.Get(this.GatewayId);

            // The default follows the plant mode: Summer when it is cooling, otherwise Winter.
            var currProgKind = plantData.PlantMode.IsCooling() ? eTimeProgKind.Summer : eTimeProgKind.Winter;

            // A stored last-used program overrides that default unless it is the Invalid value.
            // For example, a cooling plant with LastUsedTimeProg Winter preselects Winter.
            if (plant.LastUsedTimeProg != EnumHelper<eTimeProgKind>.Invalid)
            {
                currProgKind = plant.LastUsedTimeProg;
            }

            foreach (var kvp in m_modeMap)
            {
                var progKind = kvp.Key;
                var viewGroup = kvp.Value;

                m_fontManager.Value.SetTypefaceRecursive(viewGroup);

                var radioButton = viewGroup
                    .Children<RadioButton>()
                    .First();

                m_radioButtons.Add(radioButton);

                // Only the program matching currProgKind is checked and its label shown in bold.
                if (progKind == currProgKind)
                {
                    radioButton.Checked = true;

                    viewGroup
                        .Children<TextView>()
                        .First()
                        .SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                }

                // Clears the other radio buttons, highlights this row, raises the event only for a
                // change, waits 200 ms so the highlight shows, then dismisses.
                radioButton.Click += async (sender, args) =>
                {
                    m_radioButtons
                        .Where(rb => !ReferenceEquals(rb, sender))
                        .Each(rb => rb.Checked = false);

                    var tpSelected = this.TimeProgSelected;

                    viewGroup.SetBackgroundColor(Android.Graphics.Color.Silver);
                    viewGroup.Invalidate();

                    // currProgKind is captured by the closure. For example, if Summer was
                    // preselected, tapping Summer just closes the dialog, while tapping Winter
                    // raises TimeProgSelected with Winter.
                    if (tpSelected != null && progKind != currProgKind)
                    {
                        tpSelected.Invoke(this, new UtilsLite.EventArgs<eTimeProgKind>(progKind));
                    }

                    await Task.Delay(200);

                    this.Dismiss();
                };

                // A tap on the row itself follows the same highlight, compare, raise and dismiss
                // steps as the radio button.
                viewGroup.Click += async (sender, args) =>
                {
                    var tpSelected = this.TimeProgSelected;

                    viewGroup.SetBackgroundColor(Android.Graphics.Color.Silver);
                    viewGroup.Invalidate();

                    if (tpSelected != null && progKind != currProgKind)
                    {
                        tpSelected.Invoke(this, new UtilsLite.EventArgs<eTimeProgKind>(progKind));
                    }

                    await Task.Delay(200);

                    this.Dismiss();
                };
            }

            return view;
        }

        #region Events

        /// <summary>
        /// Raised only when the chosen program differs from the one preselected when the view was
        /// created.
        /// </summary>
        public event EventHandler<UtilsLite.EventArgs<eTimeProgKind>> TimeProgSelected;

        #endregion

        #region Members

        /// <summary>
        /// Filled in OnCreateView and used by the click closures through the captured viewGroup and
        /// progKind.
        /// </summary>
        private readonly Dictionary<eTimeProgKind, RelativeLayout> m_modeMap = new Dictionary<eTimeProgKind, RelativeLayout>();
        private readonly List<RadioButton> m_radioButtons = new List<RadioButton>();
        private readonly Injectable<IDatabase> m_database = new Injectable<IDatabase>();
        private readonly Injectable<IFontManager> m_fontManager = new Injectable<IFontManager>();

        #endregion
    }
}
