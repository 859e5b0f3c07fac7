using System;
using System.Collections.Generic;
using Android.App;

namespace UtilsLite.Droid
{
    /// <summary>
    /// Follows the app's started activities: the app is in the foreground while one of them is
    /// started, and goes to the background when the last one stops.
    /// </summary>
    public abstract class AppForegroundManager
    {
        private readonly HashSet<Activity> m_started = new HashSet<Activity>();

        public event EventHandler SentToForeground;

        public event EventHandler SentToBackground;

        public bool IsForegroundApp
        {
            get { lock (m_started) return m_started.Count > 0; }
        }

        /// <summary>
        /// The activity started last and not yet stopped.
        /// </summary>
        public Activity CurrentActivity { get; private set; }

        public void NotifyStarted(Activity activity)
        {
            bool toForeground;
            lock (m_started)
            {
                toForeground = m_started.Count == 0;
                m_started.Add(activity);
                CurrentActivity = activity;
            }
            if (toForeground)
            {
                _OnForeground(activity);
                SentToForeground?.Invoke(this, EventArgs.Empty);
            }
            _OnStarted(activity);
        }

        /// <summary>
        /// Each start of an activity, after the switch to the foreground when there was one.
        /// </summary>
        protected virtual void _OnStarted(Activity activity)
        {
        }

        public void NotifyStopped(Activity activity)
        {
            bool toBackground;
            lock (m_started)
            {
                toBackground = m_started.Remove(activity) && m_started.Count == 0;
                if (CurrentActivity == activity) CurrentActivity = null;
            }
            if (!toBackground) return;
            _OnBackground(activity);
            SentToBackground?.Invoke(this, EventArgs.Empty);
        }

        protected abstract void _OnForeground(Activity activity);

        protected abstract void _OnBackground(Activity activity);
    }
}
