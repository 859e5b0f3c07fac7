/*
 * Ignores the passed certificate and chain and checks against the live server. After the
 * NotValidateSslCert bypass and the SslPolicyErrors check, it probes the user registration URL
 * from AppSettings with SslHandshakeValidator. Only an Ok result is accepted.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Infrastructure
{
    public class X509CertificateValidatorDroid : IX509CertificateValidator
    {
        public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();
        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();
        private readonly SslHandshakeValidator m_validator = new SslHandshakeValidator();

        public bool Validate(X509Certificate certificate, X509Chain chain, SslPolicyErrors sslpolicyerrors)
        {
            if(((ReadOnlyAppState)AppState).AppOptions.NotValidateSslCert)
            {
                return true;
            }
            if(sslpolicyerrors != SslPolicyErrors.None)
            {
                return false;
            }
            var url = new UriBuilder(AppSettings._.UserRegistrationUrl(((ReadOnlyAppState)AppState).AppOptions));
            // A URL on port 80 is moved to 443, so the probe targets the TLS port.
            if(url.Port == 80)
            {
                url.Port = 443;
            }

            // The wait is capped at 10000 ms. A Timeout, or any other non-Ok result, rejects the
            // certificate.
            return (m_validator.Validate(url.ToString(), 10000) == SslHandshakeValidationResult.Ok);
        }
    }
}
