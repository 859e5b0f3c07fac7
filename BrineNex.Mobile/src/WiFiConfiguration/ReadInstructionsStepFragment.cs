/*
 * Shows the Wi-Fi installation instructions step and moves the wizard on through Model.Next when
 * its button is pressed, with the back button made visible. Model must be assigned before
 * OnCreateView runs, because the binding list is built from it there. The layout is inflated first
 * so that the button lookup has a view to search.
 */
namespace BrineNex.Mobile.WiFiConfiguration
{
	using System;
	using Android.Content.PM;
	using Android.Graphics;
	using Android.Media;
	using Android.Preferences;
	using Android.Runtime;
	using Android.Util;
	using Android.Views;
	using Android.Widget;
	using AndroidX.Core.App;
	using AndroidX.AppCompat.App;
	using AndroidX.Core.Content;
	using UtilsLite.Droid;

	public class ReadInstructionsStepFragment : WizStepFragmentBase, IWizStepFragment<BrineNex.Mobile.WiFiConfiguration.Wizards.ReadInstructionsStep.StepModel>
	{
		private Android.Views.View m_rootView;
		private UtilsLite.Patterns.Mvvm.UIBindingList<BrineNex.Mobile.WiFiConfiguration.Wizards.ReadInstructionsStep.StepModel> m_bindingList;
		public UtilsLite.Patterns.Mvvm.IUIBindingList UIBindingList
		{
			get
			{
				return m_bindingList;
			}
		}
		
		public BrineNex.Mobile.WiFiConfiguration.Wizards.ReadInstructionsStep.StepModel Model { get; set; }

		/// <summary>
		/// Looked up in m_rootView on every access, so it can only be used after the inflate in
		/// OnCreateView.
		/// </summary>
		private Android.Widget.Button BtnReadInstructionsNext
		{
			get { return m_rootView.FindViewById<Android.Widget.Button>(Resource.Id.BtnReadInstructionsNext); }
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			m_rootView = inflater.Inflate(Resource.Layout.fragment_wifiinstallation_instructions, container, false);
			m_bindingList = UtilsLite.Patterns.Mvvm.VwModelHelper.BindingList(Model, this);
			
			// The handler reads Model when clicked, so it calls the Next command of whichever
			// model is assigned at that moment.
			BtnReadInstructionsNext.Click += (s,e) =>
			{
				Model.Next.Execute();
			};
			
			SetToolbarTitle(GetString(Resource.String.Installation_serialInput_title));
			
			SetBackButtonVisible(true);
			
			return m_rootView;
		}
		
		/// <summary>
		/// Adds nothing beyond the base OnStart.
		/// </summary>
		public override void OnStart()
		{
			base.OnStart();
		}
	}

}
