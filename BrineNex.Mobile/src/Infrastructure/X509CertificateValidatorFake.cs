/*
 * Accepts every certificate without looking at the certificate, the chain or the policy errors.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using BrineNex.Mobile.Core;

namespace BrineNex.Mobile.Infrastructure
{
    public class X509CertificateValidatorFake : IX509CertificateValidator
    {
        public bool Validate(X509Certificate certificate, X509Chain chain, SslPolicyErrors sslpolicyerrors)
        {
            return true;
        }
    }
}
