/*
 * Sets up the fifth of six Wi-Fi setup wizard steps. It inflates the connecting layout into the
 * inherited m_rootView, binds the step model and shows the step position. It then copies two flags
 * from the most recent stored login into the model. Finally it sets up the toolbar and the
 * circles.
 */
using Android.OS;
using Android.Views;
using System;
using UtilsLite.Patterns.Mvvm;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.WifiConnectingStep;
using Android.Widget;
using UtilsLite;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.WiFiConfiguration
{
	public class WifiConnectingStepFragment : WizStepFragmentBaseWithCircle, IWizStepFragment<StepModel>
	{
		UIBindingList<StepModel> m_bindingList;
		public IUIBindingList UIBindingList => m_bindingList;
		public StepModel Model { get; set; }

		TextView TxtProgress => m_rootView.FindViewById<TextView>(Resource.Id.txtProgress);
		ProgressBar ProgressBar => m_rootView.FindViewById<ProgressBar>(Resource.Id.progressBar);

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			m_rootView = inflater.Inflate(Resource.Layout.wiz_wifi_connecting_step, container, false);
			m_bindingList = VwModelHelper.BindingList(Model, this);

			// Progress reads step 5 of 6, and 83 is 5/6 of 100 rounded down.
			TxtProgress.Text = GetString(Resource.String.wizStepOfSteps).FormatMe(5, 6);
			ProgressBar.Progress = 83;

			// If there is no stored login, IsAssistance and NoMap keep whatever values the model
			// already had.
			var login = Database._.Logins.TryGetMostRecent();
			if(login != null)
            {
				Model.IsAssistance = login.IsCat;
				// NoMap is true only for the exact country codes "CN" and "CNH". A lowercase "cn"
				// would not match.
				Model.NoMap = login.CountryCode == "CN" || login.CountryCode == "CNH";
			}

			SetToolbarTitle(GetString(Resource.String.wi_fi_connection_menu_title));
			SetBackButtonVisible(false);

			_InitCircles();
			return m_rootView;
		}
	}
}
