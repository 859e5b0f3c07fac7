/*
 * Declares the contracts that activities and pages share: a page indicator with bullets, handlers
 * for activity messages and activity results, zone and channel-time-program switching, and a pager
 * that navigates among PageFragmentBase pages and raises an event when the current page changes.
 * Only interfaces are declared here, and none of them carries state of its own.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using BrineNex.Mobile.Presentation.Styles;
using UtilsLite;

namespace BrineNex.Mobile.Infrastructure
{

    public interface IPageIndicator
    {
        /// <summary>
        /// Each bullet method returns an IPageIndicator, so several calls can be chained in one
        /// expression.
        /// </summary>
        IPageIndicator TurnOnBullet(int index);
        IPageIndicator HideAllBullets();
        IPageIndicator ShowBullets(params int[] indexes);
        IPageIndicator HideBullets(params int[] indexes);
    }

    public interface IActivityMessageHandler
    {
        void Handle(ActivityMessage message);
    }

    public interface IActivityResultHandler
    {
        void Handle(Result resultCode, Intent data, Activity activity);
        /// <summary>
        /// The handler carries its own request code and input intent, so the result delivered to
        /// Handle can be matched to the request it belongs to.
        /// </summary>
        int RequestCode { get; }
        Android.Content.Intent InputIntent { get; }
    }

    public interface ISwitcher
    {
        System.Threading.Tasks.Task SwitchZone(Activity context, int newZoneNum);
        System.Threading.Tasks.Task SwitchChTimeProg(Android.App.Activity context, int newZoneNum);
    }

    public interface IPagerActivity
    {
        event EventHandler<UtilsLite.EventArgs<Android.Support.V4.App.Fragment>> CurrentPageChanged;
        /// <summary>
        /// Pages are chosen by type rather than by instance, and TPage is limited to
        /// PageFragmentBase subclasses; extras are optional.
        /// </summary>
        void NavigateTo<TPage>(Bundle extras = null) where TPage : PageFragmentBase;
        Android.Support.V4.App.Fragment CurrentPage();
    }
}
