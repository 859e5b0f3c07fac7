// Stand-in for AndroidX widgets (ViewPager, RecyclerView, CardView, SwipeRefreshLayout,
// DrawerLayout, and the older Android.Support.V4.View pager; not served here): a pager shows its current page and its neighbours, a recycler
// view shows one bound holder per item.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.View
{
    using View = Android.Views.View;

    public abstract class PagerAdapter : Java.Lang.Object
    {
        protected PagerAdapter() { }
        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public const int PositionUnchanged = -1, PositionNone = -2;
        internal event Action Changed;
        public abstract int Count { get; }
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => null;
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual void StartUpdate(ViewGroup container) { }
        public virtual void FinishUpdate(ViewGroup container) { }
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public virtual float GetPageWidth(int position) => 1;
        public virtual void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public class ViewPager : ViewGroup
    {
        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        PagerAdapter m_adapter;
        int m_current;
        readonly Dictionary<int, Java.Lang.Object> m_items = new Dictionary<int, Java.Lang.Object>();
        readonly List<IOnPageChangeListener> m_listeners = new List<IOnPageChangeListener>();

        /// <summary>
        /// Values below 1 are kept as given, so 0 builds only the current page; ViewPager raises
        /// any value below 1 to 1.
        /// </summary>
        public virtual int OffscreenPageLimit { get; set; } = 1;
        public virtual int PageMargin { get; set; }
        public event EventHandler<PageSelectedEventArgs> PageSelected;
        /// <summary>
        /// This event and PageScrollStateChanged are never raised by this stub, while ViewPager
        /// raises them as a page is dragged or scrolled.
        /// </summary>
        public event EventHandler<PageScrolledEventArgs> PageScrolled;
        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;
        public virtual void AddOnPageChangeListener(IOnPageChangeListener listener) => m_listeners.Add(listener);
        public virtual void RemoveOnPageChangeListener(IOnPageChangeListener listener) => m_listeners.Remove(listener);
        public virtual void ClearOnPageChangeListeners() => m_listeners.Clear();
        /// <summary>
        /// The transformer is ignored here, while ViewPager calls TransformPage for each page as it
        /// scrolls.
        /// </summary>
        public virtual void SetPageTransformer(bool reverseDrawingOrder, IPageTransformer transformer) { }

        public virtual PagerAdapter Adapter
        {
            get => m_adapter;
            set
            {
                if (m_adapter != null) { m_adapter.Changed -= _Populate; _DestroyAll(); }
                m_adapter = value;
                m_current = 0;
                if (m_adapter != null) { m_adapter.Changed += _Populate; _Populate(); }
            }
        }

        public virtual int CurrentItem { get => m_current; set => SetCurrentItem(value, false); }

        /// <summary>Moves to the page (as a swipe would) and raises PageSelected on a change.</summary>
        public virtual void SetCurrentItem(int item, bool smoothScroll)
        {
            // smoothScroll is ignored and no scroll callbacks come before the selection; ViewPager
            // animates the move and reports its scroll.
            if (m_adapter == null || m_adapter.Count == 0) return;
            item = Math.Max(0, Math.Min(m_adapter.Count - 1, item));
            if (item == m_current && m_items.Count > 0) return;
            m_current = item;
            _Populate();
            foreach (var l in m_listeners.ToArray()) l.OnPageSelected(item);
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }

        void _DestroyAll()
        {
            m_adapter.StartUpdate(this);
            foreach (var kv in m_items) m_adapter.DestroyItem(this, kv.Key, kv.Value);
            m_items.Clear();
            m_adapter.FinishUpdate(this);
        }

        void _Populate()
        {
            int count = m_adapter.Count;
            m_adapter.StartUpdate(this);
            // Only PositionNone is acted on: a page whose GetItemPosition gives a new index keeps
            // its old key here, while ViewPager moves it to that index.
            foreach (var kv in new List<KeyValuePair<int, Java.Lang.Object>>(m_items))
                if (kv.Key >= count || Math.Abs(kv.Key - m_current) > OffscreenPageLimit || m_adapter.GetItemPosition(kv.Value) == PagerAdapter.PositionNone)
                {
                    m_adapter.DestroyItem(this, kv.Key, kv.Value);
                    m_items.Remove(kv.Key);
                }
            for (int i = Math.Max(0, m_current - OffscreenPageLimit); i <= Math.Min(count - 1, m_current + OffscreenPageLimit); i++)
                if (!m_items.ContainsKey(i)) m_items[i] = m_adapter.InstantiateItem(this, i);
            if (m_items.TryGetValue(m_current, out var primary)) m_adapter.SetPrimaryItem(this, m_current, primary);
            m_adapter.FinishUpdate(this);
        }

        public interface IOnPageChangeListener : IJavaObject
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }

        public interface IPageTransformer : IJavaObject { void TransformPage(View page, float position); }

        public class SimpleOnPageChangeListener : Java.Lang.Object, IOnPageChangeListener
        {
            public virtual void OnPageScrollStateChanged(int state) { }
            public virtual void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }
            public virtual void OnPageSelected(int position) { }
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }

        public class PageScrolledEventArgs : EventArgs
        {
            public PageScrolledEventArgs(int position, float positionOffset, int positionOffsetPixels) { Position = position; PositionOffset = positionOffset; PositionOffsetPixels = positionOffsetPixels; }
            public int Position { get; }
            public float PositionOffset { get; }
            public int PositionOffsetPixels { get; }
        }

        public class PageScrollStateChangedEventArgs : EventArgs
        {
            public PageScrollStateChangedEventArgs(int state) { State = state; }
            public int State { get; }
        }
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        protected PagerAdapter() { }
        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class ViewPager : Android.Support.V4.View.ViewPager
    {
        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        Adapter m_adapter;
        LayoutManager m_layout;
        public virtual Adapter GetAdapter() => m_adapter;
        public virtual void SetAdapter(Adapter adapter)
        {
            if (m_adapter != null) m_adapter.Changed -= _Refresh;
            m_adapter = adapter;
            if (m_adapter != null) m_adapter.Changed += _Refresh;
            _Refresh();
        }
        public virtual LayoutManager GetLayoutManager() => m_layout;
        public virtual void SetLayoutManager(LayoutManager layout) => m_layout = layout;
        public virtual bool HasFixedSize { get; set; }
        public virtual void SetHasFixedSize(bool hasFixedSize) => HasFixedSize = hasFixedSize;
        public virtual bool NestedScrollingEnabled { get; set; }
        /// <summary>
        /// Decorations, scrolling and scroll listeners are ignored by this stub, so
        /// OnScrollListener methods are never called.
        /// </summary>
        public virtual void AddItemDecoration(ItemDecoration decor) { }
        public virtual void ScrollToPosition(int position) { }
        public virtual void SmoothScrollToPosition(int position) { }
        public virtual void AddOnScrollListener(OnScrollListener listener) { }

        /// <summary>The children are one bound holder's view per item.</summary>
        void _Refresh()
        {
            // Every item is made and bound at once, with or without a layout manager, and holders
            // are never reused; RecyclerView binds only what its layout manager shows and lays out
            // nothing without one.
            RemoveAllViews();
            if (m_adapter == null) return;
            for (int i = 0; i < m_adapter.ItemCount; i++)
            {
                var holder = m_adapter.OnCreateViewHolder(this, m_adapter.GetItemViewType(i));
                holder.Position = i;
                m_adapter.OnBindViewHolder(holder, i);
                AddView(holder.ItemView);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            protected Adapter() { }
            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            internal event Action Changed;
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => -1;
            public virtual bool HasStableIds { get; set; }
            public void NotifyDataSetChanged() => Changed?.Invoke();
            /// <summary>
            /// Each of these rebuilds all items and ignores its positions, while RecyclerView
            /// updates and animates only the items named.
            /// </summary>
            public void NotifyItemChanged(int position) => Changed?.Invoke();
            public void NotifyItemInserted(int position) => Changed?.Invoke();
            public void NotifyItemRemoved(int position) => Changed?.Invoke();
            public void NotifyItemMoved(int fromPosition, int toPosition) => Changed?.Invoke();
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => Changed?.Invoke();
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => Changed?.Invoke();
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => Changed?.Invoke();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }
            public View ItemView { get; }
            internal int Position = -1;
            public int AdapterPosition => Position;
            public int LayoutPosition => Position;
            public int BindingAdapterPosition => Position;
            public int AbsoluteAdapterPosition => Position;
            /// <summary>
            /// Always 0 here, while RecyclerView gives the view type the holder was created for.
            /// </summary>
            public int ItemViewType => 0;
        }

        public abstract class LayoutManager : Java.Lang.Object { }
        public abstract class ItemDecoration : Java.Lang.Object { }
        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
        }
    }

    public abstract class SnapHelper : Java.Lang.Object
    {
        public virtual void AttachToRecyclerView(RecyclerView recyclerView) { }
    }

    public class LinearSnapHelper : SnapHelper { }
    public class PagerSnapHelper : SnapHelper { }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0, Vertical = 1;
        public LinearLayoutManager(Context context) { }
        /// <summary>
        /// reverseLayout is ignored here.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; }
        public int Orientation { get; set; } = Vertical;
        /// <summary>
        /// Both always give 0, even with no items, while LinearLayoutManager reports the shown
        /// items and gives -1 when none is shown.
        /// </summary>
        public virtual int FindFirstVisibleItemPosition() => 0;
        public virtual int FindLastVisibleItemPosition() => 0;
        public virtual void ScrollToPositionWithOffset(int position, int offset) { }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        /// <summary>
        /// spanCount is ignored, so the grid acts as a single vertical list here.
        /// </summary>
        public GridLayoutManager(Context context, int spanCount) : base(context) { }
    }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public DividerItemDecoration(Context context, int orientation) { }
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : Android.Widget.FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual float Radius { get; set; }
        public virtual float CardElevation { get; set; }
        public virtual void SetCardBackgroundColor(Android.Graphics.Color color) { }
        public virtual void SetCardBackgroundColor(Android.Content.Res.ColorStateList color) { }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual bool Refreshing { get; set; }
        public event EventHandler Refresh;
        public virtual void SetColorSchemeResources(params int[] colorResIds) { }
        public virtual void SetColorSchemeColors(params int[] colors) { }
        public virtual void SetProgressBackgroundColorSchemeResource(int colorRes) { }
        public virtual void SetOnRefreshListener(IOnRefreshListener listener) => m_listener = listener;
        IOnRefreshListener m_listener;

        /// <summary>The person pulls down to refresh.</summary>
        public void PullToRefresh()
        {
            Refreshing = true;
            m_listener?.OnRefresh();
            Refresh?.Invoke(this, EventArgs.Empty);
        }

        public interface IOnRefreshListener : IJavaObject { void OnRefresh(); }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Drawers opened by gravity and by view are kept under separate keys, so IsDrawerOpen by
        /// gravity misses a drawer opened by view; DrawerLayout resolves both to one drawer and
        /// raises events only when a drawer's state changes.
        /// </summary>
        readonly HashSet<int> m_open = new HashSet<int>();
        public virtual void OpenDrawer(int gravity) { m_open.Add(gravity); DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(null)); }
        public virtual void OpenDrawer(View drawerView) { m_open.Add(drawerView.Id); DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(drawerView)); }
        public virtual void CloseDrawer(int gravity) { m_open.Remove(gravity); DrawerClosed?.Invoke(this, new DrawerClosedEventArgs(null)); }
        public virtual void CloseDrawer(int gravity, bool animate) => CloseDrawer(gravity);
        public virtual void CloseDrawer(View drawerView) { m_open.Remove(drawerView.Id); DrawerClosed?.Invoke(this, new DrawerClosedEventArgs(drawerView)); }
        /// <summary>
        /// All drawers are marked closed without raising DrawerClosed, unlike DrawerLayout, which
        /// closes each drawer with its callbacks.
        /// </summary>
        public virtual void CloseDrawers() { m_open.Clear(); }
        public virtual bool IsDrawerOpen(int drawerGravity) => m_open.Contains(drawerGravity);
        public virtual bool IsDrawerOpen(View drawer) => m_open.Contains(drawer.Id);
        public virtual void SetDrawerLockMode(int lockMode) { }
        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;

        public class DrawerOpenedEventArgs : EventArgs
        {
            public DrawerOpenedEventArgs(View drawerView) { DrawerView = drawerView; }
            public View DrawerView { get; }
        }

        public class DrawerClosedEventArgs : EventArgs
        {
            public DrawerClosedEventArgs(View drawerView) { DrawerView = drawerView; }
            public View DrawerView { get; }
        }
    }
}
