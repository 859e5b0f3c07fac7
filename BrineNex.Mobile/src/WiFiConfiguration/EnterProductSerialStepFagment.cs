/*
 * Shows the wizard step where the user types a product serial number and moves on through
 * Model.Next when the add-device button is clicked. The text field is bound to the step model's
 * GatewaySerial. The caller must assign Model before the view is created, because OnCreateView
 * builds the binding list from it and the click handler calls into it. OnCreateView also reads the
 * most recent stored login and sets Model.NoMap from its country code.
 */
namespace BrineNex.Mobile.WiFiConfiguration
{
	using System;
	using AndroidX.AppCompat.App;
	using AndroidX.Fragment.App;
	using UtilsLite.Droid;
	using AndroidX.Core.Content;
	using Android.Content.PM;
	using Android.Graphics;
	using Android.Media;
	using Android.Runtime;
	using Android.Util;
	using Android.Views;
	using Android.Widget;

	public class EnterProductSerialStepFagment : WizStepFragmentBase, IWizStepFragment<BrineNex.Mobile.WiFiConfiguration.Wizards.EnterProductSerialStep.StepModel>
	{
		private Android.Views.View m_rootView;
		private UtilsLite.Patterns.Mvvm.UIBindingList<BrineNex.Mobile.WiFiConfiguration.Wizards.EnterProductSerialStep.StepModel> m_bindingList;
		/// <summary>
		/// Returns m_bindingList, which stays null until OnCreateView has run.
		/// </summary>
		public UtilsLite.Patterns.Mvvm.IUIBindingList UIBindingList
		{
			get
			{
				return m_bindingList;
			}
		}		
		public BrineNex.Mobile.WiFiConfiguration.Wizards.EnterProductSerialStep.StepModel Model { get; set; }

		/// <summary>
		/// Each access looks the button up again in m_rootView, so it works only after OnCreateView
		/// has inflated the layout.
		/// </summary>
		private Android.Widget.Button BtnPlantSerialAddDevice
		{
			get { return m_rootView.FindViewById<Android.Widget.Button>(Resource.Id.BtnPlantSerialAddDevice); }
		}
		
		private Android.Widget.EditText txtSerialNumber
		{
			get { return m_rootView.FindViewById<Android.Widget.EditText>(Resource.Id.txtSerialNumber); }
		}
		
		public override string ScreenName
		{
			get
			{
				return "WiFiConfigProdRegistrationStart";
			}
		}
		
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			
			m_rootView = inflater.Inflate(Resource.Layout.fragment_enter_serial_step, container, false);
			
			m_bindingList = UtilsLite.Patterns.Mvvm.VwModelHelper.BindingList(Model, this);
			
			SetToolbarTitle(GetString(Resource.String.WiFiConfigProd_RegistrationStart_ToolbarTitle));
			
			BtnPlantSerialAddDevice.Click += (s, e) =>
			{
				Model.Next.Execute();
			};
			
			// The model's GatewaySerial is pushed into the field through UpdateText, and the
			// field's text is written back to the model's Value with leading and trailing spaces
			// trimmed, so " AB12 " is stored as "AB12".
			m_bindingList.Binding(x => x.GatewaySerial).ToUIElement(x => txtSerialNumber.UpdateText(x)).ToModelProperty(p => p.Value = txtSerialNumber.Text.Trim()).Add();
			
			var login = Database.@_.Logins.TryGetMostRecent();
			// With no stored login, NoMap keeps whatever value the model already had.
			if(login != null)
			{
				// Only the exact codes CN and CNH give true; "cn" or any other code gives false.
				Model.NoMap = login.CountryCode == "CN" || login.CountryCode == "CNH";
			}
			
			// This title replaces the one set earlier in this method, so it is the one left
			// showing.
			SetToolbarTitle(GetString(Resource.String.Installation_serialInput_title));
			
			return m_rootView;
		}
	}

}
