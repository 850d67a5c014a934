/*
 * Gets an access token for the API by posting the refresh token and cloud ID to signin/token, then
 * caches it until 30 seconds before the expiry read from the token's exp claim. Fresh tokens are
 * returned without waiting, and a semaphore lets only one caller fetch a new token at a time.
 * InvalidateToken clears the cache, so the next GetTokenAsync call fetches again. A failed sign-in
 * becomes a DotykackaException carrying the status code, the raw body and a message built from the
 * error JSON.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dotykacka;

public sealed class AccessTokenProvider
{
    /// <summary>
    /// Case-insensitive matching lets response properties bind whatever casing the server uses. The
    /// same options serialize the request body and parse error replies.
    /// </summary>
    private static readonly JsonSerializerOptions _jsonOptions = new() { PropertyNameCaseInsensitive = true };

    private readonly HttpClient _authHttpClient;
    private readonly string _refreshToken;
    private readonly long _cloudId;
    /// <summary>
    /// With a capacity of one, at most one token request runs at a time.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new(1, 1);
    private string? _cachedToken;
    /// <summary>
    /// MinValue makes the first expiry check fail, so the first call always fetches a token.
    /// </summary>
    private DateTimeOffset _tokenExpiry = DateTimeOffset.MinValue;

    public AccessTokenProvider(HttpClient authHttpClient, string refreshToken, long cloudId)
    {
        _authHttpClient = authHttpClient;
        _refreshToken = refreshToken;
        _cloudId = cloudId;
    }

    public async Task<string> GetTokenAsync(CancellationToken cancellationToken = default)
    {
        // This fast path takes no lock. A token whose exp is T is reused only while the current
        // time is before T minus 30 seconds.
        if (_cachedToken is not null && DateTimeOffset.UtcNow < _tokenExpiry.AddSeconds(-30))
            return _cachedToken;

        await _semaphore.WaitAsync(cancellationToken);
        try
        {
            // The check runs again after the wait, so callers queued behind a refresh reuse its
            // token instead of each posting again.
            if (_cachedToken is not null && DateTimeOffset.UtcNow < _tokenExpiry.AddSeconds(-30))
                return _cachedToken;

            using var request = new HttpRequestMessage(HttpMethod.Post, "signin/token");
            // The refresh token goes in the Authorization header under the User scheme, and the
            // JSON body carries the cloud ID.
            request.Headers.TryAddWithoutValidation("Authorization", $"User {_refreshToken}");
            request.Content = JsonContent.Create(new CloudIdWrapper(_cloudId), options: _jsonOptions);

            using var response = await _authHttpClient.SendAsync(request, cancellationToken);
            // The body is read before the status check so a failure can include it in the
            // exception.
            var body = await response.Content.ReadAsStringAsync(cancellationToken);

            if (!response.IsSuccessStatusCode)
                throw CreateAuthenticationException(response, body);

            var result = JsonSerializer.Deserialize<AccessTokenResponse>(body, _jsonOptions)
                         ?? throw new DotykackaException(0, null, "Authentication response was null");

            _cachedToken = result.Token
                ?? throw new DotykackaException(0, null, "accessToken was null in response");

            _tokenExpiry = ParseJwtExpiry(_cachedToken);

            return _cachedToken;
        }
        finally
        {
            // The semaphore is released in finally, so a thrown exception or a cancellation does
            // not block later callers.
            _semaphore.Release();
        }
    }

    /// <summary>
    /// Only the token is cleared, and the next GetTokenAsync sees null and fetches a new one under
    /// the lock.
    /// </summary>
    public void InvalidateToken()
    {
        _cachedToken = null;
    }

    private static DotykackaException CreateAuthenticationException(HttpResponseMessage response, string body)
    {
        var reasonPhrase = response.ReasonPhrase ?? response.StatusCode.ToString();
        var message = $"Přihlášení k Dotykačce selhalo (HTTP {(int)response.StatusCode} {reasonPhrase}).";

        // If the body is not valid JSON, its text stays out of the short message but still goes
        // into the detail text and ResponseBody.
        if (!string.IsNullOrWhiteSpace(body))
        {
            try
            {
                var errorResponse = JsonSerializer.Deserialize<AuthenticationErrorResponse>(body, _jsonOptions);
                if (!string.IsNullOrWhiteSpace(errorResponse?.Reason))
                    message += $" Důvod: {errorResponse.Reason}.";

                if (!string.IsNullOrWhiteSpace(errorResponse?.Message))
                    message += $" {errorResponse.Message}";
            }
            catch (JsonException)
            {
            }
        }

        var detailMessage = string.IsNullOrWhiteSpace(body)
            ? message
            : $"{message}{Environment.NewLine}Telo odpovedi: {body}";

        return new DotykackaException((int)response.StatusCode, body, message, detailMessage);
    }

    private sealed class AuthenticationErrorResponse
    {
        public string? Reason { get; set; }
        public string? Message { get; set; }
    }

    /// <summary>
    /// Takes the second dot-separated part, converts base64url to base64 and reads exp as Unix
    /// seconds. Any failure or missing exp gives one hour from now.
    /// </summary>
    private static DateTimeOffset ParseJwtExpiry(string jwt)
    {
        try
        {
            var parts = jwt.Split('.');
            if (parts.Length < 2)
                return DateTimeOffset.UtcNow.AddHours(1);

            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            // Pads to a multiple of four, for example length 10 gets (4 - 2) % 4 = 2 '=' and
            // length 12 gets 0.
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            using var json = JsonDocument.Parse(Convert.FromBase64String(payload));
            if (json.RootElement.TryGetProperty("exp", out var expElement) &&
                expElement.TryGetInt64(out var exp))
            {
                return DateTimeOffset.FromUnixTimeSeconds(exp);
            }
        }
        catch { }

        return DateTimeOffset.UtcNow.AddHours(1);
    }
}
