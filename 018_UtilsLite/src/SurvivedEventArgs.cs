using System;

namespace UtilsLite
{
    /// <summary>
    /// The event that survived a RepeatedEventSuppressor period, with the key it was given under.
    /// </summary>
    public class SurvivedEventArgs<TKey, TEvt> : EventArgs
    {
        public SurvivedEventArgs(TKey key, TEvt evt)
        {
            Key = key;
            Evt = evt;
        }

        public TKey Key { get; private set; }

        public TEvt Evt { get; private set; }
    }
}
