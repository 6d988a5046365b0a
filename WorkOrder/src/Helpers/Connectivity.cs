/*
 * Probes internet access by opening a fixed URL through a WebClient whose requests time out after
 * 4000 ms; any exception, including the timeout, yields false.
 */
using System;
using System.Threading.Tasks;
using System.Net;


namespace WorkOrder.Helpers
{
    public static class Connectivity
    {
        public static Task<bool> IsInternetAvailable()
        {
            try
            {
                using (var client = new MyWebClient())
                using (client.OpenRead("http://clients3.google.com/generate_204"))
                {
                    return Task.FromResult(true);
                }
            }
            catch
            {
                return Task.FromResult(false);
            }
        }

    }

    public class MyWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri url)
        {
            WebRequest w = base.GetWebRequest(url);
            // Milliseconds; bounds how long IsInternetAvailable can block before it reports false.
            w.Timeout = 4000;
            return w;
        }
    }
}
