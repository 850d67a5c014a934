/*
 * Every verb, synchronous or not, goes through SendAsync. SendAsync builds the URL, copies the
 * headers, serializes the body, applies the configured timeout, then reads the whole reply and
 * parses it only on success. A transport error or a timeout does not throw; it comes back as a
 * status-0 response whose ErrorText is the exception message. An HTTP error comes back as a normal
 * response carrying the reason phrase, and the calling API class's ExceptionFactory decides
 * whether to throw.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Alvilia.Komunikace.Core.Client
{
    /// <summary>
    /// Sends requests the API classes build.
    /// </summary>
    public interface ISynchronousClient
    {
        /// <summary>
        /// The configuration is optional; with null, ApiClient uses GlobalConfiguration.Instance
        /// for the base path, headers, user agent and timeout.
        /// </summary>
        ApiResponse<T> Get<T>(string path, RequestOptions options, IReadableConfiguration configuration = null);
        ApiResponse<T> Post<T>(string path, RequestOptions options, IReadableConfiguration configuration = null);
        ApiResponse<T> Put<T>(string path, RequestOptions options, IReadableConfiguration configuration = null);
        ApiResponse<T> Delete<T>(string path, RequestOptions options, IReadableConfiguration configuration = null);
        ApiResponse<T> Patch<T>(string path, RequestOptions options, IReadableConfiguration configuration = null);
    }

    /// <summary>
    /// Sends requests the API classes build, asynchronously.
    /// </summary>
    public interface IAsynchronousClient
    {
        Task<ApiResponse<T>> GetAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<T>> PostAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<T>> PutAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<T>> DeleteAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<T>> PatchAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// HTTP client of the generated API classes: JSON bodies through Newtonsoft.Json, the address
    /// from the configuration's base path. A failed transport gives a response with status 0.
    /// </summary>
    public class ApiClient : ISynchronousClient, IAsynchronousClient
    {
        /// <summary>
        /// Created once and reused by PatchAsync for every PATCH request.
        /// </summary>
        private static readonly HttpMethod PatchMethod = new HttpMethod("PATCH");
        private readonly string _baseUrl;
        /// <summary>
        /// One HttpClient per ApiClient, shared by all of its requests.
        /// </summary>
        private readonly HttpClient _httpClient;

        /// <summary>
        /// Used both to serialize request bodies and to deserialize replies.
        /// NullValueHandling.Ignore leaves null properties out of the JSON sent and skips JSON
        /// nulls when reading.
        /// </summary>
        public JsonSerializerSettings SerializerSettings { get; set; } = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        };

        /// <summary>
        /// Reads the global base path once, at construction; later changes to
        /// GlobalConfiguration.Instance do not change _baseUrl.
        /// </summary>
        public ApiClient() : this(GlobalConfiguration.Instance.BasePath)
        {
        }

        public ApiClient(string basePath)
        {
            // Null or empty throws, but whitespace passes.
            if (string.IsNullOrEmpty(basePath))
                throw new ArgumentException("basePath cannot be empty");
            _baseUrl = basePath;
            // The HttpClient gets no timeout of its own, so the only limit is the linked token in
            // SendAsync. With configuration.Timeout at 0 or below, a request can wait
            // indefinitely.
            _httpClient = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        }

        /// <summary>
        /// Blocks on the async path with GetAwaiter().GetResult(), so exceptions arrive unwrapped
        /// rather than as AggregateException. No token is passed, so only the configured timeout
        /// can end the call early.
        /// </summary>
        public ApiResponse<T> Get<T>(string path, RequestOptions options, IReadableConfiguration configuration = null) => GetAsync<T>(path, options, configuration).GetAwaiter().GetResult();
        public ApiResponse<T> Post<T>(string path, RequestOptions options, IReadableConfiguration configuration = null) => PostAsync<T>(path, options, configuration).GetAwaiter().GetResult();
        public ApiResponse<T> Put<T>(string path, RequestOptions options, IReadableConfiguration configuration = null) => PutAsync<T>(path, options, configuration).GetAwaiter().GetResult();
        public ApiResponse<T> Delete<T>(string path, RequestOptions options, IReadableConfiguration configuration = null) => DeleteAsync<T>(path, options, configuration).GetAwaiter().GetResult();
        public ApiResponse<T> Patch<T>(string path, RequestOptions options, IReadableConfiguration configuration = null) => PatchAsync<T>(path, options, configuration).GetAwaiter().GetResult();

        public Task<ApiResponse<T>> GetAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default) => SendAsync<T>(HttpMethod.Get, path, options, configuration, cancellationToken);
        public Task<ApiResponse<T>> PostAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default) => SendAsync<T>(HttpMethod.Post, path, options, configuration, cancellationToken);
        public Task<ApiResponse<T>> PutAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default) => SendAsync<T>(HttpMethod.Put, path, options, configuration, cancellationToken);
        public Task<ApiResponse<T>> DeleteAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default) => SendAsync<T>(HttpMethod.Delete, path, options, configuration, cancellationToken);
        public Task<ApiResponse<T>> PatchAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default) => SendAsync<T>(PatchMethod, path, options, configuration, cancellationToken);

        private string BuildUrl(string path, RequestOptions options, IReadableConfiguration configuration)
        {
            // SendAsync has already replaced a null configuration, so _baseUrl is used only when
            // the configuration's BasePath is null.
            string baseUrl = (configuration?.BasePath ?? _baseUrl).TrimEnd('/');
            // Example: path "/x/{ico}" with ico "12 3" becomes "/x/12%203". A placeholder with no
            // matching parameter stays in the path as literal text.
            foreach (var parameter in options.PathParameters)
                path = path.Replace("{" + parameter.Key + "}", Uri.EscapeDataString(parameter.Value ?? string.Empty));

            var url = new StringBuilder(baseUrl).Append(path);
            // If the path already has a query string, the first parameter is joined with '&'
            // instead of '?'.
            char separator = path.Contains("?") ? '&' : '?';
            foreach (var parameter in options.QueryParameters)
            {
                // Each value of a parameter is added as its own pair, so {"a": ["1","2"]} gives
                // "?a=1&a=2".
                foreach (var value in parameter.Value)
                {
                    url.Append(separator).Append(Uri.EscapeDataString(parameter.Key)).Append('=').Append(Uri.EscapeDataString(value ?? string.Empty));
                    separator = '&';
                }
            }
            return url.ToString();
        }

        private async Task<ApiResponse<T>> SendAsync<T>(HttpMethod method, string path, RequestOptions options, IReadableConfiguration configuration, CancellationToken cancellationToken)
        {
            configuration = configuration ?? GlobalConfiguration.Instance;
            using (var request = new HttpRequestMessage(method, BuildUrl(path, options, configuration)))
            {
                string contentType = "application/json";
                // Configuration headers are added before per-call headers. TryAddWithoutValidation
                // appends, so a name present in both is sent with both values.
                foreach (var header in configuration.DefaultHeaders)
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                foreach (var header in options.HeaderParameters)
                {
                    // Content-Type cannot be set as a request header in HttpClient, so it is kept
                    // for the body instead, matched case-insensitively. An empty value list keeps
                    // application/json, and without a body the value is dropped.
                    if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        contentType = header.Value.FirstOrDefault() ?? contentType;
                    else
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                // This is also appended, so a User-Agent entry in DefaultHeaders yields two
                // values.
                if (!string.IsNullOrEmpty(configuration.UserAgent))
                    request.Headers.TryAddWithoutValidation("User-Agent", configuration.UserAgent);

                if (options.Data != null)
                {
                    HttpContent content;
                    // Bytes and streams are sent as they are. A string is sent raw only when the
                    // content type is not JSON. Anything else is JSON-serialized, so the string
                    // abc under application/json is sent as "abc" with the quotes.
                    if (options.Data is byte[] bytes)
                        content = new ByteArrayContent(bytes);
                    else if (options.Data is Stream stream)
                        content = new StreamContent(stream);
                    else if (options.Data is string text && !ClientUtils.IsJsonMime(contentType))
                        content = new StringContent(text, Encoding.UTF8);
                    else
                        content = new StringContent(JsonConvert.SerializeObject(options.Data, SerializerSettings), Encoding.UTF8);
                    // StringContent adds its own text/plain header; removing it first means the
                    // chosen content type replaces it rather than joining it.
                    content.Headers.Remove("Content-Type");
                    content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    request.Content = content;
                }

                // Links the caller's token with the timeout. CancelAfter takes milliseconds, so
                // the default 100000 cancels after 100 seconds.
                using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
                {
                    if (configuration.Timeout > 0)
                        timeout.CancelAfter(configuration.Timeout);
                    HttpResponseMessage response;
                    try
                    {
                        response = await _httpClient.SendAsync(request, timeout.Token).ConfigureAwait(false);
                    }
                    catch (Exception ex) when (ex is HttpRequestException || (ex is OperationCanceledException && !cancellationToken.IsCancellationRequested))
                    {
                        // Status 0 with empty headers and null raw content;
                        // DefaultExceptionFactory turns it into an ApiException carrying this
                        // ErrorText.
                        return new ApiResponse<T>(0, new Multimap<string, string>(), default(T), null) { ErrorText = ex.Message };
                    }

                    using (response)
                    {
                        // Response headers and content headers go into one case-insensitive map,
                        // so a lookup for "content-type" finds Content-Type.
                        var headers = new Multimap<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (var header in response.Headers)
                            headers.Add(header.Key, header.Value.ToList());
                        if (response.Content != null)
                            foreach (var header in response.Content.Headers)
                                headers.Add(header.Key, header.Value.ToList());

                        // The whole body is buffered in memory, error bodies included, and decoded
                        // as UTF-8 whatever charset the reply declares.
                        byte[] body = response.Content == null ? new byte[0] : await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        string raw = Encoding.UTF8.GetString(body);
                        T data = default(T);
                        // Only success statuses are parsed. For an error, Data stays default and
                        // the body is available only through RawContent.
                        if (response.IsSuccessStatusCode)
                        {
                            // byte[], Stream (a new MemoryStream over the body, owned by the
                            // caller) and string skip JSON. A blank body, such as a 204 reply,
                            // leaves Data at default. A JSON parse error is not caught and
                            // propagates.
                            if (typeof(T) == typeof(byte[]))
                                data = (T)(object)body;
                            else if (typeof(T) == typeof(Stream))
                                data = (T)(object)new MemoryStream(body);
                            else if (typeof(T) == typeof(string))
                                data = (T)(object)raw;
                            else if (!string.IsNullOrWhiteSpace(raw))
                                data = JsonConvert.DeserializeObject<T>(raw, SerializerSettings);
                        }
                        // ErrorText is the reason phrase only for non-success statuses; a success
                        // leaves it null.
                        return new ApiResponse<T>(response.StatusCode, headers, data, raw)
                        {
                            ErrorText = response.IsSuccessStatusCode ? null : response.ReasonPhrase
                        };
                    }
                }
            }
        }
    }
}
