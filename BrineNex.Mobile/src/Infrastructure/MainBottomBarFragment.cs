/*
 * Provides the main screen's bottom bar, plus a ViewPager and adapter pair that lets pages be
 * found by index, fragment type or name. The bottom bar fragment inflates its layout, nests a page
 * indicator fragment, and raises taps on its refresh and settings icons again as its own events.
 * The adapter is built only through its Builder, which appends a factory, a type and a name for
 * each page together. The pager uses those lists to jump or step to a page, and finds live page
 * fragments by the tag that FragmentPagerAdapter gives them, built from the pager's own view id.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Infrastructure
{
    //! Fragment that implements the bottom bar
    public class MainBottomBarFragment : FragmentBase
    {
        private PageIndicatorFragment m_pageIndicator;
        
        private ImageView m_refreshIcon;
        private ImageView m_settingsIcon;
        private TextView  m_txtContext;

        //--------------------------------------------------------------------
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // The view is inflated without attaching it to the container, because the framework
            // attaches the view that OnCreateView returns.
            var ret = inflater.Inflate(Resource.Layout.MainBottomBarFragment, container, false);

            // The page indicator is placed inside this fragment's layout under the tag
            // pageIndicator. Commit schedules the transaction rather than running it at once.
            var ft = SupportFragmentManager.BeginTransaction();
            m_pageIndicator = new PageIndicatorFragment();
            ft.Add(Resource.Id.linearPageDots, m_pageIndicator, "pageIndicator");
            ft.Commit();

            m_refreshIcon  = ret.FindViewById<ImageView>(Resource.Id.imgRefresh);
            m_refreshIcon.Click += _Handle_RefreshIcon_Click;

            m_settingsIcon = ret.FindViewById<ImageView>(Resource.Id.imgConfig);
            m_settingsIcon.Click += _Handle_SettingsIcon_Click;

            m_txtContext = ret.FindViewById<TextView>(Resource.Id.txtContext);
            m_txtContext.Text = String.Empty;
            return ret;
        }
        
        /// <summary>
        /// These return null until OnCreateView has run; ContextText below checks for that case
        /// instead.
        /// </summary>
        public IPageIndicator PageIndicator { get { return m_pageIndicator; } }
        public ImageView RefreshIcon { get { return m_refreshIcon; } }
        public ImageView SettingsIcon { get { return m_settingsIcon; } }

        public string ContextText
        {
            // Before the view exists, the getter returns an empty string and the setter drops the
            // value. A null value is shown as empty text.
            get { return m_txtContext != null ? m_txtContext.Text : String.Empty; }
            set { if (m_txtContext != null) m_txtContext.Text = value ?? String.Empty; }
        }

        //--------------------------------------------------------------------
        public void ShowOrHideRefreshIcon(bool show)
        {
            // Invisible keeps the icon's space in the layout, so the other views do not shift when
            // it is hidden.
            m_refreshIcon.Visibility = show ? ViewStates.Visible : ViewStates.Invisible;
            m_refreshIcon.RequestLayout();
        }

        //--------------------------------------------------------------------
        private void _Handle_SettingsIcon_Click(object sender, EventArgs e)
        {
            // Both click handlers raise the event again with this fragment as sender and empty
            // args, so subscribers never receive the ImageView itself.
            if (SettingsClick != null) SettingsClick(this, EventArgs.Empty);
        }

        //--------------------------------------------------------------------
        private void _Handle_RefreshIcon_Click(object sender, EventArgs e)
        {
            if (RefreshClick != null)  RefreshClick(this, EventArgs.Empty);
        }

        //--------------------------------------------------------------------
        public event EventHandler RefreshClick;
        public event EventHandler SettingsClick;
    };

    //--------------------------------------------------------------------
    //! ViewPager supporting more than 8 pages reloading custom fragments accurately
    public class MyViewPager : Android.Support.V4.View.ViewPager
    {
        /// <summary>
        /// Stays 0 when the pager is created through a constructor without an attribute set, and
        /// tags are then built with 0.
        /// </summary>
        private readonly int m_viewPagerId;

        public MyViewPager(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public MyViewPager(Context context) : base(context) { }

        public MyViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Read from the android:id attribute in layout XML. It is required because the
            // fragment tags below include this id.
            m_viewPagerId = attrs.GetAttributeResourceValue("http://schemas.android.com/apk/res/android", "id", -1);
            Check.That<PreCondition>().WithId("160504114730").IsTrue(m_viewPagerId != -1);
        }

        //--------------------------------------------------------------------
        //! Returns the name of the fragment for which the given index was generated
        private string _FragmentTag(int index)
        {
            // Matches the tag FragmentPagerAdapter gives each page fragment, built from the view
            // id and the item id, which is the position by default. For example, view id 7 and
            // index 2 give android:switcher:7:2.
            return "android:switcher:" + m_viewPagerId + ":" + index;
        }

        //--------------------------------------------------------------------
        public Android.Support.V4.App.FragmentManager SupportFragmentManager
        {
            get
            {
                // The cast throws if the pager was inflated with a context that is not a
                // FragmentActivity.
                var activity = (FragmentActivity)Context;
                return activity.SupportFragmentManager;
            }
        }

        //--------------------------------------------------------------------
        //! Returns the fragment currently shown if the adapter is initialized
        public Fragment CurrentFragment()
        {
            // Returns null while the page at the current item has not yet been created and added
            // by the adapter.
            string fragTag = _FragmentTag(CurrentItem);
            return SupportFragmentManager.FindFragmentByTag(fragTag);
        }

        //--------------------------------------------------------------------
        public Fragment FragmentAtIndex(int index)
        {
            string fragTag = _FragmentTag(index);
            return SupportFragmentManager.FindFragmentByTag(fragTag);
        }

        //--------------------------------------------------------------------
        //! Uses the configured adapter to change the currently-showed fragment. Throws if the fragment doesn't exist in the viewpager
        public int SetCurrentItem<T>(bool smoothScroll = true) where T: Fragment
        {
            // Returns -1 without moving when no page of type T was registered. Only a missing
            // adapter, or one that is not a MyPagerAdapter, throws.
            var adapter = Adapter as MyPagerAdapter;
            if (adapter == null) throw new InvalidOperationException("Current Adapter doesn't support this method");
            int index = adapter.IndexOf<T>();
            if (index < 0) return -1;
            this.SetCurrentItem(index, smoothScroll);
            return index;
        }

        //--------------------------------------------------------------------
        public int SetCurrentItem(string fragmentName, bool smoothScroll = true)
        {
            Check.That<PreCondition>().WithId("160512085625").IsNotNullOrEmpty(fragmentName);
            var adapter = Adapter as MyPagerAdapter;
            if (adapter == null) throw new InvalidOperationException("Current Adapter doesn't support this method");
            // The name is trimmed inside IndexOf, so spaces around it do not prevent a match.
            int index = adapter.IndexOf(fragmentName);
            if (index < 0) return -1;
            this.SetCurrentItem(index, smoothScroll);
            return index;
        }

#pragma warning disable 4014
        //--------------------------------------------------------------------
        //! Navigates animically to the given page
        public async Task NavigateTo(int index)
        {
            Check.That<PreCondition>().WithId("160512085528").IsTrue(index >= 0);
            // Moves one page at a time with a 500 ms pause so that each step animates. For
            // example, going from item 1 to index 4 shows 2, 3 and 4 over about 1.5 s. The loop
            // stops at once if no fragment exists for the current item.
            while (true)
            {
                Fragment cf = CurrentFragment();
                if (cf == null) break;
                int ci = CurrentItem;
                if (ci == index) break;
                if (ci < index) SetCurrentItem(ci + 1, true);
                else SetCurrentItem(ci - 1, true);
                await Task.Delay(500);
            }
        }

        //--------------------------------------------------------------------
        public async Task NavigateTo<T>() where T : Fragment
        {
            MyPagerAdapter adapter = Adapter as MyPagerAdapter;
            if (adapter == null) throw new InvalidOperationException("Current Adapter doesn't support this method");
            var index = adapter.IndexOf<T>();
            // A type with no registered page returns quietly without navigating; the string
            // overload below does the same for an unknown name.
            if (index == -1) return;
            await NavigateTo(index);
        }

        //--------------------------------------------------------------------
        //! Navigates animically to the fragment with the given name
        public async Task NavigateTo(string fragmentName)
        {
            Check.That<PreCondition>().WithId("160512085645").IsNotNullOrEmpty(fragmentName);
            MyPagerAdapter adapter = Adapter as MyPagerAdapter;
            if (adapter == null) throw new InvalidOperationException("Current Adapter doesn't support this method");
            var index = adapter.IndexOf(fragmentName);
            if (index == -1) return;
            await NavigateTo(index);
        }
#pragma warning restore 4014
    };

    //--------------------------------------------------------------------
    //! Mimics FragmentStatePagerAdapter just to support more than 8 pages (see http://stackoverflow.com/questions/7263291/viewpager-pageradapter-not-updating-the-view)
    public class MyPagerAdapter : FragmentPagerAdapter
    {
        /// <summary>
        /// The three lists are parallel: entry i of each describes page i. Only Builder.AddFragment
        /// appends to them, and it always adds to all three together.
        /// </summary>
        private readonly System.Collections.Generic.List<Func<Fragment>> m_factories = new System.Collections.Generic.List<Func<Fragment>>();
        private readonly System.Collections.Generic.List<Type> m_fragmentTypes = new System.Collections.Generic.List<Type>();
        private readonly System.Collections.Generic.List<string> m_fragmentNames = new System.Collections.Generic.List<string>();
        
        //--------------------------------------------------------------------
        private MyPagerAdapter(FragmentManager fm) : base(fm) { }
        
        //--------------------------------------------------------------------
        public override int Count { get { return m_factories.Count; } }

        //--------------------------------------------------------------------
        public override Fragment GetItem(int position)
        {
            // Calls the stored factory, so each call makes a new fragment. FragmentPagerAdapter
            // calls GetItem only when no fragment with the page's tag is already in the fragment
            // manager.
            return m_factories[position]();
        }

        //--------------------------------------------------------------------
        //! Returns the index of the first inserted fragment with the given type
        public int IndexOf<T>() where T : Fragment
        {
            // List.IndexOf returns the first match or -1, so a type added twice resolves to its
            // first position.
            int idx = m_fragmentTypes.IndexOf(typeof(T));
            return idx;
        }

        //--------------------------------------------------------------------
        public int IndexOf(string fragmentName)
        {
            Check.That<PreCondition>().WithId("160504125411").IsNotNullOrEmpty(fragmentName);
            // Names are trimmed when stored, so the lookup trims too: a page added as " Home " is
            // found by "Home" or by "Home ".
            int idx = m_fragmentNames.IndexOf(fragmentName.Trim());
            return idx;
        }

        //--------------------------------------------------------------------
        public int IndexOf(Type fragmentType)
        {
            Check.That<PreCondition>().WithId("160512061542").IsNotNull(fragmentType);
            int idx = m_fragmentTypes.IndexOf(fragmentType);
            return idx;
        }

        //--------------------------------------------------------------------
        public class Builder
        {
            private readonly FragmentManager m_fm;
            private MyPagerAdapter m_adapter;
            
            public Builder(FragmentManager fm)
            {
                Check.That<PreCondition>().WithId("160503172841").IsNotNull(fm);
                m_fm = fm;
                // Calling Clear in the constructor makes sure m_adapter is never null.
                Clear();
            }

            //--------------------------------------------------------------------
            public Builder Clear()
            {
                // Starts a fresh empty adapter. An adapter already taken from Adapter keeps its
                // pages.
                m_adapter = new MyPagerAdapter(m_fm);
                return this;
            }

            //--------------------------------------------------------------------
            public Builder AddFragment<T>(Func<T> factory, string name = null, Func<bool> condition = null) where T : Fragment
            {
                Check.That<PreCondition>().WithId("160503173015").IsNotNull(factory);
                // The condition is evaluated only once, here, so a page skipped now is not added
                // later even if the condition becomes true.
                if (condition == null || condition()) // If no condition or condition passes add the fragment
                {
                    m_adapter.m_factories.Add(factory);
                    m_adapter.m_fragmentTypes.Add(typeof (T));
                    // A null or blank name falls back to the type's full name, so such a page can
                    // still be found through IndexOf(string) with that name.
                    if (name.IsNullOrBlank()) name = typeof (T).FullName;
                    m_adapter.m_fragmentNames.Add((name??String.Empty).Trim());
                }
                return this;
            }

            /// <summary>
            /// Returns the adapter being built, not a copy, so later AddFragment calls still change
            /// it.
            /// </summary>
            public MyPagerAdapter Adapter { get { return m_adapter; } }
        };
    };
}
