/*
 * Turns an HTTP status code into short failure text: a sad-face prefix plus the numeric code.
 */
using System.Net;


namespace BrineNex.Mobile.Core.Infrastructure
    {
    public static class HttpStatusCodeHelper
        {
        private const string k_sad = ":-( ";


        public static string ToFailureReason( this HttpStatusCode self )
            {
            // The int cast yields the number, not the enum name, so NotFound gives ":-( 404".
            return k_sad + (int)self;
            }
        }
    }
