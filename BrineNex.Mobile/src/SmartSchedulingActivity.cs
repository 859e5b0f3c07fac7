/*
 * Shows the smart scheduling screen for a zone: an on/off switch bound to the view model's
 * SmartSchedulingState, a card with the learning level of the zone's active time program, and a
 * card for push notifications. A switch click runs _SwitchSmartScheduling. It changes the state
 * through the view model, asking first for confirmation when the zone is not in TimeProg mode, and
 * schedules a learning-level refresh 500 ms later. OnResume refreshes the view model's preferences
 * and the learning level behind a wait dialog.
 */
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Presentation.Heating;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Infrastructure;
using UtilsLite;

namespace BrineNex.Mobile
{
	[Activity(Theme = "@style/AppThemeCaret", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class SmartSchedulingActivity : SmartFunctionBaseSettingActivity
	{

		#region [Overrides]
		public override string ScreenName { get { return ScreenClassName.Value.SmartScheduling; } }
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			_SetActionBarTitle(Resources.GetString(Resource.String.p_inghia_smart_title));
			txtTitle.Text = GetString(Resource.String.p_inghia_smart_title);
			txtBody.Text = GetString(Resource.String.p_inghia_smart_subtitle);
			imgBody.Visibility = ViewStates.Visible;
			imgBody.SetImageResource(Resource.Drawable.ic_181_learning_1);

			m_bindingList.Binding(x => x.NotifyOnPrediction).ToUIElement(value =>
			{
				txtTab2Subtitle.Text = value ? GetString(Resource.String.active) : GetString(Resource.String.disattivato);
			}).Add();

			// Keeps the switch and its label in step with the view model whenever
			// SmartSchedulingState changes.
			m_bindingList.Binding(x => x.SmartSchedulingState).ToUIElement(_UpdateSmartSchedulingState).Add();

			btnSwitch.ContentDescription = "switch-smartprog";
			btnSwitch.Click += (s, e) => { _SwitchSmartScheduling(); };

			lytTab1Btn.ContentDescription = "card-learninglevel-smartprog";
			lytTab1Btn.Click += (s, e) =>
			{
				Intent intent = new Intent(this, typeof(SmartSchedulingConfidenceLevelActivity));
				StartActivity(intent);
			};
			txtTab1Title.Text = GetString(Resource.String.learning_title);

			lytTab2Btn.ContentDescription = "push-card-smartprog";
			lytTab2Btn.Click += (s, e) =>
			{
				StartMe(this, eSmartFunctionType.SmartSchedulingPushNotification);
			};
			txtTab2Title.Text = GetString(Resource.String.smart_fun_title_push);
			txtTab2Subtitle.Text = GetString(Resource.String.disattivato);
		}

		protected override void OnResume()
		{
			base.OnResume();
			using (MessageBox.Value.ShowWait(this, new CancellationTokenSource(10000)))
			{
				m_viewModel.RefreshSmartComfortPreferences();
				_UpdateLearningLevel();
			}
		}
		#endregion

		/// <summary>
		/// Finds the active program id from the plant mode and zone number, then loads that time
		/// program. A level is shown only if the program exists and is a heating program. Off,
		/// NotAvailable, any other level, or no program all show the "off" text.
		/// </summary>
		private void _UpdateLearningLevel()
		{
			string l_level = GetString(Resource.String.spento).Capitalise();
			eProgId prog = PlantModeHelper.ActiveTimeProgForZone(Database.Value.PlantData.Get(AppState.Value.CurrentGatewayId).PlantMode.Value, _ZoneNumber);
			TimeProg tp = Database.Value.TimeProgs.GetOrDefault(AppState.Value.CurrentGatewayId, prog);

			if (tp != null && ProgIdHelper.IsHeatingProg(tp.ProgId))
			{
				switch (tp.LearningLevel)
				{
					case ePilotLearningLevel.Acceptable:
						l_level = GetString(Resource.String.label_acceptable).Capitalise();
						break;
					case ePilotLearningLevel.Available:
						l_level = GetString(Resource.String.label_available).Capitalise();
						break;
					case ePilotLearningLevel.Off:
					case ePilotLearningLevel.NotAvailable:
					default:
						l_level = GetString(Resource.String.spento).Capitalise();
						break;
				}
			}
			txtTab1Subtitle.Text = l_level;
		}
		/// <summary>
		/// The direction depends on the view model state, not on the switch: Off means enable, and
		/// any other state means disable. On failure the switch is set back to where it was before
		/// the click.
		/// </summary>
		private async void _SwitchSmartScheduling()
		{
			if (m_viewModel.SmartSchedulingState == SmartFunctionsViewModel.eSmartFunctionState.Off)
			{
				string body = string.Empty;
				string header = string.Empty;
				if (m_viewModel.ZoneMode != eZoneMode.TimeProg)
				{
					header = GetString(Resource.String.program_will_be_activated);
					body = GetString(Resource.String.messaggio_attivazione_p_inghia);

					MessageBox.Value.ShowConfirm(this, body,
						async () =>
					{
						using (MessageBox.Value.ShowWait(this, new CancellationTokenSource(10000)))
						{
							if (await m_viewModel.ChangeSmartSchedulingStateAsync(true))
							{
								Core.Analitics.AnalyticsService.Current.LogEvent("set_smart_scheduling_on");
							}
							else
							{
								btnSwitch.Checked = false;
							}
							// Refreshes the level 500 ms later on the UI thread, through the
							// current synchronization context. The delay is not awaited, so the
							// wait dialog closes before the refresh runs.
							Task.Delay(500).ContinueWith(t => { _UpdateLearningLevel(); }, TaskScheduler.FromCurrentSynchronizationContext());

						}
					},
					() =>
					{
						btnSwitch.Checked = false;
					}, header, GetString(Resource.String.continue__), GetString(Resource.String.cancel));
				}
				else
				{
					using (MessageBox.Value.ShowWait(this, new CancellationTokenSource(10000)))
					{
						if (await m_viewModel.ChangeSmartSchedulingStateAsync(true))
						{
							Core.Analitics.AnalyticsService.Current.LogEvent("set_smart_scheduling_on");
						}
						else
						{
							btnSwitch.Checked = false;
						}
						Task.Delay(500).ContinueWith(t => { _UpdateLearningLevel(); }, TaskScheduler.FromCurrentSynchronizationContext());

					}
				}
			}
			else if (m_viewModel.SmartSchedulingState != SmartFunctionsViewModel.eSmartFunctionState.Off)
			{
				using (MessageBox.Value.ShowWait(this, new CancellationTokenSource(10000)))
				{
					if (await m_viewModel.ChangeSmartSchedulingStateAsync(false))
					{
						Core.Analitics.AnalyticsService.Current.LogEvent("set_smart_scheduling_off");
					}
					else
					{
						btnSwitch.Checked = true;
					}
					Task.Delay(500).ContinueWith(t => { _UpdateLearningLevel(); }, TaskScheduler.FromCurrentSynchronizationContext());
				}
			}
		}
		/// <summary>
		/// Off shows the inactive label and an unchecked switch. Every other state counts as
		/// active.
		/// </summary>
		private void _UpdateSmartSchedulingState(SmartFunctionsViewModel.eSmartFunctionState obj)
		{
			if (obj == SmartFunctionsViewModel.eSmartFunctionState.Off)
			{
				txtSwitch.Text = GetString(Resource.String.geofencing_st_inattiva);
				btnSwitch.Checked = false;
			}
			else
			{
				txtSwitch.Text = GetString(Resource.String.geofencing_st_attiva);
				btnSwitch.Checked = true;
			}
		}


	}
}
