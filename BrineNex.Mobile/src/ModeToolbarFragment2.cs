/*
 * Toolbar with three radio buttons (Off, Holiday and a plant-mode button) and an optional
 * outside-temperature readout. Clicks on each button are forwarded to the public OffClick,
 * HolidayClick and ModeClick delegates, with the fragment as sender. SetMode decides which button
 * is checked and swaps the mode button's background to match the plant mode. OutsideTemperature
 * and OutsideTemperatureVisible may be set before the view exists: the values are kept in fields
 * and pushed to the views once OnCreateView sets m_created. Whether the temperature starts visible
 * comes from the arguments bundle written by NewInstance.
 */
namespace BrineNex.Mobile
{
    using System;
    using System.Collections.Generic;

    using Android.Graphics.Drawables;
    using Android.OS;
    using Android.Views;
    using Android.Widget;

    using BrineNex.Mobile.Entities;
    using BrineNex.Mobile.Infrastructure;

    using UtilsLite;
    using UtilsLite.Diagnostics;
    using UtilsLite.Extensions;

    public class ModeToolbarFragment2 : FragmentBase
    {
        #region Constants and Fields

        /// <summary>
        /// Background drawable for each plant mode, filled in OnCreateView; SetMode looks the mode
        /// button's image up here, so it needs the view created first.
        /// </summary>
        private readonly Dictionary<ePlantMode, Drawable> m_modeImageMap = new Dictionary<ePlantMode, Drawable>();
        /// <summary>
        /// Set near the end of OnCreateView; the property setters check it so they do not touch the
        /// text field or icon before those are found.
        /// </summary>
        private bool m_created;
        private double m_outsideTemperature;
        private bool m_outsideTemperatureVisible;
        private RadioButton m_rbHoliday;
        private RadioButton m_rbMode;
        private RadioButton m_rbOff;
        private ImageView m_iconTemperature;
        private TextView m_outsideTemperatureTextField;
        private View m_view;

        #endregion Constants and Fields
        
        #region Events

        /// <summary>
        /// Occurs when HOLIDAY clicked.
        /// </summary>
        public EventHandler HolidayClick;

        /// <summary>
        /// Occurs when OFF clicked.
        /// </summary>
        public EventHandler OffClick;

        /// <summary>
        /// Occurs when mode button clicked.
        /// </summary>
        public EventHandler ModeClick;

        #endregion Events

        #region Base Class Member Overrides

        /// <summary>
        /// The flag goes into the arguments bundle under "showOutsideTemp", the same key
        /// ShowOutsideTemp reads back.
        /// </summary>
        public static ModeToolbarFragment2 NewInstance(bool showOutsideTemp)
        {
            var fragment = new ModeToolbarFragment2();
            var bundle = new Bundle();
            bundle.PutBoolean("showOutsideTemp", showOutsideTemp);
            fragment.Arguments = bundle;
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            m_view = inflater.Inflate(Resource.Layout.Dashboard_ModeToolbar2, container, false);

            // Find radio buttons
            m_rbOff = m_view.FindViewById<RadioButton>(Resource.Id.rbOff);
            m_rbHoliday = m_view.FindViewById<RadioButton>(Resource.Id.rbHoliday);
            m_rbMode = m_view.FindViewById<RadioButton>(Resource.Id.rbMode);
            // To handle on click event
            m_rbHoliday.Click += _Handle_Holiday_OnClick;
            m_rbOff.Click += _Handle_Off_OnClick;
            m_rbMode.Click += _Handle_Mode_Click;

            // Map modes to background drawables
            m_modeImageMap.Clear();
            // Drawables are looked up by name at runtime; the invalid mode reuses the winter
            // button image.
            m_modeImageMap.Add(EnumHelper<ePlantMode>.Invalid, Resources.GetDrawable(Resources.GetIdentifier("rb_winter_button", "drawable", Activity.PackageName)));
            m_modeImageMap.Add(ePlantMode.Winter, Resources.GetDrawable(Resources.GetIdentifier("rb_winter_button", "drawable", Activity.PackageName)));
            m_modeImageMap.Add(ePlantMode.Summer, Resources.GetDrawable(Resources.GetIdentifier("rb_summer_button", "drawable", Activity.PackageName)));
            m_modeImageMap.Add(ePlantMode.Heating, Resources.GetDrawable(Resources.GetIdentifier("rb_heating_button", "drawable", Activity.PackageName)));
            m_modeImageMap.Add(ePlantMode.Cooling, Resources.GetDrawable(Resources.GetIdentifier("rb_cooling_button", "drawable", Activity.PackageName)));

            m_iconTemperature = m_view.FindViewById<ImageView>(Resource.Id.iconTemperature);
            // Text box to hold outside temperature
            m_outsideTemperatureTextField = m_view.FindViewById<TextView>(Resource.Id.outsideTemperature);

            // Initial visibility from the arguments; icon and text always share one state.
            m_iconTemperature.Visibility = ShowOutsideTemp ? ViewStates.Visible : ViewStates.Invisible;
            m_outsideTemperatureTextField.Visibility = ShowOutsideTemp ? ViewStates.Visible : ViewStates.Invisible;

            FontManager.Current.SetTypeface(m_outsideTemperatureTextField);
            // Setting m_created before re-applying the stored values lets the setters below write
            // to the views; the visibility setter then replaces the ShowOutsideTemp-based
            // visibility set just above.
            m_created = true;

            // Set values accordingly after initialization
            OutsideTemperatureVisible = m_outsideTemperatureVisible;
            OutsideTemperature = m_outsideTemperature;
            return m_view;
        }

