using System.Collections.Generic;
using Newtonsoft.Json;

namespace Alvilia.Aplikace;

/// <summary>
/// Maps both the registration request and the server's reply onto the standard JSON names; any
/// property the JSON lacks keeps its default, so null for the nullable ones.
/// </summary>
public class ClientRegistrationDto
{
    // Požadavky na registraci klienta
    [JsonProperty("application_type")]
    public string? ApplicationType { get; set; } // Typ aplikace (např. "web", "native")

    [JsonProperty("redirect_uris")]
    public List<string>? RedirectUris { get; set; } // Přesměrovací URI

    [JsonProperty("client_name")]
    public string? ClientName { get; set; } // Název klienta

    /// <summary>
    /// The '#' suffix follows the language-tagged field name form, so the key must stay exactly as
    /// written to match.
    /// </summary>
    [JsonProperty("client_name#en-US")]
    public string? ClientNameEnUS { get; set; }

    [JsonProperty("logo_uri")]
    public string? LogoUri { get; set; } // URI loga klienta

    [JsonProperty("policy_uri")]
    public string? PolicyUri { get; set; } // URI zásad

    [JsonProperty("tos_uri")]
    public string? TosUri { get; set; } // URI podmínek služby

    [JsonProperty("contact")]
    public string? Contact { get; set; }

    [JsonProperty("contacts")]
    public List<string>? Contacts { get; set; }

    [JsonProperty("scopes")]
    public List<string>? Scopes { get; set; } // Rozsahy

    [JsonProperty("scope")]
    public string? Scope { get; set; } // Rozsah (jednoduchý řetězec)

    [JsonProperty("response_types")]
    public List<string>? ResponseTypes { get; set; } // Pole ["code"]

    [JsonProperty("response_type")]
    public string? ResponseType { get; set; }

    [JsonProperty("grant_types")]
    public List<string>? GrantTypes { get; set; } // Typy grantů (např. "authorization_code", "client_credentials")

    [JsonProperty("subject_type")]
    public string? SubjectType { get; set; }

    [JsonProperty("token_endpoint_auth_method")]
    public string? TokenEndpointAuthMethod { get; set; } // Metoda autentizace u token endpointu

		/// <summary>
		/// A non-nullable bool, so an absent field reads as false and is always written out, never
		/// omitted.
		/// </summary>
		[JsonProperty("require_auth_time")]        
		public bool RequireAuthTime { get; set; }


		[JsonProperty("bin")]
    public string? Bin { get; set; } // Indentifikace národního klienta

    // Zobrazení registrace klienta
    [JsonProperty("client_id")]
    public string? ClientId { get; set; } // Identifikátor klienta

    /// <summary>
    /// Holds the secret returned by the server alongside the request fields.
    /// </summary>
    [JsonProperty("client_secret")]
    public string? ClientSecret { get; set; } // Tajný klíč klienta

    [JsonProperty("api_key")]
    public string? ApiKey { get; set; }

    [JsonProperty("registration_client_uri")]
    public string? RegistrationClientUri { get; set; } // URI pro registraci klienta

    /// <summary>
    /// Non-nullable long: if the reply omits it, the value stays 0, not null, so 0 cannot be told
    /// apart from an issue time at the Unix epoch.
    /// </summary>
    [JsonProperty("client_id_issued_at")]
    public long ClientIdIssuedAt { get; set; } // Čas vydání identifikátoru klienta (Unix timestamp)

    [JsonProperty("state")]
    public string? State { get; set; }
}
