/*
 * Shows a toolbar with an Auto and a Manual radio button and an automatic-configuration toggle,
 * and raises an event for each of the three clicks. The owner subscribes to AutoClick, ManualClick
 * and AutoConfigurationClick, and pushes state back in through SetState and
 * SetAutomaticConfigurationMode. OnCreateView must run first, because it is the only place the
 * three control fields are assigned. SetState picks the heating or cooling drawable set for every
 * control and then checks the button that fits the requested mode.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Presentation.Home;

namespace BrineNex.Mobile {
	public class AutoManuToolbarFragment : FragmentBase {
		#region fields
		/// <summary>
		/// Assigned only in OnCreateView; until then they are null, and any call to SetState or
		/// SetAutomaticConfigurationMode would throw.
		/// </summary>
		private RadioButton m_rbAuto;
		private RadioButton m_rbManu;
		private ToggleButton m_automaticConfToggleButton;
		#endregion fields
		#region events
		/// <summary>
		/// Raised when the Auto button is clicked.
		/// </summary>
		public event EventHandler AutoClick;
		/// <summary>
		/// Raised when the Manual button is clicked.
		/// </summary>
		public event EventHandler ManualClick;
		/// <summary>
		/// Raised when the AutomaticConfiguration button is clicked.
		/// </summary>
		public event EventHandler AutoConfigurationClick;
		#endregion events
		#region FragmentBase overrides
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
			var view = inflater.Inflate(Resource.Layout.AutoManuToolbarFragment, container, false);
			m_rbAuto = view.FindViewById<RadioButton>(Resource.Id.rb_auto);
			m_rbManu = view.FindViewById<RadioButton>(Resource.Id.rb_manu);
			m_automaticConfToggleButton = view.FindViewById<ToggleButton>(Resource.Id.toggle_btn_automatism);
			// Each control forwards its click to a handler that re-raises it as one of this
			// fragment's events, so subscribers never touch the views.
			m_automaticConfToggleButton.Click += _Handle_AutomaticConfToggleButton_Click;
			m_rbAuto.Click += _Handle_AutoButton_Click;
			m_rbManu.Click += _Handle_ManualButton_Click;
			return view;
		}
		#endregion FragmentBase overrides
		#region event handlers
		private void _Handle_AutomaticConfToggleButton_Click(object sender, EventArgs e) {
			// The null-conditional invoke makes a click with no subscriber a no-op; the sender is
			// this fragment, not the toggle.
			AutoConfigurationClick?.Invoke(this, EventArgs.Empty);
		}

		private void _Handle_AutoButton_Click(object sender, EventArgs eventArgs) {
			AutoClick?.Invoke(this, EventArgs.Empty);
		}

		private void _Handle_ManualButton_Click(object sender, EventArgs eventArgs) {
			ManualClick?.Invoke(this, EventArgs.Empty);
		}
		#endregion event handlers
		#region private methods
		/// <summary>
		/// Derogation differs from Automatic only in the "_deroga" background on the Auto button,
		/// and it checks Auto without unchecking Manual itself.
		/// </summary>
		private void _SetDerogaState(bool coolingMode) {
			m_rbAuto.SetBackgroundResource(coolingMode ? Resource.Drawable.toggle_btn_automatic_coolmode_deroga : Resource.Drawable.toggle_btn_automatic_heatmode_deroga);
			m_rbManu.SetBackgroundResource(coolingMode ? Resource.Drawable.toggle_btn_manual_coolmode : Resource.Drawable.toggle_btn_manual_heatmode);
			m_rbAuto.Checked = true;
		}
		private void _SetAutoState(bool coolingMode) {
			m_rbAuto.SetBackgroundResource(coolingMode ? Resource.Drawable.toggle_btn_automatic_coolmode_prog : Resource.Drawable.toggle_btn_automatic_heatmode_prog);
			m_rbManu.SetBackgroundResource(coolingMode ? Resource.Drawable.toggle_btn_manual_coolmode : Resource.Drawable.toggle_btn_manual_heatmode);
			m_rbManu.Checked = false;
			m_rbAuto.Checked = true;
		}
		private void _SetManualState(bool coolingMode) {
			m_rbAuto.SetBackgroundResource(coolingMode ? Resource.Drawable.toggle_btn_automatic_coolmode_prog : Resource.Drawable.toggle_btn_automatic_heatmode_prog);
			m_rbManu.SetBackgroundResource(coolingMode ? Resource.Drawable.toggle_btn_manual_coolmode : Resource.Drawable.toggle_btn_manual_heatmode);
			m_rbAuto.Checked = false;
			m_rbManu.Checked = true;
		}
		/// <summary>
		/// Off keeps the same backgrounds as Automatic and Manual but leaves both buttons
		/// unchecked.
		/// </summary>
		private void _SetOffState(bool coolingMode) {
			m_rbAuto.SetBackgroundResource(coolingMode ? Resource.Drawable.toggle_btn_automatic_coolmode_prog : Resource.Drawable.toggle_btn_automatic_heatmode_prog);
			m_rbManu.SetBackgroundResource(coolingMode ? Resource.Drawable.toggle_btn_manual_coolmode : Resource.Drawable.toggle_btn_manual_heatmode);
			m_rbAuto.Checked = false;
			m_rbManu.Checked = false;
		}
		#endregion private methods
		#region public methods
		/// <summary>
		/// Set the state of the zone_mode button group
		/// </summary>
		/// <param name="coolingMode"><b>true</b> if zone is in cooling mode, <b>false</b> if zone is in heating mode.</param>
		/// <param name="value">The state to set.</param>
		public void SetState(eZoneModeBtnGroupValue value, bool coolingMode) {
			// The toggle's background is set on every call, before the switch, so it follows
			// heating or cooling even when the mode itself is unchanged.
			m_automaticConfToggleButton.SetBackgroundResource(coolingMode ? Resource.Drawable.toggle_btn_automatism_on_cool : Resource.Drawable.toggle_btn_automatism_on_heat);
			// Example: SetState(Manual, true) gives Auto the cool "_prog" background and Manual
			// the cool manual background, unchecks Auto and checks Manual.
			switch(value) {
				case eZoneModeBtnGroupValue.Automatic:
					_SetAutoState(coolingMode);
					break;
				case eZoneModeBtnGroupValue.Manual:
					_SetManualState(coolingMode);
					break;
				case eZoneModeBtnGroupValue.Derogation:
					_SetDerogaState(coolingMode);
					break;
				case eZoneModeBtnGroupValue.Off:
					_SetOffState(coolingMode);
					break;
				default:
					// Any enum value outside the four handled cases throws, and at that point the
					// toggle background has already changed.
					throw new ArgumentOutOfRangeException(nameof(value));
			}
		}
		/// <summary>
		/// Set the state of the automaticConfiguration button
		/// </summary>
		/// <param name="enable"><b>true</b> if automatic configuration mode is enabled.<br /><b>false</b> if automatic configuration mode is off.</param>
		public void SetAutomaticConfigurationMode(bool enable) {
			// Sets only the checked state; the background comes from SetState.
			m_automaticConfToggleButton.Checked = enable;
		}
		#endregion public methods
	}
}
