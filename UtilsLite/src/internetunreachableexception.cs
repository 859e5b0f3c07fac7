/*
 * Marker exception with no message or inner exception; only its type carries meaning.
 */
using System;

namespace UtilsLite
{
    public class InternetUnreachableException : Exception
    {
        public InternetUnreachableException()
        {
        }
    }
}
