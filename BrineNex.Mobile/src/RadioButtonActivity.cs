/*
 * Shows a single-choice list that the caller passes in an Intent, and returns the chosen Index.
 * Callers build the Intent with IntentFor or BuildIntent, which serialize Items to JSON. OnCreate
 * reads the Intent back through IntentValues and adds one SettingsCheckboxItemFragment row per
 * item, tagged with its Index. A row click arrives at OnClick, which checks that row at once and
 * asks for confirmation. OK returns the index under ResultIntentKey.Result, while Cancel restores
 * the selection the screen was opened with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class RadioButtonActivity : FragmentActivityBase<RadioButtonActivity.MyState>, SettingsCheckboxItemFragment.IEventHandler
    {
        
        /// <summary>
        /// ItemSelected is the row currently checked on screen. While the confirmation dialog is
        /// open it can differ from the intent's SelectedItem.
        /// </summary>
        public class MyState
        {
            public bool RunOnce { get; set; } = false;
            public int ItemSelected { get; set; }
        }

        /// <summary>
        /// Caller-side bundle read by IntentFor. Index values in Items should be unique, because
        /// rows are looked up by Index.
        /// </summary>
        public class RadioButtonIntentParameters
        {
            public string PageTitle { get; set; }
            public string Header { get; set; }
            public List<Item> Items { get; set; }
            public int SelectedItem { get; set; }
            public string AccessibilityPrefix { get; set; }
        }

        /// <summary>
        /// The same keys are used to write in IntentFor and BuildIntent and to read in
        /// IntentValues, so a key renamed on one side breaks the round trip.
        /// </summary>
        private static class IntentKeys
        {
            public static string PageTitle => "PageTitle";
            public static string Items => "Items";
            public static string SelectedItem => "SelectedItem";
            public static string Header => "Header";
            public static string HasAccessibility => "HasAccessibility";
            public static string AccessibilityPrefix => "AccessibilityPrefix";
        }

        /// <summary>
        /// Built once in OnCreate and kept in m_intentValues. OnClick and the Cancel handler read
        /// it later, so the original selection stays available after rows change.
        /// </summary>
        private class IntentValues
        {
            public IntentValues(Intent intent)
            {
                PageTitle = intent.GetStringExtra(IntentKeys.PageTitle);
                Header = intent.GetStringExtra(IntentKeys.Header);
                // Items is required: a missing extra throws here, so every caller must go through
                // IntentFor or BuildIntent.
                Items = JsonConvert.DeserializeObject<List<Item>>(intent.GetStringExtra(IntentKeys.Items) ?? throw new InvalidOperationException());
                // -1 when absent, so no item starts checked unless its Index is -1.
                SelectedItem = intent.GetIntExtra(IntentKeys.SelectedItem, -1);
                HasAccessibility = intent.GetBooleanExtra(IntentKeys.HasAccessibility, false);
                // A null prefix, which IntentFor can pass through from its parameters, becomes an
                // empty string here.
                AccessibilityPrefix = intent.GetStringExtra(IntentKeys.AccessibilityPrefix) ?? string.Empty;
            }

            public string PageTitle { get; }
            public string Header { get; }
            public List<Item> Items { get; }
            public int SelectedItem { get; }
            public bool HasAccessibility { get; }
            public string AccessibilityPrefix { get; }
        }

        private IntentValues m_intentValues;
        public override string ScreenName => ScreenClassName.Value.RadioButton;

        /// <summary>
        /// Unlike BuildIntent, this never sets HasAccessibility, so screens opened through it get
        /// no accessibility descriptions.
        /// </summary>
        public static Intent IntentFor(Context context, RadioButtonIntentParameters intentParams)
        {
            var intent = new Intent(context, typeof(RadioButtonActivity));
            intent.PutExtra(IntentKeys.PageTitle, intentParams.PageTitle);
            intent.PutExtra(IntentKeys.Header, intentParams.Header);
            // Items travel as a JSON string and IntentValues deserializes them into List<Item>.
            // Item's parameterless constructor and public setters make that round trip work.
            intent.PutExtra(IntentKeys.Items, JsonConvert.SerializeObject(intentParams.Items));
            intent.PutExtra(IntentKeys.SelectedItem, intentParams.SelectedItem);
            intent.PutExtra(IntentKeys.AccessibilityPrefix, intentParams.AccessibilityPrefix);

            return intent;
        }

        /// <summary>
        /// Writes the same extras as IntentFor plus HasAccessibility. With the defaults,
        /// accessibility is off and the prefix is empty.
        /// </summary>
        public static Intent BuildIntent(
            Context context,
            string pageTitle,
            string header,
            List<Item> items,
            int selectedItem,
            bool hasAccessibility = false,
            string accessibilityPrefix = "")
        {
            var intent = new Intent(context, typeof(RadioButtonActivity));
            intent.PutExtra(IntentKeys.PageTitle, pageTitle);
            intent.PutExtra(IntentKeys.Header, header);
            intent.PutExtra(IntentKeys.Items, JsonConvert.SerializeObject(items));
            intent.PutExtra(IntentKeys.SelectedItem, selectedItem);
            intent.PutExtra(IntentKeys.HasAccessibility, hasAccessibility);
            intent.PutExtra(IntentKeys.AccessibilityPrefix, accessibilityPrefix);
            return intent;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_radio_buttons);

            // This runs before the RunOnce check, so m_intentValues is also set after recreation,
            // when OnClick and the Cancel handler still need it.
            m_intentValues = new IntentValues(Intent);

            _SetToolbarAsActionBar(true);
            _SetActionBarTitle(m_intentValues.PageTitle);

            TxtHeader.Text = m_intentValues.Header;
            TxtHeader.VisibleOrGone(!m_intentValues.Header.IsNullOrBlank());

            // On recreation the fragments already exist in the fragment manager and the saved
            // state holds the selection, so adding them again would duplicate the rows.
            if (_State.RunOnce)
                return;

            // The selection is seeded from the intent only on the first run. After recreation, the
            // value kept in the state is used instead.
            _State.ItemSelected = m_intentValues.SelectedItem;
            _State.RunOnce = true;

            var ft = SupportFragmentManager.BeginTransaction();
            foreach (var item in m_intentValues.Items)
            {
                // Example: with items indexed 0, 1 and 2 and ItemSelected 1, only the row for
                // index 1 is created checked.
                var fragment = SettingsCheckboxItemFragment.NewIstance(
                    item.Index,
                    item.Label,
                    item.Index == _State.ItemSelected,
                    m_intentValues.HasAccessibility,
                    m_intentValues.AccessibilityPrefix);
                // The fragment tag is the item Index as text; _SetItemSelection finds rows by this
                // tag, so Index values must be unique.
                ft.Add(LytItems.Id, fragment, item.Index.ToString());
            }

            // All rows are added in one transaction, so they appear together.
            ft.Commit();
        }

        protected override bool _CheckBlockingErrorsOnStart => false;

        /// <summary>
        /// Rows that are not found are skipped, so the state still records the index even if a
        /// fragment is missing.
        /// </summary>
        private void _SetItemSelection(int index)
        {
            // Every row is updated, unchecking all but the one whose Index equals index. If no
            // Index matches, every row ends up unchecked.
            foreach (var item in m_intentValues.Items)
                (SupportFragmentManager.FindFragmentByTag(item.Index.ToString()) as SettingsCheckboxItemFragment)?.SetChecked(index == item.Index);

            // Stored last so the visible selection survives recreation and is what the OK handler
            // returns.
            _State.ItemSelected = index;
        }

        private ViewGroup LytItems => FindViewById<LinearLayout>(Resource.Id.LytItems);
        private TextView TxtHeader => FindViewById<TextView>(Resource.Id.TxtHeader);

        /// <summary>
        /// Selection changes visually before confirmation; Cancel reverts to the value passed in,
        /// not to the previous click.
        /// </summary>
        public void OnClick(int index)
        {
            _SetItemSelection(index);

            // First throws if no item has this index, which cannot happen for indices coming from
            // the created rows.
            var item = m_intentValues.Items.First(x => x.Index == index);

            var title = m_intentValues.PageTitle;
            // When PopUpText is null or blank, the generic confirmation resource is formatted with
            // the item's Label. Items built from a KeyValuePair have no PopUpText, so they always
            // use this message.
            var text = item.PopUpText.IsNullOrBlank()
                ? GetString(Resource.String.FormatMessageConfirmFields).FormatMe(item.Label)
                : item.PopUpText;

            MessageBox.Value.ShowConfirm(this, text,
                _Handle_Ok_Dialog,
                _Handle_Cancel_Dialog,
                title,
                GetString(Resource.String.Ok),
                GetString(Resource.String.Cancel), false);
        }

        private void _Handle_Cancel_Dialog()
        {
            // Example: the screen opened with SelectedItem 2, the user taps 0 and then cancels.
            // Row 2 is checked again and ItemSelected goes back to 2.
            _SetItemSelection(m_intentValues.SelectedItem);
        }

        /// <summary>
        /// Returns the chosen Index under ResultIntentKey.Result, then closes the screen.
        /// </summary>
        private void _Handle_Ok_Dialog()
        {
            var intent = new Intent();
            // ItemSelected already holds the clicked index, because OnClick set it before showing
            // the dialog.
            intent.PutExtra(ResultIntentKey.Result, _State.ItemSelected);

            SetResult(Result.Ok, intent);
            // SetResult must come before closing; the result set here is the one delivered to the
            // caller.
            OnBackPressed();
        }

        public static class ResultIntentKey
        {
            public static string Result => "Result";
        }

        /// <summary>
        /// Index identifies the row and is the value returned, Label is the row text, and PopUpText
        /// is optional confirmation text.
        /// </summary>
        public class Item
        {
            public Item() { }

            public Item(int index, string label, string popUpText)
            {
                Index = index;
                Label = label;
                PopUpText = popUpText;
            }

            /// <summary>
            /// PopUpText stays null here, so OnClick falls back to the generic confirmation text.
            /// </summary>
            public Item(KeyValuePair<int, string> kvp)
            {
                Index = kvp.Key;
                Label = kvp.Value;
            }

            public int Index { get; set; }
            public string Label { get; set; }
            public string PopUpText { get; set; }
        }
    }
}
