using System.Text;

namespace UtilsLite.Extensions
{
    public static class StringBuilderEx
    {
        /// <summary>
        /// Appends the item, or nothing when it is null.
        /// </summary>
        public static StringBuilder CoalesceAppend(this StringBuilder self, object item)
        {
            return item != null ? self.Append(item) : self;
        }
    }
}
