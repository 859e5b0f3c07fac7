/*
 * Validates TLS server certificates with the .NET chain and policy results. When the
 * NotValidateSslCert app option is set, every certificate is accepted. Otherwise a certificate is
 * rejected, with a log entry, if the chain reports an error other than PartialChain or if there is
 * any SslPolicyErrors value.
 */
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Infrastructure
{
    public class X509CertificateValidator : DiagnosableObject, IX509CertificateValidator
    {
        public X509CertificateValidator(ReadOnlyAppState appState)
        {
            Check.That<PreCondition>().WithId("151216153155").IsNotNull(appState);
            m_appState = appState;
        }

        /// <summary>
        /// Returns the first non-NoError status. For example, the statuses [NoError, PartialChain]
        /// give PartialChain, and an empty status list gives NoError.
        /// </summary>
        private static X509ChainStatusFlags _Validate(X509Chain chain)
        {
            if(chain.ChainStatus.IsNullOrEmpty())
            {
            	return X509ChainStatusFlags.NoError;
        	}

            var statues = from x in chain.ChainStatus
                          where x.Status != X509ChainStatusFlags.NoError
                          select x.Status;

            if(statues.Any())
            {
                return statues.First();
            }

            return X509ChainStatusFlags.NoError;
        }

        public bool Validate(X509Certificate certificate, X509Chain chain, SslPolicyErrors sslpolicyerrors)
        {
            if(m_appState.AppOptions.NotValidateSslCert)
            {
                return true;
            }

            X509ChainStatusFlags status = _Validate(chain);
            // PartialChain alone passes this step, but the policy errors below are still checked.
            if(status != X509ChainStatusFlags.NoError && status != X509ChainStatusFlags.PartialChain)
            {
                Logger.WriteInfo("Invalid X509Certificate chain: " + status);
                return false;
            }

            if(sslpolicyerrors != SslPolicyErrors.None)
            {
                Logger.WriteInfo("Ssl policy errors: " + sslpolicyerrors);
                return false;
            }

            return true;
        }

        private readonly ReadOnlyAppState m_appState;
    }
}
