/*
 * Builds the wizard step where the user types in a hidden network by hand: SSID, security type,
 * password and optional static IP settings. OnCreateView fills both spinners first and then ties
 * each model property to its control with two-way bindings. The model's Next command enables the
 * confirm button and runs when it is tapped. Any null string properties are set to empty before
 * the model's dirty state is reset. The content margins saved here are reused when the keyboard
 * shows or hides, and OnStop releases the wait dialog.
 */
using System;
using System.Linq;
using BrineNex.Mobile.Infrastructure;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.WifiEnterHiddenNetworkStep;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using UtilsLite;
using UtilsLite.Droid;
using Thickness = UtilsLite.Droid.ViewGroupHelper.Margins;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;
using Google.Android.Material.TextField;

namespace BrineNex.Mobile.WiFiConfiguration
{
	public class WifiEnterHiddenNetworkStepFragment : WizStepFragmentBase, IWizStepFragment<StepModel>, IKeyboardVisibilityChangedListener
	{
		View m_rootView;
		Spinner spWifiAuth => m_rootView.FindViewById<Spinner>(Resource.Id.spWifiAuth);
		Spinner spWepAuth => m_rootView.FindViewById<Spinner>(Resource.Id.spWepAuth);
		EditText txtSsid => m_rootView.FindViewById<EditText>(Resource.Id.txtSsid);
		TextInputLayout textInputSsid => m_rootView.FindViewById<TextInputLayout>(Resource.Id.textInputSsid);
		EditText txtWifiPassword => m_rootView.FindViewById<EditText>(Resource.Id.txtWifiPassword);
		EditText txtAddress => m_rootView.FindViewById<EditText>(Resource.Id.txtAddress);
		EditText txtNetworkMask => m_rootView.FindViewById<EditText>(Resource.Id.txtNetworkMask);
		EditText txtGateway => m_rootView.FindViewById<EditText>(Resource.Id.txtGateway);
		EditText txtDns => m_rootView.FindViewById<EditText>(Resource.Id.txtDns);
		RelativeLayout lytWifiPassword => m_rootView.FindViewById<RelativeLayout>(Resource.Id.lytWifiPassword);
		TextView TxtProgress => m_rootView.FindViewById<TextView>(Resource.Id.txtProgress);
		ProgressBar ProgressBar => m_rootView.FindViewById<ProgressBar>(Resource.Id.progressBar);
		Button btnConfirm => m_rootView.FindViewById<Button>(Resource.Id.btnConfirm);
		Button BtnShowHidePassword => m_rootView.FindViewById<Button>(Resource.Id.btnShowHidePassword);
		LinearLayout LytManualDhcp => m_rootView.FindViewById<LinearLayout>(Resource.Id.lytManualDhcp);
		RelativeLayout LytWepAuth => m_rootView.FindViewById<RelativeLayout>(Resource.Id.lytWepAuth);
		CheckBox checkShowDhcp => m_rootView.FindViewById<CheckBox>(Resource.Id.checkShowDhcp);
		UIBindingList<StepModel> m_bindingList;
		public IUIBindingList UIBindingList => m_bindingList;
		public StepModel Model { get; set; }
		/// <summary>
		/// Holds the margins of the content layout as first laid out. OnKeyboardVisibilityChanged
		/// restores the bottom margin from this value when the keyboard closes.
		/// </summary>
		Thickness m_margins;
		/// <summary>
		/// Released and cleared in OnStop.
		/// </summary>
		IDisposable m_waitDialog;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			m_rootView = inflater.Inflate(Resource.Layout.wiz_enter_hidden_network_step, container, false);
			// Both spinners get their items before the bindings below, so selections pushed from
			// the model land on existing positions.
			_InitAuthSpinner();
			_InitWepAuthSpinner();

			m_bindingList = VwModelHelper.BindingList(Model, this);

