// Stand-in host API (no Android counterpart): the small activity manager. Starting and finishing
// are queued on the UI thread, as Android does; the host reads the live activities and dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Android.StandIn
{
    public static class ActivityHost
    {
        static readonly List<Activity> ms_stack = new List<Activity>();
        static readonly List<Dialog> ms_dialogs = new List<Dialog>();

        /// <summary>The live activities, bottom first.</summary>
        public static IReadOnlyList<Activity> Activities { get { lock (ms_stack) return ms_stack.ToList(); } }

        /// <summary>The activity on top (the one the person sees), or null.</summary>
        public static Activity Current { get { lock (ms_stack) return ms_stack.LastOrDefault(); } }

        /// <summary>The dialogs showing, oldest first.</summary>
        public static IReadOnlyList<Dialog> Dialogs { get { lock (ms_dialogs) return ms_dialogs.ToList(); } }

        /// <summary>The back key: goes to the top dialog, else to the top activity.</summary>
        public static void Back() => UiThread.Run(() =>
        {
            var dialog = Dialogs.LastOrDefault();
            if (dialog != null) dialog.OnBackPressed();
            else Current?.OnBackPressed();
        });

        internal static void DialogShown(Dialog d) { lock (ms_dialogs) if (!ms_dialogs.Contains(d)) ms_dialogs.Add(d); }
        internal static void DialogGone(Dialog d) { lock (ms_dialogs) ms_dialogs.Remove(d); }

        internal static void Start(Intent intent, Context from, int requestCode)
        {
            // An intent for another app (browser, settings, mail...) has nothing to start here.
            if (intent?.ComponentType == null || !typeof(Activity).IsAssignableFrom(intent.ComponentType)) return;
            UiThread.Post(() => _Launch(intent, from as Activity, requestCode));
        }

        static void _Launch(Intent intent, Activity caller, int requestCode)
        {
            var below = Current;
            if ((intent.Flags & ActivityFlags.ClearTask) != 0)
            {
                foreach (var a in Activities.AsEnumerable().Reverse()) _Destroy(a);
                below = null;
            }
            else if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                var existing = Activities.LastOrDefault(a => a.GetType() == intent.ComponentType);
                if (existing != null)
                {
                    foreach (var a in Activities.SkipWhile(a => a != existing).Skip(1).Reverse()) _Destroy(a);
                    if ((intent.Flags & ActivityFlags.SingleTop) != 0)
                    {
                        existing.Intent = intent;
                        existing.PerformNewIntent(intent);
                        if (!existing.Started) existing.PerformRestart();
                        if (!existing.Resumed) existing.PerformResume();
                        return;
                    }
                    _Destroy(existing);
                    below = Current;
                }
            }
            if (below != null && below.Resumed) below.PerformPause();

            var activity = _Create(intent.ComponentType);
            activity.Intent = intent;
            activity.Caller = requestCode >= 0 ? caller : null;
            activity.RequestCode = requestCode;
            lock (ms_stack) ms_stack.Add(activity);
            activity.PerformCreate();
            if (activity.IsFinishing) return;
            activity.PerformStart();
            activity.PerformResume();
            UiThread.Post(() => { if (!activity.IsFinishing) ScreenLayout.LayOut(activity.ContentRoot); });
            // An overlay (translucent theme) leaves the activity below it started, as Android does.
            if (below != null && below.Started && Current != below && !_Translucent(activity)) below.PerformStop();
            // A NoHistory activity leaves the stack once another comes on top of it.
            if (below != null && Current != below && _NoHistory(below)) _Destroy(below);
        }

        static bool _NoHistory(Activity a) =>
            (a.Intent != null && (a.Intent.Flags & ActivityFlags.NoHistory) != 0) ||
            (a.GetType().GetCustomAttributes(typeof(ActivityAttribute), true).FirstOrDefault() as ActivityAttribute)?.NoHistory == true;

        /// <summary>
        /// Translucency comes only from the theme name in the Activity attribute: a name containing
        /// Loading, Transparent or PopUp counts. Android reads the theme's windowIsTranslucent
        /// attribute instead, so here a translucent theme with another name still stops the
        /// activity below.
        /// </summary>
        static bool _Translucent(Activity a) =>
            (a.GetType().GetCustomAttributes(typeof(ActivityAttribute), true).FirstOrDefault() as ActivityAttribute)?.Theme is string theme &&
            (theme.Contains("Loading") || theme.Contains("Transparent") || theme.Contains("PopUp"));

        static Activity _Create(Type type)
        {
            var ctor = type.GetConstructor(Type.EmptyTypes);
            if (ctor != null) return (Activity)ctor.Invoke(null);
            return (Activity)Activator.CreateInstance(type, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
        }

        internal static void Finish(Activity activity)
        {
            if (activity.IsFinishing) return;
            activity.IsFinishing = true;
            UiThread.Post(() =>
            {
                bool wasTop = Current == activity;
                _Destroy(activity);
                var below = Current;
                if (activity.Caller != null && activity.Caller == below && activity.RequestCode >= 0)
                    below.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
                if (wasTop && below != null && !below.Resumed)
                {
                    if (!below.Started) below.PerformRestart();
                    below.PerformResume();
                }
            });
        }

        static void _Destroy(Activity activity)
        {
            lock (ms_stack) if (!ms_stack.Remove(activity)) return;
            activity.IsFinishing = true;
            if (activity.Resumed) activity.PerformPause();
            if (activity.Started) activity.PerformStop();
            activity.PerformDestroy();
            // Here the dialogs of a destroyed activity are dismissed, so their dismiss handling
            // runs. On Android they are not dismissed: their window is removed and logged as
            // leaked.
            foreach (var d in Dialogs) if (d.Context == activity) d.Dismiss();
        }
    }
}
