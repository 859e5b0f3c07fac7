/*
 * Builds a navigation bar with an optional back arrow, a colored background and a title, all read
 * from the Arguments bundle that NewInstance fills. OnCreateView captures the views and then
 * _SetTitle renders the title, and setting Title later updates both the bundle and, once the view
 * exists, the shown text. Taps on the bar are republished through the Click event. The back arrow
 * briefly changes its background color before asking the activity to go back.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Presentation.Styles;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Infrastructure
{
    public class NavigationBarFragment : FragmentBase
    {
        [Inject]
        public IStyleSheet StyleSheet { get; set; } 
   
        private ImageView 
            m_imgBack;

        private RelativeLayout
            m_barContent;

        private TextView
            m_txtTitle;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {            
            var view = inflater.Inflate(Resource.Layout.NavigationBarFragmentDroid, container, attachToRoot: false);

            m_imgBack = view.FindViewById<ImageView>(Resource.Id.NavigationBarFragment__ImgBack);

            m_imgBack.Visibility = (ShowBack) ? ViewStates.Visible : ViewStates.Gone;
            m_imgBack.Click += _Handle_ImgBack_Click;

            // A null bar color from NewInstance falls back to the style sheet's top bar color, and
            // if that is blank too, the layout's own background stays.
            var color = BarColor ?? StyleSheet.TopBarColor;

            m_barContent = view.FindViewById<RelativeLayout>(Resource.Id.NavigationBarFragment__BarContent);
            m_barContent.Click += _Handle_BarContent_Click;
            if(!color.IsNullOrBlank(true))
            {
                m_barContent.SetBackgroundColor(ColorHelper.FromHexString(color));
            }   
         
            m_txtTitle = view.FindViewById<TextView>(Resource.Id.NavigationBarFragment__TxtTitle);

            _SetTitle(Title);

            this.FontManager.SetTypefaceRecursive(view);
            return view;
        }

        private void _SetTitle(string value)
        {
            value = value ?? string.Empty;

            if (m_txtTitle == null)
                return;

            // Text containing a closing tag is parsed as HTML, so "<b>Home</b>" shows bold while
            // "a < b" is set as plain text.
            if (value.Contains("</"))
            {
                m_txtTitle.TextFormatted = Android.Text.Html.FromHtml(value);
            }
            else
            {
                m_txtTitle.Text = value;
            }
        }

        #region events

        public event EventHandler Click;
        private void _Handle_BarContent_Click(object sender, EventArgs e)
        {
            Click?.Invoke(this, EventArgs.Empty);
        }

        private async void _Handle_ImgBack_Click(object sender, EventArgs e)
        {
            m_imgBack.SetBackgroundColor(ColorHelper.FromHexString("#a10f27"));
            // The 200 ms wait keeps the new background visible before leaving. Activity is read
            // after the wait and may then be null if the fragment was detached, in which case
            // nothing happens.
            await Task.Delay(200);
           
            FragmentActivity parentActivity = this.Activity;
            parentActivity?.OnBackPressed();
        }


        #endregion

        #region properties

        public static NavigationBarFragment NewInstance(string title, bool showBack = true, string barColor =  null)
        {
            var fragment = new NavigationBarFragment();
            var bundle = new Bundle();

            bundle.PutString("title", title);
            bundle.PutBoolean("showBack", showBack);
            bundle.PutString("barColor", barColor);

            fragment.Arguments = bundle;
            return fragment;
        }

        /// <summary>
        /// Returns 'true' if the back-arrow has to be shown, otheriwse 'false'. 
        /// </summary>
        public bool ShowBack
        {
           get
           {
              // Arguments must have been set by NewInstance, and a missing key reads as false.
              return this.Arguments.GetBoolean("showBack");
           }
        }

        public string BarColor
        {
            get
            {
                return this.Arguments.GetString("barColor");
            }
        }

        public string Title
        {
            get
            {
                return this.Arguments.GetString("title") ?? string.Empty;
            }
            // Before OnCreateView only the bundle changes, and OnCreateView then picks the new
            // value up from it.
            set
            {
                this.Arguments.PutString("title", value);
                _SetTitle(value);
            }
        }
        #endregion

    }
}