			m_bindingList.Binding(x => x.WepAuth).ToUIElement(x =>
			{
				// The enum value is used directly as the list position, so WepAuthList must be in
				// enum order. For example, enum value 1 selects the second entry.
				spWepAuth.SetSelection((int)x);
			})
			.ToModelProperty(prop =>
			{
				// Goes the other way, from position to enum: position 2 becomes (eWepAuth)2.
				prop.Value = (eWepAuth)(byte)spWepAuth.SelectedItemPosition;
			})
			.Add();

			m_bindingList.Binding(x => x.Ssid).ToUIElement(x =>
			{
				txtSsid.UpdateText(x);
			})
			.ToModelProperty(prop =>
			{
				// The SSID, address, mask, gateway and DNS are trimmed before they are stored. The
				// password at 139 is not trimmed, so its spaces are kept.
				prop.Value = txtSsid.Text.Trim();
			})
			.Add();
			textInputSsid.VisibleOrGone(true);//Для дизайна важно чтобы они были видимы		
			spWifiAuth.VisibleOrGone(true);

			m_bindingList.Binding(x => x.Auth).ToUIElement(x =>
			{
				spWifiAuth.SelectedValue(x);
			})
			.ToModelProperty(prop =>
			{
				// The selected item is the SpinnerItem built in _InitAuthSpinner, which carries
				// the enum key back to the model.
				var o = spWifiAuth.SelectedItem as SpinnerItem<eWiFiAuth>;
				prop.Value = (eWiFiAuth)o.Value;
			})
			.Add();

			m_bindingList.Binding(x => x.WepAuthVisible).ToUIElement(x => LytWepAuth.VisibleOrGone(x)).Add();

			m_bindingList.Binding(x => x.WiFiPassword).ToUIElement(x =>
			{
				txtWifiPassword.UpdateText(x);
			})
			.ToModelProperty(prop =>
			{
				prop.Value = txtWifiPassword.Text;
			})
			.Add();

			m_bindingList.Binding(x => x.Address).ToUIElement(x =>
			{
				txtAddress.UpdateText(x);
			})
			.ToModelProperty(prop =>
			{
				prop.Value = txtAddress.Text.Trim();
			})
			.Add();

			m_bindingList.Binding(x => x.NetworkMask).ToUIElement(x =>
			{
				txtNetworkMask.UpdateText(x);
			})
			.ToModelProperty(prop =>
			{
				prop.Value = txtNetworkMask.Text.Trim();
			})
			.Add();

			m_bindingList.Binding(x => x.Gateway).ToUIElement(x =>
			{
				txtGateway.UpdateText(x);
			})
			.ToModelProperty(prop =>
			{
				prop.Value = txtGateway.Text.Trim();
			})
			.Add();

			m_bindingList.Binding(x => x.Dns).ToUIElement(x =>
			{
				txtDns.UpdateText(x);
			})
			.ToModelProperty(prop =>
			{
				prop.Value = txtDns.Text.Trim();
			})
			.Add();

			//Кнопка "Готово"
			m_bindingList.Binding
			(
				x => x.Next
			)
			.ToUIElement(enabled => btnConfirm.Enabled = enabled)
			.Add();

			// The password row is shown or hidden only from the model, for example for security
			// types that need no password.
			m_bindingList.Binding(x => x.WiFiPasswordVisible).ToUIElement(v => lytWifiPassword.VisibleOrGone(v)).Add();

			// Step 4 of 6, and 66 is 4/6 of 100 rounded down.
			TxtProgress.Text = GetString(Resource.String.wizStepOfSteps).FormatMe(4, 6);
			ProgressBar.Progress = 66;

			btnConfirm.Click += (s, e) =>
			{
				Model.Next.Execute();
			};

			#region DHCP

			// Dhcp has two bindings. This one keeps the checkbox and the model in sync both ways.
			m_bindingList.Binding(x => x.Dhcp)
				.ToUIElement(x => checkShowDhcp.Checked = x)
				.ToModelProperty(p => p.Value = checkShowDhcp.Checked).Add();

