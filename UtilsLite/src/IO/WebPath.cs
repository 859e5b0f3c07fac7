namespace UtilsLite.IO
{
    public static class WebPath
    {
        /// <summary>
        /// Joins two parts of a URL with exactly one slash between them.
        /// </summary>
        public static string Combine(string left, string right)
        {
            return (left ?? string.Empty).TrimEnd('/') + "/" + (right ?? string.Empty).TrimStart('/');
        }
    }
}
