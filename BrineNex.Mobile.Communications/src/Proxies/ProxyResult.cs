/*
 * Carries the outcome of one proxy call: a success flag, the HTTP status code, optionally the raw
 * response body, and, in the generic form, the typed result. The non-generic base can only be
 * built by subclasses. ResponseContent is set only through WithResponseContent, which lets the
 * body be attached after construction. FailureReason combines the code and the body into one
 * message.
 */
using System.Net;
using System.Text;
using UtilsLite;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
  public class ProxyResult : IResult
  {
    #region Fields

    private readonly bool                 m_success;
    private readonly HttpStatusCode       m_statusCode;

    #endregion

    #region Construction and destruction

    protected ProxyResult( bool success, HttpStatusCode statusCode )
    {
      m_success          = success;
      m_statusCode       = statusCode;
    }

    #endregion

    #region Other methods

    public string FailureReason()
    {
      // A successful result has no reason, whatever its body holds.
      if ( Success )
      {
        return string.Empty;
      }

      StringBuilder reason = new StringBuilder( m_statusCode.ToFailureReason() );

      // The body is added only when it has non-blank text. For example, a 500 with body oops gives
      // the status text, a line break, then "Response content: oops".
      if ( !ResponseContent.IsNullOrBlank() )
      {
        reason.AppendLine();
        reason.Append( "Response content: " );
        reason.Append( ResponseContent );
      }

      return reason.ToString();
    }

    #endregion

    #region Properties

    public bool Success
    {
      get { return m_success; }
    }

    public HttpStatusCode StatusCode
    {
      get { return m_statusCode; }
    }

    public int StatusCodeAsInt32
    {
      get { return ( int )m_statusCode; }
    }

    public string ResponseContent { get; protected set; }
    #endregion
  }

  public class ProxyResult<TResult> : ProxyResult
  {
    #region Fields

    private readonly TResult m_result;

    #endregion

    #region Construction and destruction

    /// <summary>
    /// Any int is cast to HttpStatusCode, even one that names no enum member.
    /// </summary>
    public ProxyResult( bool success, int statusCode, TResult result )
      : this( success, ( HttpStatusCode )statusCode, result )
    {
    }

    public ProxyResult( bool success, HttpStatusCode statusCode, TResult result )
      : base( success, statusCode )
    {
      m_result = result;
    }

    #endregion

    #region Other methods

    /// <summary>
    /// Sets the body on this same instance and returns it, so the call can be chained right after
    /// construction.
    /// </summary>
    public ProxyResult< TResult > WithResponseContent( string value )
    {
      ResponseContent = value;
      return this;
    }

    #endregion

    #region Properties

    public TResult Result
    {
      get { return m_result; }
    }

    /// <summary>
    /// The result, empty when there is none (a failed call gives none).
    /// </summary>
    public Option<TResult> Output
    {
      get { return m_result; }
    }

    #endregion
  }
}
