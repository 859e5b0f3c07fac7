/*
 * Supplies one fragment page per zone to an Android view pager, building each page through a
 * factory delegate and titling its tab from the zone and a default title formatted with the zone
 * number. As the pager instantiates and destroys pages, the adapter tracks the live fragments by
 * position so callers can reach them. SetZones swaps in a new zone list only when the sequence of
 * zone names differs. Because every page reports PositionNone, that swap rebuilds all pages.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;
using BrineNex.Mobile.Entities;
using UtilsLite.Extensions;

#endregion

namespace BrineNex.Mobile
{
    public class HomeZonePagerAdapter : FragmentStatePagerAdapter, IHomeZonePageAdapter
    {
        #region Fields

        /// <summary>
        /// Called by GetItem for each page it builds; the same fragment is then announced through
        /// OnItemCreated.
        /// </summary>
        private readonly Func<IZone, Fragment> m_homeZoneFragmentFactory;
        private readonly string m_defaultTabTitle;
        private IList<IZone> m_zones;

        #endregion

        #region Properties
        public override int Count => m_zones.Count;
        #endregion

        #region Events

        public event EventHandler<OnItemCreatedEventArgs> OnItemCreated;

        #endregion

        #region Nested classes

        public class OnItemCreatedEventArgs : EventArgs
        {
            public OnItemCreatedEventArgs(Fragment fragment)
            {
                Fragment = fragment;
            }

            public Fragment Fragment { get; }
        }

        #endregion

        private readonly Dictionary<int, Fragment> m_fragments = new Dictionary<int, Fragment>();

        #region Constructor

        public HomeZonePagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public HomeZonePagerAdapter(FragmentManager supportFragmentManager, IEnumerable<IZone> zones, Func<IZone, Fragment> homeZoneFragmentFactory, string defaultTabTitle)
            : base(supportFragmentManager)
        {
            m_homeZoneFragmentFactory = homeZoneFragmentFactory;
            m_defaultTabTitle = defaultTabTitle;
            // Copies the zones into an array, so later changes to the caller's sequence cannot
            // shift Count or the positions used for indexing.
            m_zones = zones.ToArray();
        }

        #endregion

        #region Overriden
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var fragment = (Fragment)base.InstantiateItem(container, position);
            // Records the fragment the base class returned, whether just built or already
            // existing, so GetFragmentAt can find it until DestroyItem removes the entry.
            m_fragments[position] = fragment;
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object fragment)
        {
            m_fragments.Remove(position);
            base.DestroyItem(container, position, fragment);
        }

        public override int GetItemPosition(Java.Lang.Object @object)
        {
            // Pages are rebuilt whenever the data set changes, so each shows the zone at its position.
            return PositionNone;
        }

        public override Fragment GetItem(int position)
        {
            var fragment = m_homeZoneFragmentFactory(m_zones[position]);
            // Raised only from GetItem, so it fires only when the base adapter asks for a fragment
            // to be built.
            OnItemCreated?.Invoke(this, new OnItemCreatedEventArgs(fragment));
            return fragment;
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            var currentZone = m_zones[position];
            return new Java.Lang.String(currentZone.NameOrDefault(m_defaultTabTitle.FormatMe(currentZone.ZoneNumber)) ?? "");
        }

        #endregion

        public Fragment GetFragmentAt(int position)
        {
            // Returns null when no live fragment is tracked at that position.
            m_fragments.TryGetValue(position, out var fragment);
            return fragment;
        }

        public IEnumerable<(int Position, Fragment Fragment)> GetAllFragments() => m_fragments.Select(x => (x.Key, x.Value));

        public void SetZones(IEnumerable<IZone> zones)
        {
            // Zones are compared by name only, with a null name treated as empty and a null
            // sequence as no zones. Reordering [A, B] to [B, A] triggers a rebuild, but new zone
            // objects with the same names leave m_zones unchanged.
            var newZoneIds = zones.EmptyIfNull().Select(x => x.Name.EmptyIfNull());
            var currentZoneIds = m_zones.Select(x => x.Name.EmptyIfNull());

            if (!newZoneIds.SequenceEqual(currentZoneIds))
            {
                m_zones = zones.EmptyIfNull().ToArray();
                // Because GetItemPosition returns PositionNone, this makes the pager destroy and
                // recreate every page.
                NotifyDataSetChanged();
            }
        }
    }
}
