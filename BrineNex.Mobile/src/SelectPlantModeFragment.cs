/*
 * Shows a dialog listing the plant modes the gateway currently allows and reports the one the user
 * taps. NewInstance stores the gateway id in the fragment arguments, and OnCreateView reads that
 * id to load the plant data from the database. It then hides modes that are not allowed, marks the
 * current one, and wires click handlers that raise ModeSelected and close the dialog. The
 * mode-to-row map and radio button list are shared between OnCreateView and those handlers, so
 * they must be rebuilt on each view creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using UtilsLite;
using UtilsLite.Extensions;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite.Droid;

namespace BrineNex.Mobile
{
    public class SelectPlantModeFragment : DialogFragment
    {
        /// <summary>
        /// Stores the gateway id in the argument bundle under "gatewayId", the key GatewayId reads
        /// back, so the value is restored when Android re-creates the fragment. A null or empty id
        /// is rejected by the precondition check first.
        /// </summary>
        public static SelectPlantModeFragment NewInstance(string gateway)
        {
            Check.That<PreCondition>()
                .WithId("160527171429")
                .IsNotNullOrEmpty(gateway);

            var result = new SelectPlantModeFragment();

            var args = new Bundle();
            result.Arguments = args;
            args.PutString("gatewayId", gateway);

            return result;
        }

        /// <summary>
        /// Reads from Arguments, so it only has a value on instances built through NewInstance.
        /// </summary>
        public string GatewayId
        {
            get
            {
                return this.Arguments.GetString("gatewayId");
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

            // Tapping outside closes the dialog without raising ModeSelected.
            Dialog.SetCanceledOnTouchOutside(true);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // OnCreateView can run more than once for the same instance. Without clearing,
            // Dictionary.Add would throw on the repeated mode keys and the radio list would keep
            // buttons from the old view.
            this.m_modeMap.Clear();
            this.m_radioButtons.Clear();

            var view = inflater.Inflate(Resource.Layout.frag_mode, container, false);

            m_modeMap.Add(ePlantMode.Winter, view.FindViewById<RelativeLayout>(Resource.Id.rlWinter));
            m_modeMap.Add(ePlantMode.Holiday, view.FindViewById<RelativeLayout>(Resource.Id.rlHoliday));
            m_modeMap.Add(ePlantMode.Cooling, view.FindViewById<RelativeLayout>(Resource.Id.rlCooling));
            m_modeMap.Add(ePlantMode.Summer, view.FindViewById<RelativeLayout>(Resource.Id.rlSummer));

            var plantData = m_database.Value.PlantData.Get(this.GatewayId);
            var plantMode = plantData.PlantMode;

            // A hash set gives quick membership checks in the loop below.
            var options = System.Linq.Enumerable.ToHashSet(plantMode.AllowedOptions);

            foreach (var kvp in m_modeMap)
            {
                var viewGroup = kvp.Value;
                var mode = kvp.Key;

                // Modes not in AllowedOptions are set to Gone so they take no space. They still
                // get handlers, but the user cannot reach them.
                viewGroup.Visibility = options.Contains(mode) ? ViewStates.Visible : ViewStates.Gone;

                m_fontManager.Value.SetTypefaceRecursive(viewGroup);

                var radioButton = viewGroup
                    .Children<RadioButton>()
                    .First();

                m_radioButtons.Add(radioButton);

                // When holiday is enabled, no mode is pre-selected, even if plantMode.Value
                // matches this row.
                if (plantMode.Value == mode && !plantData.HolidayEnabled)
                {
                    radioButton.Checked = true;

                    viewGroup
                        .Children<TextView>()
                        .First()
                        .SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                }

                // Clears every other radio button, highlights this row and raises ModeSelected
                // with the row's mode, even if it is the current mode. It then waits 200 ms so the
                // highlight is visible before the dialog closes.
                radioButton.Click += async (sender, args) =>
                {
                    m_radioButtons
                        .Where(rb => !ReferenceEquals(rb, sender))
                        .Each(rb => rb.Checked = false);

                    // The handler is copied to a local first, so a subscriber removed between the
                    // null check and Invoke cannot cause a null call.
                    var modeChanged = this.ModeSelected;

                    viewGroup.SetBackgroundColor(Android.Graphics.Color.Silver);
                    viewGroup.Invalidate();

                    if (modeChanged != null)
                    {
                        modeChanged.Invoke(this, new UtilsLite.EventArgs<ePlantMode>(mode));
                    }

                    await Task.Delay(200);

                    this.Dismiss();
                };

                // Tapping anywhere on the row has the same effect as the radio handler above:
                // highlight, raise ModeSelected, then dismiss after 200 ms.
                viewGroup.Click += async (sender, args) =>
                {
                    var modeChanged = this.ModeSelected;

                    viewGroup.SetBackgroundColor(Android.Graphics.Color.Silver);
                    viewGroup.Invalidate();

                    if (modeChanged != null)
                    {
                        modeChanged.Invoke(this, new UtilsLite.EventArgs<ePlantMode>(mode));
                    }

                    await Task.Delay(200);

                    this.Dismiss();
                };
            }

            return view;
        }

        #region Events

        /// <summary>
        /// Raised with the tapped mode on the UI thread, before the dialog is dismissed.
        /// </summary>
        public event EventHandler<UtilsLite.EventArgs<ePlantMode>> ModeSelected;

        #endregion

        #region Members

        /// <summary>
        /// Filled in OnCreateView and read by the click closures through the captured viewGroup and
        /// mode.
        /// </summary>
        private readonly Dictionary<ePlantMode, RelativeLayout> m_modeMap = new Dictionary<ePlantMode, RelativeLayout>();
        private readonly List<RadioButton> m_radioButtons = new List<RadioButton>();
        private readonly Injectable<IDatabase> m_database = new Injectable<IDatabase>();
        private readonly Injectable<IFontManager> m_fontManager = new Injectable<IFontManager>();

        #endregion
    }
}
