// Stand-in for the platform services (Wi-Fi, connectivity, location; Mono.Android, not served
// here): the phone's Wi-Fi is on, on its home network (PhoneWiFi); a network the app asks for by its
// name joins it; each connection goes through the phone's proxy setting (Java.Net.cs). Its location
// is on (GPS and network providers) and it stands at one fixed, plain position.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.StandIn;

namespace Android.Net
{
    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>
        /// Always null here, though the phone's Wi-Fi is on; so are ActiveNetwork and the list from
        /// GetAllNetworks. Android gives the default network and its info while one is up.
        /// </summary>
        public NetworkInfo ActiveNetworkInfo => null;
        public Network ActiveNetwork => null;
        public Network[] GetAllNetworks() => new Network[0];
        public NetworkInfo GetNetworkInfo(Network network) => null;
        public NetworkCapabilities GetNetworkCapabilities(Network network) => null;
        public bool BindProcessToNetwork(Network network) => false;
        public Network BoundNetworkForProcess => null;
        /// <summary>
        /// Without a timeout nothing happens and the callback is never called. Android looks for a
        /// matching network and calls back when one comes up.
        /// </summary>
        public void RequestNetwork(NetworkRequest request, NetworkCallback networkCallback) { }

        /// <summary>
        /// A Wi-Fi network asked for by its name: one in range is joined and held for the callback
        /// until it is unregistered; with no name, the Wi-Fi the phone is on. The answer comes on
        /// another thread, as the system's does.
        /// </summary>
        public void RequestNetwork(NetworkRequest request, NetworkCallback networkCallback, int timeoutMs)
        {
            // timeoutMs is not used: a name not in range gets OnUnavailable at once, where Android
            // calls it only after the timeout runs out. Only the name decides, since the Builder
            // keeps no transports or capabilities.
            var accessPoint = request.Ssid == null ? PhoneWiFi.Connected : PhoneWiFi.InRange.FirstOrDefault(a => a.Ssid == request.Ssid);
            if (accessPoint != null && request.Ssid != null) PhoneWiFi.Join(accessPoint, networkCallback);
            System.Threading.Tasks.Task.Run(() =>
            {
                if (accessPoint == null) networkCallback.OnUnavailable();
                else networkCallback.OnAvailable(new Network(accessPoint));
            });
        }

        /// <summary>A network held for the callback is let go: the phone is back on its home network.</summary>
        public void UnregisterNetworkCallback(NetworkCallback networkCallback) => PhoneWiFi.Release(networkCallback);
        /// <summary>
        /// Does nothing, so the callback hears of no network. Android calls it as matching networks
        /// come and go.
        /// </summary>
        public void RegisterNetworkCallback(NetworkRequest request, NetworkCallback networkCallback) { }
        public static bool SetProcessDefaultNetwork(Network network) => false;

