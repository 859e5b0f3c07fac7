/*
 * Shows a bottom sheet of zone-mode rows (auto, comfort, reduced, back). Only the rows whose mode
 * appears in the list given to NewIstance are visible. A tap on a row reports its action to
 * Handler and then closes the sheet. The list is kept in a static field, so it is shared by every
 * instance, and the last NewIstance call decides what any sheet shows when its view is next built.
 */
using BrineNex.Mobile.Entities;
using Android.Views;
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Droid;

// ReSharper disable once CheckNamespace
namespace BrineNex.Mobile
{
    public class BsbHomeTurnZoneOn : Infrastructure.BottomSheetDialogFragmentBase
    {
        /// <summary>
        /// Shared across instances; stays null until NewIstance runs.
        /// </summary>
        private static IEnumerable<eBsbZoneMode> ms_entries;

        public interface IEventsHandler
        {
            void OnClick(eActionType action);
        }

        public enum eActionType
        {
            BsbAuto,
            BsbComfort,
            BsbReduced,
            BsbBack
        }

        public IEventsHandler Handler { get; set; }

        private ViewGroup LytAuto;
        private ViewGroup LytComfort;
        private ViewGroup LytReduced;
        private ViewGroup LytBack;

        public override Android.Views.View OnCreateView(
            Android.Views.LayoutInflater inflater,
            Android.Views.ViewGroup container,
            Android.OS.Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_bsb_home_turn_zone_on, container, false);

            LytAuto = view.FindViewById<ViewGroup>(Resource.Id.Lyt_Auto);
            LytComfort = view.FindViewById<ViewGroup>(Resource.Id.Lyt_Comfort);
            LytReduced = view.FindViewById<ViewGroup>(Resource.Id.Lyt_Reduced);
            LytBack = view.FindViewById<ViewGroup>(Resource.Id.Lyt_Back);

            LytAuto.Click += (sender, args) =>
            {
                _OnItemClick(eActionType.BsbAuto);
            };
            LytComfort.Click += (sender, args) =>
            {
                _OnItemClick(eActionType.BsbComfort);
            };
            LytReduced.Click += (sender, args) =>
            {
                _OnItemClick(eActionType.BsbReduced);
            };
            LytBack.Click += (sender, args) =>
            {
                _OnItemClick(eActionType.BsbBack);
            };

            // A null list becomes empty, so all four rows are hidden.
            var entries = ms_entries ?? Enumerable.Empty<eBsbZoneMode>();
            LytAuto.VisibleOrGone(entries.Contains(eBsbZoneMode.BsbAuto));
            LytComfort.VisibleOrGone(entries.Contains(eBsbZoneMode.BsbComfort));
            LytReduced.VisibleOrGone(entries.Contains(eBsbZoneMode.BsbReduced));
            // The Back row is shown for the BsbTurnZoneOff mode, since eBsbZoneMode has no back
            // value.
            LytBack.VisibleOrGone(entries.Contains(eBsbZoneMode.BsbTurnZoneOff));

            return view;
        }

        private void _OnItemClick(eActionType actionType)
        {
            // Without a handler the tap is ignored, but the sheet still closes.
            Handler?.OnClick(actionType);
            Dismiss();
        }

        public static BsbHomeTurnZoneOn NewIstance(IEventsHandler handler, IEnumerable<eBsbZoneMode> value)
        {
            var fragment = new BsbHomeTurnZoneOn();
            fragment.Handler = handler;

            // Stored statically rather than on the fragment, so it outlives this instance and is
            // overwritten by the next call.
            ms_entries = value;

            return fragment;
        }
    }
}
