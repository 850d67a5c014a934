/*
 * Fetches a URL with GET through one shared HttpClient and returns the body as a stream or as a
 * byte array. A non-success status throws HttpRequestException before the body is read.
 */
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Alvilia.Komunikace
{
    /// <summary>
    /// Downloads of documents and reports by address (GET); an unsuccessful answer throws.
    /// </summary>
    public static class HTTP
    {
        /// <summary>
        /// Both methods share this client, so connections are reused instead of being opened for
        /// each call.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        public static async Task<Stream> GetAsync(string url)
        {
            var response = await client.GetAsync(url);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync();
        }

        public static async Task<byte[]> GetBytesAsync(string url)
        {
            var response = await client.GetAsync(url);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsByteArrayAsync();
        }
    }
}
