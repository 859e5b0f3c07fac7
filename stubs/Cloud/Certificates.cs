// Stand-in for the cloud API (not rebuilt here): the certificates with which it ends the app's https
// calls. A root made at start is added to the current user's trusted roots, as a phone trusts the root
// of a proxy installed on it, and removed when the stand-in stops (roots left by a run that was killed
// are removed once they expire); each host asked for gets a certificate of its own, signed by that root.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Cloud.StandIn
{
    internal sealed class Certificates : IDisposable
    {
        private const string k_rootName = "CN=Cloud stand-in root";

        private readonly X509Certificate2 m_root;
        private readonly ConcurrentDictionary<string, X509Certificate2> m_hosts = new ConcurrentDictionary<string, X509Certificate2>(StringComparer.OrdinalIgnoreCase);

        public Certificates()
        {
            var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
            var request = new CertificateRequest(k_rootName + ", O=" + Guid.NewGuid().ToString("N"), key, HashAlgorithmName.SHA256);
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
            request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
            m_root = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddMinutes(-5), DateTimeOffset.UtcNow.AddDays(1));

            using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                foreach (var old in store.Certificates)
                    if (old.Subject.StartsWith(k_rootName, StringComparison.Ordinal) && old.NotAfter < DateTime.Now) store.Remove(old);
                store.Add(X509CertificateLoader.LoadCertificate(m_root.RawData));
            }
        }

        /// <summary>The certificate for the host asked for (a name or an address), made on first use.</summary>
        public X509Certificate2 For(string host)
        {
            return m_hosts.GetOrAdd(host, name =>
            {
                var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
                var request = new CertificateRequest("CN=" + name, key, HashAlgorithmName.SHA256);
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
                request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature, false));
                request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                request.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(m_root, true, false));
                var names = new SubjectAlternativeNameBuilder();
                if (IPAddress.TryParse(name, out var address)) names.AddIpAddress(address);
                else names.AddDnsName(name);
                request.CertificateExtensions.Add(names.Build());

                var serial = RandomNumberGenerator.GetBytes(16);
                serial[0] &= 0x7f;
                using (var certificate = request.Create(m_root, m_root.NotBefore, m_root.NotAfter, serial))
                    return certificate.CopyWithPrivateKey(key);
            });
        }

        /// <summary>Takes the root out of the trusted roots again.</summary>
        public void Dispose()
        {
            using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Remove(m_root);
            }
        }
    }
}
