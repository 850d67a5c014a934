/*
 * Wraps the OAuth 2.0 authorization-code flow using IdentityModel: it builds the authorize URL the
 * user visits, exchanges the returned code for tokens, and later renews them with the refresh
 * token. The token methods each create and dispose their own HttpClient, may add a bearer header,
 * and turn any error response into an exception carrying the error text.
 */
using System.Net.Http;
using System.Threading.Tasks;
using IdentityModel.Client;

namespace Alvilia.Komunikace;

public static class OAuth
{
    /// <summary>
    /// Completes synchronously; it only formats a URL with response type code and makes no request.
    /// </summary>
    public static async Task<string> GetCodeRequest(
        string requestUri,
        string redirectUri,
        string clientId,
        string scope,
        string state,
        string nonce = null!
    )
    {
        var authorizeUrl = new RequestUrl(requestUri);
        return authorizeUrl.CreateAuthorizeUrl
        (
            clientId: clientId, responseType: "code", scope: scope,
            redirectUri: redirectUri,
            state: state,
            nonce: nonce
        );
    }

    public static async Task<TokenResponse> GetRefreshToken
    (
        string requestUri,
        string requestToken,
        string code,
        string redirectUri,
        string clientId,
        string clientSecret
    )
    {
        var request = new AuthorizationCodeTokenRequest
        {
            Address = requestUri,
            ClientId = clientId,
            ClientSecret = clientSecret,
            Code = code,
            RedirectUri = redirectUri,
            GrantType = "authorization_code"
        };
        using var client = new HttpClient();
        // The bearer header is sent only when requestToken is non-empty; otherwise the request
        // relies on the client id and secret.
        if (!string.IsNullOrEmpty(requestToken))
        {
            client.DefaultRequestHeaders.Authorization = new("Bearer", requestToken);
        }

        var response = await client.RequestAuthorizationCodeTokenAsync(request);
        // A failed exchange throws a plain Exception whose message is the error text, so callers
        // never receive an error TokenResponse.
        if (response.IsError)
        {
            throw new(response.Error);
        }

        return response;
    }

    public static async Task<TokenResponse> RefreshAccessToken
    (
        string requestUri,
        string requestToken,
        string refreshToken,
        string clientId,
        string clientSecret
    )
    {
        var request = new RefreshTokenRequest
        {
            Address = requestUri,
            ClientId = clientId,
            ClientSecret = clientSecret,
            RefreshToken = refreshToken
        };
        using var client = new HttpClient();
        if (!string.IsNullOrEmpty(requestToken))
        {
            client.DefaultRequestHeaders.Authorization = new("Bearer", requestToken);
        }

        var response = await client.RequestRefreshTokenAsync(request);
        if (response.IsError)
        {
            throw new(response.Error);
        }

        return response;
    }
}
