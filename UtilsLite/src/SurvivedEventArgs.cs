using System;

namespace UtilsLite
{
    /// <summary>
    /// The last event of a key that no newer event replaced within the quiet time.
    /// </summary>
    public class SurvivedEventArgs<TKey, TArgs> : EventArgs
    {
        public SurvivedEventArgs(TKey key, TArgs args)
        {
            Key = key;
            Args = args;
        }

        public TKey Key { get; private set; }

        public TArgs Args { get; private set; }
    }
}
