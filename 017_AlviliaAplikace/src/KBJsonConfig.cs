/*
 * Holds settings for one API in two sections, Production and Sandbox, and converts them to and
 * from JSON. Environment picks the section that Active returns, and every flat property forwards
 * to it, so reading any of them can rewrite Environment. Deserialize parses the sectioned JSON and
 * then fills blanks in the active section from top-level keys; FromProvider and FromConnection
 * build on it. Serialize normalizes first, so written JSON always has a recognised Environment.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// JSON konfigurace KB API.
    /// Pokud RegistrationApiKey chybí, použije se OAuthApiKey.
    /// Production je výchozí prostředí; Sandbox se bere ze sekce Sandbox.
    /// </summary>
    public sealed class KBJsonConfig
    {
        /// <summary>
        /// Case-insensitive binding accepts keys such as "environment"; null members are left out
        /// of the output, which is how the keys cleared in CreateConnectionSnapshot disappear from
        /// its JSON.
        /// </summary>
        private static readonly JsonSerializerOptions SerializerOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            WriteIndented = true
        };

        /// <summary>
        /// Accepts "production" or "sandbox" in any case, with surrounding spaces. Any other value
        /// is replaced by a guess from the URLs on the next Normalize or read of Active.
        /// </summary>
        public string Environment { get; set; }
        /// <summary>
        /// Starts non-null, but JSON holding "Production": null assigns null, so members that read
        /// a section call EnsureEnvironments first.
        /// </summary>
        public KBEnvironmentConfig Production { get; set; } = new KBEnvironmentConfig();
        public KBEnvironmentConfig Sandbox { get; set; } = new KBEnvironmentConfig();

        /// <summary>
        /// A top-level key with one of these forwarding names is not bound here; Deserialize reads
        /// it through LegacyKBJsonConfig. Setting one writes into whichever section Active selects
        /// at that moment.
        /// </summary>
        [JsonIgnore]
        public string RegistrationApiKey { get => Active.RegistrationApiKey; set => Active.RegistrationApiKey = value; }

        [JsonIgnore]
        public string OAuthApiKey { get => Active.OAuthApiKey; set => Active.OAuthApiKey = value; }

        [JsonIgnore]
        public string DataApiKey { get => Active.DataApiKey; set => Active.DataApiKey = value; }

        [JsonIgnore]
        public string AuthorizationUrl { get => Active.AuthorizationUrl; set => Active.AuthorizationUrl = value; }

        [JsonIgnore]
        public string TokenUrl { get => Active.TokenUrl; set => Active.TokenUrl = value; }

        [JsonIgnore]
        public string ApiBaseUrl { get => Active.ApiBaseUrl; set => Active.ApiBaseUrl = value; }

        [JsonIgnore]
        public string RedirectUri { get => Active.RedirectUri; set => Active.RedirectUri = value; }

        [JsonIgnore]
        public string Scopes { get => Active.Scopes; set => Active.Scopes = value; }

        [JsonIgnore]
        public string GrantTypes { get => Active.GrantTypes; set => Active.GrantTypes = value; }

        [JsonIgnore]
        public string ResponseType { get => Active.ResponseType; set => Active.ResponseType = value; }

        [JsonIgnore]
        public string SoftwareId { get => Active.SoftwareId; set => Active.SoftwareId = value; }

        [JsonIgnore]
        public string SoftwareStatement { get => Active.SoftwareStatement; set => Active.SoftwareStatement = value; }

        [JsonIgnore]
        public string RegistrationUrl { get => Active.RegistrationUrl; set => Active.RegistrationUrl = value; }

        [JsonIgnore]
        public KBEnvironmentConfig Active
        {
            get
            {
                EnsureEnvironments();
                // A read stores the inferred value: Environment "test" with a Sandbox.TokenUrl
                // containing "Sandbox" becomes "sandbox" and returns Sandbox.
                if (!IsProduction(Environment) && !IsSandbox(Environment))
                    Environment = InferEnvironment();
                return GetEnvironment(Environment);
            }
        }

        /// <summary>
        /// Null, blank or unrecognised text yields Sandbox here, with no inference and no change to
        /// Environment, unlike Active.
        /// </summary>
        public KBEnvironmentConfig GetEnvironment(string environment)
        {
            EnsureEnvironments();
            return IsProduction(environment) ? Production : Sandbox;
        }

        public string Serialize()
        {
            Normalize();
            return JsonSerializer.Serialize(this, SerializerOptions);
        }

        /// <summary>
        /// The snapshot carries only a copy of the active section; the other stays a fresh empty
        /// object, which the closing Serialize fills with just the ResponseType and GrantTypes
        /// defaults.
        /// </summary>
        public string CreateConnectionSnapshot()
        {
            Normalize();

            var snapshot = new KBJsonConfig
            {
                Environment = Environment,
            };
            // Clone copies string references, and strings cannot change in place, so clearing
            // fields on the copy leaves this object untouched.
            if (IsProduction(Environment))
                snapshot.Production = Active.Clone();
            else
                snapshot.Sandbox = Active.Clone();

            snapshot.Active.RegistrationApiKey = null;
            snapshot.Active.OAuthApiKey = null;
            snapshot.Active.DataApiKey = null;
            snapshot.Active.SoftwareStatement = null;
            snapshot.Active.RedirectUri = GetOAuthCallbackUri();
            return snapshot.Serialize();
        }

        public string GetOAuthCallbackUri()
        {
            return BuildCallbackUri("/api/integrations/oauth/callback");
        }

        public string GetRegistrationCallbackUri()
        {
            return BuildCallbackUri("/api/integrations/oauth/register/callback");
        }

        /// <summary>
        /// Trims spaces and trailing slashes, then strips one case-insensitive "/access_token"
        /// suffix and the slashes before it: " x/oauth//Access_Token/ " gives "x/oauth". Null stays
        /// null.
        /// </summary>
        public static string NormalizeTokenBaseUrl(string tokenUrl)
        {
            var normalized = tokenUrl?.Trim().TrimEnd('/');
            if (normalized?.EndsWith("/access_token", StringComparison.OrdinalIgnoreCase) == true)
                normalized = normalized.Substring(0, normalized.Length - "/access_token".Length).TrimEnd('/');
            return normalized;
        }

        private string BuildCallbackUri(string callbackPath)
        {
            // RedirectUri may list several URIs separated by commas or semicolons; empty entries
            // are dropped and only the first, trimmed, is used.
            var firstUri = (RedirectUri ?? string.Empty)
                .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            var value = firstUri.Length > 0 ? firstUri[0].Trim() : string.Empty;

            // A value that is not absolute, including the empty string when RedirectUri is blank,
            // comes back unchanged without the callback path; Authority includes the port only
            // when it is not the scheme's default.
            if (!Uri.TryCreate(value, UriKind.Absolute, out var uri))
                return value;

            return uri.Scheme + "://" + uri.Authority + callbackPath;
        }

        public static KBJsonConfig Deserialize(string json)
        {
            return Deserialize(json, true, null);
        }

        private static KBJsonConfig Deserialize(string json, bool applyDefaults, string environment)
        {
            // With defaults, blank input yields Environment "production", since no empty URL
            // contains "sandbox".
            if (string.IsNullOrWhiteSpace(json))
                return applyDefaults ? new KBJsonConfig().Normalize() : new KBJsonConfig();

            // The same text is parsed twice, also into the flat legacy shape to catch top-level
            // keys. A JSON literal null gives a fresh config here and a null legacy object, which
            // the ?. reads below tolerate.
            var result = JsonSerializer.Deserialize<KBJsonConfig>(json, SerializerOptions) ?? new KBJsonConfig();
            var legacy = JsonSerializer.Deserialize<LegacyKBJsonConfig>(json, SerializerOptions);
            result.Environment = FirstNonEmpty(environment, result.Environment);
            // Reading Active creates missing sections and settles Environment, which decides the
            // section that receives the legacy values.
            var active = result.Active;
            // A section value that is not blank wins; otherwise the top-level value is taken, only
            // into the active section.
            active.RegistrationApiKey = FirstNonEmpty(active.RegistrationApiKey, legacy?.RegistrationApiKey);
            active.OAuthApiKey = FirstNonEmpty(active.OAuthApiKey, legacy?.OAuthApiKey);
            active.DataApiKey = FirstNonEmpty(active.DataApiKey, legacy?.DataApiKey);
            active.AuthorizationUrl = FirstNonEmpty(active.AuthorizationUrl, legacy?.AuthorizationUrl);
            active.TokenUrl = FirstNonEmpty(active.TokenUrl, legacy?.TokenUrl);
            active.ApiBaseUrl = FirstNonEmpty(active.ApiBaseUrl, legacy?.ApiBaseUrl);
            active.RedirectUri = FirstNonEmpty(active.RedirectUri, legacy?.RedirectUri);
            active.Scopes = FirstNonEmpty(active.Scopes, legacy?.Scopes);
            active.GrantTypes = FirstNonEmpty(active.GrantTypes, legacy?.GrantTypes);
            active.ResponseType = FirstNonEmpty(active.ResponseType, legacy?.ResponseType);
            active.SoftwareId = FirstNonEmpty(active.SoftwareId, legacy?.SoftwareId);
            active.SoftwareStatement = FirstNonEmpty(active.SoftwareStatement, legacy?.SoftwareStatement);
            active.RegistrationUrl = FirstNonEmpty(active.RegistrationUrl, legacy?.RegistrationUrl);
            // Defaults are applied after the merge, so a RegistrationApiKey still blank can take a
            // legacy OAuthApiKey.
            if (applyDefaults)
                result.Normalize();

            return result;
        }

        /// <summary>
        /// Defaults are held back until the end: applied first, ResponseType and GrantTypes would
        /// already be filled and the provider's values could never reach them. The environment is
        /// settled inside Deserialize from the JSON's URLs alone.
        /// </summary>
        public static KBJsonConfig FromProvider(IntegrationProvider provider)
        {
            if (provider == null)
                throw new ArgumentNullException(nameof(provider));

            var result = Deserialize(provider.JsonConfig, false, null);
            var active = result.Active;
            active.OAuthApiKey = FirstNonEmpty(active.OAuthApiKey, provider.OAuthApiKey);
            active.DataApiKey = FirstNonEmpty(active.DataApiKey, provider.DataApiKey);
            // Falls back to the provider's OAuthApiKey, not the merged one: JSON OAuthApiKey "a"
            // with provider "b" leaves OAuthApiKey "a" but RegistrationApiKey "b".
            active.RegistrationApiKey = FirstNonEmpty(active.RegistrationApiKey, provider.OAuthApiKey);
            active.ApiBaseUrl = FirstNonEmpty(active.ApiBaseUrl, provider.ApiBaseUrl);
            active.AuthorizationUrl = FirstNonEmpty(active.AuthorizationUrl, provider.AuthorizationEndpoint);
            active.TokenUrl = FirstNonEmpty(active.TokenUrl, provider.TokenEndpoint);
            active.RedirectUri = FirstNonEmpty(active.RedirectUri, provider.RedirectUri);
            active.Scopes = FirstNonEmpty(active.Scopes, provider.Scopes);
            active.GrantTypes = FirstNonEmpty(active.GrantTypes, provider.GrantTypes);
            active.ResponseType = FirstNonEmpty(active.ResponseType, provider.ResponseType, "code");
            active.SoftwareStatement = FirstNonEmpty(active.SoftwareStatement, provider.SoftwareStatement);
            result.Normalize();

            return result;
        }

        public static KBJsonConfig FromConnection(IntegrationConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));

            // Passing the connection's environment makes the legacy top-level values land in that
            // environment's section.
            var result = Deserialize(connection.JsonConfig, true, connection.Environment);
            result.Environment = FirstNonEmpty(connection.Environment, result.Environment);
            result.Normalize();
            return result;
        }

        /// <summary>
        /// Same environment rule as Active, then defaults for both sections, not only the active
        /// one.
        /// </summary>
        private KBJsonConfig Normalize()
        {
            EnsureEnvironments();
            if (!IsProduction(Environment) && !IsSandbox(Environment))
                Environment = InferEnvironment();

            Production.Normalize();
            Sandbox.Normalize();
            return this;
        }

        private void EnsureEnvironments()
        {
            if (Production == null)
                Production = new KBEnvironmentConfig();
            if (Sandbox == null)
                Sandbox = new KBEnvironmentConfig();
        }

        /// <summary>
        /// Null URLs interpolate as empty; "sandbox" found anywhere, in any case, even inside a
        /// Production URL, gives "sandbox".
        /// </summary>
        private string InferEnvironment()
        {
            var combined = $"{Production.AuthorizationUrl} {Production.TokenUrl} {Production.ApiBaseUrl} {Sandbox.AuthorizationUrl} {Sandbox.TokenUrl} {Sandbox.ApiBaseUrl}";
            return combined.IndexOf("sandbox", StringComparison.OrdinalIgnoreCase) >= 0
                ? "sandbox"
                : "production";
        }

        private static bool IsProduction(string value)
        {
            return string.Equals(value?.Trim(), "production", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsSandbox(string value)
        {
            return string.Equals(value?.Trim(), "sandbox", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The winning value is returned untrimmed: (" ", null, "code") gives "code"; all blank
        /// gives null.
        /// </summary>
        internal static string FirstNonEmpty(params string[] values)
        {
            foreach (var value in values)
            {
                if (!string.IsNullOrWhiteSpace(value))
                    return value;
            }
            return null;
        }

        /// <summary>
        /// Mirrors the section members at the top level, where KBJsonConfig ignores these names, so
        /// Deserialize can read them from the same JSON.
        /// </summary>
        private sealed class LegacyKBJsonConfig
        {
            public string RegistrationApiKey { get; set; }
            public string OAuthApiKey { get; set; }
            public string DataApiKey { get; set; }
            public string AuthorizationUrl { get; set; }
            public string TokenUrl { get; set; }
            public string ApiBaseUrl { get; set; }
            public string RedirectUri { get; set; }
            public string Scopes { get; set; }
            public string GrantTypes { get; set; }
            public string ResponseType { get; set; }
            public string SoftwareId { get; set; }
            public string SoftwareStatement { get; set; }
            public string RegistrationUrl { get; set; }
        }
    }

    public sealed class KBEnvironmentConfig
    {
        public string RegistrationApiKey { get; set; }
        public string OAuthApiKey { get; set; }
        public string DataApiKey { get; set; }
        public string AuthorizationUrl { get; set; }
        public string TokenUrl { get; set; }
        public string ApiBaseUrl { get; set; }
        public string RedirectUri { get; set; }
        public string Scopes { get; set; }
        public string GrantTypes { get; set; }
        public string ResponseType { get; set; }
        public string SoftwareId { get; set; }
        public string SoftwareStatement { get; set; }
        public string RegistrationUrl { get; set; }

        public KBEnvironmentConfig Clone()
        {
            return (KBEnvironmentConfig)MemberwiseClone();
        }

        /// <summary>
        /// Whitespace counts as missing, so GrantTypes " " becomes "authorization_code".
        /// </summary>
        internal void Normalize()
        {
            RegistrationApiKey = KBJsonConfig.FirstNonEmpty(RegistrationApiKey, OAuthApiKey);
            ResponseType = KBJsonConfig.FirstNonEmpty(ResponseType, "code");
            GrantTypes = KBJsonConfig.FirstNonEmpty(GrantTypes, "authorization_code");
        }
    }
}
