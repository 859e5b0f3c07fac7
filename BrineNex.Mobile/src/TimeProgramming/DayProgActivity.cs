/*
 * Edits one day's plan of time slices. A string handle in the "dayPlan" extra yields a DailyPlan
 * from TempDataRegistry, which is changed in place. The "dayOfWeek" extra names the day. Only
 * slices with TemperatureId 1 appear as table rows, while the timebar draws the whole plan. Every
 * change rebuilds both. Times are picked in managed dialogs: one id edits a row's start or end,
 * and a pair of ids collects start and then end for a new slice. Save checks write access and
 * slice count, then returns Result.Ok without data. Cancel returns Result.Canceled.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Presentation.TimeProg;
using System;
using System.Linq;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.TimeProgramming
{
	[Activity(Theme = "@style/Theme.Default", ScreenOrientation = ScreenOrientation.Portrait)]
	public class DayProgActivity : FragmentActivityBase
	{
		/// <summary>
		/// Dialog ids shared by ShowDialog, OnCreateDialog and OnPrepareDialog. Ids 1 and 2 are
		/// always shown in sequence.
		/// </summary>
		const int k_singleTimeDialogId = 0;
		const int k_firstTimeDialogId = 1;
		const int k_secondTimeDialogId = 2;
		TimebarFragment m_timebar;
		DayOfWeek m_dayOfWeek;
		DailyPlan m_dayPlan;
		/// <summary>
		/// A row's start or end click sets m_currDaySlice, m_currTimeRange and m_startButtonClicked
		/// together before showing the single-time dialog. The dialog build and
		/// _SingleTimePickerCallback then read them.
		/// </summary>
		DaySlice m_currDaySlice;
		Range<TimeSpan> m_currTimeRange;
		bool m_startButtonClicked;
		/// <summary>
		/// The start picked in the first new-slice dialog. It bounds the second dialog's list and
		/// becomes the new slice's lower bound.
		/// </summary>
		TimeSpan m_startTime;
		readonly TimeListAdapterFactory m_adapterFactory = new TimeListAdapterFactory();

		[Inject]
		public IDatabase Database { get; set; }

		[Inject]
		public UtilsLite.IClock Clock { get; set; }

		/// <summary>
		/// Wires each row's start, end and delete clicks to this activity before adding the row to
		/// the table.
		/// </summary>
		private void _AddDaySliceTableRow(DaySlice slice, Range<TimeSpan> range)
		{
			var daySliceTableRow = new DaySliceTableRow(this, slice, range);
			daySliceTableRow.StartTimeClick += _Handle_DaySliceTableRow_StartTimeClick;
			daySliceTableRow.EndTimeClick += _Handle_DaySliceTableRow_EndTimeClick;
			daySliceTableRow.DeleteClick += _Handle_DaySliceTableRow_DeleteClick;

			var table = FindViewById<LinearLayout>(Resource.Id.DayProg_TableLayout);
			table.AddView(daySliceTableRow);
		}

		private void _RefreshDaySliceTableRowsAndTimebar()
		{
			// The timebar gets the whole plan, including slices with other temperature ids, while
			// the table below lists only TemperatureId 1.
			m_timebar.Redraw(m_dayPlan);

			var table = FindViewById<LinearLayout>(Resource.Id.DayProg_TableLayout);
			// The table is cleared before rebuilding so rows are not duplicated after each edit.
			table.RemoveAllViews();

			foreach (var daySlice in m_dayPlan.Slices.Where(x => x.TemperatureId == 1))
			{
				// Each row's range uses RoundedUpperBound, not the raw upper bound, as its end.
				var range = new Range<TimeSpan>(daySlice.LowerBound, daySlice.RoundedUpperBound);
				_AddDaySliceTableRow(daySlice, range);

			}
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.DayProgActivity);
			_SetToolbarAsActionBar();
			// The action bar inflates the same layout as SaveCancelTopBarFragment but not the
			// fragment itself, so its buttons are looked up and wired by hand further down.
			SupportActionBar.SetCustomView(Resource.Layout.SaveCancelTopBarFragment);
			SupportActionBar.SetDisplayShowCustomEnabled(true);

			var transaction = SupportFragmentManager.BeginTransaction();
			m_timebar = new TimebarFragment();
			transaction.Add(Resource.Id.DayProg_TimebarFragment, m_timebar);

			var lblDay = FindViewById<TextView>(Resource.Id.DayProg_Day);

			transaction.Commit();

			var dayPlanKey = Intent.GetStringExtra("dayPlan");
			// The string extra is converted explicitly into a registry handle, and that handle
			// returns the plan.
			var dayPlanHandle = (TempDataRegistry.Handle<DailyPlan>)dayPlanKey;
			m_dayPlan = dayPlanHandle.GetObject();

			var dayOfWeek = Intent.GetStringExtra("dayOfWeek");
			m_dayOfWeek = EnumHelper<DayOfWeek>.Parse(dayOfWeek);
			// DayOfWeek counts from Sunday as 0, matching the order of DateTimeFormat.DayNames.
			lblDay.Text = SystemCulture.Current.DateTimeFormat.DayNames[(int)m_dayOfWeek].Capitalize();

			var btnScenarios = FindViewById<Button>(Resource.Id.DayProg_btnScenarios);
			var btnInsert = FindViewById<Button>(Resource.Id.DayProg_btnInsert);

			FontManager.Current.SetTypeface(lblDay);
			FontManager.Current.SetTypeface(btnScenarios);
			FontManager.Current.SetTypeface(btnInsert);

			btnInsert.Click += _Handle_AddSlice_Click;
			btnScenarios.Click += _Handle_Scenarios_Click;

			var btnCanel = SupportActionBar.CustomView.FindViewById<Button>(Resource.Id.CancelSaveTopBar_Cancel);
			var btnSave = SupportActionBar.CustomView.FindViewById<Button>(Resource.Id.CancelSaveTopBar_Save);
			btnCanel.Click += _Handle_Cancel_Click;
			btnSave.Click += _Handle_Save_Click;
		}

		protected override void OnStart()
		{
			base.OnStart();

			// The table and timebar are rebuilt on every start from the current state of
			// m_dayPlan.
			_RefreshDaySliceTableRowsAndTimebar();
		}

		[Obsolete]
		protected override Dialog OnCreateDialog(int id)
		{
			TimeListDialog dialog = null;

			switch (id)
			{
				case k_singleTimeDialogId:
					// The same id serves both start and end edits. The title and adapter follow
					// whichever row button was clicked last.
					if (m_startButtonClicked)
					{
						dialog = new TimeListDialog(this, _SingleTimePickerCallback, Resources.GetString(Resource.String.LblMondayStart));
						dialog.Adapter = m_adapterFactory.ForEditSlice(true, m_currTimeRange);
					}
					else
					{
						dialog = new TimeListDialog(this, _SingleTimePickerCallback, Resources.GetString(Resource.String.LblMondayEnd));
						dialog.Adapter = m_adapterFactory.ForEditSlice(false, m_currTimeRange);
					}

					break;

				case k_firstTimeDialogId:
					dialog = new TimeListDialog(this, _FirstTimePickerCallback, Resources.GetString(Resource.String.LblMondayStart));
					// The start list for a new slice gets no reference time.
					dialog.Adapter = m_adapterFactory.ForNewSlice(true, null);
					break;

				case k_secondTimeDialogId:
					dialog = new TimeListDialog(this, _SecondTimePickerCallback, Resources.GetString(Resource.String.LblMondayEnd));
					// The end list for a new slice is built from the start time just chosen.
					dialog.Adapter = m_adapterFactory.ForNewSlice(false, m_startTime);
					break;
			}

			// Any id other than the three constants leaves dialog null, and this postcondition
			// check reports it.
			Check.That<PostCondition>()
				.WithId("710201000406")
				.IsNotNull(dialog);

			return dialog;
		}

		[Obsolete]
		protected override void OnPrepareDialog(int id, Dialog dialog)
		{
			base.OnPrepareDialog(id, dialog);

			// The cast relies on OnCreateDialog building only TimeListDialog instances.
			var timeDialog = (TimeListDialog)dialog;

			switch (id)
			{
				case k_singleTimeDialogId:
				{
					if (m_startButtonClicked)
					{
						timeDialog.SetMyTitle(Resources.GetString(Resource.String.LblMondayStart));
						var listAdapter = m_adapterFactory.ForEditSlice(true, m_currTimeRange);
						timeDialog.Adapter = listAdapter;
						// Scrolls the list so the adapter's selected time is visible when the
						// dialog opens.
						timeDialog.EnsureVisible(listAdapter.SelectedTime);
					}
					else
					{
						timeDialog.SetMyTitle(Resources.GetString(Resource.String.LblMondayEnd));
						var listAdapter = m_adapterFactory.ForEditSlice(false, m_currTimeRange);
						timeDialog.Adapter = listAdapter;
						timeDialog.EnsureVisible(listAdapter.SelectedTime);
					}
				}
				break;

				case k_firstTimeDialogId:
				{
					timeDialog.SetMyTitle(Resources.GetString(Resource.String.LblMondayStart));
					var listAdapter = m_adapterFactory.ForNewSlice(true, null);
					timeDialog.Adapter = listAdapter;
					timeDialog.EnsureVisible(listAdapter.SelectedTime);
				}
				break;

				case k_secondTimeDialogId:
				{
					timeDialog.SetMyTitle(Resources.GetString(Resource.String.LblMondayEnd));
					var listAdapter = m_adapterFactory.ForNewSlice(false, m_startTime);
					timeDialog.Adapter = listAdapter;
					timeDialog.EnsureVisible(listAdapter.SelectedTime);
				}
				break;
			}
		}

		private void _Handle_Save_Click(object sender, EventArgs e)
		{
            // Read-only users get a message and stay on the screen, so nothing is returned.
            if (!AppState.Value.WriteAccess)
            {
                MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.MsgReadAccessOnly));
                return;
            }

			var slicesCount = m_dayPlan.Slices.Count(x => x.TemperatureId == 1);
			// Save rejects only when the count is above the limit, while adding rejects at the
			// limit. With a maximum of 6, Save passes with 6 slices and fails with 7.
			if (slicesCount > AppSettings.Value.MaxDailyPlanSlices)
			{
				MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.MsgMaxTempSlicesReached));
				return;
			}

			// No Intent is attached, so the caller receives only the result code.
			SetResult(Result.Ok);
			Finish();
		}

		private void _Handle_Cancel_Click(object sender, EventArgs e)
		{
			SetResult(Result.Canceled);
			Finish();
		}

		private void _Handle_Scenarios_Click(object sender, EventArgs e)
		{
			int[] buttonLocation = new int[2];
			// GetLocationInWindow writes x into index 0 and y into index 1, and the dialog uses
			// only y.
			FindViewById<Button>(Resource.Id.DayProg_btnScenarios).GetLocationInWindow(buttonLocation);
			int buttonHeight = FindViewById<Button>(Resource.Id.DayProg_btnScenarios).Height;

			// The dialog is positioned from the button's y and height, and it receives the plan
			// and the day.
			var dlg = ScenariosDialog.Create(this, new ContextThemeWrapper(this, Resource.Style.ScenariosDialog), buttonLocation[1], buttonHeight, m_dayPlan, m_dayOfWeek);

            // The table and timebar are rebuilt when the dialog closes, so they match the plan
            // afterwards. The dialog is then disposed.
            dlg.DismissEvent += (object o, EventArgs args) =>
            {
                _RefreshDaySliceTableRowsAndTimebar();
                dlg.Dispose();
            };

			dlg.Show();
		}

		void _Handle_DaySliceTableRow_DeleteClick(object sender, EventArgs e)
		{
			var daySliceTableRow = (DaySliceTableRow)sender;
			var daySlice = daySliceTableRow.Slice;
			// The slice is removed only if the user confirms. Declining leaves the plan unchanged.
			MessageBox.Value.ShowConfirm(this, Resources.GetString(Resource.String.MsgConfirmTempSliceDeletion), () =>
			{
				// The slice is found in the plan's list, and removal is done through the slice's
				// own Remove method.
				var index = m_dayPlan.Slices.IndexOf(daySlice);
				m_dayPlan.Slices[index].Remove();

				_RefreshDaySliceTableRowsAndTimebar();
			});
		}

		void _Handle_DaySliceTableRow_EndTimeClick(object sender, EventArgs e)
		{
			var dayTableRow = (DaySliceTableRow)sender;
			m_currTimeRange = dayTableRow.TimeRange;
			m_currDaySlice = dayTableRow.Slice;
			// false marks this as an end-time edit for both the dialog setup and the callback.
			m_startButtonClicked = false;
			ShowDialog(DayProgActivity.k_singleTimeDialogId);
		}

		void _Handle_DaySliceTableRow_StartTimeClick(object sender, EventArgs e)
		{
			var dayTableRow = (DaySliceTableRow)sender;
			m_currTimeRange = dayTableRow.TimeRange;
			m_currDaySlice = dayTableRow.Slice;
			m_startButtonClicked = true;
			ShowDialog(DayProgActivity.k_singleTimeDialogId);
		}

		void _SingleTimePickerCallback(object sender, TimeSetEventArgs e)
		{
			if (m_startButtonClicked)
			{
				// The picked time moves one bound of the slice chosen by the last row click, and
				// the view is rebuilt afterwards.
				m_currDaySlice.MoveLowerBound(e.Time);
			}
			else
			{
				m_currDaySlice.MoveUpperBound(e.Time);
			}

			_RefreshDaySliceTableRowsAndTimebar();
		}

		void _FirstTimePickerCallback(object sender, TimeSetEventArgs e)
		{
			// Choosing a start immediately opens the end dialog, so a new slice is always given
			// both times.
			m_startTime = e.Time;
			ShowDialog(DayProgActivity.k_secondTimeDialogId);
		}

		void _SecondTimePickerCallback(object sender, TimeSetEventArgs e)
		{
			var time = e.Time;
			// An end of 00:00 is read as the end of the day. For example, a 22:00 start with a
			// 00:00 end becomes the slice 22:00 to 24:00.
			if (time == TimeSpan.Zero)
			{
				time = TimeSpan.FromDays(1);
			}

			// New slices get TemperatureId 1, so they appear in the table.
			var slice = new DaySlice(m_startTime, time, 1);
			m_dayPlan.Add(slice);
			_RefreshDaySliceTableRowsAndTimebar();
		}

		void _Handle_AddSlice_Click(object sender, EventArgs e)
		{
			var slicesCount = m_dayPlan.Slices.Count(x => x.TemperatureId == 1);
			// For example, with a maximum of 6 and 6 slices already present, the first dialog does
			// not open.
			if (slicesCount >= AppSettings.Value.MaxDailyPlanSlices)
			{
				MessageBox.Value.ShowInfo(this, Resources.GetString(Resource.String.MsgMaxTempSlicesReached));
			}
			else
			{
				ShowDialog(k_firstTimeDialogId);
			}
		}

		public class IntentKeys
		{
			/// <summary>
			/// These must match the strings read by GetStringExtra in OnCreate.
			/// </summary>
			public const string DayPlan = "dayPlan";
			public const string DayOfWeek = "dayOfWeek";
		}
	}
}
