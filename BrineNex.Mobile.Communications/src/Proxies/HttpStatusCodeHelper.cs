/*
 * Formats a status code as failure text: the k_sad prefix followed by the number, so NotFound
 * gives the prefix plus 404.
 */
using System.Net;

namespace BrineNex.Mobile.Communications.Proxies
{
  internal static class HttpStatusCodeHelper
  {
    #region Constants

    private const string k_sad = ":-( ";

    #endregion

    #region Other methods

    public static string ToFailureReason( this HttpStatusCode self )
    {
      return k_sad + ( int )self;
    }

    #endregion
  }
}
