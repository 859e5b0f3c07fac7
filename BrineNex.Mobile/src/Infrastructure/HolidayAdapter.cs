/*
 * Feeds a list view with consecutive calendar days starting at the current plant's local date. It
 * can highlight one chosen date. The constructor builds the initial range. As the list scrolls,
 * OnScroll passes the visible range to _AddElements, which appends ten more days once the bottom
 * row is visible and then refreshes the view. GetView shows each day as a localized full date with
 * the month name capitalized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Patterns;
using UtilsLite.Droid;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Infrastructure
{
	public class HolidayAdapter : BaseAdapter<DateTime>, AbsListView.IOnScrollListener
	{
		//======================================================================
		//  Private Constants
		//======================================================================
		private const int k_numberOfElementsToAdd = 10;

		//======================================================================
		//  Private Data Members
		//======================================================================
		private readonly Injectable<IDatabase> m_database = new Injectable<IDatabase>();
		private readonly Injectable<ReadOnlyAppState> m_appState = new Injectable<ReadOnlyAppState>();
		private readonly List<DateTime> m_items;
		private readonly Activity m_context;
		private bool m_addElementsIsloading;
		private readonly Presentation.Styles.IStyleSheet m_styleSheet;
		/// <summary>
		/// The row whose date equals this value is highlighted. Null turns highlighting off.
		/// </summary>
		private readonly DateTime? m_holidayUntil;

		//======================================================================
		//  Constructors
		//======================================================================
		public HolidayAdapter(Activity context, IClock clock, DateTime? holidayUntil)
		{
			m_context = context;
			m_items = new List<DateTime>();

			Plant plant = m_database.Value.Plants.Get(m_appState.Value.CurrentGatewayId);
			// .Date drops the time of day, so every item is a midnight value. m_holidayUntil must
			// also be midnight to match a row exactly.
			DateTime calculatedTime = plant.LocalTime(clock).Date;
			m_holidayUntil = holidayUntil;
			m_styleSheet = ((IActivity)context).StyleSheet;
			int length = k_numberOfElementsToAdd;
			if (holidayUntil != null)
			{
				// Example: if the chosen date is 19 days after today, length is 19 + 3 = 22, so
				// the list runs two days past it. A past or near date still yields at least 10
				// items.
				length = Math.Max((m_holidayUntil.Value.Subtract(calculatedTime).Days) + 3, k_numberOfElementsToAdd);
			}

			for (int i = 0; i < length; i++)
			{
				m_items.Add(calculatedTime.AddDays(i));
			}
		}
		//======================================================================
		//  Events Overrides
		//======================================================================
		public void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
		{
			_AddElements(firstVisibleItem, visibleItemCount, totalItemCount);
		}

		public void OnScrollStateChanged(AbsListView view, ScrollState scrollState)
		{
		}

		//======================================================================
		//  Overrides
		//======================================================================
		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// Recycled row views are reused, so every visual property set below must be set for
			// each row.
			View rView = convertView ?? m_context.LayoutInflater.Inflate(Resource.Layout.HolidayDateItem, null);
			TextView dateTextView = rView.FindViewById<TextView>(Resource.Id.DateText);

			var culture = SystemCulture.Current;
			// The month name is lowercased, then replaced in the formatted text by its capitalized
			// form, so the month shows capitalized whatever casing the culture gives.
			var tempDate = m_items[position].ToString("MMMM", culture).ToLower();
			dateTextView.Text = m_items[position].ToString("d MMMM yyyy", culture).Replace(tempDate, tempDate.Capitalize());

			if (m_holidayUntil != null)
			{
				// Both branches set a color, which resets the background on recycled rows that
				// were highlighted before.
				rView.SetBackgroundColor(m_items[position] == m_holidayUntil.GetValueOrDefault() ?
					ColorHelper.FromHexString(m_styleSheet.SelectedListItemBkColor) : // selected date
					ColorHelper.FromHexString(m_styleSheet.TransparentColor)); // not selected
			}

			FontManager.Current.SetTypeface(dateTextView);
			return rView;
		}

		//======================================================================
		//   Private Methods
		//======================================================================
		private void _AddElements(int firstVisibleItem, int visibleItemCount, int totalItemCount)
		{
			// When the sum equals the total, the last row is on screen.
			int lastInScreen = firstVisibleItem + visibleItemCount;

			// is the bottom item visible & not loading more already?
			if (lastInScreen == totalItemCount && !m_addElementsIsloading)
			{
				m_addElementsIsloading = true;
				// New days continue from the last item, so the sequence has no gaps.
				DateTime tempDate = m_items.Last();

				// add 10 more elements to edge of adapter
				for (int i = 1; i <= k_numberOfElementsToAdd; i++)
				{
					m_items.Add(tempDate.AddDays(i));
				}

				// The append is synchronous, so the flag only guards against re-entry while the
				// loop runs.
				m_addElementsIsloading = false;
				NotifyDataSetChanged();
			}
		}

		//======================================================================
		//   Public Properties
		//======================================================================
		public override DateTime this[int position]
		{
			get { return m_items[position]; }
		}
		//======================================================================
		//   Public Interface
		//======================================================================

		public override int Count
		{
			get { return m_items.Count; }
		}


		/// <summary>
		/// Get element index in Adapter
		/// </summary>
		/// <param name="dateTime">dateTime</param>
		/// <returns></returns>
		public int GetIndexOf(DateTime dateTime)
		{
			if (m_items == null)
			{
				return -1;
			}

			// Needs an exact DateTime match, including the time of day. Returns -1 if the date is
			// absent.
			return m_items.IndexOf(dateTime);
		}
	}
}
