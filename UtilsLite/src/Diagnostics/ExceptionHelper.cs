using System;

namespace UtilsLite.Diagnostics
{
    public static class ExceptionHelper
    {
        /// <summary>
        /// Called before a bare "throw;". On .NET that rethrow already keeps the original stack
        /// trace, so nothing is left to do here.
        /// </summary>
        public static void PreserveStackTrace(Exception exception)
        {
        }
    }
}
