/*
 * A bottom sheet that offers up to three choices: Program, Manual and Back. NewIstance sets the
 * handler and three visibility flags. OnCreateView inflates the layout, wires each button to its
 * enum value and shows or hides the buttons from those flags. A tap reports the chosen value to
 * the handler and then closes the sheet.
 */
using Android.App;
using Android.OS;
using BrineNex.Mobile.Infrastructure;
using Google.Android.Material.BottomSheet;
using BrineNex.Mobile.Presentation;
using BrineNex.Mobile.Presentation.Heating;
using Android.Content;
using UtilsLite.Droid;
using Android.Views;
using UtilsLite;

namespace BrineNex.Mobile
{
    public class HomeTurnZoneOn : BottomSheetDialogFragmentBase
    {
        /// <summary>
        /// Receives the chosen action through Handler. If Handler stays null, a tap only dismisses
        /// the sheet.
        /// </summary>
        public interface IEventsHandler 
        {
            void OnClick(eActionType action);
        }
        public HomeTurnZoneOn.IEventsHandler Handler { get; set; }
        public enum eActionType
        {
            Program,
            Manual, 
            Back
        }
        /// <summary>
        /// These flags are read only in OnCreateView, so changing them after the view exists does
        /// not change the buttons already shown.
        /// </summary>
        public bool ShowBack { get; set; }
        public bool ShowManual { get; set; }
        public bool ShowProgram { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.bottom_sheet_activity_home_turn_zone_on, container, false);
            var btnProgram = view.FindViewById<ViewGroup>(Resource.Id.btnProgram);
            var btnManual = view.FindViewById<ViewGroup>(Resource.Id.btnManual);
            var btnBack = view.FindViewById<ViewGroup>(Resource.Id.btnBack);
            btnProgram.Click += (sender, args) => { _OnItemClick(HomeTurnZoneOn.eActionType.Program); };
            btnManual.Click += (sender, args) => { _OnItemClick(HomeTurnZoneOn.eActionType.Manual); };
            btnBack.Click += (sender, args) => { _OnItemClick(HomeTurnZoneOn.eActionType.Back); };
            btnProgram.VisibleOrGone(ShowProgram);
            btnManual.VisibleOrGone(ShowManual);
            btnBack.VisibleOrGone(ShowBack);
            return view;
        }

        private void _OnItemClick(eActionType actionType)
        {
            // A null handler is skipped. Dismiss runs either way, so every tap closes the sheet.
            Handler?.OnClick(actionType);
            Dismiss();
        }

        /// <summary>
        /// All three buttons default to visible. For example, NewIstance(h, showBack: false) gives
        /// a sheet with only Program and Manual.
        /// </summary>
        public static HomeTurnZoneOn NewIstance(IEventsHandler handler, bool showBack = true, bool showManual = true, bool showProgram = true)
        {
            var option = new HomeTurnZoneOn {Handler = handler, ShowBack = showBack, ShowManual = showManual, ShowProgram = showProgram};
            return option;
        }
        
    }
}