        public class NetworkCallback : Java.Lang.Object
        {
            public virtual void OnAvailable(Network network) { }
            public virtual void OnLost(Network network) { }
            public virtual void OnUnavailable() { }
            public virtual void OnCapabilitiesChanged(Network network, NetworkCapabilities networkCapabilities) { }
        }
    }

    public class Network : Java.Lang.Object
    {
        private readonly PhoneWiFi.AccessPoint m_accessPoint;

        internal Network(PhoneWiFi.AccessPoint accessPoint) { m_accessPoint = accessPoint; }

        public long NetworkHandle => m_accessPoint.GetHashCode();

        /// <summary>A connection over this Wi-Fi while the phone is on it (through the phone's proxy setting).</summary>
        public Java.Net.URLConnection OpenConnection(Java.Net.URL url) =>
            PhoneWiFi.Connected == m_accessPoint ? url.OpenConnection() : throw new Java.IO.IOException("Network is unreachable");
        public Javax.Net.SocketFactory SocketFactory => null;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        /// <summary>
        /// Every flag is false here, even for the Wi-Fi the phone is on.
        /// </summary>
        public bool IsConnected => false;
        public bool IsConnectedOrConnecting => false;
        public bool IsAvailable => false;
        public ConnectivityType Type => ConnectivityType.Wifi;
        public string ExtraInfo => null;
    }

    public enum ConnectivityType { Mobile = 0, Wifi = 1, Ethernet = 9 }

    public class NetworkCapabilities : Java.Lang.Object
    {
        public bool HasTransport(TransportType transportType) => false;
        public bool HasCapability(NetCapability capability) => false;
    }

    public enum TransportType { Cellular = 0, Wifi = 1, Bluetooth = 2, Ethernet = 3 }
    public enum NetCapability { Internet = 12, Validated = 16 }

    public class NetworkRequest : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder AddTransportType(TransportType transportType) => this;
            public Builder AddCapability(NetCapability capability) => this;
            public Builder RemoveCapability(NetCapability capability) => this;
            public Builder SetNetworkSpecifier(NetworkSpecifier networkSpecifier) { m_ssid = (networkSpecifier as Wifi.WifiNetworkSpecifier)?.Ssid; return this; }
            public NetworkRequest Build() => new NetworkRequest { Ssid = m_ssid };
            private string m_ssid;
        }

        /// <summary>The name of the Wi-Fi network asked for, null for any.</summary>
        internal string Ssid { get; private set; }
    }

    public abstract class NetworkSpecifier : Java.Lang.Object { }
}

namespace Android.Net.Wifi
{
    public class WifiManager : Java.Lang.Object
    {
        public const string ScanResultsAvailableAction = "android.net.wifi.SCAN_RESULTS";
        public const string NetworkStateChangedAction = "android.net.wifi.STATE_CHANGE";
        public const string WifiStateChangedAction = "android.net.wifi.WIFI_STATE_CHANGED";
        public const string ExtraResultsUpdated = "resultsUpdated";
        public const string SupplicantStateChangedAction = "android.net.wifi.supplicant.STATE_CHANGE";
        public const string SupplicantConnectionChangeAction = "android.net.wifi.supplicant.CONNECTION_CHANGE";
        public const string NetworkIdsChangedAction = "android.net.wifi.NETWORK_IDS_CHANGED";
        public bool IsWifiEnabled => true;
        public WifiState WifiState => WifiState.Enabled;
        public bool SetWifiEnabled(bool enabled) => false;

        /// <summary>A scan: its results are broadcast (SCAN_RESULTS), as on a phone.</summary>
        public bool StartScan()
        {
            Android.App.Application.Context.SendBroadcast(new Intent(ScanResultsAvailableAction).PutExtra(ExtraResultsUpdated, true));
            return true;
        }

        /// <summary>
        /// Every access point reports the same fixed frequency here. On Android each result carries
        /// the frequency of the channel it was heard on.
        /// </summary>
        public IList<ScanResult> ScanResults => PhoneWiFi.InRange.Select(a => new ScanResult { Ssid = a.Ssid, Bssid = a.Bssid, Capabilities = a.Capabilities, Level = a.Level, Frequency = 2437 }).ToList();
        public WifiInfo ConnectionInfo => new WifiInfo(PhoneWiFi.Connected);
        public IList<WifiConfiguration> ConfiguredNetworks => new List<WifiConfiguration>();
        /// <summary>
        /// Adding always fails here with -1, Android's answer for a failure. Removing, enabling and
        /// disabling all answer false, so saved networks cannot be made or changed.
        /// </summary>
        public int AddNetwork(WifiConfiguration config) => -1;
        public bool RemoveNetwork(int netId) => false;
        public bool EnableNetwork(int netId, bool attemptConnect) => false;
        public bool DisableNetwork(int netId) => false;
        public bool Disconnect() => false;
        public bool Reconnect() => false;
        public bool SaveConfiguration() => false;
        /// <summary>The DHCP answer of the network the phone is on: its gateway's address (as an int, in the byte order Android gives).</summary>
        public DhcpInfo DhcpInfo => new DhcpInfo { Gateway = BitConverter.ToInt32(System.Net.IPAddress.Parse(PhoneWiFi.Connected.Address).GetAddressBytes(), 0) };
        /// <summary>
        /// Always 0 here. Android maps the signal strength into the range 0 to numLevels - 1.
        /// </summary>
        public static int CalculateSignalLevel(int rssi, int numLevels) => 0;
    }

