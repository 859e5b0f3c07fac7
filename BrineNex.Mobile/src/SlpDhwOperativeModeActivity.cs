/*
 * Shows one selectable row per operating mode, using modes and titles passed in through the
 * launching intent as JSON, and returns the mode the user confirms. OnCreate reads the
 * mode-to-title map, the current mode and a temperature from the intent. On the first run it adds
 * one item fragment per mode, with the current mode checked. A row click goes to OnItemClick,
 * which checks that row and shows a confirmation built by _CreateMessage. OK sets the chosen mode
 * as an int under the Result key and finishes; Cancel puts the check back on the original mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Infrastructure;
using Newtonsoft.Json;
using UtilsLite;
using UtilsLite.Extensions;

namespace BrineNex.Mobile
{
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class SlpDhwOperativeModeActivity : FragmentActivityBase<SlpDhwOperativeModeActivity.MyState>,
		SlpDhwOperativeModeItemFragment.IItemClickListener
	{
		/// <summary>
		/// Subtitles for the rows, filled in OnCreate for five modes. A mode present in the intent
		/// map but missing here throws KeyNotFoundException when the rows are built.
		/// </summary>
		private readonly Dictionary<eSlpOperMode, string> m_descriptions = new Dictionary<eSlpOperMode, string>();

		/// <summary>
		/// Mode-to-title map from the intent. Its enumeration order is the row order, and each
		/// entry also produces its fragment's tag.
		/// </summary>
		private Dictionary<eSlpOperMode, string> m_items;
		/// <summary>
		/// Mode active when the screen opened; Cancel restores the checks to this value.
		/// </summary>
		private eSlpOperMode                     m_selectedItem;
		/// <summary>
		/// Value inserted into the Green confirmation text.
		/// </summary>
		private int                              m_greenTemperature;

		public override string ScreenName => ScreenClassName._.SlpDhwOperativeMode;

		public static class IntentKeys
		{
			public static string SelectedItem      => "SelectedItem";
			public static string ItemsAsJson       => "ItemsAsJson";
			public static string GreenTemperature  => "GreenTemperature";
		}

		public static class ResultIntentKey
		{
			public static string Result => "Result";
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.SlpDhwOperativeModeView);

			m_descriptions.Add(eSlpOperMode.Economy, Resources.GetString(Resource.String.slp_dhw_mode_economy_desc));
			m_descriptions.Add(eSlpOperMode.Comfort, Resources.GetString(Resource.String.slp_dhw_mode_comfort_desc));
			m_descriptions.Add(eSlpOperMode.Green, Resources.GetString(Resource.String.slp_dhw_mode_green_desc));
			m_descriptions.Add(eSlpOperMode.Timer, Resources.GetString(Resource.String.slp_dhw_mode_timer_desc));
			m_descriptions.Add(eSlpOperMode.Schedule, Resources.GetString(Resource.String.slp_dhw_mode_schedule_desc));

			_SetToolbarAsActionBar(true);
			_SetActionBarTitle(Resources.GetString(Resource.String.ev_menu_operative_mode));

			// Each extra is a JSON string, so the caller must serialize all three values.
			var itemsAsJson      = Intent.GetStringExtra(IntentKeys.ItemsAsJson);
			var selectedItemJson = Intent.GetStringExtra(IntentKeys.SelectedItem);
			var greenTempJson = Intent.GetStringExtra(IntentKeys.GreenTemperature);

			m_items             = JsonConvert.DeserializeObject<Dictionary<eSlpOperMode, string>>(itemsAsJson).ToDictionary(x => x.Key, x => x.Value);
			// The mode arrives as a JSON integer and is cast to the enum, so the caller must send
			// its numeric value, not its name.
			m_selectedItem      = (eSlpOperMode)JsonConvert.DeserializeObject<int>(selectedItemJson);
			m_greenTemperature  = JsonConvert.DeserializeObject<int>(greenTempJson);

			// RunOnce keeps the rows from being added again while the same state is reused.
			if (!_State.RunOnce)
			{
				_State.RunOnce = true;

				var listOptions = FindViewById<LinearLayout>(Resource.Id.itemsList);
				var transaction = SupportFragmentManager.BeginTransaction();
				m_items.Each(x =>
				{
					var description = m_descriptions[x.Key];
					var frag = SlpDhwOperativeModeItemFragment.NewIstance(x.Key, x.Value, description, m_selectedItem == x.Key);
					// The fragment has no view yet, so Show only records IsVisible = true;
					// OnCreateView applies it later.
					frag.Show();
					// The tag is the KeyValuePair's ToString, e.g. "[Comfort, title]". OnItemClick
					// and the cancel callback rebuild the same string to find each fragment.
					transaction.Add(listOptions.Id, frag, x.ToString());
				});
				transaction.Commit();
			}
		}

		//
		// SlpDhwOperativeModeItemFragment.IItemClickListener
		//

		public void OnItemClick(eSlpOperMode opMode)
		{
			// Checks the clicked row and unchecks the others at once, before the user has
			// confirmed.
			foreach (var option in m_items)
				((SlpDhwOperativeModeItemFragment)SupportFragmentManager.FindFragmentByTag(option.ToString()))
					.SetChecked(opMode == option.Key);

			_CreateMessage(opMode, out var msgTitle, out var msgBody);
			MessageBox._.ShowConfirm(this, msgBody, () =>
			{
				// The result is the enum's int value, not its name or JSON.
				_State.ItemSelected = (int)opMode;
				var intent          = new Intent();
				intent.PutExtra(ResultIntentKey.Result, _State.ItemSelected);
				SetResult(Result.Ok, intent);
				Finish();
			}, () =>
			{
				// On cancel, moves the check back to the mode that was active on entry.
				foreach (var option in m_items)
					((SlpDhwOperativeModeItemFragment)SupportFragmentManager.FindFragmentByTag(option.ToString()))
						.SetChecked(m_selectedItem == option.Key);
			}, msgTitle, "ok", "cancel", false);
		}

		private void _CreateMessage(eSlpOperMode mode, out string msgTitle, out string msgBody)
		{
			// The title comes from m_items, so the mode must be one of the intent's keys.
			msgTitle = m_items[mode];
			switch (mode)
			{
				case eSlpOperMode.Economy:
					msgBody = Resources.GetString (Resource.String.warning_slp_mode_economy );
					break;
				case eSlpOperMode.Comfort:
					msgBody = Resources.GetString (Resource.String.warning_slp_mode_comfort);
					break;
				case eSlpOperMode.Green:
					// Fills the Green text's format placeholder with m_greenTemperature, e.g. 45.
					msgBody = Resources.GetString (Resource.String.warning_slp_mode_green ).FormatMe (m_greenTemperature);
					break;
				case eSlpOperMode.Schedule:
					msgBody = Resources.GetString (Resource.String.warning_slp_mode_sched );
					break;
				case eSlpOperMode.Timer:
					msgBody = Resources.GetString (Resource.String.warning_slp_mode_timer );
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
			}
		}

		//
		// MyState
		//

		public class MyState
		{
			/// <summary>
			/// Set true once the rows have been added.
			/// </summary>
			public bool RunOnce { get; set; }
			/// <summary>
			/// Set only when the user confirms; it is the same value returned in the result intent.
			/// </summary>
			public int  ItemSelected { get; set; }
		}
	}
}
