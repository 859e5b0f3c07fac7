using Android.OS;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile.Infrastructure;

namespace BrineNex.Mobile
{
    /// <summary>
    /// One row in the DHW mode list; the hosting activity must implement IEventHandler, or _Click
    /// fails on the cast.
    /// </summary>
    public class DhwModalityItemFragment : FragmentBase
    {
        private static class ArgumentKeys
        {
            /// <summary>
            /// Index is a read-only property while Title and IsChecked are mutable fields; all
            /// three return fixed strings, so the bundle keys stay the same.
            /// </summary>
            public static string Index => "Index";
            public static string Title = "Title";
            public static string IsChecked = "IsChecked";
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.ListItem_DhwMode, container, false);

            view.FindViewById<TextView>(Resource.Id.LblModalityItem).Text = this.Arguments.GetString(ArgumentKeys.Title);

            var rdbItem = view.FindViewById<RadioButton>(Resource.Id.RdbModalityItem);
            // Only ever sets the check; an unchecked argument keeps the layout's default state.
            if (this.Arguments.GetBoolean(ArgumentKeys.IsChecked))
                rdbItem.Checked = true;

            rdbItem.Click += (sender, args) => { _Click(); };
            // Both the radio button and the whole row raise the same click, so tapping either one
            // selects the item.
            view.Click += (sender, args) => { _Click(); };

            return view;
        }

        void _Click()
        {
            ((IEventHandler)Activity).OnClick(Arguments.GetInt(ArgumentKeys.Index));
        }

        /// <summary>
        /// The arguments live in the Bundle so they are restored after the fragment is recreated,
        /// unlike constructor parameters.
        /// </summary>
        public static DhwModalityItemFragment NewIstance(int index, string title, bool isChecked)
        {
            var fragment = new DhwModalityItemFragment() { Arguments = new Bundle() };

            fragment.Arguments.PutInt(ArgumentKeys.Index, index);
            fragment.Arguments.PutString(ArgumentKeys.Title, title);
            fragment.Arguments.PutBoolean(ArgumentKeys.IsChecked, isChecked);

            return fragment;
        }

        public int Key => this.Arguments.GetInt(ArgumentKeys.Index);

        /// <summary>
        /// Reads and writes the live radio button, so it is only usable after OnCreateView, when
        /// View is no longer null.
        /// </summary>
        public bool Checked
        {
            get { return this.View.FindViewById<RadioButton>(Resource.Id.RdbModalityItem).Checked; }
            set { this.View.FindViewById<RadioButton>(Resource.Id.RdbModalityItem).Checked = value; }
        }

        public interface IEventHandler
        {
            void OnClick(int index);
        }
    }
}
