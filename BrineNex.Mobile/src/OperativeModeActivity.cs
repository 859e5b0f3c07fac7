/*
 * Shows a portrait screen that lists the operative modes, one item fragment per mode value, and
 * lets the user pick one. It keeps each item's checked state, the holiday item's visibility and
 * the holiday subtitle in step with OperativeModeViewModel through a binding list. OnCreate
 * registers the bindings and fills the title/subtitle map. Only on the first run of the saved
 * state does it add the fragments, tagged with the mode's name, and the later handlers find them
 * again by that tag. OnStart and OnStop bracket the model's database event listening, and
 * OnPropertyChanged forwards model changes to the bindings on the UI thread.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using BrineNex.Common;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.Presentation.Heating;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class OperativeModeActivity : ActivityWithDrawerBase<OperativeModeActivity.MyState>, OperativeModeItemFragment.IItemClickListener, IPropertyChangedListener
    {
        /// <summary>
        /// When _State comes back with RunOnce already set, OnCreate skips the fragment transaction
        /// and every handler relies on finding existing fragments by tag.
        /// </summary>
        public class MyState
        {
            public bool RunOnce { get; set; }
        }

        /// <summary>
        /// Maps each mode to a (title, subtitle) pair; it must hold every enum value, because the
        /// creation loop indexes it for each one.
        /// </summary>
        private readonly Dictionary<OperativeModeViewModel.eOperMode, Tuple<string, string>> m_textMap = new Dictionary<OperativeModeViewModel.eOperMode, Tuple<string, string>>();
        private readonly OperativeModeViewModel m_model = new OperativeModeViewModel();
        /// <summary>
        /// Built in OnCreate with this activity as the change listener; OnStart and
        /// OnPropertyChanged use it, so they depend on OnCreate having run first.
        /// </summary>
        private UIBindingList<OperativeModeViewModel> m_bindingList;

        public override string ScreenName => ScreenClassName.@_.OperativeMode;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            m_bindingList = m_model.BindingList(this);

            // Each binding routes one model property to a handler: Mode drives the checked items,
            // IsHolidayVisible drives holiday visibility, and HolidayUntilAsText drives the
            // holiday subtitle.
            m_bindingList.Binding(x => x.Mode).ToUIElement(_RefreshSelectedMode).Add();
            m_bindingList.Binding(x => x.IsHolidayVisible).ToUIElement(_ShowOrHideHoliday).Add();
            m_bindingList.Binding(x => x.HolidayUntilAsText).ToUIElement(_SetHoliday).Add();

            SetContentView(Resource.Layout.OperativeModeActivity);

            // Item1 becomes the fragment title and Item2 its default subtitle.
            m_textMap.Add(OperativeModeViewModel.eOperMode.Winter, new Tuple<string, string>(Resources.GetString(Resource.String.OperativeMode_Auto_Title), Resources.GetString(Resource.String.OperativeMode_Auto)));
            m_textMap.Add(OperativeModeViewModel.eOperMode.Summer, new Tuple<string, string>(Resources.GetString(Resource.String.OperativeMode_Manual_Title), Resources.GetString(Resource.String.OperativeMode_Manual)));
            m_textMap.Add(OperativeModeViewModel.eOperMode.Cooling, new Tuple<string, string>(Resources.GetString(Resource.String.Profile_Comfort_Title), Resources.GetString(Resource.String.Profile_Comfort)));
            m_textMap.Add(OperativeModeViewModel.eOperMode.Heating, new Tuple<string, string>(Resources.GetString(Resource.String.Profile_Reduced_Title), Resources.GetString(Resource.String.Profile_Reduced)));
            m_textMap.Add(OperativeModeViewModel.eOperMode.Off, new Tuple<string, string>(Resources.GetString(Resource.String.OperativeMode_Night_Title), Resources.GetString(Resource.String.OperativeMode_Night)));
            m_textMap.Add(OperativeModeViewModel.eOperMode.Holiday, new Tuple<string, string>(Resources.GetString(Resource.String.OperativeMode_Holiday_Title), Resources.GetString(Resource.String.OperativeMode_Holiday)));

            _SetToolbarWithDrawer();
            _SetAndShowToolbarTitle(Resources.GetString(Resource.String.OperativeMode_Title));

            if (!_State.RunOnce)
            {
                _State.RunOnce = true;

                // Refreshing first means the initial checked item and the allowed set reflect
                // current model values rather than defaults.
                m_model.Refresh();

                var mode = m_model.Mode.Value;
                var allowedModes = m_model.AllowedOperativeModes().ToHashSet();
                var linearList = FindViewById< LinearLayout>(Resource.Id.linearList);

                var transaction = SupportFragmentManager.BeginTransaction();

                // One fragment per enum value, in EnumHelper order, all added to linearList in a
                // single transaction; the tag x.ToString() is what _SetHoliday,
                // _RefreshSelectedMode, _ShowOrHideHoliday and OnItemClick look up later.
                EnumHelper<OperativeModeViewModel.eOperMode>.Values.Each( x =>
                {
                    var text = m_textMap[x].Item2;

                    // While a holiday is active, the holiday subtitle shows its formatted end date
                    // instead of the static text.
                    if( x == OperativeModeViewModel.eOperMode.Holiday)
                    {
                        if( m_model.IsHoliday.Value)
                        {
                            text = Resources.GetString(Resource.String.Date_Ends_On_Formatted).FormatMe(m_model.HolidayUntilAsText.Value);
                        }
                    }

                    var fragment = OperativeModeItemFragment.NewIstance(x, m_textMap[x].Item1, text, mode == x);
                    var allowed = allowedModes.Contains(x);

                    // Modes that are not allowed still get a fragment, only hidden, so every tag
                    // lookup can find it.
                    fragment.ShowOrHide(allowed);

                    transaction.Add(linearList.Id, fragment, x.ToString());                    
                });

                transaction.Commit();
            }
        }

        /// <summary>
        /// Builds the holiday subtitle: a blank expiresOn leaves the map text formatted with it,
        /// and a non-blank one switches to the "ends on" text built from the model's
        /// HolidayUntilAsText.
        /// </summary>
        private void _SetHoliday(string expiresOn)
        {
            var text = m_textMap[OperativeModeViewModel.eOperMode.Holiday].Item2;

            text = text.FormatMe(expiresOn);

            if( !expiresOn.IsNullOrBlank())
            {
                text = Resources.GetString(Resource.String.Date_Ends_On_Formatted).FormatMe(m_model.HolidayUntilAsText.Value);
            }

            // The null check makes this a no-op when no fragment carries the holiday tag.
            var fragment = SupportFragmentManager.FindFragmentByTag(OperativeModeViewModel.eOperMode.Holiday.ToString()) as OperativeModeItemFragment;

            if( fragment != null)
            {
                fragment.SetSubtitle(text);
                // The holiday item is checked exactly when an end date is present.
                fragment.SetChecked(!expiresOn.IsNullOrBlank(true));
            }
        }

        /// <summary>
        /// Checks only the item whose mode equals operMode; for example, Summer checks the Summer
        /// item and unchecks the other five.
        /// </summary>
        private void _RefreshSelectedMode(OperativeModeViewModel.eOperMode operMode)
        {
            EnumHelper<OperativeModeViewModel.eOperMode>.Values.Each(x =>
            {
                var fragment = SupportFragmentManager.FindFragmentByTag(x.ToString()) as OperativeModeItemFragment;

                if (fragment != null)
                {
                    fragment.SetChecked(operMode == x);
                }
            });
        }

        private void _ShowOrHideHoliday(bool show)
        {
            var tag = OperativeModeViewModel.eOperMode.Holiday.ToString();
            var fragment = SupportFragmentManager.FindFragmentByTag(tag) as OperativeModeItemFragment;

            fragment?.ShowOrHide(show);
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Database events are received only while the activity is started, which pairs with
            // StopListeningDbEvents in OnStop.
            m_model.StartListeningDbEvents();

            // Pushes current model values into the fragments, so changes made while stopped appear
            // on return.
            m_bindingList.RefreshUI();
        }

        protected override void OnStop()
        {
            base.OnStop();

            m_model.StopListeningDbEvents();
        }

        public void OnItemClick(OperativeModeViewModel.eOperMode opMode)
        {
            // Moves the check mark to the tapped item immediately, before any confirmation or
            // navigation.
            foreach( var mode in EnumHelper<OperativeModeViewModel.eOperMode>.Values)
            {
                var fragment = SupportFragmentManager.FindFragmentByTag(mode.ToString()) as OperativeModeItemFragment;

                fragment.SetChecked(opMode == mode);
            }

            // Holiday is handled on its own screen, so no mode change is sent from here.
            if (opMode == OperativeModeViewModel.eOperMode.Holiday)
            {
                HolidayActivity.StartMe(this);

                return;
            }

            // Tapping the mode that is already active sends nothing.
            if ( opMode == m_model.Mode.Value)
            {
                return;
            }

            var message = _ProduceMessage(opMode);

            // The model receives the confirmation message with the requested mode; the confirmed
            // handler built in _ProduceMessage navigates home afterwards.
            m_model.SetMode.Execute(opMode, message);
        }

        public static void StartMe(Context context)
        {
            var intent = new Intent(context, typeof(OperativeModeActivity));

            // ClearTop with SingleTop brings an existing instance forward and closes the
            // activities above it instead of stacking a new copy.
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.AddFlags(ActivityFlags.SingleTop);

            context.StartActivity(intent);
        }

        public void OnPropertyChanged(VwModel sender, string propertyName)
        {
            // Model notifications may arrive off the UI thread, so the UI update is marshalled
            // onto it when needed.
            this.RunOnUiThreadIfRequired(()=> m_bindingList.PropagateModelChangesToUI(sender, propertyName));
        }

        /// <summary>
        /// Holiday has no case and would throw here; OnItemClick returns before calling this for
        /// Holiday.
        /// </summary>
        private ConfirmMessageAdapter _ProduceMessage( OperativeModeViewModel.eOperMode mode)
        {
            string title, text;

            switch (mode)
            {
                case OperativeModeViewModel.eOperMode.Cooling:
                    title = Resources.GetString(Resource.String.Profile_Send_Comfort_Title);
                    text = Resources.GetString(Resource.String.Profile_Send_Comfort);
                    break;

                case OperativeModeViewModel.eOperMode.Heating:
                    title = Resources.GetString(Resource.String.Profile_Send_Reduced_Title);
                    text = Resources.GetString(Resource.String.Profile_Send_Reduced);
                    break;

                case OperativeModeViewModel.eOperMode.Winter:
                    title = Resources.GetString(Resource.String.OperativeMode_Automatic_LoadMessage);
                    text = Resources.GetString(Resource.String.OperativeMode_Automatic_Load);
                    break;

                case OperativeModeViewModel.eOperMode.Off:
                    title = Resources.GetString(Resource.String.OperativeMode_Night_LoadMessage);
                    text = Resources.GetString(Resource.String.OperativeMode_Night_Load);
                    break;

                case OperativeModeViewModel.eOperMode.Summer:
                    title = Resources.GetString(Resource.String.OperativeMode_Manual_LoadMessage);
                    text = Resources.GetString(Resource.String.OperativeMode_Manual_Load);
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException(nameof(mode), mode, null);
            }

            // Argument order is text, then title, then the yes and no labels.
            var message = new ConfirmMessageAdapter(this, text, title, Resources.GetString(Resource.String.Lbl_Yes), Resources.GetString(Resource.String.Lbl_No));

            message.Confirmed += (object sender, System.EventArgs ev) => {
                // Forcing "All stack close", => the OperMode changing must reload the "Home Page" and "To send Task" progressbar alignement
                var intent = new Intent(this, typeof(HomeActivity));

                // Same flag pair as StartMe: an existing HomeActivity is reused and every activity
                // above it is closed.
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);

                StartActivity(intent);                
            };

            return message;
        }
    }
}
