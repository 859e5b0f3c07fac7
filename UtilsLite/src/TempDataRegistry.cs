using System;
using System.Collections.Concurrent;

namespace UtilsLite
{
    /// <summary>
    /// Keeps objects in memory under a generated key, so that only the key travels (e.g. in an
    /// intent extra) and the receiver takes the object back through a handle made from the key.
    /// An object stays registered until a handle to it is disposed.
    /// </summary>
    public static class TempDataRegistry
    {
        private static readonly ConcurrentDictionary<string, object> ms_items = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Registers the object; keepAlive marks data that is handed on through several steps
        /// (every registration lives until its handle is disposed).
        /// </summary>
        public static Handle<T> Register<T>(T obj, bool keepAlive = false) where T : class
        {
            var key = Guid.NewGuid().ToString("N");
            ms_items[key] = obj;
            return new Handle<T>(key);
        }

        public class Handle<T> : IDisposable where T : class
        {
            public Handle(string key)
            {
                Key = key;
            }

            public string Key { get; }

            /// <summary>The registered object; throws when it is no longer registered.</summary>
            public T GetObject()
            {
                var obj = TryGetObject();
                if (obj == null) throw new InvalidOperationException("No temporary data under key " + Key);
                return obj;
            }

            /// <summary>The registered object, or null when it is no longer registered.</summary>
            public T TryGetObject()
            {
                object obj;
                return Key != null && ms_items.TryGetValue(Key, out obj) ? obj as T : null;
            }

            /// <summary>A handle for the key, or null when there is no key.</summary>
            public static Handle<T> TryParse(string key)
            {
                return string.IsNullOrEmpty(key) ? null : new Handle<T>(key);
            }

            public void Dispose()
            {
                object obj;
                if (Key != null) ms_items.TryRemove(Key, out obj);
            }

            public static implicit operator string(Handle<T> handle)
            {
                return handle?.Key;
            }

            public static implicit operator Handle<T>(string key)
            {
                return key == null ? null : new Handle<T>(key);
            }
        }
    }
}
