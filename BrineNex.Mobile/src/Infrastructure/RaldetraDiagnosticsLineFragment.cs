/*
 * Fragment for one diagnostics row, made of a prompt, a value and an optional unit. NewInstance
 * stores the prompt and the unit flag in Arguments, and OnCreateView applies them after inflating
 * the layout. The public setters change the inflated views and do nothing before the view exists.
 */
using Android.OS;
using BrineNex.Mobile.Infrastructure;
using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using Android.Views;
using Android.Widget;

namespace BrineNex.Mobile.Infrastructure
{
    public class RaldetraDiagnosticsLineFragment 
        : FragmentBase
    {

        View m_rootView;

        /// <summary>
        /// Arguments go into a Bundle, not fields, so Android can restore them when it recreates
        /// the fragment.
        /// </summary>
        public static RaldetraDiagnosticsLineFragment NewInstance(string promptText, bool showUnit)
        {
            var result = new RaldetraDiagnosticsLineFragment();
            var args = new Bundle();

            args.PutString("promptText", promptText);
            args.PutBoolean("showUnit", showUnit);

            result.Arguments = args;
            return result;
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            m_rootView = inflater.Inflate(Resource.Layout.RaldetraDiagnosticsLineFragment, container, false);

            SetPrompt(Arguments.GetString("promptText"));
            ShowUnit(Arguments.GetBoolean("showUnit"));

            return m_rootView;

        }

        private void ShowUnit(bool showUnit)
        {
            if (m_rootView != null)
            {
                ViewHelper.VisibleOrGone(m_rootView.FindViewById<TextView>(Resource.Id.v_unit), showUnit);
            }
        }

        public void SetValue(string value)
        {
            if (m_rootView != null)
                m_rootView.FindViewById<TextView>(Resource.Id.v_Value).Text = value;
        }


        /// <summary>
        /// Sets the same v_unit view whose visibility ShowUnit controls, so the text stays hidden
        /// when showUnit was false.
        /// </summary>
        public void SetUnit(string unit)
        {
            if (m_rootView != null)
                m_rootView.FindViewById<TextView>(Resource.Id.v_unit).Text = unit;
        }


        /// <summary>
        /// This method has no null guard, so it needs OnCreateView to have run first.
        /// </summary>
        public void VisibleOrGone(bool value)
        {
            ViewHelper.VisibleOrGone(m_rootView.FindViewById<LinearLayout>(Resource.Id.v_row_main), value);
        }

        public void SetPrompt(string prompt)
        {
            if (m_rootView != null)
                m_rootView.FindViewById<TextView>(Resource.Id.v_prompt).Text = prompt;
        }

    }
}
