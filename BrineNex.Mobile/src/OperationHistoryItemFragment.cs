/*
 * Shows one operation history entry as an image and a text. The view starts hidden, Show fills it
 * in and makes it visible, and Hide sets it back to Gone.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using BrineNex.Mobile.Infrastructure;

namespace BrineNex.Mobile
{
    public class OperationHistoryItemFragment : FragmentBase
    {
        private View m_rootView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            m_rootView = inflater.Inflate(Resource.Layout.frm_operation_history_item, container, false);
            // Gone, not Invisible, so the entry takes no space until Show is called.
            m_rootView.Visibility = ViewStates.Gone;
            return m_rootView;
        }

        /// <summary>
        /// Needs OnCreateView to have run first, because it reads its views from m_rootView.
        /// </summary>
        public void Show(OperationHistoryPageFragment.HistoryItem historyItem)
        {
            var tv = m_rootView.FindViewById<TextView>(Resource.Id.history_item_text);
            var iv = m_rootView.FindViewById<ImageView>(Resource.Id.history_item_img);

            iv.SetImageResource(historyItem.ImageId);
            tv.Text = historyItem.Text;

            m_rootView.Visibility = ViewStates.Visible;
        }

        public void Hide()
        {
            m_rootView.Visibility = ViewStates.Gone;
        }
    }
}
