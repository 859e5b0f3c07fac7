/*
 * Shows a small dialog listing up to six zone labels for the current gateway, anchored to the
 * top-right of the screen. NewInstance stores the offsets, gateway id and current zone in the
 * fragment's Arguments bundle, and the properties read them back from there, so the values outlive
 * the factory call. OnCreateView ties the six text views to zone numbers 1 to 6 in layout order
 * and hides any number with no matching zone. Tapping a label raises ZoneSelected with that
 * number, then dismisses the dialog after a short pause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using View = Android.Views.View;

namespace BrineNex.Mobile
{
  public class SelectZoneFragment : Android.Support.V4.App.DialogFragment
  {
    // ------------------------------------------------------------
    #region Static Methods

    public static SelectZoneFragment NewInstance(
      AppStateSnapshot appState,
      int top,
      int right)
    {
      Check.That<PreCondition>().WithId ("160513093143")
        .IsNotNull(appState);

      var dialog = new SelectZoneFragment();
      Bundle args = new Bundle();
      // The bundle is attached first, but the puts below still reach Arguments because both refer
      // to the same Bundle object.
      dialog.Arguments = args;
      args.PutInt("top", top);
      args.PutInt("right", right);
      args.PutString("gatewayId", appState.CurrentGatewayId);
      args.PutInt("currentZone", appState.CurrentZoneNumber);

      return dialog;
    }

    #endregion
    // ------------------------------------------------------------



    // ------------------------------------------------------------
    #region Instance Properties

    public int Top { get { return Arguments.GetInt("top"); } }

    public int Right { get { return Arguments.GetInt("right"); } }

    public int CurrentZone { get { return Arguments.GetInt("currentZone"); } }

    public string GatewayId { get { return Arguments.GetString("gatewayId"); } }

    #endregion
    // ------------------------------------------------------------



    // ------------------------------------------------------------
    #region Instance Methods
    
    public override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate (savedInstanceState);
      SetStyle(StyleNoTitle, Android.Resource.Style.ThemeDeviceDefaultDialog);
    }

    public override void OnStart()
    {
      base.OnStart();
      const Android.Views.GravityFlags gravity =
        Android.Views.GravityFlags.Top | Android.Views.GravityFlags.Right;
      var window = Dialog.Window;
      // With Top|Right gravity, Y is measured down from the top edge and X in from the right edge,
      // so Right is a distance from the right side of the screen.
      window.SetGravity(gravity);
      var windowParams = window.Attributes;
      windowParams.Y = Top;
      windowParams.X = Right;
      window.Attributes = windowParams;
      Dialog.SetCanceledOnTouchOutside(true);      
    }

    public override View OnCreateView (
      Android.Views.LayoutInflater inflater,
      Android.Views.ViewGroup container,
      Bundle savedInstanceState)
    {
      // OnCreateView can run again on the same instance; without the clear, the list would keep
      // stale views from the earlier layout and the loop below would walk more than six.
      m_zones.Clear();
      var view = inflater.Inflate(Resource.Layout.select_room, container, false);
      m_zones.Add(view.FindViewById<Android.Widget.TextView>(Resource.Id.zone1TextView));
      m_zones.Add(view.FindViewById<Android.Widget.TextView>(Resource.Id.zone2TextView));
      m_zones.Add(view.FindViewById<Android.Widget.TextView>(Resource.Id.zone3TextView));
      m_zones.Add(view.FindViewById<Android.Widget.TextView>(Resource.Id.zone4TextView));
      m_zones.Add(view.FindViewById<Android.Widget.TextView>(Resource.Id.zone5TextView));
      m_zones.Add(view.FindViewById<Android.Widget.TextView>(Resource.Id.zone6TextView));

      // Keys are zone numbers, so a lookup by position is direct; two zones with the same number
      // would make ToDictionary throw.
      var zones = m_database.Value.Zones.Where(GatewayId).ToDictionary(z => z.ZoneNumber);
      int num = 0;
      foreach (var textView in m_zones)
      {
        m_fontManager.Value.SetTypeface(textView);
        num++;
        // The click handler must capture a per-view copy: num is shared across iterations, so
        // without this copy every handler would report 6. The third view, for example, captures 3.
        var number = num;

        // Positions are 1-based, so CurrentZone 1 highlights the first label.
        if (number == CurrentZone)
        {
          textView.SetTextColor(Color.White);
          textView.SetTypeface(null, TypefaceStyle.Bold);
        }
        else
        {
          textView.SetTextColor(Color.WhiteSmoke);
        }

        Zone zone;
        bool haveZone = zones.TryGetValue(number, out zone);
        textView.Visibility = haveZone ?
          Android.Views.ViewStates.Visible :
          Android.Views.ViewStates.Gone;

        // zone is null exactly when TryGetValue failed, so hidden labels keep their layout text.
        if (zone != null)
        {
          textView.Text = zone.NameOrDefault(Resources.GetString(Resource.String.Main_DefaultZoneName));
        }

        textView.Click += async delegate
        {
          // Copying the event into a local keeps a subscriber that unsubscribes between the null
          // check and the call from causing a null dereference.
          var handler = ZoneSelected;
          textView.SetTextColor(Color.Black);
          textView.SetBackgroundColor(Color.Silver);
          textView.Invalidate();
          if (handler != null)
            handler (this, new EventArgs<int>(number));
          // The 200 ms pause lets the pressed colours show before the dialog closes.
          await Task.Delay (TimeSpan.FromMilliseconds (200));
          Dismiss();
        };
      }

      return view;
    }
    
    public event EventHandler<EventArgs<int>> ZoneSelected;
    #endregion
    // ------------------------------------------------------------



    // ------------------------------------------------------------
    #region Data members

    private readonly List<Android.Widget.TextView> m_zones = new List<Android.Widget.TextView>();
    private readonly Injectable<IDatabase> m_database = new Injectable<IDatabase>();
    private readonly Injectable<IFontManager> m_fontManager = new Injectable<IFontManager>();
    #endregion
    // ------------------------------------------------------------
  }
}
