/*
 * Shared base for the REST proxies. It holds the injectable factory that each derived proxy uses
 * to create its REST methods, the HTTP helpers behind QueryStringBuilder, and small encoders for
 * request values.
 */
using BrineNex.Mobile.Communications.Infrastructure;
using System;
using System.Text;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Communications.Proxies
{
  public abstract class ProxyBase : DiagnosableObject
  {
    #region Constants

    /// <summary>
    /// Reference point for ToInt32EncodedDateTime; encoded values count whole seconds from it.
    /// </summary>
    private static readonly DateTime ms_timeReference = new DateTime( 1970, 1, 1 );

    #endregion

    #region Fields

    public readonly Injectable< IRestMethodFactory > Factory = new Injectable< IRestMethodFactory >();
    public readonly Injectable< IHttpUtils  > HttpUtils = new Injectable< IHttpUtils >();

    #endregion

    #region Properties

    /// <summary>
    /// Static, so a single setting is shared by every proxy instance.
    /// </summary>
    public static Boolean UsMeasurementSystem { get; set; }

    #endregion

    #region Construction and destruction

    protected ProxyBase()
    {
    }

    #endregion

    #region Other methods

    public string ToHexEncodedString( string value )
    {
      // Each UTF-8 byte becomes hex digits, so "A" (byte 0x41) yields 41. A null value makes
      // GetBytes throw ArgumentNullException.
      Byte[] bytes = Encoding.UTF8.GetBytes( value );
      string hexString = bytes.ToHexString();

      return hexString;
    }

    public int ToInt32EncodedDateTime( DateTime value )
    {
      // The cast truncates TotalSeconds, so a time 90.7 seconds after the reference encodes as 90;
      // earlier times give negative values.
      return ( int )( value - ms_timeReference ).TotalSeconds;
    }

    public QueryStringBuilderEx QueryStringBuilder()
    {
      return new QueryStringBuilderEx( HttpUtils.Value );
    }

    #endregion
  }
}
