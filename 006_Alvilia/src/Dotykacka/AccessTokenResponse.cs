/*
 * Holds the access token read from the accessToken field of a JSON response.
 */
using System.Text.Json.Serialization;

namespace Dotykacka;

public class AccessTokenResponse
{
	[JsonPropertyName("accessToken")]
	public string? Token { get; set; }
}
