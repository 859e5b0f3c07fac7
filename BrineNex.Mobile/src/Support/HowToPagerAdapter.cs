/*
 * Feeds the help pages to a ViewPager: Count is the number of items, and GetItem builds a fresh
 * HowToCardFragment from the item at that position. As a FragmentStatePagerAdapter it may destroy
 * off-screen fragments and later call GetItem again for the same position.
 */
using System;
using System.Collections.Generic;
using AndroidX.Fragment.App;
using Android.Runtime;
using Android.Views;



namespace BrineNex.Mobile.Support
{
	public class HowToPagerAdapter :FragmentStatePagerAdapter
	{
		/// <summary>
		/// The list is kept by reference, not copied.
		/// </summary>
		readonly IList<HowToItem>				m_items;
		
		#region Public Interface

		/// <summary>
		/// This constructor leaves m_items unset.
		/// </summary>
		public HowToPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public HowToPagerAdapter(FragmentManager supportFragmentManager, IList<HowToItem> items) : base(supportFragmentManager)
		{
			m_items = items;
		}
		
		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			return base.InstantiateItem(container, position);
		}

		public override Fragment GetItem(int position)
		{
			var item = m_items[position];
			return HowToCardFragment.NewIstance(item.Title, item.Subtitle, item.IconDesignerId);
		}

		public override int Count { get { return m_items.Count; } }
		#endregion

	}
}
