/*
 * Pairs a result callback with a request code and an optional input intent. When a result comes
 * back, the input intent's extras are merged into the returned data, or stand in for it, before
 * the callback runs.
 */
using System;
using Android.App;
using Android.Content;

using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Infrastructure
{
    public class ActivityResultHandler : IActivityResultHandler
    {
        private readonly int m_requestCode;
        private readonly Action<Result, Intent, Activity> m_action;
        private readonly Intent m_inputIntent;

        public ActivityResultHandler(int requestCode, Action<Result, Intent, Activity> action, Intent inputIntent)
        {
            // Only the callback is required; the input intent may be null.
            Check.That<PreCondition>().WithId("710201000319").IsNotNull(action);
            
            m_requestCode = requestCode;
            m_action = action;
            m_inputIntent = inputIntent;
        }

        /// <summary>
        /// A handler with a request code of its own and no input intent.
        /// </summary>
        public ActivityResultHandler(Action<Result, Intent, Activity> action)
            : this(RequestCodeGen.Next(), action, null)
        {
        }

        public int RequestCode
        {
            get { return m_requestCode; }
        }

        public Intent InputIntent
        {
            get { return m_inputIntent; }
        }

        public void Handle(Result resultCode, Intent data, Activity activity)
        {
            // With no result data, the callback gets the input intent itself, which may be null;
            // otherwise extras from the input intent overwrite result extras that have the same
            // key.
            if (data == null)
            {
                data = m_inputIntent;
            }
            else if (m_inputIntent != null)
            {
                // Copy any data from the input intent into the result (overwriting)
                data.PutExtras(m_inputIntent);
            }

            m_action(resultCode, data, activity);
        }
    }
}
