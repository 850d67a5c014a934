/*
 * Provides a WebClient whose requests use a settable timeout, plus a small value type that pairs
 * an int oid with a decimal castkauhrazeno.
 */
using System.Net;

namespace Alvilia.Aplikace
{
    public class MyWebClient : WebClient
    {
        /// <summary>
        /// Value in milliseconds, applied to every request this client creates.
        /// </summary>
        public int Timeout { get; set; }

        protected override WebRequest GetWebRequest(System.Uri address)
        {
            var wr = base.GetWebRequest(address);
            wr.Timeout = Timeout; // timeout in milliseconds (ms)
            ((HttpWebRequest)wr).ReadWriteTimeout = Timeout; // also set the read/write timeout (ms)
            return wr;
        }
    }
    public struct castkycacheitem
    {
        public int oid { get; set; }
        public decimal castkauhrazeno { get; set; }

    }
}