    public enum WifiState { Disabling = 0, Disabled = 1, Enabling = 2, Enabled = 3, Unknown = 4 }

    public class ScanResult : Java.Lang.Object
    {
        public string Ssid { get; set; }
        public string Bssid { get; set; }
        public string Capabilities { get; set; }
        public int Level { get; set; }
        public int Frequency { get; set; }
    }

    /// <summary>The network the phone is on: its name (quoted, as Android gives it) and its access point's MAC address.</summary>
    public class WifiInfo : Java.Lang.Object
    {
        private readonly PhoneWiFi.AccessPoint m_accessPoint;
        internal WifiInfo(PhoneWiFi.AccessPoint accessPoint) { m_accessPoint = accessPoint; }
        public string SSID => "\"" + m_accessPoint.Ssid + "\"";
        public string BSSID => m_accessPoint.Bssid;
        /// <summary>
        /// Gives the access point's BSSID. Android gives the phone's own MAC address here, or a
        /// fixed placeholder when it hides it, never the access point's.
        /// </summary>
        public string MacAddress => m_accessPoint.Bssid;
        public int NetworkId => 0;
        public int IpAddress => 0;
        public int Rssi => m_accessPoint.Level;
        public SupplicantState SupplicantState => SupplicantState.Completed;
    }

    public class SupplicantState : Java.Lang.Object
    {
        public static SupplicantState Disconnected { get; } = new SupplicantState();
        public static SupplicantState Completed { get; } = new SupplicantState();
    }

    public class DhcpInfo : Java.Lang.Object
    {
        public int Gateway { get; set; }
        public int IpAddress { get; set; }
        public int ServerAddress { get; set; }
    }

    public enum KeyManagementType { None = 0, WpaPsk = 1, WpaEap = 2, IEEE8021X = 3 }

    public class WifiConfiguration : Java.Lang.Object
    {
        public string Ssid { get; set; }
        public string PreSharedKey { get; set; }
        public int NetworkId { get; set; } = -1;
        public bool HiddenSSID { get; set; }
        public int Priority { get; set; }
        public Java.Util.BitSet AllowedKeyManagement { get; } = new Java.Util.BitSet();
        public Java.Util.BitSet AllowedProtocols { get; } = new Java.Util.BitSet();
        public Java.Util.BitSet AllowedAuthAlgorithms { get; } = new Java.Util.BitSet();
        public Java.Util.BitSet AllowedGroupCiphers { get; } = new Java.Util.BitSet();
        public Java.Util.BitSet AllowedPairwiseCiphers { get; } = new Java.Util.BitSet();
        public string[] WepKeys { get; } = new string[4];
        public int WepTxKeyIndex { get; set; }
        public static class KeyMgmt { public const int None = 0, WpaPsk = 1, WpaEap = 2; }
    }

    public class WifiNetworkSpecifier : Android.Net.NetworkSpecifier
    {
        internal string Ssid { get; private set; }

        public class Builder : Java.Lang.Object
        {
            private string m_ssid;
            public Builder SetSsid(string ssid) { m_ssid = ssid; return this; }
            /// <summary>
            /// The pattern and the passphrase on the next line are ignored; only SetSsid shapes the
            /// request.
            /// </summary>
            public Builder SetSsidPattern(Android.OS.PatternMatcher ssidPattern) => this;
            public Builder SetWpa2Passphrase(string passphrase) => this;
            public Builder SetIsHiddenSsid(bool isHiddenSsid) => this;
            public WifiNetworkSpecifier Build() => new WifiNetworkSpecifier { Ssid = m_ssid };
        }
    }
}

