/*
 * Tracks which activities are started and turns the first start and the last stop into foreground
 * and background transitions for the whole app. NotifyStarted and NotifyStopped keep the shared
 * activity set under a lock. The first start runs a foreground pass after a 500 ms debounce: it
 * may open the WiFi setup flow, connects the dialer, may show a stored blocking error, and raises
 * SentToForeground. The last stop disconnects, clears write access and raises SentToBackground.
 * Messages queued with SendMessage wait per activity type until a matching activity starts.
 * BackToLogin redirects the next started activity to the login screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Broker;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.WiFiConfiguration;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.WiFiConfiguration;
using IWiFiManager = BrineNex.Mobile.WiFiConfiguration.IWiFiManager;


namespace BrineNex.Mobile.Infrastructure
{
	/// <summary>
	/// Activity manager.
	/// Notifies the Broker about the number of activities in the activity pool.
	/// </summary>
	public class ActivityManager : DiagnosableObject, IAppForegroundStateManager
	{
		//======================================================================
		//   Private Data Members
		//======================================================================
		private readonly IBrokerChannelDialer m_dialer;
		/// <summary>
		/// Started activities, locked on itself. Only the count moving from 0 to 1 or from 1 to 0
		/// starts a transition.
		/// </summary>
		private readonly HashSet<Activity> m_activities = new HashSet<Activity>();
		/// <summary>
		/// Messages are keyed by the target activity type. They stay here until an activity of
		/// exactly that type starts and implements IActivityMessageHandler.
		/// </summary>
		private readonly Dictionary<Type, List<ActivityMessage>> m_messagesMap = new Dictionary<Type, List<ActivityMessage>>();
		private readonly AppState m_appState;
		/// <summary>
		/// Bumped on every transition. A pending foreground pass compares its captured value after
		/// the delay and quits if a later transition happened.
		/// </summary>
		private int m_version;
		private readonly IDatabase m_database;
		private readonly IAppSettings m_appSettings;
		private readonly IWiFiManager m_wiFiManager;
		/// <summary>
		/// Set by BackToLogin and consumed by the next NotifyStarted.
		/// </summary>
		private bool m_backToLogin;

		//======================================================================
		//   Constructors
		//======================================================================

		public ActivityManager(IBrokerChannelDialer dialer, AppState appState, 
			IDatabase database, IAppSettings appSettings, IWiFiManager wiFiManager)
		{
			Check.That<PreCondition>()
				.WithId("710201000317").IsNotNull(dialer)
				.WithId("710201000318").IsNotNull(appState)
				.WithId("150421151450").IsNotNull(database)
				.WithId("160411163127").IsNotNull(appSettings)
				.WithId("160411163156").IsNotNull(wiFiManager);

			m_database = database;
			m_appSettings = appSettings;
			m_wiFiManager = wiFiManager;
			m_dialer = dialer;
			m_appState = appState;
		}

		//======================================================================
		//   Private Methods
		//======================================================================
		private static void _BackToLogin(Context context)
		{
			var intent = new Intent(context, typeof(LoginActivity));
			// ClearTask with NewTask makes the login screen the root of a fresh task, removing the
			// activities already on the stack.
			intent.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
			context.StartActivity(intent);
		}

		private async void _OnForeground(Context activity)
		{
			// Example: start gives 1, a quick stop gives 2, and a restart gives 3. After the delay
			// the first pass sees 1 != 3 and quits, while the third pass sees 3 and runs.
			int version = System.Threading.Interlocked.Increment(ref m_version);

			await System.Threading.Tasks.TaskEx.Delay(500);

			if (version != m_version)
			{
				return;
			}

			// Set only once the debounce has passed, so a brief switch between activities does not
			// mark the app as foreground.
			IsForegroundApp = true;

			// The WiFi check runs before the dialer connects, using the activity that triggered
			// the transition.
			_StartWiFiConfigIfNeeded(activity);
			await m_dialer.ConnectAsync();
			Activity current = CurrentActivity;
			// The error page opens only when the user is authenticated, some activity is started
			// and it is not already the error page. Only the first stored blocking error is shown.
			if (m_appState.AuthToken.Authenticated && current != null && current.GetType() != typeof(ErrorPageActivity))
			{
				BlockingError error = m_database.BlockingErrors.All().FirstOrDefault();
				if (error != null)
				{
					var intent = new Intent(current, typeof(ErrorPageActivity));
					intent.PutExtra("GatewayId", error.GatewayId);
					intent.PutExtra("Description", error.ErrorDescription);
					intent.PutExtra("FaultCode", error.FaultCode);
					current.StartActivity(intent);
				}
			}

			// Raised only after ConnectAsync completes, and never for a pass that was cancelled by
			// a newer transition.
			_RaiseSentToForegroundEvent();
		}

		private void _OnBackground()
		{
			// Invalidates any foreground pass still waiting in its delay.
			System.Threading.Interlocked.Increment(ref m_version);

			IsForegroundApp = false;
			m_dialer.DisconnectAsync();
			m_appState.WriteAccess = false;

			_RaiseSentToBackgroundEvent();
		}

		private void _RaiseSentToForegroundEvent()
		{
			var handler = SentToForeground;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		private void _RaiseSentToBackgroundEvent()
		{
			var handler = SentToBackground;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		private void _StartWiFiConfigIfNeeded(Context activity)
		{
			string ssid = m_wiFiManager.CurrentSsid();
			// The setup wizard starts only while the device is joined to the SSID named in the
			// settings.
			if (ssid != m_appSettings.RemoteGwThermoAccessPointSsid)
			{
				return;
			}

			// An activity that is already part of the WiFi setup flow does not relaunch the
			// wizard.
			if (activity is IWiFiConfigActivity)
			{
				return;
			}

			activity.StartActivity(typeof(WiFiConfigStep1Activity));
		}

		//======================================================================
		//   Public Methods
		//======================================================================
		/// <summary>
		/// Notified the Broker that the <see cref="Activity"/> has started
		/// </summary>
		/// <param name="activity">the tarted activity</param>
		public void NotifyStarted(Activity activity)
		{
			lock(m_activities)
			{
				// The count is taken before Add, so 0 means this is the first started activity.
				int count = m_activities.Count;
				m_activities.Add(activity);

				if (count == 0)
				{
					// Not awaited: control returns here at the first await and the rest of the
					// pass runs later.
					_OnForeground(activity);
				}

				var messagesHandler = activity as IActivityMessageHandler;
				Type activityType = activity.GetType();

				if (messagesHandler != null)
				{
					lock(m_messagesMap)
					{
						List<ActivityMessage> messages;
						// Queued messages are handed over in order and the entry is removed, so
						// each one is handled once.
						if(m_messagesMap.TryGetValue(activityType, out messages))
						{
							messages.Each(messagesHandler.Handle);
							m_messagesMap.Remove(activityType);
						}
					}
				}

                // Starting the login screen itself clears a pending redirect, so it does not
                // redirect to itself.
                if (activity is LoginActivity)
                {
                    m_backToLogin = false;
                }

                if (m_backToLogin)
                {
                    m_backToLogin = false;
                    _BackToLogin(activity);
                }
			}
		}

		/// <summary>
		/// Notifies the Broker that the <see cref="Activity"/> has stopped.
		/// </summary>
		///<param name="activity">the stopped activity</param>
		public void NotifyStopped(Activity activity)
		{
			lock(m_activities)
			{
				m_activities.Remove(activity);
				if (m_activities.Count == 0)
				{
					_OnBackground();
				}
			}
		}

		/// <summary>
		/// Gets the current visible activity.
		/// If there are more then one visible (admittedly a not so common scenario)
		/// actives, the first in the list takes precedence.
		/// </summary>
		public Activity CurrentActivity
		{
			get
			{
				lock(m_activities)
				{
					// HashSet enumeration order is not defined, so "first" is whichever element
					// enumeration yields first.
					return m_activities.FirstOrDefault();
				}
			}
		}

		//======================================================================
		//   Nested classes
		//======================================================================
		private class PopToActivity
		{
			private readonly Type m_type;
			private readonly int m_delay;

			internal PopToActivity(Type type, int delay)
			{
				// Requires an Activity subclass and a non-negative delay.
				Check.That<PreCondition>()
					.WithId("150423081125").IsNotNull(type)
					.WithId("150423081144").IsTrue(type.IsSubclassOf(typeof(Activity)))
					.WithId("150423081242").IsTrue(delay >= 0);

				m_type = type;
				m_delay = delay;
			}

			public Type Type
			{
				get { return m_type; }
			}

			public int Delay
			{
				get { return m_delay; }
			}
		}

	    public void SendMessage<TActivity>(ActivityMessage message) where TActivity : Activity
	    {
            lock (m_messagesMap)
            {
                List<ActivityMessage> messages;
                var type = typeof(TActivity);
                if (!m_messagesMap.TryGetValue(type, out messages))
                {
                    messages = new List<ActivityMessage>();
                    m_messagesMap.Add(type, messages);
                }

                // An equal message already queued for this type is not added twice.
                if (!messages.Contains(message))
                {
                    messages.Add(message);
                }
            }
	    }

	    public void BackToLogin()
	    {
	        // Has no effect until the next NotifyStarted call.
	        m_backToLogin = true;
	    }

	    //======================================================================
		//   Event Raisers
		//======================================================================

		public event EventHandler SentToForeground;
		public event EventHandler SentToBackground;

		public bool IsForegroundApp { get; private set; }
	}
}
