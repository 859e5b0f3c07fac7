using System;

namespace UtilsLite.Droid
{
    public static class FragmentHelper
    {
        /// <summary>
        /// Writes a fragment's arguments into its bundle as text.
        /// </summary>
        public interface ISerializer
        {
            string SerializeObject(object obj);

            object DeserializeObject(string value, Type type);
        }
    }
}