namespace Android.StandIn
{
    /// <summary>
    /// The phone's Wi-Fi: on, at home, on its home network (Home). A scan finds Home and the access
    /// points the host puts on the air (OnAir: a new gateway's, while it is up). A network the app asks
    /// for by name is the one the phone is on while it is on the air and until the app lets it go;
    /// then the phone is back on its home network.
    /// </summary>
    public static class PhoneWiFi
    {
        /// <summary>An access point: its network's name, its MAC address, security, signal, and the gateway address its DHCP gives.</summary>
        public sealed record AccessPoint(string Ssid, string Bssid, string Capabilities, int Level, string Address);

        public static readonly AccessPoint Home = new AccessPoint("CasaBerg", "a4:91:b1:2c:07:e2", "[WPA2-PSK-CCMP][ESS]", -52, "192.168.0.1");

        /// <summary>The other access points on the air now (the host's).</summary>
        public static Func<IEnumerable<AccessPoint>> OnAir { get; set; } = () => Enumerable.Empty<AccessPoint>();

        private static AccessPoint ms_joined;
        private static object ms_holder;

        internal static IEnumerable<AccessPoint> InRange => new[] { Home }.Concat(OnAir());

        /// <summary>The network the phone is on.</summary>
        internal static AccessPoint Connected
        {
            get
            {
                var joined = ms_joined;
                return joined != null && InRange.Any(a => a.Ssid == joined.Ssid) ? joined : Home;
            }
        }

        internal static void Join(AccessPoint accessPoint, object holder)
        {
            ms_holder = holder;
            ms_joined = accessPoint;
        }

        internal static void Release(object holder)
        {
            if (holder == ms_holder) ms_joined = null;
        }
    }
}

namespace Android.OS
{
    public class PatternMatcher : Java.Lang.Object
    {
        public PatternMatcher(string pattern, Pattern type) { }
        public enum Pattern { Literal = 0, Prefix = 1, SimpleGlob = 2 }
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-standin", "external"));
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(System.IO.Path.Combine(ExternalStorageDirectory.AbsolutePath, type ?? ""));
        /// <summary>
        /// Always unmounted, though ExternalStorageDirectory above still names a folder. On
        /// Android, storage that is present reports mounted.
        /// </summary>
        public static string ExternalStorageState => "unmounted";
    }
}

namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string PassiveProvider = "passive";
        internal const string FusedProvider = "fused";
        public Location GetLastKnownLocation(string provider) => IsProviderEnabled(provider) ? Fix(provider) : null;
        public bool IsProviderEnabled(string provider) => provider == GpsProvider || provider == NetworkProvider || provider == PassiveProvider;
        public IList<string> GetProviders(bool enabledOnly) => new List<string> { GpsProvider, NetworkProvider, PassiveProvider };

        /// <summary>The phone's one fixed position (45.4641 N, 9.1919 E, to 10 m), as the provider gives it.</summary>
        internal static Location Fix(string provider) => new Location(provider) { Latitude = 45.4641, Longitude = 9.1919, Accuracy = 10, Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
        /// <summary>
        /// Does nothing, so a listener never gets a location. On Android it is called as new fixes
        /// come.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener) { }
        public void RemoveUpdates(ILocationListener listener) { }
    }

    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Android.OS.Bundle extras);
    }

    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }
        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public float Accuracy { get; set; }
        public long Time { get; set; }
        /// <summary>
        /// Derived from the value: an accuracy of 0 gives false here. Android's HasAccuracy is true
        /// once any accuracy has been set, 0 included.
        /// </summary>
        public bool HasAccuracy => Accuracy > 0;
        /// <summary>
        /// Always 0 here. Android gives the distance in metres between the two positions.
        /// </summary>
        public float DistanceTo(Location dest) => 0;
    }

    public class Address : Java.Lang.Object
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public string Locality { get; set; }
        public string PostalCode { get; set; }
        public string Thoroughfare { get; set; }
        public string AdminArea { get; set; }
        public string GetAddressLine(int index) => null;
    }

    public class Geocoder : Java.Lang.Object
    {
        public Geocoder(Context context) { }
        public Geocoder(Context context, Java.Util.Locale locale) { }
        /// <summary>
        /// Fixed at false, and every lookup below gives an empty list.
        /// </summary>
        public static bool IsPresent => false;
        public IList<Address> GetFromLocation(double latitude, double longitude, int maxResults) => new List<Address>();
        public IList<Address> GetFromLocationName(string locationName, int maxResults) => new List<Address>();
        public System.Threading.Tasks.Task<IList<Address>> GetFromLocationAsync(double latitude, double longitude, int maxResults) => System.Threading.Tasks.Task.FromResult<IList<Address>>(new List<Address>());
        public System.Threading.Tasks.Task<IList<Address>> GetFromLocationNameAsync(string locationName, int maxResults) => System.Threading.Tasks.Task.FromResult<IList<Address>>(new List<Address>());
    }
}

