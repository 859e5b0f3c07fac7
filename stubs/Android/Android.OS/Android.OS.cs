// Stand-in for Android.OS of Mono.Android (not served here): only what the app calls.
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.StandIn;

namespace Android.OS
{
    public class BaseBundle : Java.Lang.Object
    {
        internal readonly KeyMap Values = new KeyMap();

        /// <summary>A phone's bundle (an ArrayMap) takes a null key as any other; a Dictionary throws on it.</summary>
        internal sealed class KeyMap : Dictionary<string, object>
        {
            const string k_null = "\0null";
            public new object this[string key] { get => base[key ?? k_null]; set => base[key ?? k_null] = value; }
            public new bool TryGetValue(string key, out object value) => base.TryGetValue(key ?? k_null, out value);
            public new bool ContainsKey(string key) => base.ContainsKey(key ?? k_null);
            public new bool Remove(string key) => base.Remove(key ?? k_null);
        }
        public bool ContainsKey(string key) => Values.ContainsKey(key);
        public void Remove(string key) => Values.Remove(key);
        public bool IsEmpty => Values.Count == 0;
        public int Size() => Values.Count;
        public ICollection<string> KeySet() => Values.Keys;
        public void Clear() => Values.Clear();
        public object Get(string key) => Values.TryGetValue(key, out var v) ? v : null;
        T _Get<T>(string key, T def) => Values.TryGetValue(key, out var v) && v is T t ? t : def;
        public void PutString(string key, string value) => Values[key] = value;
        public string GetString(string key) => _Get<string>(key, null);
        public string GetString(string key, string defaultValue) => _Get(key, defaultValue);
        public void PutInt(string key, int value) => Values[key] = value;
        public int GetInt(string key, int defaultValue = 0) => _Get(key, defaultValue);
        public void PutLong(string key, long value) => Values[key] = value;
        public long GetLong(string key, long defaultValue = 0) => _Get(key, defaultValue);
        public void PutBoolean(string key, bool value) => Values[key] = value;
        public bool GetBoolean(string key, bool defaultValue = false) => _Get(key, defaultValue);
        public void PutDouble(string key, double value) => Values[key] = value;
        public double GetDouble(string key, double defaultValue = 0) => _Get(key, defaultValue);
        public void PutFloat(string key, float value) => Values[key] = value;
        public float GetFloat(string key, float defaultValue = 0) => _Get(key, defaultValue);
        public void PutStringArray(string key, string[] value) => Values[key] = value;
        public string[] GetStringArray(string key) => _Get<string[]>(key, null);
        public void PutIntArray(string key, int[] value) => Values[key] = value;
        public int[] GetIntArray(string key) => _Get<int[]>(key, null);
    }

    public class Bundle : BaseBundle
    {
        public Bundle() { }
        public Bundle(Bundle source) { if (source != null) foreach (var kv in source.Values) Values[kv.Key] = kv.Value; }
        public void PutBundle(string key, Bundle value) => Values[key] = value;
        public Bundle GetBundle(string key) => Get(key) as Bundle;
        public void PutAll(Bundle other) { foreach (var kv in other.Values) Values[kv.Key] = kv.Value; }
        public void PutSerializable(string key, Java.Lang.Object value) => Values[key] = value;
        public void PutParcelable(string key, IParcelable value) => Values[key] = value;
        public Java.Lang.Object GetParcelable(string key) => Get(key) as Java.Lang.Object;
    }

    public interface IParcelable : IJavaObject { }

    public class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
        /// <summary>
        /// Off the UI thread this gives null even after Prepare, which does nothing here; on
        /// Android, Prepare gives the thread its own looper.
        /// </summary>
        public static Looper MyLooper() => UiThread.IsUiThread ? MainLooper : null;
        public static void Prepare() { }
        /// <summary>
        /// Always null here, unlike Android, which gives the looper's thread.
        /// </summary>
        public Java.Lang.Thread Thread => null;
    }

    public class Handler : Java.Lang.Object
    {
        public Handler() { }
        /// <summary>
        /// The looper is ignored, so every post from any handler runs on the one UI thread.
        /// </summary>
        public Handler(Looper looper) { }
        public Handler(Action<Message> handler) { m_handler = handler; }
        public Handler(Looper looper, Action<Message> handler) { m_handler = handler; }
        readonly Action<Message> m_handler;
        readonly HashSet<object> m_cancelled = new HashSet<object>();

        public bool Post(Action action) { UiThread.Post(action); return true; }
        public bool Post(Java.Lang.IRunnable r) { UiThread.Post(r.Run); return true; }
        public bool PostDelayed(Action action, long delayMillis) { _Delay(action, action, delayMillis); return true; }
        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) { _Delay(r, r.Run, delayMillis); return true; }
        /// <summary>
        /// Only delayed posts check this set, so a plain Post or SendMessage still runs; Android
        /// drops any pending callback.
        /// </summary>
        public void RemoveCallbacks(Java.Lang.IRunnable r) { lock (m_cancelled) m_cancelled.Add(r); }
        public void RemoveCallbacks(Action action) { lock (m_cancelled) m_cancelled.Add(action); }
        /// <summary>
        /// The token is ignored and every pending delayed post of this handler is cancelled;
        /// Android drops only the posts matching a non-null token.
        /// </summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) { lock (m_cancelled) m_cancelled.Add(this); }

        public bool SendMessage(Message msg) { UiThread.Post(() => HandleMessage(msg)); return true; }
        public bool SendEmptyMessage(int what) => SendMessage(new Message { What = what });
        public Message ObtainMessage(int what) => new Message { What = what };
        public virtual void HandleMessage(Message msg) => m_handler?.Invoke(msg);

        void _Delay(object key, Action action, long delayMillis)
        {
            lock (m_cancelled) { m_cancelled.Remove(key); m_cancelled.Remove(this); }
            System.Threading.Tasks.Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, delayMillis))).ContinueWith(_ =>
                UiThread.Post(() => { lock (m_cancelled) if (m_cancelled.Contains(key) || m_cancelled.Contains(this)) return; action(); }));
        }
    }

    public class Message : Java.Lang.Object
    {
        public int What { get; set; }
        public int Arg1 { get; set; }
        public int Arg2 { get; set; }
        public Java.Lang.Object Obj { get; set; }
        public Bundle Data { get; set; } = new Bundle();
    }

    public enum BuildVersionCodes
    {
        Base = 1, Honeycomb = 11, Kitkat = 19, Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29, R = 30, S = 31, SV2 = 32, Tiramisu = 33, UpsideDownCake = 34
    }

    public static class Build
    {
        /// <summary>
        /// These are fixed texts here, not the device's values.
        /// </summary>
        public static string Manufacturer => "StandIn";
        public static string Model => "StandIn";
        public static string Brand => "StandIn";
        public static string Device => "standin";
        public static string Product => "standin";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
            public static string Release => "13";
            public static int Sdk => (int)SdkInt;
        }
    }
}

namespace Java.Lang
{
    public class Thread : Object { }
}
