/*
 * Exception with no message or data, built by a parameterless constructor.
 */
using System;

namespace BrineNex.Mobile.Communications
{
    public class InternetUnreachableException : Exception
    {
        public InternetUnreachableException()
        {
        }
    }
}
