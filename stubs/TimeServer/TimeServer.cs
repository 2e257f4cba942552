// Stand-in for the game's time service: a tiny HTTP server on 127.0.0.1 whose GET /timestamp.php answers the
// current Unix time (plus an offset) in whole seconds as plain text.
using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace TimeServerStandIn
{
    public class TimeServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        private TimeServer(int port, double offsetSeconds)
        {
            OffsetSeconds = offsetSeconds;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Serve);
        }

        // Seconds added to the real clock; a test may move it to make time pass.
        public double OffsetSeconds { get; set; }

        public static TimeServer Start(int port, double offsetSeconds = 0)
        {
            return new TimeServer(port, offsetSeconds);
        }

        public void Dispose()
        {
            listener.Close();
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            try
            {
                var response = context.Response;
                string body = "not found";
                response.StatusCode = 404;
                if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath == "/timestamp.php")
                {
                    double now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0 + OffsetSeconds;
                    body = Math.Floor(now).ToString("0", CultureInfo.InvariantCulture);
                    response.StatusCode = 200;
                }
                var bytes = Encoding.UTF8.GetBytes(body);
                response.ContentType = "text/plain";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception)
            {
                // The client went away; nothing to answer.
            }
        }
    }
}
