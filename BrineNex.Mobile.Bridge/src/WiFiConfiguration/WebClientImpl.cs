/*
 * Sends HTTP requests in two ways. DownloadData fetches a whole response body with HttpWebRequest
 * through a private helper that reads it in 4096-byte chunks and logs it, then maps the outcome to
 * a result holding the bytes and a status code. PostDataByQueryString opens a raw TCP connection,
 * writes a minimal HTTP/1.0 GET by hand and never reads a reply. Both require an absolute URL and
 * a timeout of at least 100 ms.
 */
namespace BrineNex.Mobile.Bridge.WiFiConfiguration
{
    using BrineNex.Mobile.Core.WiFiConfiguration;
    using System;
    using System.Linq;
    using System.Text;
    using System.Net;
    using UtilsLite.Diagnostics;
    using System.Threading.Tasks;
    using UtilsLite;
    using System.IO;
    using System.Net.Sockets;

    public class WebClientImpl : DiagnosableObject, IWebClient
    {
        /// <summary>
        /// The same timeout limits getting the response and each read. Take(count) copies only the
        /// bytes read in each pass, so a 1000-byte read adds 1000 bytes, not 4096. The loop ends
        /// when ReadAsync returns 0 at the end of the stream.
        /// </summary>
        private async Task<byte[]> _DownloadDataTaskAsync(string url, Int32 timeout)
        {
            var buffer = new System.Collections.Generic.List<Byte>();
            var temp = new Byte[4096];

            var req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "GET";
            req.ContentLength = 0;
            req.Timeout = timeout;
            req.ReadWriteTimeout = timeout;
            req.KeepAlive = true;
            using (var resp = await req.GetResponseAsync())
            using (var stream = resp.GetResponseStream())
            {
                int count;
                do
                {
                    count = await stream.ReadAsync(temp, 0, temp.Length);
                    buffer.AddRange(temp.Take(count));
                    Array.Clear(temp, 0, temp.Length);
                }
                while (count > 0);
            }
            var content = buffer.ToArray();

            // The whole body is logged as UTF-8 text, whatever its real encoding.
            var text = Encoding.UTF8.GetString(content, 0, content.Length);
            var builder = new StringBuilder();
            builder.AppendLine("Received content:");
            builder.AppendLine();
            builder.AppendLine(text);
            Logger.WriteInfo(builder.ToString());

            return content;
        }

        public async Task<IResultInfo<byte[], HttpStatusCode>> DownloadData(string url, Int32 timeout)
        {
            Check.That<PreCondition>().WithId("150619141747").IsTrue(Uri.IsWellFormedUriString(url, UriKind.Absolute)).
                                       WithId("160701181021").IsTrue(timeout >= 100);
            try
            {
                var result = await this._DownloadDataTaskAsync(url, timeout);
                // Success is always reported as OK, whatever status the server sent.
                return new ResultInfo<byte[], HttpStatusCode>(true, result, HttpStatusCode.OK);
            }
            catch (WebException x)
            {
                this.ExceptionManager.Manage(x, "status: " + x.Status);
                // Response is null when no HTTP reply arrived, as on a timeout. The status then
                // falls back to default(HttpStatusCode), which is 0.
                var response = x.Response as HttpWebResponse;
                var status = response == null ? default(HttpStatusCode) : response.StatusCode;
                return new ResultInfo<byte[], HttpStatusCode>(false, null, status);
            }
            catch (Exception x)
            {
                this.ExceptionManager.Manage(x);
                return new ResultInfo<byte[], HttpStatusCode>(false, null, HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot await it, and its failures reach only
        /// ExceptionManager.
        /// </summary>
        public async void PostDataByQueryString(String url, Int32 timeout)
        {
            Check.That<PreCondition>().WithId("160704145334").IsTrue(Uri.IsWellFormedUriString(url, UriKind.Absolute)).
                                       WithId("160704145339").IsTrue(timeout >= 100);
            try
            {
                var uri = new UriBuilder(url);
                using (var client = new TcpClient())
                {
                    client.SendTimeout = timeout;
                    await client.ConnectAsync(uri.Host, uri.Port);
                    using (var stream = client.GetStream())
                    using (var writer = new StreamWriter(stream))
                    {
                        // HTTP needs CRLF line endings, and the empty WriteLine ends the header
                        // block.
                        writer.NewLine = "\r\n";
                        writer.Write("GET ");
                        // Query keeps its leading '?'. A URL ending in /set?a=1 therefore gives
                        // the line GET /set?a=1 HTTP/1.0.
                        var path = uri.Path + uri.Query;
                        writer.Write(path);
                        writer.WriteLine(" HTTP/1.0");
                        writer.WriteLine("Connection: keep-alive");
                        writer.Write("Host: ");
                        writer.WriteLine(uri.Host);
                        writer.WriteLine();
                        await writer.FlushAsync();
                        await stream.FlushAsync();
                        // Keeps the socket open for the timeout, in milliseconds, before the using
                        // blocks close it.
                        await Task.Delay(timeout);
                    }
                }
            }
            catch (Exception x)
            {
                this.ExceptionManager.Manage(x);
            }
        }
    }
}
