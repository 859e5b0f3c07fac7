/*
 * Translates numeric slot indexes into Android view resource ids for the weekly time program and
 * the history chart labels. Day indexes run Monday = 0 through Sunday = 6. Chart labels depend on
 * the period: seven day labels for the last 7 days, and two halves each for 24 hours, 30 days and
 * 12 months. Every method throws ArgumentOutOfRangeException for an index or period it does not
 * map.
 */
using System;

using Android.App;
using Android.Support.V4.App;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.TimeProgramming
{
    public static class ResourceHelper
    {
        /// <summary>
        /// Index 0 is Monday through 6 for Sunday, not the DayOfWeek numbering where Sunday is 0;
        /// any other value throws.
        /// </summary>
        public static Int32 TimebarContainerViewId(Int32 idx)
        {
            switch (idx)
            {
                case 0:
                    return Resource.Id.mondayTimebarView;
                case 1:
                    return Resource.Id.tuesdayTimebarView;
                case 2:
                    return Resource.Id.wednesdayTimebarView;
                case 3:
                    return Resource.Id.thursdayTimebarView;
                case 4:
                    return Resource.Id.fridayTimebarView;
                case 5:
                    return Resource.Id.saturdayTimebarView;
                case 6:
                    return Resource.Id.sundayTimebarView;
                default:
                    throw new ArgumentOutOfRangeException("idx");
            }
        }

        /// <summary>
        /// The container for one day's program entries, using the same Monday-first index as
        /// TimebarContainerViewId, so both calls with one index refer to the same day.
        /// </summary>
        public static Int32 DayProgContainerViewId(Int32 idx)
        {
            switch (idx)
            {
                case 0:
                    return Resource.Id.mondayDataKeysContainer;
                case 1:
                    return Resource.Id.tuesdayDataKeysContainer;
                case 2:
                    return Resource.Id.wednesdayDataKeysContainer;
                case 3:
                    return Resource.Id.thursdayDataKeysContainer;
                case 4:
                    return Resource.Id.fridayDataKeysContainer;
                case 5:
                    return Resource.Id.saturdayDataKeysContainer;
                case 6:
                    return Resource.Id.sundayDataKeysContainer;
                default:
                    throw new ArgumentOutOfRangeException("idx");
            }
        }

        /// <summary>
        /// Maps a label slot to its view for the chart period; last 24 hours, month and year each
        /// have only two slots, 0 and 1.
        /// </summary>
        public static Int32 ChartLabelViewId(Int32 idx, eSequencePeriod sequencePeriod)
        {
            // Last7Days takes indexes 0 to 6, and the other three periods take only 0 and 1. For
            // example, (3, Last7Days) gives the Thursday label, while (3, Last30Days) throws.
            switch (sequencePeriod)
            {
                case eSequencePeriod.Last24Hours:
                    return Last24hLabelViewId(idx);
                case eSequencePeriod.Last7Days:
                    return DayLabelViewId(idx);
                case eSequencePeriod.Last30Days:
                    return MonthLabelViewId(idx);
                case eSequencePeriod.Last12Months:
                    return YearLabelViewId(idx);
                default:
                    // A period value that has no label layout is rejected, not mapped to a
                    // default.
                    throw new ArgumentOutOfRangeException("sequencePeriod");
            }
        }

        /// <summary>
        /// Slot 0 is the first-12-hours label and slot 1 the last-24h label.
        /// </summary>
        public static Int32 Last24hLabelViewId(Int32 idx)
        {
            switch(idx)
            {
                case 0:
                    return Resource.Id.first12HoursTextView;
                case 1:
                    return Resource.Id.last24hView;
                default:
                    throw new ArgumentOutOfRangeException("idx");
            }
        }

        /// <summary>
        /// Monday-first, like the time program methods, so index 6 is Sunday.
        /// </summary>
        public static Int32 DayLabelViewId(Int32 idx)
        {    
            switch (idx)
            {
                case 0:
                    return Resource.Id.monday;
                case 1:
                    return Resource.Id.tuesday;
                case 2:
                    return Resource.Id.wednesday;
                case 3:
                    return Resource.Id.thursday;
                case 4:
                    return Resource.Id.friday;
                case 5:
                    return Resource.Id.saturday;
                case 6:
                    return Resource.Id.sunday;
                default:
                    throw new ArgumentOutOfRangeException("idx");
            }
        }

        /// <summary>
        /// Slot 0 labels the first six months and slot 1 the last six.
        /// </summary>
        public static Int32 YearLabelViewId(Int32 idx)
        {
            switch (idx)
            {
                case 0:
                    return Resource.Id.first6MonthsTextView;
                case 1:
                    return Resource.Id.last6MonthsTextView;
                default:
                    throw new ArgumentOutOfRangeException("idx");
            }
        }

        /// <summary>
        /// Used for Last30Days: slot 0 labels the first two weeks and slot 1 the last two weeks.
        /// </summary>
        public static Int32 MonthLabelViewId(Int32 idx)
        {
            switch (idx)
            {
                case 0:
                    return Resource.Id.first2weeksTextView;
                case 1:
                    return Resource.Id.last2weeksTextView;
                default:
                    throw new ArgumentOutOfRangeException("idx");
            }
        }
    }    
}
