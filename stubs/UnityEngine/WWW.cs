// Stand-in for UnityEngine.WWW: a real HTTP GET started in the constructor. Requests to the time
// service's host go to the address in TIME_SERVER_URL; with it unset they fail at once with an empty body.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private const string TimeServiceHost = "api.timeservice.example";
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task<HttpResponseMessage> request;
        private byte[] body = new byte[0];
        private bool done;

        public WWW(string url)
        {
            Uri target;
            if (!Uri.TryCreate(url, UriKind.Absolute, out target))
            {
                done = true;
                return;
            }
            if (target.Host == TimeServiceHost)
            {
                string server = Environment.GetEnvironmentVariable("TIME_SERVER_URL");
                Uri serverUri;
                if (string.IsNullOrEmpty(server) || !Uri.TryCreate(server, UriKind.Absolute, out serverUri))
                {
                    done = true;
                    return;
                }
                target = new Uri(serverUri, target.PathAndQuery);
            }
            request = client.GetAsync(target);
        }

        // The stand-in waits for the answer (at most the client's timeout) the first time it is asked.
        public bool isDone
        {
            get
            {
                Complete();
                return done;
            }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public byte[] bytes
        {
            get
            {
                Complete();
                return body;
            }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        private void Complete()
        {
            if (done)
            {
                return;
            }
            try
            {
                HttpResponseMessage response = request.GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode)
                {
                    body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception)
            {
                // A network error or a timeout leaves the body empty.
            }
            done = true;
        }
    }
}
