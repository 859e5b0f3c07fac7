/*
 * Shows one zone's geofencing switch with a label and a yes/no text, set up from the arguments
 * written by NewInstance. The argument properties read the Bundle on every access. The view
 * properties look their controls up in m_viewMain on every access, so they work only after
 * OnCreateView has inflated it. When the user flips the switch, the yes/no text changes at once
 * and the host activity is asked to apply the change for the zone; if it refuses, the switch is
 * reverted.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using BrineNex.Mobile.Infrastructure;

namespace BrineNex.Mobile
{
    public class DerogaGeofencingFragment : FragmentBase
    {
        private global::Android.Views.View m_viewMain;

        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            m_viewMain = inflater.Inflate(Resource.Layout.fragment_deroga_geofencing, container, false);
            // With enabledView false, the switch still shows the stored state but cannot be
            // toggled.
            if (!EnabledView)
            {
                switchEnabled.Enabled = false;
            }
            txtLabel.Text = LabelText;
            switchEnabled.Checked = IsChecked;
            // The handler is attached after Checked is set, so setting the initial value does not
            // call the host.
            switchEnabled.CheckedChange += _Handle_CheckBox_CheckedChange;
            monitorThisDeviceOn.Text = IsChecked ? Resources.GetText(Resource.String.text_yes) : Resources.GetText(Resource.String.text_no);
            return m_viewMain;
        }

        private async void _Handle_CheckBox_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // A host that does not implement IDerogaGeofencingCheckedChanged gets no call, and the
            // label is not updated.
            if (Activity is IDerogaGeofencingCheckedChanged activity)
            {
                var isChecked = e.IsChecked;
                monitorThisDeviceOn.Text = isChecked ? Resources.GetText(Resource.String.text_yes) : Resources.GetText(Resource.String.text_no);

                // When the host rejects the change, the switch and label are reverted; the revert
                // is made with the handler detached, so the host is not called again.
                if (!await activity.OnCheckChange(ZoneNumber, isChecked))
                {
                    var checkBox = (CompoundButton) sender;
                    checkBox.CheckedChange -= _Handle_CheckBox_CheckedChange;
                    checkBox.Checked = !isChecked;
                    checkBox.CheckedChange += _Handle_CheckBox_CheckedChange;
                    monitorThisDeviceOn.Text = !isChecked ? Resources.GetText(Resource.String.text_yes) : Resources.GetText(Resource.String.text_no);
                }
            }
        }

        /// <summary>
        /// The keys written here must match the strings that the properties below read.
        /// </summary>
        public static DerogaGeofencingFragment NewInstance(bool isChecked, int zoneNumber, bool enabledView, string labelText)
        {
            var fragment = new DerogaGeofencingFragment();
            var args = new Bundle();
            args.PutInt("zoneNumber", zoneNumber);
            args.PutBoolean("isChecked", isChecked);
            args.PutString("labelText", labelText);
            args.PutBoolean("enabledView", enabledView);
            fragment.Arguments = args;
            return fragment;
        }

        public override string ScreenName
        {
            get { return "."; }
        }

        public bool IsChecked { get { return Arguments.GetBoolean("isChecked"); } }

        public int ZoneNumber { get { return Arguments.GetInt("zoneNumber"); } }

        public string LabelText { get { return Arguments.GetString("labelText"); } }

        public bool EnabledView { get { return Arguments.GetBoolean("enabledView"); } }

        /// <summary>
        /// Each access runs FindViewById again; before OnCreateView, m_viewMain is null and this
        /// throws a NullReferenceException.
        /// </summary>
        public TextView monitorThisDeviceOn
        {
            get { return m_viewMain.FindViewById<TextView>(Resource.Id.monitorThisDeviceOn); }
        }

        public TextView txtLabel
        {
            get { return m_viewMain.FindViewById<TextView>(Resource.Id.txtLabel); }
        }

        public SwitchCompat switchEnabled
        {
            get { return m_viewMain.FindViewById<SwitchCompat>(Resource.Id.switchEnabled); }
        }
    }
}
