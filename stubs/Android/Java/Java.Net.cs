// Stand-in for the connection that Java.Net.URL opens (Mono.Android, not served here): as on Java, it
// goes through the proxy named by the system properties http.proxyHost/http.proxyPort (https.proxyHost/
// https.proxyPort for https), which the host sets as the phone's proxy setting; with none set the phone
// has no network. The request is a real GET with the certificate checked as .NET checks it; a failed
// TLS handshake throws SSLHandshakeException, any other failure IOException, as on a phone; an error
// status throws from InputStream (FileNotFoundException for 404), as HttpURLConnection does.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Authentication;

namespace Java.Net
{
    internal sealed class ProxiedHttpURLConnection : HttpURLConnection
    {
        private readonly URL m_url;
        private readonly System.Collections.Generic.Dictionary<string, string> m_headers = new System.Collections.Generic.Dictionary<string, string>();
        private int m_status;
        private byte[] m_body;

        public ProxiedHttpURLConnection(URL url) { m_url = url; }

        public override void SetRequestProperty(string key, string value) => m_headers[key] = value;

        public override void Connect()
        {
            if (m_body != null) return;
            var uri = new Uri(m_url.Spec);
            var proxyHost = Java.Lang.JavaSystem.GetProperty(uri.Scheme + ".proxyHost");
            var proxyPort = Java.Lang.JavaSystem.GetProperty(uri.Scheme + ".proxyPort");
            if (string.IsNullOrEmpty(proxyHost)) throw new Java.IO.IOException("No network here.");

            var handler = new HttpClientHandler { Proxy = new WebProxy(proxyHost + ":" + proxyPort), UseProxy = true };
            using (var client = new HttpClient(handler))
            {
                if (ConnectTimeout + ReadTimeout > 0) client.Timeout = TimeSpan.FromMilliseconds(ConnectTimeout + ReadTimeout);
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                foreach (var header in m_headers) request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                try
                {
                    using (var response = client.Send(request))
                    {
                        var body = new MemoryStream();
                        response.Content.ReadAsStream().CopyTo(body);
                        m_status = (int)response.StatusCode;
                        m_body = body.ToArray();
                    }
                }
                catch (HttpRequestException x) when (x.InnerException is AuthenticationException)
                {
                    throw new Javax.Net.Ssl.SSLHandshakeException(x.InnerException.Message);
                }
                catch (System.Threading.Tasks.TaskCanceledException x)
                {
                    throw new SocketTimeoutException(x.Message);
                }
                catch (Exception x) when (!(x is Java.Lang.Exception))
                {
                    throw new Java.IO.IOException(x.Message);
                }
            }
        }

        public override HttpStatus ResponseCode
        {
            get
            {
                Connect();
                return (HttpStatus)m_status;
            }
        }

        public override Stream InputStream
        {
            get
            {
                Connect();
                if (m_status == 404) throw new Java.IO.FileNotFoundException(m_url.Spec);
                if (m_status >= 400) throw new Java.IO.IOException("Server returned HTTP response code: " + m_status + " for URL: " + m_url.Spec);
                return new MemoryStream(m_body);
            }
        }
    }
}
