using System;

namespace UtilsLite.Droid
{
    public static class JsonParcelable
    {
        /// <summary>
        /// Writes a value carried by an intent as JSON text.
        /// </summary>
        public interface ISerializer
        {
            string SerializeObject(object obj);

            object DeserializeObject(string value, Type type);
        }
    }
}
