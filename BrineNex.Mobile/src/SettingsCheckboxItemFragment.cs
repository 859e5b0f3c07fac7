/*
 * A single selectable settings row that shows a title beside a radio button, built from a Bundle
 * of arguments. NewIstance packs the index, title, checked state and an optional accessibility
 * prefix into Arguments. OnCreateView reads them back through IntentValues, fills the row and
 * hooks both the row and the button to one click handler. A click forwards only the stored index
 * to the hosting activity, which is cast to IEventHandler. SetChecked lets a caller change the
 * button state afterwards.
 */
using BrineNex.Mobile.Infrastructure;
using Android.OS;
using System;
using Android.Views;
using Android.Widget;

namespace BrineNex.Mobile
{
    public class SettingsCheckboxItemFragment : FragmentBase
    {
        /// <summary>
        /// These Bundle keys are shared by NewIstance and IntentValues. The strings must match on
        /// both sides, or the values read back as defaults.
        /// </summary>
        private static class IntentKeys
        {
            public static string Index => "Index";
            public static string Title = "Title";
            public static string IsChecked = "IsChecked";
            public static string HasAccessibility => "HasAccessibility";
            public static string AccessibilityPrefix => "AccessibilityPrefix";
        }

        /// <summary>
        /// A snapshot of the arguments, taken once each time the view is created. It holds the
        /// index that clicks report.
        /// </summary>
        private class IntentValues
        {
            public IntentValues(Bundle arguments)
            {
                Title = arguments.GetString(IntentKeys.Title);
                IsChecked = arguments.GetBoolean(IntentKeys.IsChecked);
                Index = arguments.GetInt(IntentKeys.Index);
                HasAccessibility = arguments.GetBoolean(IntentKeys.HasAccessibility);
                AccessibilityPrefix = arguments.GetString(IntentKeys.AccessibilityPrefix);
            }

            public string Title { get; }
            public bool IsChecked { get; }
            public int Index { get; }
            public bool HasAccessibility { get; }
            public string AccessibilityPrefix { get; }
        }

        private TextView m_title;
        private RadioButton m_radioButton;
        private View m_view;
        private IntentValues m_intentValues;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_settings_radio_item, container, false);
            _FindLayoutElements(view);

            m_intentValues = new IntentValues(Arguments);

            m_title.Text = m_intentValues.Title;
            m_radioButton.Checked = m_intentValues.IsChecked;

            // With accessibility on, the description is the prefix followed by the title, so
            // prefix "Mode " and title "Eco" give "Mode Eco". With it off, the button keeps its
            // own description.
            if (m_intentValues.HasAccessibility)
            {
                m_radioButton.ContentDescription = m_intentValues.AccessibilityPrefix + m_intentValues.Title;
            }

            // The button and the whole row raise the same handler, so a tap anywhere on the row
            // reports the same index.
            m_radioButton.Click += _Click;
            m_view.Click += _Click;
            return m_view;
        }

        private void _FindLayoutElements(View view)
        {
            m_view = view;
            m_title = view.FindViewById<TextView>(Resource.Id.TxtItemTitle);
            m_radioButton = view.FindViewById<RadioButton>(Resource.Id.RdoButton);
        }

        private void _Click(object sender, EventArgs eventArgs)
        {
            (Activity as IEventHandler).OnClick(m_intentValues.Index);
        }

        public static SettingsCheckboxItemFragment NewIstance(int index, string title, bool isChecked, bool hasAccessibility = false, string accessibilityPrefix = "")
        {
            var fragment = new SettingsCheckboxItemFragment()
            {
                Arguments = new Bundle()
            };

            fragment.Arguments.PutInt(IntentKeys.Index, index);
            fragment.Arguments.PutString(IntentKeys.Title, title);
            fragment.Arguments.PutBoolean(IntentKeys.IsChecked, isChecked);
            fragment.Arguments.PutBoolean(IntentKeys.HasAccessibility, hasAccessibility);
            fragment.Arguments.PutString(IntentKeys.AccessibilityPrefix, accessibilityPrefix);

            return fragment;
        }

        /// <summary>
        /// Works only after OnCreateView has run, because m_radioButton is assigned there.
        /// </summary>
        public void SetChecked(bool isChecked)
        {
            m_radioButton.Checked = isChecked;
        }

        public interface IEventHandler
        {
            void OnClick(int index);
        }
    }
}
