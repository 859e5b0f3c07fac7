using UtilsLite;
using UtilsLite.Collections;

namespace JsonGen
{
    /// <summary>
    /// The map factory of the dictionary readers, given at start with the other JsonGen maps.
    /// </summary>
    public static class DictionaryParserFactory
    {
        public static readonly SettableOnce<IConcurrentMapFactory> MapFactory = new SettableOnce<IConcurrentMapFactory>();
    }
}
