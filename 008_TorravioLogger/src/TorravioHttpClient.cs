/*
 * Supplies the transport for the HTTP sink: one HttpClient, reused for every batch post and
 * released by Dispose.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Serilog.Sinks.Http;
namespace Torravio.Logger
{
    public class TorravioHttpClient : IHttpClient
    {
        private readonly HttpClient httpClient;

        public TorravioHttpClient()
        {
            httpClient = new HttpClient();
        }

        /// <summary>
        /// Adds a default header to every later request sent through this client.
        /// </summary>
        public void Configure(IConfiguration configuration)
        {
            httpClient.DefaultRequestHeaders.Add("X-Api-Key", "");
        }

        /// <summary>
        /// Wraps the sink's batch stream as JSON content and disposes that content once the
        /// response arrives or the post fails; the response itself is returned to the sink.
        /// </summary>
        public async Task<HttpResponseMessage> PostAsync(
            string requestUri,
            Stream contentStream,
            CancellationToken cancellationToken)
        {
            var content = new StreamContent(contentStream);
            try
            {
                content.Headers.Add("Content-Type", "application/json");
                return await httpClient
                    .PostAsync(requestUri, content, cancellationToken)
                    .ConfigureAwait(false);
            }
            finally
            {
                content?.Dispose();
            }
        }

        public void Dispose()
        {
            httpClient?.Dispose();
        }
    }
}
