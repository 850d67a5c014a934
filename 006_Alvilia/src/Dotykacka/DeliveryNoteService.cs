using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Dotykacka
{
    /// <summary>
    /// Provides access to Dotykačka delivery note retrieval and file uploads on the Cloud scope.
    /// </summary>
    public class DeliveryNoteService : DotykackaServiceBase
    {
        /// <summary>
        /// This is the cloud-scoped root, not a collection URL. Reads append "/delivery-notes",
        /// while uploads go to the separate "/delivery-note-uploads" endpoint.
        /// </summary>
        private readonly string _cloudBase;

        public DeliveryNoteService(HttpClient httpClient, string cloudBase)
            : base(httpClient) => _cloudBase = cloudBase;

        /// <summary>
        /// Retrieves a delivery note by identifier.
        /// </summary>
        public Task<DeliveryNote?> GetAsync(long id, CancellationToken ct = default)
            => GetAsync<DeliveryNote>($"{_cloudBase}/delivery-notes/{id}", ct);

        /// <summary>
        /// Retrieves a paginated list of delivery notes.
        /// </summary>
        public Task<ResultPage<DeliveryNote>> GetPageAsync(int page = 1, int limit = 100, string? filter = null, string? sort = null, CancellationToken ct = default)
            => GetPageAsync<DeliveryNote>($"{_cloudBase}/delivery-notes", page, limit, filter, sort, null, ct);

        /// <summary>
        /// Retrieves all delivery notes.
        /// </summary>
        public Task<List<DeliveryNote>> GetAllAsync(string? filter = null, string? sort = null, CancellationToken ct = default)
            => GetAllAsync<DeliveryNote>($"{_cloudBase}/delivery-notes", filter, sort, null, ct);

        /// <summary>
        /// Uploads a delivery note file stream with JSON metadata.
        /// </summary>
        public async Task<DeliveryNote> UploadAsync(Stream fileStream, string fileName, string jsonData, CancellationToken ct = default)
        {
            // Disposing the multipart content also disposes the parts added to it, including the
            // StreamContent. As a result, the caller's fileStream is closed when this method
            // returns.
            using var content = new MultipartFormDataContent();
            // The part name "file" and the file name are what the upload endpoint receives as the
            // file field. The stream is read from its current position.
            content.Add(new StreamContent((fileStream)), "file", fileName);
            // jsonData is sent unchanged as the "data" part, so it must already be valid JSON for
            // the delivery note metadata.
            var stringContent = new StringContent(jsonData, Encoding.UTF8, "application/json");
            content.Add(stringContent, "data");
            var response = await HttpClient.PostAsync($"{_cloudBase}/delivery-note-uploads", content, ct);
            // The body is read before the status check so that the server's error text can be
            // carried in the exception.
            var responseContent = await response.Content.ReadAsStringAsync(ct);
            // Any non-success status turns into a DotykackaException carrying the numeric status
            // code and the raw response body.
            if (!response.IsSuccessStatusCode) throw new DotykackaException((int)response.StatusCode, responseContent, $"Delivery note upload failed: {response.StatusCode}");
            // A body that deserializes to null, for example the literal "null", raises an
            // exception with status code 0. This method never returns null.
            return JsonSerializer.Deserialize<DeliveryNote>(responseContent, DotykackaServiceBase.JsonOptions) ?? throw new DotykackaException(0, null, "Null delivery note upload response");
        }
    }
}
