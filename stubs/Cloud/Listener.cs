// Stand-in for the cloud API (not rebuilt here): the HTTP proxy at which the phone's proxy setting
// points. It listens on 127.0.0.1 (a free port); a plain request comes by its absolute URL, an https
// one through CONNECT host:443, which the stand-in ends itself with TLS, under a certificate made for
// that host. Each request is handed to the routes; nothing is forwarded anywhere.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;
using System.Threading;

namespace Cloud.StandIn
{
    internal sealed class Listener : IDisposable
    {
        private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Certificates m_certificates;
        private readonly Func<Request, Answer> m_answer;

        public Listener(Certificates certificates, Func<Request, Answer> answer)
        {
            m_certificates = certificates;
            m_answer = answer;
            m_listener.Start();
            new Thread(_Accept) { IsBackground = true, Name = "cloud stand-in" }.Start();
        }

        public int Port => ((IPEndPoint)m_listener.LocalEndpoint).Port;

        public void Dispose() => m_listener.Stop();

        private void _Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = m_listener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                // A thread of its own for each connection, so a caller that blocks on another call
                // (the app's certificate check does) never waits for a pool thread.
                new Thread(() => _Serve(client)) { IsBackground = true, Name = "cloud stand-in connection" }.Start();
            }
        }

        private void _Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Stream stream = new BufferedStream(client.GetStream());
                    string scheme = "http", authority = null;
                    Request request;
                    while ((request = Request.Read(stream, scheme, authority)) != null)
                    {
                        if (request.Method == "CONNECT")
                        {
                            _Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                            var tls = new SslStream(stream);
                            tls.AuthenticateAsServer(m_certificates.For(request.Target.Split(':')[0]), false, false);
                            stream = new BufferedStream(tls);
                            scheme = "https";
                            authority = request.Target;
                            continue;
                        }
                        _Write(stream, m_answer(request).ToBytes());
                        if (string.Equals(request.Header("Connection"), "close", StringComparison.OrdinalIgnoreCase)) return;
                    }
                }
                catch (IOException) { }
                catch (AuthenticationException) { }
                catch (ObjectDisposedException) { }
            }
        }

        private static void _Write(Stream stream, byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }
    }

    /// <summary>One request as it came: method, absolute URL, headers and body.</summary>
    public sealed class Request
    {
        private readonly Dictionary<string, string> m_headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string Method { get; private set; }
        public string Target { get; private set; }
        public Uri Url { get; private set; }
        public string Body { get; private set; } = string.Empty;

        public string Header(string name) => m_headers.TryGetValue(name, out var value) ? value : null;

        /// <summary>The next request on the connection, or null when the caller closed it.</summary>
        internal static Request Read(Stream stream, string scheme, string authority)
        {
            var line = _Line(stream);
            while (line == string.Empty) line = _Line(stream);
            if (line == null) return null;
            var parts = line.Split(' ');
            var request = new Request { Method = parts[0], Target = parts.Length > 1 ? parts[1] : string.Empty };
            while (!string.IsNullOrEmpty(line = _Line(stream)))
            {
                var colon = line.IndexOf(':');
                if (colon > 0) request.m_headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            if (request.Method == "CONNECT") return request;

            request.Url = request.Target.StartsWith("/", StringComparison.Ordinal)
                ? new Uri(scheme + "://" + (request.Header("Host") ?? authority) + request.Target)
                : new Uri(request.Target);
            if (string.Equals(request.Header("Expect"), "100-continue", StringComparison.OrdinalIgnoreCase))
            {
                var go = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(go, 0, go.Length);
                stream.Flush();
            }
            var body = new MemoryStream();
            if (string.Equals(request.Header("Transfer-Encoding"), "chunked", StringComparison.OrdinalIgnoreCase))
            {
                int size;
                while ((size = Convert.ToInt32(_Line(stream).Split(';')[0], 16)) > 0)
                {
                    _Copy(stream, body, size);
                    _Line(stream);
                }
                // Any trailer lines after the last chunk are read and dropped, not added to the
                // request's headers as HTTP allows.
                while (!string.IsNullOrEmpty(_Line(stream))) { }
            }
            else if (int.TryParse(request.Header("Content-Length"), out var length)) _Copy(stream, body, length);
            request.Body = Encoding.UTF8.GetString(body.ToArray());
            return request;
        }

        private static void _Copy(Stream from, Stream to, int count)
        {
            var buffer = new byte[count];
            from.ReadExactly(buffer, 0, count);
            to.Write(buffer, 0, count);
        }

        private static string _Line(Stream stream)
        {
            var bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n') bytes.Add((byte)b);
            if (b < 0 && bytes.Count == 0) return null;
            return Encoding.ASCII.GetString(bytes.ToArray()).TrimEnd('\r');
        }
    }

    /// <summary>The status and body of an answer.</summary>
    public sealed class Answer
    {
        public Answer(int status, string body = "", string contentType = "application/json; charset=utf-8")
        {
            Status = status;
            Body = body ?? string.Empty;
            ContentType = contentType;
        }

        public int Status { get; }
        public string Body { get; }
        public string ContentType { get; }

        public static Answer Json(Newtonsoft.Json.Linq.JToken value) => new Answer(200, value?.ToString(Newtonsoft.Json.Formatting.None) ?? "null");
        public static Answer Ok() => new Answer(200);
        public static Answer Page(string html) => new Answer(200, html, "text/html; charset=utf-8");

        internal byte[] ToBytes()
        {
            var body = Encoding.UTF8.GetBytes(Body);
            // The reason phrase is the HttpStatusCode enum name, so 404 gives "NotFound" rather
            // than the standard "Not Found", and a status outside the enum shows as its digits.
            var head = $"HTTP/1.1 {Status} {(HttpStatusCode)Status}\r\nContent-Type: {ContentType}\r\nContent-Length: {body.Length}\r\n\r\n";
            var bytes = new byte[Encoding.ASCII.GetByteCount(head) + body.Length];
            Encoding.ASCII.GetBytes(head, 0, head.Length, bytes, 0);
            body.CopyTo(bytes, bytes.Length - body.Length);
            return bytes;
        }
    }
}
