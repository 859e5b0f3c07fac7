// Stand-in for the adapter views and adapters of Mono.Android (not served here): an adapter view
// shows its adapter's item views as its children; PerformItemClick/SetSelection raise the events.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.StandIn;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { View GetDropDownView(int position, View convertView, ViewGroup parent); }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        readonly List<DataSetObserver> m_observers = new List<DataSetObserver>();
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual int ViewTypeCount => 1;
        public virtual int GetItemViewType(int position) => 0;
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual bool IsEnabled(int position) => true;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual void RegisterDataSetObserver(DataSetObserver observer) => m_observers.Add(observer);
        public virtual void UnregisterDataSetObserver(DataSetObserver observer) => m_observers.Remove(observer);
        public virtual void NotifyDataSetChanged() { foreach (var o in m_observers.ToArray()) o.OnChanged(); }
        public virtual void NotifyDataSetInvalidated() { foreach (var o in m_observers.ToArray()) o.OnInvalidated(); }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object;
    }

    public class ArrayAdapter : BaseAdapter
    {
        protected readonly List<object> Items = new List<object>();
        readonly int m_resource;
        public ArrayAdapter(Context context, int resource) { Context = context; m_resource = resource; }
        public ArrayAdapter(Context context, int resource, System.Collections.IList objects) : this(context, resource) { foreach (var o in objects) Items.Add(o); }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, System.Collections.IList objects) : this(context, resource, objects) { }
        public Context Context { get; }
        public override int Count => Items.Count;
        public override Java.Lang.Object GetItem(int position) => Items[position] as Java.Lang.Object ?? new Java.Lang.String(Items[position]?.ToString());
        public override long GetItemId(int position) => position;
        public virtual void SetDropDownViewResource(int resource) { }
        public virtual void Clear() { Items.Clear(); NotifyDataSetChanged(); }
        public virtual void Add(Java.Lang.Object item) { Items.Add(item); NotifyDataSetChanged(); }
        public virtual void AddAll(System.Collections.ICollection items) { foreach (var o in items) Items.Add(o); NotifyDataSetChanged(); }
        /// <summary>
        /// Android matches with equals only; this stub also matches items whose ToString text is
        /// equal.
        /// </summary>
        public virtual int GetPosition(Java.Lang.Object item) => Items.FindIndex(o => Equals(o, item) || o?.ToString() == item?.ToString());
        /// <summary>
        /// Android's ArrayAdapter returns a working filter; this stub gives null.
        /// </summary>
        public virtual Filter Filter => null;

        /// <summary>A text view showing the item's text.</summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView as TextView ?? new TextView(Context);
            view.Text = Items[position]?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource) : base(context, resource) { }
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, (System.Collections.IList)new List<T>(objects)) { }
        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, (System.Collections.IList)new List<T>(objects)) { }
        public new T GetItem(int position) => (T)Items[position];
        public void Add(T item) { Items.Add(item); NotifyDataSetChanged(); }
        public int GetPosition(T item) => Items.IndexOf(item);
    }

    public abstract class Filter : Java.Lang.Object { }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public const int InvalidPosition = -1;

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;
        IOnItemClickListener m_itemClickListener;
        IOnItemSelectedListener m_itemSelectedListener;
        public virtual IOnItemClickListener OnItemClickListener { get => m_itemClickListener; set => m_itemClickListener = value; }
        public virtual IOnItemSelectedListener OnItemSelectedListener { get => m_itemSelectedListener; set => m_itemSelectedListener = value; }

        internal abstract IAdapter RawAdapter { get; }
        public virtual int SelectedItemPosition { get; private set; } = InvalidPosition;
        public virtual Java.Lang.Object SelectedItem => SelectedItemPosition >= 0 && SelectedItemPosition < (RawAdapter?.Count ?? 0) ? RawAdapter.GetItem(SelectedItemPosition) : null;
        /// <summary>
        /// Here the id is the position; Android returns the adapter's item id.
        /// </summary>
        public virtual long SelectedItemId => SelectedItemPosition;
        public virtual int Count => RawAdapter?.Count ?? 0;
        public virtual Java.Lang.Object GetItemAtPosition(int position) => RawAdapter?.GetItem(position);
        /// <summary>
        /// Every item counts as visible, since each one becomes a child of the view.
        /// </summary>
        public virtual int FirstVisiblePosition => 0;
        public virtual int LastVisiblePosition => Count - 1;
        public virtual View EmptyView { get; set; }

        /// <summary>A tap on the item at that position.</summary>
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            m_itemClickListener?.OnItemClick(this, view, position, id);
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        /// <summary>Selects the item; a change raises ItemSelected on the UI thread, as the next layout does on a phone.</summary>
        public virtual void SetSelection(int position)
        {
            if (position == SelectedItemPosition) return;
            SelectedItemPosition = position;
            UiThread.Post(() =>
            {
                if (SelectedItemPosition != position) return;
                var view = GetChildAt(position);
                // The position is passed as the id here, where Android passes the adapter's item
                // id; NothingSelected is never raised in this stub.
                m_itemSelectedListener?.OnItemSelected(this, view, position, position);
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, position));
            });
        }

        /// <summary>The children are the adapter's item views.</summary>
        internal void Refresh()
        {
            // Android builds only the visible rows and passes recycled views as convertView; this
            // stub builds a view for every item and always passes null.
            RemoveAllViews();
            var adapter = RawAdapter;
            if (adapter == null) return;
            for (int i = 0; i < adapter.Count; i++)
            {
                var view = adapter.GetView(i, null, this);
                if (view != null) AddView(view);
            }
            if (this is AbsSpinner && SelectedItemPosition < 0 && adapter.Count > 0) SetSelection(0);
        }

        internal sealed class Observer : DataSetObserver
        {
            readonly AdapterView m_owner;
            public Observer(AdapterView owner) { m_owner = owner; }
            public override void OnChanged() => m_owner.Refresh();
            public override void OnInvalidated() => m_owner.Refresh();
        }

        public interface IOnItemClickListener : IJavaObject { void OnItemClick(AdapterView parent, View view, int position, long id); }
        public interface IOnItemSelectedListener : IJavaObject
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);
            void OnNothingSelected(AdapterView parent);
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : ItemClickEventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }

        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; }
            public AdapterView Parent { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        T m_adapter;
        Observer m_observer;
        internal override IAdapter RawAdapter => m_adapter;
        public virtual T Adapter
        {
            get => m_adapter;
            set
            {
                if (m_adapter != null && m_observer != null) m_adapter.UnregisterDataSetObserver(m_observer);
                m_adapter = value;
                m_adapter?.RegisterDataSetObserver(m_observer ??= new Observer(this));
                Refresh();
            }
        }
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual ChoiceMode ChoiceMode { get; set; }
        /// <summary>
        /// Ignored in this stub, so checked states are not kept.
        /// </summary>
        public virtual void SetItemChecked(int position, bool value) { }
        public virtual void SmoothScrollToPosition(int position) { }
        public virtual bool SmoothScrollbarEnabled { get; set; }
        public virtual bool FastScrollEnabled { get; set; }
        /// <summary>
        /// The stub never raises Scroll or ScrollStateChanged, and SetOnScrollListener ignores its
        /// listener.
        /// </summary>
        public event EventHandler<ScrollEventArgs> Scroll;
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;
        public virtual void SetOnScrollListener(IOnScrollListener l) { }

        public interface IOnScrollListener : IJavaObject
        {
            void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount);
            void OnScrollStateChanged(AbsListView view, ScrollState scrollState);
        }

        public class ScrollEventArgs : EventArgs
        {
            public ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount) { View = view; FirstVisibleItem = firstVisibleItem; VisibleItemCount = visibleItemCount; TotalItemCount = totalItemCount; }
            public AbsListView View { get; }
            public int FirstVisibleItem { get; }
            public int VisibleItemCount { get; }
            public int TotalItemCount { get; }
        }

        public class ScrollStateChangedEventArgs : EventArgs
        {
            public ScrollStateChangedEventArgs(AbsListView view, ScrollState scrollState) { View = view; ScrollState = scrollState; }
            public AbsListView View { get; }
            public ScrollState ScrollState { get; }
        }
    }

    public enum ScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }
    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual Android.Graphics.Drawables.Drawable Divider { get; set; }
        public virtual int DividerHeight { get; set; }
        /// <summary>
        /// Header and footer views are dropped here, while Android adds them to the list and counts
        /// them in its positions.
        /// </summary>
        public virtual void AddHeaderView(View v) { }
        public virtual void AddFooterView(View v) { }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual int NumColumns { get; set; }
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        protected AbsSpinner(Context context) : base(context) { }
        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// The animate flag is ignored.
        /// </summary>
        public virtual void SetSelection(int position, bool animate) => SetSelection(position);
        public virtual string Prompt { get; set; }
        public virtual void SetPopupBackgroundResource(int resId) { }
        public virtual void SetPopupBackgroundDrawable(Android.Graphics.Drawables.Drawable background) { }
        public virtual int DropDownVerticalOffset { get; set; }
    }
}

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }
        public virtual void OnInvalidated() { }
    }
}
