/*
 * Wraps another IDroidWiFiManager and, on Android 10 and later, changes how it joins the remote
 * gateway's access point: the app asks ConnectivityManager for a network instead. A granted
 * request leaves its MyCallback in m_callback, which keeps the network held until
 * RestoreConnectionToSsid or a later request unregisters it, and MyCallback records the granted
 * Network in RemoteGwThermoNetwork. On older versions, and for most other members, calls pass
 * straight to the wrapped manager. WiFiNetworks separately keeps a lock-guarded list of the Wi-Fi
 * networks reported by a system-wide callback.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Android.Net;
using Android.Net.Wifi;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.WiFiConfiguration;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Bridge.WiFiConfiguration
{
    public class WiFiManager4Android10 : DiagnosableObject, IDroidWiFiManager
    {
        public WiFiManager4Android10( IDroidWiFiManager decoratedObject)
        {
            Check.That<PreCondition>().WithId( "200921084616").IsNotNull( decoratedObject);

            m_decoratedObject = decoratedObject;
        }

        public string CurrentSsid()
        {
            Android.Util.Log.Info( "SYVONO_NET", "CurrentSsid");

            return m_decoratedObject.CurrentSsid();
        }

        /// <summary>
        /// Q is API level 29, that is Android 10.
        /// </summary>
        private static bool _IsAndroidQOrAbove => Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Q;

        public string CurrentGateway()
        {
            return m_decoratedObject.CurrentGateway();
        }
        public IEnumerable<string> Networks => m_decoratedObject.Networks;

        public void EndScanWiFiNetworks()
        {
            m_decoratedObject.EndScanWiFiNetworks();
        }

        public Task ScanWiFiNetworks()
        {
            Android.Util.Log.Info( "SYVONO_NET", "ScanWiFiNetworks");

            return m_decoratedObject.ScanWiFiNetworks();
        }

        public Task<bool> ConnectToRemoteGwThermoAccessPoint( string ssid, int attemptNo)
        {
            Android.Util.Log.Info( "SYVONO_NET", "ConnectToRemoteGwThermoAccessPoint");

            // Below Android 10 the wrapped manager does the connecting, and the preconditions
            // below are not checked.
            if (!_IsAndroidQOrAbove)
                return m_decoratedObject.ConnectToRemoteGwThermoAccessPoint( ssid, attemptNo);

            Check.That<PreCondition>()
                .WithId( "170622124037").IsNotNullOrEmpty( ssid)
                .WithId( "170622124051").IsTrue( ssid.StartsWith( WiFiConfigSettings._.RemoteGwThermoAccessPointSsid))
                .WithId( "200910163905").IsTrue( attemptNo >= 1);

            // The first attempt forgets any network recorded earlier; later attempts keep it.
            if (attemptNo == 1)
                RemoteGwThermoNetwork.Clear();

            var specifier = new WifiNetworkSpecifier.Builder();
            specifier.SetSsid( ssid);
            WifiNetworkSpecifier s = specifier.Build();

            // Removing the Internet capability lets the access point match even though it offers
            // no internet access.
            var nob = new NetworkRequest.Builder()
                    .AddTransportType( TransportType.Wifi)
                    .RemoveCapability( NetCapability.Internet);

            if (nob == null)
                return TaskEx.FromResult( false);

            nob.SetNetworkSpecifier( s);
            NetworkRequest networkRequest = nob.Build();

            ConnectivityManager cm = _ConnectivityManager();

            Check.That<Assertion>()
                .WithId("200910160040").IsNotNull(cm)
                .WithId("200910160103").IsNotNull(networkRequest);

            // Unregistering the previous request releases the network it held before a new one is
            // requested; m_callback is replaced only when the new request completes.
            if (m_callback != null)
                cm.UnregisterNetworkCallback(m_callback);

            var callback = new MyCallback( isRemoteGwThermo: true);

            // The timeout is 1000*60 = 60000 ms, so if no matching network appears within one
            // minute, OnUnavailable completes the task with false.
            cm.RequestNetwork( networkRequest, callback,  1000*60);

            // ConfigureAwait(false) lets the continuation run on whichever thread completes the
            // task instead of a captured context.
            callback.Task
                    .ConfigureAwait( continueOnCapturedContext: false)
                    .GetAwaiter()
                    .OnCompleted( () =>
                        {
                            // A granted request stays registered so its network stays held; a
                            // refused one is unregistered at once.
                            if (callback.Task.Result)
                                m_callback = callback;
                            else
                            {
                                cm.UnregisterNetworkCallback(callback);
                                m_callback = null;
                            }
                        });

            // Callers get the same task, which may complete before or after the continuation above
            // has updated m_callback.
            return callback.Task;
        }

        public void RestoreConnectionToSsid(string ssid)
        {
            if (!_IsAndroidQOrAbove)
            {
                m_decoratedObject.RestoreConnectionToSsid(ssid);
                return;
            }

            // Nothing is released when no request is held; otherwise the request is dropped and
            // the recorded network forgotten. On this path the ssid argument is not used.
            if (m_callback != null)
            {
                ConnectivityManager cm = _ConnectivityManager();
                cm.UnregisterNetworkCallback( m_callback);
                m_callback = null;
                RemoteGwThermoNetwork.Clear();
            }
        }

        private static ConnectivityManager _ConnectivityManager()
        {
            var cm = (ConnectivityManager) Android.App.Application.Context.GetSystemService( Android.Content.Context.ConnectivityService);
            Check.That<Assertion>().WithId("200910160040").IsNotNull( cm);
            return cm;
        }

        public string CurrentGatewayMacAddress()
        {
            return m_decoratedObject.CurrentGatewayMacAddress();
        }

        public Task EnableWiFi( bool enabled)
        {
            if (!_IsAndroidQOrAbove)
                return m_decoratedObject.EnableWiFi( enabled);

            // On Android 10 and later Wi-Fi is switched through the enabler; with no enabler set,
            // the call completes without doing anything.
            return WiFiEnabler?.EnableOrDisableWiFi( enabled) ?? Task.CompletedTask;
        }

        public bool IsWiFiEnabled()
        {
            return m_decoratedObject.IsWiFiEnabled();
        }
        
        public IWiFiEnabler WiFiEnabler
        {
            get
            {
                return m_decoratedObject.WiFiEnabler;
            }
            set
            {
                m_decoratedObject.WiFiEnabler = value;
            }
        }

        public void TerminateWiFiScan()
        {
            m_decoratedObject.TerminateWiFiScan();
        }

        public bool WiFiScanFailed => m_decoratedObject.WiFiScanFailed;

        public async Task<bool> TestRemoteGwThermoAccessPointUrlAsync()
        {
            Android.Util.Log.Info( "SYVONO_NET", "TestRemoteGwThermoAccessPointUrlAsync");

            if (this.IsRemoteGwThermoSsid())
                return true;

            // A network is requested only when none is recorded yet. Unlike
            // ConnectToRemoteGwThermoAccessPoint, this request names no SSID, so any Wi-Fi network
            // without the Internet capability can satisfy it.
            if (RemoteGwThermoNetwork.Current == null)
            {
                var nob = new NetworkRequest.Builder()
                                            .AddTransportType( TransportType.Wifi)
                                            .RemoveCapability( NetCapability.Internet);

                if (nob == null)
                    return false;

                NetworkRequest networkRequest = nob.Build();

                ConnectivityManager cm = _ConnectivityManager();

                Check.That<Assertion>()
                        .WithId("200910160040").IsNotNull(cm)
                        .WithId("200910160103").IsNotNull(networkRequest);

                if (m_callback != null)
                    cm.UnregisterNetworkCallback(m_callback);

                var callback = new MyCallback(isRemoteGwThermo: true);

                cm.RequestNetwork(networkRequest, callback, 1000 * 60);

                Task<bool> callbackTask = callback.Task;
                callbackTask
                        .GetAwaiter()
                        .OnCompleted(() =>
                        {
                            if (callback.Task.Result)
                                m_callback = callback;
                            else
                            {
                                cm.UnregisterNetworkCallback(callback);
                                m_callback = null;
                            }
                        });
                // The result of the wait is not checked: the URL test below runs whether or not a
                // network was granted.
                await callbackTask;
            }
            string url = AppSettings._.WiFiConfigReadUrl( AppState._.AppOptions);
            string gateway = CurrentGateway();

            // When the current gateway parses as a valid IP address, only the URL's host is
            // replaced by it; otherwise the configured URL is used unchanged.
            if (IpAddress.Parse( gateway).IsValid)
                url = new UriBuilder( url) { Host = gateway}.ToString();

            try
            {
                // Success needs both a successful result and a non-empty body; any exception
                // counts as a failure.
                IResultInfo<byte[], HttpStatusCode> result = await WebClient._.DownloadData( url, 600);
                return result.Success
                       && result.Result.Length > 0;
            }
            catch( Exception ex)
            {
                ExceptionManager.Manage( ex);
                return false;
            }
        }

        public void DisconnectFromRemoteGwThermoAccessPoint()
        {
            string ssid = CurrentSsid();
            ssid.StartsWith(WiFiConfigSettings._.RemoteGwThermoAccessPointSsid);
        }

        public Task ResetConnection()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Turns one network request into a Task&lt;bool&gt; that is true on the first OnAvailable
        /// and false on OnUnavailable.
        /// </summary>
        public class MyCallback : ConnectivityManager.NetworkCallback
        {
            public MyCallback( bool isRemoteGwThermo)
            {
                m_isRemoteGwThermo = isRemoteGwThermo;
            }

            public override void OnAvailable( Network network)
            {
                base.OnAvailable( network);

                if (m_isRemoteGwThermo)
                    RemoteGwThermoNetwork.SetCurrent( network);

                // TrySetResult keeps only the first outcome; a later OnAvailable still updates
                // RemoteGwThermoNetwork but leaves the task unchanged.
                m_tcs.TrySetResult( true);
            }

            public Task< bool> Task => m_tcs.Task;

            public override void OnUnavailable()
            {
                base.OnUnavailable();

                m_tcs.TrySetResult( false);
            }

            private readonly bool m_isRemoteGwThermo;
            private readonly TaskCompletionSource< bool> m_tcs = new TaskCompletionSource<bool>();
        }
        
        private readonly IDroidWiFiManager m_decoratedObject;
        private MyCallback m_callback;

        public readonly Injectable< IWiFiConfigSettings> WiFiConfigSettings = new Injectable<IWiFiConfigSettings>();
        public readonly Injectable< IWebClient> WebClient = new Injectable<IWebClient>();
        public readonly Injectable< ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();
        public readonly Injectable<Core.Configuration.IAppSettings> AppSettings = new Injectable< Core.Configuration.IAppSettings>();
    }

    public static class WiFiNetworks
    {
        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while callbacks change
        /// the list.
        /// </summary>
        public static ICollection< Network> Available()
        {
            lock (ms_list)
                return ms_list.ToArray();
        }

        /// <summary>
        /// Each call registers one more callback for Wi-Fi networks; any failure is reported, and
        /// then no callback is registered.
        /// </summary>
        public static void RegisterNetworkCallback()
        {
            try
            {
                var cm = (ConnectivityManager) Android.App.Application.Context.GetSystemService( Android.Content.Context.ConnectivityService);
                var networkRequest = new NetworkRequest.Builder()
                                                       .AddTransportType( TransportType.Wifi)
                                                       .Build();

                var callback = new MyCallback();
                cm.RegisterNetworkCallback( networkRequest, callback);
            }
            catch (Exception ex)
            {
                ms_exceptionManager.Manage( ex);
            }
        }

        private static readonly ExceptionManagerProxy ms_exceptionManager = new ExceptionManagerProxy( typeof( WiFiNetworks));

        public class MyCallback : ConnectivityManager.NetworkCallback
        {
            public override void OnAvailable( Network network)
            {
                base.OnAvailable( network);
                // Callbacks can run on a different thread from readers, so the shared list is
                // changed only under its lock.
                lock (ms_list)
                    ms_list.Add( network);
            }

            public override void OnLost( Network network)
            {
                base.OnLost( network);
                // Networks are matched by NetworkHandle, not by object identity, so a different
                // Network object for the same network still removes the entry.
                lock (ms_list)
                    ms_list.RemoveWhere( x => x.NetworkHandle == network.NetworkHandle);
            }
        }

        private static readonly List< Network> ms_list = new List<Network>();
    }
}
