/*
 * Shows one frequently asked question. OnCreate reads the question number from the intent, sets
 * the action bar title from _PageTitle, then fills the title and description views through
 * _GetCorrectTexts. Both switches must list the same eFrequentQuestion members, because a member
 * missing from either one makes OnCreate throw.
 */
using System;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Support;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using UtilsLite.Extensions;


namespace BrineNex.Mobile.Support
{
	/// <summary>
	/// Static question-and-answer page showing one title and description chosen by the frequent
	/// question passed in the intent.
	/// </summary>
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class HowToTextActivity : FragmentActivityBase
	{
		#region Private fields
		/// <summary>
		/// Set once in OnCreate, before either switch reads it.
		/// </summary>
		eFrequentQuestion		m_question;
		#endregion

		#region Private UI Handlers
		/// <summary>
		/// Both views are looked up with FindViewById on every access, so they only resolve after
		/// SetContentView has run.
		/// </summary>
		TextView _Title			{ get { return FindViewById<TextView>(Resource.Id.title); } }
		TextView _Description	{ get { return FindViewById<TextView>(Resource.Id.description); } }

		/// <summary>
		/// This is the action bar caption, which is separate from the body title. For example,
		/// OFFSET shows the temperature control string here, while the body shows its own offset
		/// title.
		/// </summary>
		string _PageTitle
		{
			get
			{
				switch (m_question)
				{
					case eFrequentQuestion.T_E:
						return Resources.GetString(Resource.String.What_does_T_E_mean_);
					case eFrequentQuestion.BRICK_ICON:
						return Resources.GetString(Resource.String.what_does_the_brick_);
					case eFrequentQuestion.OFFSET:
						return Resources.GetString(Resource.String.temperature_control_temperatur);
					case eFrequentQuestion.NO_PROGRAM:
						return Resources.GetString(Resource.String.What_do_the_prog_means_);
					case eFrequentQuestion.COMMANDS:
						return Resources.GetString(Resource.String.What_are_custom_commands_);
					default:
						// Reached when the intent carries a number outside the listed members,
						// because the cast in OnCreate does not check the value.
						throw new ArgumentOutOfRangeException();
				}
			}
		}
		#endregion

		#region Public interface

		public override string ScreenName { get { return ScreenClassName.@_.HowToText; } }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.HowToTextView);
			
			// A missing extra falls back to T_E; an unknown number throws when the title is
			// resolved below.
			m_question = (eFrequentQuestion)Intent.GetIntExtra(IntentKeys.Question, eFrequentQuestion.T_E.Number());

			_SetToolbarAsActionBar(true);

			_SetActionBarTitle(_PageTitle);

			string title, description;
			// Both texts come from one switch so title and description always belong to the same
			// question.
			_GetCorrectTexts(out title, out description);

			_Title.Text = title;
			_Description.Text = description;
		}

		protected override bool _IgnoreOperationFailed { get { return true; } }
		protected override bool _CheckBlockingErrorsOnStart { get { return false; } }
		#endregion

		#region Constants and Data members

		/// <summary>
		/// Every case that does not throw assigns both out parameters before break, as C# requires.
		/// The default case throws instead of assigning them.
		/// </summary>
		void _GetCorrectTexts(out string title, out string description)
		{
			switch (m_question)
			{
				case eFrequentQuestion.T_E:
					title = Resources.GetString(Resource.String.your_home_heating_system);
					description = Resources.GetString(Resource.String.the_letter_T_on);
					break;

				case eFrequentQuestion.BRICK_ICON:
					title = Resources.GetString(Resource.String.the_brack_icon_indicates);
					description = Resources.GetString(Resource.String.when_the_gateway_brack_on_th);
					break;

				case eFrequentQuestion.OFFSET:
					title = Resources.GetString(Resource.String.your_home_offs_from_cl);
					description = Resources.GetString(Resource.String.the_controller_fo_heating_op);
					break;

				case eFrequentQuestion.NO_PROGRAM:
					title = Resources.GetString(Resource.String.your_home_have_no_progams);
					description = Resources.GetString(Resource.String.depending_on_yo_herin_syste);
					break;

				case eFrequentQuestion.COMMANDS:
					title = Resources.GetString(Resource.String.there_are_3_customer_commands);
					description = Resources.GetString(Resource.String.the_3_order_tells);
					break;

				// This case is normally not reached, because _PageTitle throws first for the same
				// value during OnCreate.
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
		#endregion
	}
}
