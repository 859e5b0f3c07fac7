/*
 * Full-screen, top-aligned dialog that shows a TimeListAdapter as a list under a title with a
 * cancel button. Tapping a row stores SelectedTime, passes it to the callback in TimeSetEventArgs
 * and dismisses. The title and adapter can be set before or after OnCreate: the setters update the
 * views only once OnCreate has created them, and OnCreate applies whatever was set earlier.
 * EnsureVisible works only after both the adapter is set and OnCreate has run.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Styles;

namespace BrineNex.Mobile.TimeProgramming
{
	public class TimeListDialog : Dialog
	{
        private EventHandler<TimeSetEventArgs> m_callBack;

        private TimeListAdapter m_adapter;

        private String m_title;

        private ListView m_listView;

        private TextView m_titleView;
        
        public TimeListDialog(Context context, EventHandler<TimeSetEventArgs> callBack, String title) : base(context)
        {
            Check.That<PreCondition>().WithId("710201000429").IsNotNull(context);
            // The title must be non-empty; the callback can be replaced later through SetCallBack.
            Check.That<PreCondition>().WithId("710201000430").IsNotNullOrEmpty(title);

            m_callBack = callBack;
            m_title = title;
		}

        /// <summary>
        /// Before OnCreate only the stored title changes, and OnCreate displays it; afterwards the
        /// view is updated at once.
        /// </summary>
        public void SetMyTitle(String title)
        {
            m_title = title;

            if (m_titleView != null)
            {
                m_titleView.Text = m_title;
            }
        }

        /// <summary>
        /// Scrolls to the given time if the adapter lists it, and does nothing if it does not.
        /// </summary>
        public void EnsureVisible(TimeSpan time)
        {
            Int32 idx = m_adapter.GetIndexOf(time);

            if (idx != -1)
            {
                _SetListViewIndex(m_listView, idx);
            }
        }

        /// <summary>
        /// Shows the stored title again in the title view, if that view exists yet.
        /// </summary>
        public void UpdateMyTitle()
        {
            if (m_titleView != null)
            {
                m_titleView.Text = m_title;
            }
        }

        /// <summary>
        /// Selects the row just above the target so the target is not at the very top edge: index 5
        /// selects 4, and index 0 selects 0.
        /// </summary>
        private static void _SetListViewIndex(AdapterView listView, Int32 index)
        {
            if (index - 1 < 0)
            {
                listView.SetSelection(0);
                return;
            }
            
            listView.SetSelection(index - 1);            
        }
        
        /// <summary>
        /// Reads the tapped time from the adapter, reports it through the current callback, then
        /// closes the dialog.
        /// </summary>
        private void _Handle_ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            SelectedTime = m_adapter[e.Position];

            if (SelectedTime != null)
            {
                m_callBack(this, new TimeSetEventArgs(SelectedTime.Value));
            }

            Dismiss();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // RequestFeature has to come before SetContentView, or Android throws.
            Window.RequestFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.TimeListView);
            Window.SetBackgroundDrawable(new ColorDrawable(new Color(159, 168, 174)));
            
            var lp = new WindowManagerLayoutParams();
            lp.CopyFrom(Window.Attributes);
            lp.Width = ViewGroup.LayoutParams.FillParent;
            lp.Height = ViewGroup.LayoutParams.FillParent;
            lp.Gravity = GravityFlags.Top;
            Window.Attributes = lp;            

            // SimpleList is inflated into the root LinearLayout and attached to it; the ListView
            // is then found inside the inflated layout.
            var lout = LayoutInflater.Inflate(Resource.Layout.SimpleList, FindViewById<LinearLayout>(Resource.Id.root), true);
            
            m_listView = lout.FindViewById<ListView>(Resource.Id.list);
            // The adapter may still be null here; the Adapter setter attaches it later if so.
            m_listView.Adapter = m_adapter;

            var cancelButton = FindViewById<Button>(Resource.Id.dialog_button_cancel);
            m_titleView = FindViewById<TextView>(Resource.Id.time_schedules_tilte);

            m_titleView.Text = m_title;

            FontManager.Current.SetTypeface(m_titleView);
            FontManager.Current.SetTypeface(cancelButton);

            m_listView.ItemClick += _Handle_ListView_ItemClick;
            
            // Cancel follows the same path as the back key.
            cancelButton.Click += (object o, EventArgs e) =>
            {
                this.OnBackPressed();
			};
        }

        public void SetCallBack(EventHandler<TimeSetEventArgs> callBack)
        {
            m_callBack = callBack;
        }

        /// <summary>
        /// Set only when a row is tapped; stays null if the dialog is closed another way.
        /// </summary>
        public TimeSpan? SelectedTime
        {
            get;
            private set;
        }

        /// <summary>
        /// Assigning an adapter also sets this dialog as the adapter's Context, which its GetView
        /// needs, and attaches it to the list if OnCreate has already run.
        /// </summary>
        public TimeListAdapter Adapter
        {
            get { return m_adapter; }
            set
            {
                m_adapter = value;
                value.Context = this;
                
                if (m_listView != null)
                {
                    m_listView.Adapter = m_adapter;
                }
            }
        }        
	}
}
