using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Dotykacka;

/// <summary>
/// Puts the cloud's access token on every API request. A 401 answer drops the cached token, so
/// the next request signs in again.
/// </summary>
public sealed class AuthorizingHandler : DelegatingHandler
{
    private readonly AccessTokenProvider _tokenProvider;

    public AuthorizingHandler(AccessTokenProvider tokenProvider)
    {
        _tokenProvider = tokenProvider;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var token = await _tokenProvider.GetTokenAsync(cancellationToken);
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

        var response = await base.SendAsync(request, cancellationToken);
        if (response.StatusCode == HttpStatusCode.Unauthorized)
            _tokenProvider.InvalidateToken();
        return response;
    }
}