        /// <summary>
        /// Raises the OffClick event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event data.</param>
        private void _Handle_Off_OnClick(object sender, EventArgs e)
        {
            // The null check skips raising when no handler has been assigned to the delegate.
            if (OffClick != null)
            {
                OffClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the HolidayClick event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event data.</param>
        private void _Handle_Holiday_OnClick(object sender, EventArgs e)
        {
            if (HolidayClick != null)
            {
                HolidayClick(this, EventArgs.Empty);
            }
        }

        private void _Handle_Mode_Click(object sender, EventArgs e)
        {
            if (ModeClick != null)
                ModeClick(this, EventArgs.Empty);
        }
        #endregion Base Class Member Overrides

        #region Public Properties

        public bool ShowOutsideTemp
        {
            // Read from the arguments bundle on every access, using the key stored by NewInstance.
            get { return Arguments.GetBoolean("showOutsideTemp"); }
        }

        /// <summary>
        /// Gets or sets the outside temperature.
        /// </summary>
        /// <value>
        /// The outside temperature.
        /// </value>
        public double OutsideTemperature
        {
            get
            {
                return m_outsideTemperature;
            }

            set
            {
                // Always stored, so a value set before the view exists is applied by OnCreateView.
                m_outsideTemperature = value;
                if (!m_created)
                {
                    return;
                }

                // Shown as the value formatted into the "{0}°" pattern.
                m_outsideTemperatureTextField.Text = "{0}°".FormatMe(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether outside temperature visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if the outside temperature is visible.
        /// </value>
        public bool OutsideTemperatureVisible
        {
            get
            {
                return m_outsideTemperatureVisible;
            }

            set
            {
                m_outsideTemperatureVisible = value;
                if (!m_created)
                {
                    return;
                }

                // Invisible rather than Gone, so the hidden text and icon still take up their
                // space in the layout.
                var visibility = value ? ViewStates.Visible : ViewStates.Invisible;
                m_outsideTemperatureTextField.Visibility = visibility;
                m_iconTemperature.Visibility = visibility;
            }
        }

        #endregion Public Properties
        
        #region Methods

        public void SetMode(ePlantMode plantMode, bool isHoliday)
        {
            // Rejects values outside the ePlantMode definition. The buttons and the image map are
            // assigned in OnCreateView, so this must run after the view is created.
            Check.That<PreCondition>().WithId("160527115333").IsTrue(EnumHelper<ePlantMode>.Contains(plantMode));

            // Holiday on clears both other buttons; holiday off clears only Holiday and leaves Off
            // and mode to the switch below.
            if (isHoliday)
            {
                m_rbHoliday.Checked = true;
                m_rbOff.Checked = false;
                m_rbMode.Checked = false;
            }
            else
            {
                m_rbHoliday.Checked = false;
            }

            switch (plantMode)
            {
                case ePlantMode.Winter:
                case ePlantMode.Summer:
                case ePlantMode.Heating:
                case ePlantMode.Cooling:
                    // In holiday the mode button stays unchecked but still shows the mode's
                    // background. For SetMode(Summer, true), Holiday is checked, Off and mode are
                    // unchecked, and mode gets the summer image.
                    m_rbMode.Checked = !isHoliday;
                    m_rbOff.Checked = false;
                    m_rbMode.SetBackgroundDrawable(m_modeImageMap[plantMode]);
                    break;
                // The invalid mode is treated as Off: Off is checked and Holiday is cleared even
                // when isHoliday is true, and the mode button gets the invalid (winter) image.
                case ePlantMode.Invalid:
                    m_rbOff.Checked = true;
                    m_rbMode.Checked = false;
                    m_rbHoliday.Checked = false;
                    m_rbMode.SetBackgroundDrawable(m_modeImageMap[EnumHelper<ePlantMode>.Invalid]);
                    break;
                default:
                    // Reached only by a value that passes the precondition but is not listed in
                    // the cases above.
                    throw new ArgumentOutOfRangeException("plantMode", plantMode, null);
            }
        }

        #endregion Methods
        
        #region User-defined properties

        /// <summary>
        /// Null until OnCreateView has run.
        /// </summary>
        public RadioButton ModeButton
        {
            get { return m_rbMode; }
        }

        #endregion
    }
}
