using System;
using Android.OS;
using UtilsLite.Patterns;

namespace UtilsLite.Droid
{
    /// <summary>
    /// The serializer that writes restorable states into a bundle as text.
    /// </summary>
    public static class RestorableState
    {
        public interface ISerializer
        {
            string SerializeObject(object obj);

            object DeserializeObject(string value, Type type);
        }

        public static readonly LazyInjectable<ISerializer> Serializer = new LazyInjectable<ISerializer>();
    }

    /// <summary>
    /// A screen's state that survives its re-creation: saved into the bundle under the key and
    /// loaded back from it; a fresh start (no bundle, or nothing under the key) gives a new state.
    /// </summary>
    public class RestorableState<TState> where TState : class, new()
    {
        private readonly string m_key;

        public RestorableState(string key)
        {
            m_key = key;
        }

        public TState Value { get; private set; } = new TState();

        public void Load(Bundle bundle)
        {
            var text = bundle?.GetString(m_key);
            if (text != null)
            {
                Value = (TState)RestorableState.Serializer._.DeserializeObject(text, typeof(TState));
            }
        }

        public void Save(Bundle bundle)
        {
            bundle.PutString(m_key, RestorableState.Serializer._.SerializeObject(Value));
        }
    }
}