			// This one hides the manual IP fields while Dhcp is true.
			m_bindingList.Binding(x => x.Dhcp).ToUIElement(x =>
			{
				LytManualDhcp.VisibleOrGone(x == false);
			})
			.Add();

			#endregion

			#region Видимость пароля

			BtnShowHidePassword.Text = GetString(Resource.String.wi_fi_connection_menu_show_password);
			BtnShowHidePassword.Click += BtnShowHidePassword_Click;
			// The field starts masked, which matches the button's initial "show" label. The click
			// handler relies on that label to know the current state.
			txtWifiPassword.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;

			#endregion

			// Null strings become empty so the text bindings and Trim calls get a string.
			// ResetDirty then keeps this cleanup from counting as a user edit.
			Model.ObservableProperties.OfType<ObservableProperty<string>>().Each(prop =>
			{
                ObservablePropertyHelper.SetEmptyIfNull(prop);
            });
			Model.ResetDirty();

			m_margins = m_rootView.FindViewById<LinearLayout>(Resource.Id.content).GetMargins();

			SetToolbarTitle(GetString(Resource.String.wi_fi_connection_menu_title));
			return m_rootView;
		}

		public override void OnStop()
		{
			base.OnStop();
			// The field is cleared before Dispose, so a later OnStop finds null and does not
			// dispose the same dialog twice.
			var waitDialog = m_waitDialog;
			m_waitDialog = null;
			waitDialog?.Dispose();
		}

		void _InitWepAuthSpinner()
		{
			// Only the display texts go into the adapter. The list position stands in for the enum
			// value, as in the WepAuth binding.
			var names = Model.WepAuthList.Value.Select(x => x.Value).ToList();

			var adapter = new ArrayAdapter(Activity, Resource.Layout.spinner_plain, names);
			adapter.SetDropDownViewResource(Resource.Layout.spinner_plain);
			spWepAuth.Adapter = adapter;
		}

		void _InitAuthSpinner()
		{
			// Each key/value pair is wrapped so the selected row maps back to its eWiFiAuth key.
			var items = Model.AuthList.Value.Select(x => new SpinnerItem<eWiFiAuth>(x.Key, x.Value));

			var adapter = new ArrayAdapter(Activity, Resource.Layout.spinner_plain, items.ToList());
			adapter.SetDropDownViewResource(Resource.Layout.spinner_plain);
			spWifiAuth.Adapter = adapter;

			// Starts on the first security type until the Auth binding selects the model's value.
			spWifiAuth.SetSelection(0);
		}

		/// <summary>
		/// The button's text stands for the state. If it reads "show", the field is switched to the
		/// other input type and the label becomes "hide"; otherwise the masked class-text type is
		/// restored. Each branch moves the cursor to the end of the text after changing the input
		/// type.
		/// </summary>
		void BtnShowHidePassword_Click(object sender, EventArgs e)
		{
			var show = GetString(Resource.String.wi_fi_connection_menu_show_password);
			var hide = GetString(Resource.String.app_hide);
			if (BtnShowHidePassword.Text == show)
			{
				txtWifiPassword.InputType = InputTypes.TextVariationPassword;
				txtWifiPassword.SetSelection(txtWifiPassword.Text.Length);

				BtnShowHidePassword.Text = hide;
			}
			else
			{
				txtWifiPassword.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
				txtWifiPassword.SetSelection(txtWifiPassword.Text.Length);

				BtnShowHidePassword.Text = show;
			}
		}

		/// <summary>
		/// While the keyboard is open, the confirm button is hidden and the bottom margin drops to
		/// 0. When it closes, both come back: for example, a saved bottom margin of 48 goes to 0
		/// and then back to 48.
		/// </summary>
		public void OnKeyboardVisibilityChanged(bool visible)
		{
			btnConfirm.VisibleOrGone(visible == false);
			int bottomMargin = visible ? 0 : m_margins.Bottom;
			var content = m_rootView.FindViewById<LinearLayout>(Resource.Id.content);
			content.SetMargins(bottom: bottomMargin);
		}
	}
}
