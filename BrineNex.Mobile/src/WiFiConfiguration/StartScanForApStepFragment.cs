/*
 * Shows the first access-point scan step with a fixed progress indicator. On the button press, it
 * sends the wizard through either Model.Next or Model.ManualConnection. The choice rests only on
 * whether the activity holds fine-location runtime permission at that moment, and this fragment
 * never asks for that permission itself. Model must be set before the view is created, since the
 * binding list is built from it and _Next calls its commands.
 */
namespace BrineNex.Mobile.WiFiConfiguration
{
	using System;
	using Android.Content;
	using Android.Content.PM;
	using Android.Graphics;
	using Android.Media;
	using Android.Net.Wifi;
	using Android.Provider;
	using Android.Views;
	using AndroidX.AppCompat.App;
	using AndroidX.Core.App;
	using AndroidX.Core.Content;
	using UtilsLite.Droid.RuntimePermissions;
	using AndroidX.Fragment.App;
	using UtilsLite;
	using UtilsLite.Droid;
	using UtilsLite.Extensions;
	using static BrineNex.Mobile.WiFiConfiguration.Wizards.StartScanForApStep;

	public class StartScanForApStepFragment : WizStepFragmentBase, IWizStepFragment<BrineNex.Mobile.WiFiConfiguration.Wizards.StartScanForApStep.StepModel>
	{
		private Android.Views.View m_rootView;
		private UtilsLite.Patterns.Mvvm.UIBindingList<BrineNex.Mobile.WiFiConfiguration.Wizards.StartScanForApStep.StepModel> m_bindingList;
		public UtilsLite.Patterns.Mvvm.IUIBindingList UIBindingList
		{
			get
			{
				return m_bindingList;
			}
		}

		public override string ScreenName
		{
			get
			{
				return "WiFiConfigAPStart";
			}
		}
		
		public BrineNex.Mobile.WiFiConfiguration.Wizards.StartScanForApStep.StepModel Model { get; set; }

		private Android.Widget.TextView TxtProgress
		{
			get { return m_rootView.FindViewById<Android.Widget.TextView>(Resource.Id.TxtProgress); }
		}

		private Android.Widget.ProgressBar ProgressBar
		{
			get { return m_rootView.FindViewById<Android.Widget.ProgressBar>(Resource.Id.progressBar1); }
		}

		private Android.Widget.Button BtnStartScanNext
		{
			get { return m_rootView.FindViewById<Android.Widget.Button>(Resource.Id.BtnStartScanNext); }
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			m_rootView = inflater.Inflate(Resource.Layout.fragment_start_scan_for_wifi, container, false);
			m_bindingList = UtilsLite.Patterns.Mvvm.VwModelHelper.BindingList(Model, this);

			// The bar value 16 and the format arguments 1 and 6 are set once here and are not
			// changed again by this fragment; the two numbers fill the placeholders of the
			// progress string resource.
			ProgressBar.Progress = 16;
			TxtProgress.Text = GetString(Resource.String.WiFiConfigProd_Step_Progress_Start_AP_Scan).FormatMe(1, 6);

			// The click goes through _Next rather than straight to Model.Next, so the permission
			// check runs first.
			BtnStartScanNext.Click += (s, e) => _Next();

			SetToolbarTitle(GetString(Resource.String.Installation_serialInput_title));

			return m_rootView;
		}

		private void _Next()
		{
			// Checked on each click rather than once at creation, so a permission granted after
			// the view was built sends the next click to Next.
			if (!RuntimePermissionsHelper.HasAccessFineLocationRuntimePermissions(Activity))
			{
				Model.ManualConnection.Execute();
				// Returning here keeps Next from also running after the manual route has been
				// taken.
				return;
			}
			Model.Next.Execute();
		}
	}

}
