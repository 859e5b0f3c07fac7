/*
 * Checks whether an HTTPS endpoint completes a TLS handshake. It opens a Java URLConnection and
 * forces a connection by reading its input stream, then reports the stage that failed as a
 * SslHandshakeValidationResult. Validate runs this blocking probe on a thread-pool task and stops
 * waiting once the timeout passes.
 */
using System;
using Java.IO;
using Java.Net;
using Java.Util.Concurrent;

namespace BrineNex.Mobile.Infrastructure
{
    public class SslHandshakeValidator
    {
        /// <summary>
        /// Each stage maps to its own result: URL parsing gives MalformedUrl, opening the
        /// connection gives InvalidUrl, and connecting gives InvalidServerCertificate or
        /// UnexpectedError.
        /// </summary>
        private SslHandshakeValidationResult _Validate(string httpsUrl)
        {
            URL url = null;
            try
            {
                url = new URL(httpsUrl);
            }
            catch(MalformedURLException)
            {
                return SslHandshakeValidationResult.MalformedUrl;
            }

            URLConnection urlConnection = null;
            try
            {
                urlConnection = url.OpenConnection();
                urlConnection.UseCaches = false;
            }
            catch(IOException)
            {
                return SslHandshakeValidationResult.InvalidUrl;
            }

            try
            {
                // Getting InputStream makes the connection connect, and that is when the handshake
                // happens. The stream itself is never read.
                var inputStream = urlConnection.InputStream;
            }
            catch(Javax.Net.Ssl.SSLHandshakeException)
            {
                return SslHandshakeValidationResult.InvalidServerCertificate;
            }
            catch(Java.Lang.Exception e)
            {
                Console.WriteLine(e.StackTrace);
                return SslHandshakeValidationResult.UnexpectedError;
            }

            return SslHandshakeValidationResult.Ok;
        }

        /// <summary>
        /// The timeout is in milliseconds, because Task.Wait(int) takes milliseconds. If the wait
        /// times out, the probe task is not stopped and keeps running in the background.
        /// </summary>
        public SslHandshakeValidationResult Validate(string httpsUrl, int timeout)
        {
            try
            {
                var task = System.Threading.Tasks.Task.Run(() => _Validate(httpsUrl));
                if(!task.Wait(timeout))
                {
                    return SslHandshakeValidationResult.Timeout;
                }
                // The task has finished at this point, so Result returns without blocking.
                return task.Result;
            }
            catch(Java.Lang.InterruptedException)
            {
                return SslHandshakeValidationResult.Timeout;
            }
            catch(ExecutionException)
            {
                return SslHandshakeValidationResult.Timeout;
            }
            catch(Java.Util.Concurrent.TimeoutException)
            {
                return SslHandshakeValidationResult.Timeout;
            }
        }
    }
}
