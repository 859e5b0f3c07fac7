/*
 * Shows a page whose only content is a layout filled with one background color given as a hex
 * string. NewInstance checks the color and stores it with a display name in the Arguments bundle,
 * and _DoCreateView reads the color back to paint the inflated layout.
 */
using Android.OS;
using Android.Views;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using Android.Widget;

namespace BrineNex.Mobile.Infrastructure
{
    public class RainbowFragment : PageFragmentBase
    {
        #region properties

        public static RainbowFragment NewInstance(string backColor, string name)
        {
            Check.That<PreCondition>().WithId("160509101941").IsNotNullOrEmpty(backColor, true);

            var fragment = new RainbowFragment();
            var bundle = new Bundle();

            bundle.PutString("backColor", backColor);
            // A null name falls back to the color string, so NewInstance("#00ff00", null) gives
            // Name "#00ff00".
            bundle.PutString("name", name ?? backColor);

            fragment.Arguments = bundle;
            return fragment;
        }

        public string BackColor
        {
            get
            {
                var args = this.Arguments;
                var result = args.GetString("backColor");

                return result;
            }
        }

        public string Name
        {
            get
            {
                var args = this.Arguments;
                var result = args.GetString("name");

                return result;
            }
        }

        #endregion
        #region methods
        
        protected override View _DoCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var result = (LinearLayout)inflater.Inflate(Resource.Layout.RainbowFragmentDroid, container, attachToRoot: false);
            // BackColor was checked to be non-empty in NewInstance, so Arguments must come from
            // there for the color to parse.
            result.SetBackgroundColor(ColorHelper.FromHexString(BackColor));

            return result;
        }
          
        protected override void _DoStartFragment(Bundle bundle, bool swipeOccurred)
        {
        }

        protected override void _DoStopFragment()
        {
        }

        #endregion

    }
}