namespace Java.Util
{
    public class BitSet : Java.Lang.Object
    {
        readonly HashSet<int> m_bits = new HashSet<int>();
        public void Set(int bitIndex) => m_bits.Add(bitIndex);
        public void Clear() => m_bits.Clear();
        public bool Get(int bitIndex) => m_bits.Contains(bitIndex);
    }
}

namespace Java.Net
{
    public class URL : Java.Lang.Object
    {
        public URL(string spec)
        {
            if (!System.Uri.TryCreate(spec, System.UriKind.Absolute, out _)) throw new MalformedURLException(spec);
            Spec = spec;
        }
        public string Spec { get; }
        public override string ToString() => Spec;
        // The phone's one way out: through the proxy of its settings, when the host sets one (Java.Net.cs).
        public URLConnection OpenConnection() => new ProxiedHttpURLConnection(this);
    }

    public abstract class URLConnection : Java.Lang.Object
    {
        public virtual int ConnectTimeout { get; set; }
        public virtual int ReadTimeout { get; set; }
        public virtual bool DoOutput { get; set; }
        public virtual bool DoInput { get; set; }
        public virtual bool UseCaches { get; set; }
        public virtual void SetRequestProperty(string key, string value) { }
        public virtual void Connect() => throw new Java.IO.IOException("No network here.");
        public virtual System.IO.Stream InputStream => throw new Java.IO.IOException("No network here.");
        public virtual System.IO.Stream OutputStream => throw new Java.IO.IOException("No network here.");
    }

    public abstract class HttpURLConnection : URLConnection
    {
        public const int HttpOk = 200;
        public virtual string RequestMethod { get; set; }
        public virtual HttpStatus ResponseCode => throw new Java.IO.IOException("No network here.");
        public virtual string ResponseMessage => null;
        public virtual System.IO.Stream ErrorStream => null;
        public virtual void Disconnect() { }
        public virtual bool InstanceFollowRedirects { get; set; }
    }

    public enum HttpStatus { Ok = 200, BadRequest = 400, Unauthorized = 401, NotFound = 404, InternalError = 500 }

    public class MalformedURLException : Java.IO.IOException { public MalformedURLException(string message) : base(message) { } }
    public class SocketTimeoutException : Java.IO.IOException { public SocketTimeoutException(string message) : base(message) { } }
    public class UnknownHostException : Java.IO.IOException { public UnknownHostException(string message) : base(message) { } }
    public class ConnectException : Java.IO.IOException { public ConnectException(string message) : base(message) { } }
}

namespace Javax.Net
{
    public abstract class SocketFactory : Java.Lang.Object { }
}
