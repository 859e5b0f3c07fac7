using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.StandIn;
using Android.Views;
using Android.Widget;
using BrineNex.Mobile;

namespace DroidHost
{
    /// <summary>
    /// Does Android's part and no more: makes the application, starts the cloud's stand-in as the
    /// phone's proxy, runs the application's OnCreate, starts the launcher activity and pumps the UI
    /// thread, printing each screen that comes up. Then reads
    /// touches from standard input, one a line: click ID, type ID TEXT, check ID, slide ID N (a
    /// seek bar to N), knob ID FRACTION (the home dial turned to that part of its arc), wait SECONDS
    /// (for work the app puts off), back, views (ID is the name in Resource.Id, ID:N the N-th view
    /// with that id as views lists them); ends at the end of input. Besides touches it hands the app
    /// what the phone would: push BASE64 (a push message, to the app's GCM receiver; push KEY=VALUE...
    /// a campaign push, its data as the intent's extras), tap notification (the last one posted opens
    /// what it was given to open), geofence
    /// enter|exit GATEWAYID (the phone crosses the fence the app watches for that plant) and map LAT LNG
    /// COUNTRY STREET (a place picked on the map, which the stand-in does not draw), page JSON (what the web page
    /// shown answers to the app's next script: the stand-in runs none). A view with no id is named by
    /// its content description.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            UiThread.Attach();
            var app = new MyApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            using (var cloud = _StartCloud(app))
            {
                app.OnCreate();
                _Run(app);
            }
        }

        /// <summary>
        /// Starts the cloud's stand-in (its state kept in the app's data folder) and points the phone's
        /// proxy setting at it, as the Java properties the app reads and as the default proxy of .NET's
        /// HTTP clients; puts the new gateway's access point on the phone's air. Its root certificate
        /// leaves the trusted roots when the run ends.
        /// </summary>
        private static Cloud.StandIn.CloudStandIn _StartCloud(Context app)
        {
            var cloud = new Cloud.StandIn.CloudStandIn(System.IO.Path.Combine(AppContext.BaseDirectory, "cloud.json"),
                System.IO.Path.Combine(app.FilesDir.AbsolutePath, "cloud-standin.json"));
            AppDomain.CurrentDomain.ProcessExit += (s, e) => cloud.Dispose();
            AppDomain.CurrentDomain.UnhandledException += (s, e) => cloud.Dispose();
            foreach (var scheme in new[] { "http", "https" })
            {
                Java.Lang.JavaSystem.SetProperty(scheme + ".proxyHost", "localhost");
                Java.Lang.JavaSystem.SetProperty(scheme + ".proxyPort", cloud.Port.ToString());
            }
            System.Net.Http.HttpClient.DefaultProxy = new System.Net.WebProxy("http://127.0.0.1:" + cloud.Port);
            // The new gateway stands in the house: it sees the phone's home network (WPA2, 100 as the
            // app numbers it), and the phone sees its access point while it is up.
            cloud.Gateway.Networks.Add((PhoneWiFi.Home.Ssid, 100, PhoneWiFi.Home.Level));
            var accessPoint = new PhoneWiFi.AccessPoint(Cloud.StandIn.Gateway.AccessPointSsid, Cloud.StandIn.Gateway.MacAddress, "[ESS]", -40, Cloud.StandIn.Gateway.Address);
            PhoneWiFi.OnAir = () => cloud.Gateway.AccessPointUp ? new[] { accessPoint } : new PhoneWiFi.AccessPoint[0];
            return cloud;
        }

        private static void _Run(Application app)
        {
            var launch = new Intent(app, typeof(AppLauncherActivity));
            launch.AddFlags(ActivityFlags.NewTask);
            app.StartActivity(launch);
            _Settle();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;
                switch (parts[0])
                {
                    case "back":
                        ActivityHost.Back();
                        break;
                    case "views":
                        _PrintScreen();
                        continue;
                    case "click" when parts.Length >= 2:
                        _OnView(parts[1], v => { while (v != null && !v.PerformClick()) v = v.Parent as View; });
                        break;
                    case "type" when parts.Length >= 2:
                        _OnView(parts[1], v => ((TextView)v).Text = parts.Length > 2 ? parts[2] : string.Empty, true);
                        break;
                    case "slide" when parts.Length >= 3:
                        _OnView(parts[1], v => ((SeekBar)v).Slide(int.Parse(parts[2])));
                        break;
                    case "knob" when parts.Length >= 3:
                        _OnView(parts[1], v => _Knob((BrineNex.Mobile.Knob.HomeKnobButton)v, double.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture)));
                        break;
                    case "wait" when parts.Length >= 2:
                        for (var until = DateTime.Now.AddSeconds(int.Parse(parts[1])); DateTime.Now < until; ) UiThread.Pump(TimeSpan.FromMilliseconds(100));
                        break;
                    case "clock" when parts.Length >= 2: // the phone's clock set ahead by MINUTES
                        Android.Text.Format.Time.Ahead += TimeSpan.FromMinutes(int.Parse(parts[1]));
                        break;
                    case "check" when parts.Length >= 2:
                        _OnView(parts[1], v => ((CompoundButton)v).Checked = !((CompoundButton)v).Checked);
                        break;
                    case "pick" when parts.Length >= 3: // the N-th entry of a drop-down list (spinner)
                        _OnView(parts[1], v => ((AdapterView)v).SetSelection(int.Parse(parts[2]) - 1));
                        break;
                    case "date" when parts.Length >= 3: // a date picker turned to YYYY-MM-DD
                        var date = DateTime.ParseExact(parts[2], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        _OnView(parts[1], v => ((DatePicker)v).UpdateDate(date.Year, date.Month - 1, date.Day));
                        break;
                    case "time" when parts.Length >= 3: // a time picker's spinners turned to HH:MM
                        _OnView(parts[1], v => _Time((TimePicker)v, parts[2].Split(':')));
                        break;
                    case "push" when parts.Length >= 2:
                        UiThread.Run(() => _Push(app, line.Trim().Substring(5)));
                        break;
                    case "tap" when parts.Length >= 2 && parts[1] == "notification":
                        Intent tapped;
                        lock (NotificationManager.Posted) tapped = NotificationManager.Posted.LastOrDefault()?.ContentIntent?.Intent;
                        if (tapped != null) UiThread.Run(() => app.StartActivity(tapped));
                        break;
                    case "map" when parts.Length >= 3:
                        UiThread.Run(() => _Map(line.Trim().Split(' ', 5)));
                        break;
                    case "page" when parts.Length >= 2:
                        Android.Webkit.WebView.PageAnswers.Enqueue(line.Trim().Substring(5));
                        break;
                    case "geofence" when parts.Length >= 3:
                        UiThread.Run(() => _Geofence(app, parts[1], parts[2]));
                        break;
                    default:
                        Console.WriteLine("? click ID | type ID TEXT | check ID | slide ID N | knob ID FRACTION | wait SECONDS | clock MINUTES | back | views | push BASE64 | push KEY=VALUE... | tap notification | geofence enter|exit GATEWAYID | map LAT LNG COUNTRY STREET | page JSON");
                        continue;
                }
                _Settle();
            }
        }

        private static void _Push(Context context, string message)
        {
            var intent = new Intent("com.google.android.c2dm.intent.RECEIVE");
            if (!message.TrimEnd('=').Contains('=')) intent.PutExtra("Base64Message", message); // Base64 has '=' only as its end padding
            else foreach (var pair in message.Split(' ', StringSplitOptions.RemoveEmptyEntries)) intent.PutExtra(pair.Split('=', 2)[0], pair.Split('=', 2)[1]);
            new BrineNex.Mobile.CloudMessages.MyGcmBroadcastReceiver().OnReceive(context, intent);
        }

        /// <summary>The phone crosses the fence watched for the gateway, if the app has added one.</summary>
        private static void _Geofence(Context context, string kind, string gatewayId)
        {
            if (!Android.Gms.Location.GeofencingClient.Cross(context,
                kind == "enter" ? Android.Gms.Location.Geofence.GeofenceTransitionEnter : Android.Gms.Location.Geofence.GeofenceTransitionExit, gatewayId))
                Console.WriteLine("[geofence] none watched for " + gatewayId);
        }

        /// <summary>
        /// A finger that turns the home dial to the fraction (0-1) of its arc and lets go, told to the
        /// dial's handler in the order the dial tells a drag: moved (tracking starts), let go (tracking ends).
        /// </summary>
        private static void _Knob(BrineNex.Mobile.Knob.HomeKnobButton knob, double percent)
        {
            var handler = knob.EventHandler;
            if (knob.IsLocked) { handler?.OnLockedTouch(); return; }
            handler?.OnPercentChanged(percent, BrineNex.Mobile.Knob.HomeKnobButton.eHandleMovementType.Moving);
            handler?.OnStartTracking();
            handler?.OnPercentChanged(percent, BrineNex.Mobile.Knob.HomeKnobButton.eHandleMovementType.Hidle);
            handler?.OnEndTracking();
        }

        /// <summary>
        /// A finger that turns a time picker's hour spinner to HH and its minute spinner to the entry
        /// that shows MM (the app may relabel the entries, e.g. quarter hours).
        /// </summary>
        private static void _Time(TimePicker picker, string[] hhmm)
        {
            var shown = _MinuteLabels(picker);
            var minute = shown == null ? int.Parse(hhmm[1]) : Array.IndexOf(shown, hhmm[1]);
            if (minute < 0) Console.WriteLine($"no {hhmm[1]} on the minute spinner");
            else { picker.Hour = int.Parse(hhmm[0]); picker.Minute = minute; }
        }

        private static string[] _MinuteLabels(TimePicker picker) => ViewTree.Walk(picker).Select(x => x.View).OfType<NumberPicker>().Last().GetDisplayedValues();

        /// <summary>
        /// A place picked on the map (map LAT LNG COUNTRYCODE STREET): it becomes the state of the
        /// screen's map (its other address parts cleared, its radius kept), which the map hands to the
        /// screen.
        /// </summary>
        private static void _Map(string[] p)
        {
            var map = (ActivityHost.Current as AndroidX.Fragment.App.FragmentActivity)?.SupportFragmentManager.Fragments
                .OfType<BrineNex.Mobile.Infrastructure.MapsFragment>().FirstOrDefault();
            var state = map?.GetState() ?? new BrineNex.Mobile.Infrastructure.MapsFragment.MyState();
            state.Latitude = double.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture);
            state.Longitude = double.Parse(p[2], System.Globalization.CultureInfo.InvariantCulture);
            state.Country = p.Length > 3 ? p[3] : null;
            state.Street = p.Length > 4 ? p[4] : null;
            state.Admin1 = state.Admin2 = state.City = state.PostalCode = null;
            (ActivityHost.Current as BrineNex.Mobile.Infrastructure.MapsFragment.IStateChangedListener)?.OnChanged(state);
        }

        private static void _OnView(string idName, Action<View> touch, bool editable = false)
        {
            var name = idName.Split(':');
            var root = ActivityHost.Dialogs.LastOrDefault()?.ContentRoot ?? ActivityHost.Current?.ContentRoot;
            var view = name.Length == 1 && ResourceNames.IdOf(idName) == 0 // a view with no id, by the description the app gives it for UI automation
                ? ViewTree.Walk(root).Select(x => x.View).FirstOrDefault(v => v.ContentDescription == idName)
                : name.Length == 1 ? ViewTree.FindOnScreen(ResourceNames.IdOf(idName))
                : ViewTree.Walk(root).Select(x => x.View).Where(v => v.Id == ResourceNames.IdOf(name[0])).Skip(int.Parse(name[1]) - 1).FirstOrDefault();
            if (view == null && editable)
            {
                // A field the screen has not looked up yet is still in its layout (the stand-in makes views on first look-up).
                var layout = root?.ChildCount == 1 && root.GetChildAt(0) is ViewGroup g ? g : root;
                UiThread.Run(() => view = layout?.FindViewById<EditText>(ResourceNames.IdOf(idName)));
            }
            if (view == null || _Gone(view))
            {
                Console.WriteLine($"no view {idName} on screen");
                return;
            }
            UiThread.Run(() => touch(view));
        }

        /// <summary>A view that is Gone, or under a Gone parent, is not on screen: a finger cannot touch it.</summary>
        private static bool _Gone(View view)
        {
            for (; view != null; view = view.Parent as View)
                if (view.Visibility == ViewStates.Gone) return true;
            return false;
        }

        /// <summary>
        /// Runs the UI thread until it is idle, then prints the screen if another one came up,
        /// and the toasts shown meanwhile.
        /// </summary>
        private static void _Settle()
        {
            UiThread.RunUntilIdle(TimeSpan.FromSeconds(2));
            lock (Toast.Shown)
            {
                foreach (var text in Toast.Shown.Skip(ms_toasts)) Console.WriteLine($"[toast] {text}");
                ms_toasts = Toast.Shown.Count;
            }
            lock (NotificationManager.Posted)
            {
                foreach (var n in NotificationManager.Posted.Skip(ms_notifications))
                    Console.WriteLine($"[notification] {n.Title} | {n.Text} -> {n.ContentIntent?.Intent?.ComponentType?.Name}");
                ms_notifications = NotificationManager.Posted.Count;
            }
            var screen = (object)ActivityHost.Dialogs.LastOrDefault() ?? ActivityHost.Current;
            if (screen == ms_shown) return;
            ms_shown = screen;
            _PrintScreen();
        }

        private static void _PrintScreen()
        {
            var dialog = ActivityHost.Dialogs.LastOrDefault();
            var activity = ActivityHost.Current;
            if (dialog == null && activity == null)
            {
                Console.WriteLine("== no activity");
                return;
            }
            Console.WriteLine(dialog != null ? $"== dialog over {activity?.GetType().Name}" : $"== {activity.GetType().Name}");
            foreach (var (depth, view) in ViewTree.Walk(dialog != null ? dialog.ContentRoot : activity.ContentRoot))
            {
                if (view.Id <= 0 && !(view is TextView)) continue;
                var text = view is TextView t ? $" \"{t.Text}\"" : string.Empty;
                if (view is BrineNex.Mobile.Knob.HomeKnobButton k && k.TextProvider != null) text = $" \"{k.TextProvider.UpdateRequest(0)}\""; // the value drawn on the dial
                if (view is MikePhil.Charting.Charts.CombinedChart chart && chart.Data?.BarData != null) text = $" \"{string.Join(" ", chart.Data.BarData.DataSets.OfType<MikePhil.Charting.Data.DataSet>().SelectMany(d => d.Values).Select(e => e.Y.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture)))}\""; // the columns drawn
                if (view is DatePicker dp) text = $" \"{dp.DateTime:yyyy-MM-dd}\""; // the date and time the pickers are turned to
                if (view is TimePicker tp) text = $" \"{tp.Hour:00}:{(_MinuteLabels(tp) is string[] m && tp.Minute >= 0 && tp.Minute < m.Length ? m[tp.Minute] : tp.Minute.ToString("00"))}\"";
                var check = view is CompoundButton c ? (c.Checked ? " [x]" : " [ ]") : string.Empty;
                var shown = view.Visibility == ViewStates.Visible ? string.Empty : $" ({view.Visibility})";
                var name = view.Id > 0 ? ResourceNames.NameOf(view.Id, "Id") : "-";
                Console.WriteLine($"{new string(' ', depth * 2)}{name} {view.GetType().Name}{text}{check}{shown}");
            }
            // A map draws nothing here: it prints the place it shows.
            var map = dialog == null ? (activity as AndroidX.Fragment.App.FragmentActivity)?.SupportFragmentManager.Fragments.OfType<BrineNex.Mobile.Infrastructure.MapsFragment>().FirstOrDefault()?.GetState() : null;
            if (map != null)
                Console.WriteLine(FormattableString.Invariant($"  map {map.Latitude} {map.Longitude} \"{map.Country}\" \"{map.Street}\" \"{map.City}\" \"{map.PostalCode}\""));
        }

        private static object ms_shown;
        private static int ms_toasts;
        private static int ms_notifications;
    }
}
