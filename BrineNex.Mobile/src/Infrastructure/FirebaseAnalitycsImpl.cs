/*
 * Sends this app's analytics to Firebase. Every event carries a user id made from a SHA-256 hex
 * hash of the user name, taken from the auth token or else from the most recent stored login. Each
 * logging method calls _SetUserId before logging, so the id is set as soon as a name becomes
 * available. Screen views and zone events run on the UI thread when needed. The dictionary
 * overload runs on a background task.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Firebase.Analytics;

using UtilsLite.Diagnostics;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Analitics;
using BrineNex.Mobile.Entities.Repos;

namespace BrineNex.Mobile.Infrastructure
{
	public class FirebaseAnalitycsImpl : InjectableBase, IAnalyticsServiceImpl
	{
		public FirebaseAnalitycsImpl(Activity context)
		{
			Check.That<PreCondition>().WithId("190118125614").IsNotNull(context);
			this.m_context = context;
			this.m_instance = FirebaseAnalytics.GetInstance(context);
			this._SetUserId();
			// The timeout is given in milliseconds, so 10 minutes becomes 600000.
			this.m_instance.SetSessionTimeoutDuration((long)TimeSpan.FromMinutes(10d).TotalMilliseconds);
		}

		private void _SetUserId()
		{
			// Once a non-blank hash is cached, later calls skip the lookups and do not set the
			// user id again.
			if (!this._hash.IsNullOrBlank())
			{
				return;
			}

			this._hash = Hash(this.AppState.@_.AuthToken.UserName);
			if (this._hash.IsNullOrBlank())
			{
				// This fallback runs only when the auth token gives no user name.
				var login = this.Database.@_.Logins.TryGetMostRecent();
				this._hash = Hash(login?.UserName);
			}
			if (!this._hash.IsNullOrBlank())
			{
				this.m_instance.SetUserId(this._hash);
			}
		}

		/// <summary>
		/// Options are stripped first, then the name is lowercased and trimmed, so " Bob " and
		/// "bob" give the same hex digest. A null or blank name gives an empty string.
		/// </summary>
		public static string Hash(string userName)
		{
			if (userName.IsNullOrBlank())
			{
				return string.Empty;
			}
			userName = AppOptions.StripOptionsFromUser(userName);

			string name = userName.ToLower().Trim();
			byte[] bytes = ms_hashProvider.ComputeHash(name.ToStream(Encoding.UTF8));
			return bytes.ToHexString(false);
		}

		public void LogScreenClass(string screenName, Dictionary<string, string> bundle = null)
		{
			if (screenName == null) return;
			this.m_context.RunOnUiThreadIfRequired(() =>
			{
				var parameters = new Bundle();
				parameters.PutString("screen_class", screenName);
				if (bundle != null)
				{
					foreach (KeyValuePair<string, string> pair in bundle)
					{
						// Caller pairs are added after "screen_class", so a key with that name
						// replaces it.
						parameters.PutString(pair.Key, pair.Value);
					}
				}
				this._SetUserId();
				this.m_instance.LogEvent("screen_view", parameters);
			});
		}

		public void LogEvent(string eventName, int? zone = null)
		{
			string target = "plant";
			if (zone != null)
			{
				// For example, zone 3 gives item_id "zone3", and a null zone keeps "plant".
				target = "zone" + zone.ValueOrDefault();
			}
			this.m_context.RunOnUiThreadIfRequired(() =>
			{
				var parameters = new Bundle();
				parameters.PutString("item_id", target);
				parameters.PutString("content_type", eventName);
				this._SetUserId();
				this.m_instance.LogEvent("select_content", parameters);
			});
		}

		public void LogEvent(string eventName, Dictionary<string, string> bundle, bool attachHashedMail = true)
		{
			Task.Run(() =>
			{
				var parameters = new Bundle();
				if (attachHashedMail && parameters != null)
				{
					// This reads the hash already cached, because _SetUserId runs only after this
					// step.
					parameters.PutString("hash_email", this._hash);
				}
				parameters.PutString("content_type", eventName);
				foreach (KeyValuePair<string, string> pair in bundle)
				{
					parameters.PutString(pair.Key, pair.Value);
				}
				this._SetUserId();
				this.m_instance.LogEvent("select_content", parameters);
			});
		}

		/// <summary>
		/// This stays null or empty until a user name is found.
		/// </summary>
		private string _hash;

		private readonly Activity m_context;
		private readonly FirebaseAnalytics m_instance;
		public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();
		public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
		private static readonly HashAlgorithm ms_hashProvider = new SHA256Managed();
	}
}
