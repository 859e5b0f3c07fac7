/*
 * Declares a certificate validator that takes the standard SSL validation callback arguments, and
 * the possible outcomes of checking an HTTPS handshake.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace BrineNex.Mobile.Infrastructure
{
  public interface IX509CertificateValidator
  {
    bool Validate(X509Certificate? certificate, X509Chain? chain, SslPolicyErrors sslpolicyerrors);
  }

  public enum SslHandshakeValidationResult
  {
    Ok,
    MalformedUrl,
    InvalidUrl,
    InvalidServerCertificate,
    UnexpectedError,
    Timeout
  }
}
