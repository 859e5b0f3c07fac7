/*
 * Simulates downloading and uploading a Wi-Fi configuration, with tests setting DownloadSucceeded,
 * DownloadDelay and MockConfig. Download waits up to the delay, then stores MockConfig or a new
 * WiFiConfig with a timestamp from the injected Clock. If the download did not succeed, it clears
 * that state and reports failure instead. CurrentConfig and CurrentConfigSuccessfullyReadOn expose
 * the stored state, and Clear resets it together with the test settings. Upload only validates the
 * config and builds the auth for its SSID.
 */
using System;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.WiFiConfiguration
{
	//***********************************************************************
	public class FakeWiFiConfigManager : IFakeWiFiConfigManager
	{
		//-------------------------------------------------------------------
		public FakeWiFiConfigManager()
		{
			// The default wait is 300 ms; Clear raises it to 6000.
			DownloadDelay = 300;
		}

		//-------------------------------------------------------------------
		public async Task<IResultInfo<Null>> Download(string url, int maxAttempts = 3, int timeout = 5000)
		{
			var stopwatch = new UtilsLite.Diagnostics.Stopwatch();
			stopwatch.Start();
			// Polls every 100 ms and stops early once DownloadSucceeded is true. With the default
			// 300 ms and no success, it loops about three times and then fails. If success is
			// already set, it returns after the first 100 ms.
			while (stopwatch.ElapsedMilliseconds < DownloadDelay)
			{
				await TaskEx.Delay(100);
				if (DownloadSucceeded)
				{
					break;
				}
			}
			stopwatch.Stop();

			m_currentConfig = MockConfig ?? new WiFiConfig();
			if (DownloadSucceeded)
			{
                // Reads the injected Clock, so one must be set before a download can succeed.
                CurrentConfigSuccessfullyReadOn = Clock.Value.UtcNow;
				return ResultInfo.Success();
			}
			else
			{
				// The config stored above is dropped on failure, so CurrentConfig is null
				// afterwards.
				m_currentConfig = null;
                CurrentConfigSuccessfullyReadOn = null;
				return ResultInfo.Failure("timeout");
			}
		}

        //-------------------------------------------------------------------
        public void Upload(string url, WiFiConfig config, bool isHiddenNetwork)
		{
            Check.That<PreCondition>()
                .WithId("150625112123").IsNotNull(config)
                .WithId("150625112128").IsTrue(config.IsValid());

		    // The auth is looked up by the config's own SSID and, for a hidden network, converted
		    // using the config's WEP auth value.
		    var auth = config.AuthFor(config.Ssid.Value);
            if (isHiddenNetwork)
            {
                auth.ToHidden(config.WepAuth.Value);
            }
		}

		//-------------------------------------------------------------------
		public WiFiConfig MockConfig
		{
			get; 
			set;
		}

		//-------------------------------------------------------------------
		public WiFiConfig CurrentConfig
		{
			get
			{
				var config = m_currentConfig;
				// Returns null when nothing is stored; otherwise returns the result of Clone on
				// the stored config.
				return config == null ? null : config.Clone();
			}
		}

        //-------------------------------------------------------------------
        public DateTime? CurrentConfigSuccessfullyReadOn
        {
            get; 
            private set;
        }

		//-------------------------------------------------------------------
		public bool DownloadSucceeded
		{
			get; 
			set;
		}

		//-------------------------------------------------------------------
		public int DownloadDelay
		{
			get; 
			set;
		}

        //-------------------------------------------------------------------
        public void Clear()
        {
            DownloadSucceeded = false;
            // After Clear, a download waits 6000 ms and fails unless DownloadSucceeded is set in
            // the meantime.
            DownloadDelay = 6000;
            m_currentConfig = null;
            CurrentConfigSuccessfullyReadOn = null;
        }

		//-------------------------------------------------------------------
		public readonly    Injectable<IClock>                   Clock  = new Injectable<IClock>();
        private            WiFiConfig                           m_currentConfig;
	}
}
