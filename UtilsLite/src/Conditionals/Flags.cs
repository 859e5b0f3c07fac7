namespace UtilsLite.Conditionals
{
    /// <summary>
    /// Tells whether the code was built for debugging or for release.
    /// </summary>
    public class Flags
    {
        public bool Debug
        {
            get
            {
#if BRINENEX_DEBUG
                return true;
#else
                return false;
#endif
            }
        }

        public bool Release
        {
            get { return !Debug; }
        }
    }
}
