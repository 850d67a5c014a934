/*
 * Runs one bank's integration from the desktop side: it registers the application with the bank,
 * signs a user in through the browser, fetches tokens, accounts and transaction history, and also
 * runs statement imports for Fio_XML accounts. Registration goes in stages. Provider and
 * connection settings come from the database, and the integration server returns a software
 * statement. The bank's registration page then opens in the browser with a JSON request carrying a
 * fresh random 32-byte key, and the code polls the server until it reports an outcome. Login is
 * similar: a pending state is registered on the server before the authorization page opens, and
 * the same state value travels in both calls. Redirect URIs for registration are always rebuilt
 * from the origin of the first configured address, and every data call uses one configuration
 * builder that attaches the API key and access token.
 */
using BalikoBot;
using Alvilia.Aplikace.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Alvilia.Komunikace;
using Alvilia.Komunikace.Core.KB.KB04;
using Alvilia.Komunikace.Core.KB.KB04.Model;
using Alvilia.Komunikace.Core.KB.KB05;
using Alvilia.Komunikace.Core.KB.KB05.Api;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.KB.KB05.Model;
using Torravio.Framework;
using Alvilia.Komunikace.Core.KB;
using Torravio.Model;

namespace Alvilia.Aplikace
{
    public static class BankaKB
    {
        /// <summary>
        /// Forwards to BankaRB.GetTransactions, so the other bank's transaction fetch can be
        /// started through this class.
        /// </summary>
        [GodFunction]
        public static async Task GetTransactionsrb()
        {
            await BankaRB.GetTransactions();
        }
        
        /// <summary>
        /// Collects every certificate from each store name in each store location, opening each
        /// store read-only; a certificate present in several stores is added once per store, with
        /// no de-duplication.
        /// </summary>
        private static List<X509Certificate2> GetAllCertificates()
        {
            var certs = new List<X509Certificate2>();

            foreach (StoreLocation loc in Enum.GetValues(typeof(StoreLocation)))
            {
                _ = Enum.GetValues(typeof(StoreName));
                foreach (StoreName name in Enum.GetValues(typeof(StoreName)))
                {
                    var store = new X509Store(name, loc);
                    store.Open(OpenFlags.ReadOnly);

                    var all = store.Certificates; // KOPIE
                    foreach (var c in all)
                    {
                        certs.Add(c);

                    }
                }
            }
            return certs;
        }

        /// <summary>
        /// Validates the configuration, derives the redirect list and requests a software statement
        /// from the production or sandbox registration endpoint, depending on config.Environment;
        /// each call gets a new correlation id. A blank key, redirect URI or software id gives
        /// ArgumentException, while a first redirect entry that isn't an absolute URI surfaces as
        /// InvalidOperationException from ParseRedirectUris.
        /// </summary>
        public static async Task<string> GenerateSoftwareStatement(KBJsonConfig config, X509Certificate2 certificate)
        {
            if (config == null)
                throw new ArgumentNullException(nameof(config));
            if (string.IsNullOrWhiteSpace(config.RegistrationApiKey))
                throw new ArgumentException("Registration API key musi byt vyplneny.", nameof(config));
            if (string.IsNullOrWhiteSpace(config.RedirectUri))
                throw new ArgumentException("Redirect URI musi byt vyplnena.", nameof(config));
            if (string.IsNullOrWhiteSpace(config.SoftwareId))
                throw new ArgumentException("Software ID musi byt vyplneno.", nameof(config));
            if (certificate == null)
                throw new ArgumentNullException(nameof(certificate));

            var correlationId = Guid.NewGuid().ToString();
            var redirectUris = ParseRedirectUris(config.RedirectUri);
            if (redirectUris.Count == 0)
                throw new ArgumentException("Redirect URI musi obsahovat alespon jednu adresu.", nameof(config));

            var registrationBackUri = GetRegistrationBackUri(redirectUris);
            // ParseRedirectUris already returns the register callback, so normally nothing is
            // added; the case-insensitive check keeps the list free of a duplicate when
            // GetRegistrationBackUri had to derive the URI.
            if (!redirectUris.Any(uri => string.Equals(uri, registrationBackUri, StringComparison.OrdinalIgnoreCase)))
                redirectUris.Add(registrationBackUri);
            // Environment is trimmed and compared case-insensitively, so " Sandbox " picks the
            // sandbox branch; null or any other value falls through to the exception.
            if (string.Equals(config.Environment?.Trim(), "production", StringComparison.OrdinalIgnoreCase))
                return await GetSoftwareStatement(config.RegistrationApiKey.Trim(), certificate, correlationId, registrationBackUri, redirectUris, config.SoftwareId.Trim());
            if (string.Equals(config.Environment?.Trim(), "sandbox", StringComparison.OrdinalIgnoreCase))
                return await GetSoftwareStatementSandbox(config.RegistrationApiKey.Trim(), certificate, correlationId, registrationBackUri, redirectUris, config.SoftwareId.Trim());

            throw new ArgumentException("Prostredi KB musi byt 'production' nebo 'sandbox'.", nameof(config));
        }

        /// <summary>
        /// Uses only the first non-blank entry of a comma- or semicolon-separated list and keeps
        /// just its scheme, host and port, dropping path and query; the result is always exactly
        /// two URIs on that origin, the OAuth callback first and the register callback second.
        /// </summary>
        private static List<string> ParseRedirectUris(string redirectUri)
        {
            var firstUri = (redirectUri ?? string.Empty)
                .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(uri => uri.Trim())
                .FirstOrDefault(uri => !string.IsNullOrWhiteSpace(uri));
            // Null or empty input leaves firstUri null, so TryCreate fails and this throws; a
            // relative first entry fails the same way, even when later entries are absolute.
            if (!Uri.TryCreate(firstUri, UriKind.Absolute, out var originUri))
                throw new InvalidOperationException($"KB: Redirect URI '{firstUri}' neni platna absolutni adresa.");

            var origin = originUri.Scheme + "://" + originUri.Authority;
            return new List<string>
            {
                origin + "/api/integrations/oauth/callback",
                origin + "/api/integrations/oauth/register/callback"
            };
        }

        /// <summary>
        /// Prefers any entry containing "/register/callback". Otherwise it rewrites the first
        /// absolute entry whose path ends in "/oauth/callback" into the matching register callback,
        /// keeping scheme, host, port and query. For ParseRedirectUris output the first branch
        /// always matches.
        /// </summary>
        private static string GetRegistrationBackUri(List<string> redirectUris)
        {
            var explicitUri = redirectUris.FirstOrDefault(uri =>
                uri.IndexOf("/register/callback", StringComparison.OrdinalIgnoreCase) >= 0);
            if (!string.IsNullOrWhiteSpace(explicitUri))
                return explicitUri;

            foreach (var uri in redirectUris)
            {
                if (!Uri.TryCreate(uri, UriKind.Absolute, out var parsed))
                    continue;
                if (parsed.AbsolutePath.EndsWith("/oauth/callback", StringComparison.OrdinalIgnoreCase))
                {
                    var builder = new UriBuilder(parsed);
                    // The suffix "/oauth/callback" is 15 characters, so a path "/a/oauth/callback"
                    // is cut to "/a" and becomes "/a/oauth/register/callback".
                    builder.Path = parsed.AbsolutePath.Substring(0, parsed.AbsolutePath.Length - "/oauth/callback".Length) + "/oauth/register/callback";
                    return builder.Uri.AbsoluteUri;
                }
            }

            // Reached only when no entry is absolute with a matching path.
            throw new InvalidOperationException("KB: Redirect URI musi obsahovat /oauth/callback nebo /oauth/register/callback.");
        }

        /// <summary>
        /// Reads the first enabled kb connection and provider and copies the guid, label and parsed
        /// config into locals. Registration then runs after the data space is disposed. Any
        /// failure, including the polling timeout, is logged and not rethrown.
        /// </summary>
        [GodFunction]
        public static async Task RegisterUser()
        {
            try
            {
                Guid? connectionGuid;
                string connectionLabel;
                KBJsonConfig config;

                using (var dp = new DatovyProstor())
                {
                    var connection = dp.Query<IntegrationConnection>()
                        .FirstOrDefault(c => c.ServiceCode == "kb" && c.IsEnabled);
                    if (connection == null)
                        throw new InvalidOperationException("Neni aktivni propojeni KB. Pridejte propojeni pres Knihu integraci.");

                    var provider = dp.Query<IntegrationProvider>()
                        .FirstOrDefault(p => p.ServiceCode == "kb" && p.IsEnabled);
                    if (provider == null)
                        throw new InvalidOperationException("Neni nakonfigurovan nebo aktivni provider pro KB.");

                    connectionGuid = connection.Guid;
                    connectionLabel = connection.ConnectionLabel;
                    config = KBJsonConfig.FromProvider(provider);
                }

                await RegisterUserAsync(connectionGuid, config, connectionLabel);
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
            }
        }

        /// <summary>
        /// Returns the trimmed IBAN of the first account of the licence owner firm with bank code
        /// 0100 and a non-empty IBAN; throws when the firm isn't set or no such account exists.
        /// </summary>
        public static string GetDefaultCompanyIban()
        {
            using (var session = SupervisorCore.GetSession())
            {
                var firmaOid = SupervisorKlasikCore.FirmaMajiteleLicence?.Oid;
                if (!firmaOid.HasValue)
                    throw new InvalidOperationException("Neni nastavena firma majitele licence.");

                var iban = session.Query<BankovniUcet>()
                    .Where(x => x.Subjekt.Oid == firmaOid.Value
                        && x.KodBanky == "0100" // KB Banka
                        && x.IBAN != null && x.IBAN != "")
                    .Select(x => x.IBAN)
                    .FirstOrDefault();

                // The query already excludes null and empty IBANs; this also rejects IBANs made
                // only of whitespace.
                if (string.IsNullOrWhiteSpace(iban))
                    throw new InvalidOperationException("Nenalezen firemni bankovni ucet KB s vyplnenym IBAN.");

                return iban.Trim();
            }
        }

        /// <summary>
        /// Loads only the enabled kb provider's configuration. Unlike RegisterUser, it doesn't
        /// require an existing connection, so connectionGuid may be null.
        /// </summary>
        public static async Task<Guid> RegisterUserAsync(Guid? connectionGuid, string connectionLabel = null)
        {
            KBJsonConfig config;
            using (var dp = new DatovyProstor())
            {
                var provider = dp.Query<IntegrationProvider>()
                    .FirstOrDefault(p => p.ServiceCode == "kb" && p.IsEnabled);
                if (provider == null)
                    throw new InvalidOperationException("Neni nakonfigurovan nebo aktivni provider pro KB.");
                config = KBJsonConfig.FromProvider(provider);
            }

            return await RegisterUserAsync(connectionGuid, config, connectionLabel);
        }

        /// <summary>
        /// Runs the whole registration handshake and returns the connection guid the server
        /// reports.
        /// </summary>
        private static async Task<Guid> RegisterUserAsync(Guid? connectionGuid, KBJsonConfig config, string connectionLabel)
        {
            if (config == null)
                throw new ArgumentNullException(nameof(config));

            // Redirect and environment are checked before any key is generated or request sent, so
            // a bad configuration fails without contacting the server.
            var redirectUris = ParseRedirectUris(config.RedirectUri);
            if (redirectUris.Count == 0)
                throw new InvalidOperationException("KB: Redirect URI neni nakonfigurovana.");
            if (!string.Equals(config.Environment?.Trim(), "production", StringComparison.OrdinalIgnoreCase)
                && !string.Equals(config.Environment?.Trim(), "sandbox", StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("KB: Prostredi musi byt 'production' nebo 'sandbox'.");

            // The 32 random bytes become a 44-character base64 string (ten 3-byte groups give 40
            // characters, and the 2-byte remainder adds 4 with one '='). This string is sent in
            // the browser request as encryption_key and, through HashHelper.Base64UrlEncode, in
            // the register query.
            var keyBytes = new byte[32];
            RandomNumberGenerator.Fill(keyBytes);
            var encryptionKey = Convert.ToBase64String(keyBytes);
            // "N" format gives 32 hex digits without hyphens; the same value goes into the
            // register call, the browser URL and every verify poll.
            var state = Guid.NewGuid().ToString("N");
            var databaseName = SupervisorCore.DatabaseName;

            // The integration server address is the origin of the first rebuilt redirect URI,
            // which is the origin of the configured redirect value.
            var integrationApiUri = new Uri(redirectUris[0]);
            var integrationApiAddress = integrationApiUri.Scheme + "://" + integrationApiUri.Authority;

            using (var httpClient = new HttpClient())
            {
                // connectionGuid is appended in hyphenated "D" format only when it has a value; a
                // null label is sent as an empty string.
                var registerUrl = integrationApiAddress
                    + $"/api/integrations/oauth/register"
                    + $"?serviceCode=kb&databaseName={Uri.EscapeDataString(databaseName)}&state={state}&encryptionKey={HashHelper.Base64UrlEncode(encryptionKey)}&connectionLabel={Uri.EscapeDataString(connectionLabel ?? string.Empty)}"
                    + (connectionGuid.HasValue ? $"&connectionGuid={connectionGuid.Value:D}" : "");
                var req = new HttpRequestMessage(HttpMethod.Get, registerUrl);
                var response = await httpClient.SendAsync(req);
                // A non-success status throws with the numeric status code and the response body.
                if (!response.IsSuccessStatusCode)
                {
                    var error = await response.Content.ReadAsStringAsync();
                    throw new Exception($"Registrace KB selhala ({(int)response.StatusCode}): {error}");
                }

                var json = await response.Content.ReadAsStringAsync();
                var registration = JsonConvert.DeserializeObject<RegistrationStartResponse>(json)
                    ?? throw new InvalidOperationException("API nevratilo vysledek registrace KB.");
                var resultConnectionGuid = registration.ConnectionGuid;
                // Both values are required: the statement is embedded in the browser request, and
                // the guid is the fallback result after polling.
                if (!resultConnectionGuid.HasValue || string.IsNullOrWhiteSpace(registration.SoftwareStatement))
                    throw new InvalidOperationException("API nevratilo Software Statement nebo ConnectionGuid.");

                // Returns as soon as the browser process is started, so completion is learned only
                // from the polls below.
                RunBrowserWithRegistrationRequest(registration.SoftwareStatement, encryptionKey, state, config, redirectUris);

                // Cakame na potvrzeni od servru (max 2 minuty)
                for (int i = 0; i < 24; i++)
                {
                    // The delay comes before each poll, so the first check runs after 5 s and the
                    // 24th after 120 s. A failed HTTP response, a null result or Processed false
                    // leads to the next round.
                    await Task.Delay(5000);
                    var verifyUrl = $"{integrationApiAddress}/api/integrations/oauth/register/verify"
                        + $"?databaseName={Uri.EscapeDataString(databaseName)}&state={Uri.EscapeDataString(state)}";
                    var verifyResponse = await httpClient.GetAsync(verifyUrl);
                    if (verifyResponse.IsSuccessStatusCode)
                    {
                        var verifyJson = await verifyResponse.Content.ReadAsStringAsync();
                        var verifyResult = JsonConvert.DeserializeObject<PendingStatusResponse>(verifyJson);
                        if (verifyResult?.Processed == true)
                        {
                            // Processed true with Succeeded false throws the server's message, or
                            // a generic one when it is null.
                            if (!verifyResult.Succeeded)
                                throw new InvalidOperationException(verifyResult.ErrorMessage ?? "Registrace KB selhala.");

                            // Prefers the guid from the verify result and falls back to the one
                            // from the register response, which was checked to have a value.
                            return verifyResult.ConnectionGuid ?? registration.ConnectionGuid.Value;
                        }
                    }
                }

                // Reached after all 24 polls pass without a processed result.
                throw new Exception("Registrace KB vyprsela — server nepotvrdil dokonceni do 2 minut.");
            }
        }

        /// <summary>
        /// Starts a browser login: registers a pending state with the server, then opens the
        /// authorization page with client credentials from the enabled kb connection or the
        /// provider. Errors are logged, not rethrown.
        /// </summary>
        [GodFunction]
        public static async Task PrihlasitUzivatele()
        {
            try
            {
                using (var dp = new DatovyProstor())
                {
                    var provider = dp.Query<IntegrationProvider>()
                        .FirstOrDefault(p => p.ServiceCode == "kb" && p.IsEnabled);
                    if (provider == null)
                        throw new InvalidOperationException("Není nakonfigurován nebo aktivní provider pro KB.");

                    var config = KBJsonConfig.FromProvider(provider);

                    var connection = dp.Query<IntegrationConnection>()
                        .FirstOrDefault(c => c.ServiceCode == "kb" && c.IsEnabled);
                    // Connection values win when filled in; a blank value, or no connection at
                    // all, falls back to the provider's ClientId and ClientSecret.
                    string clientId = !string.IsNullOrWhiteSpace(connection?.ClientId) ? connection.ClientId : provider.ClientId;
                    string clientSecret = !string.IsNullOrWhiteSpace(connection?.ClientSecret) ? connection.ClientSecret : provider.ClientSecret;

                    // Default GUID format with hyphens; this one value goes both to the pending
                    // endpoint and into the login URL.
                    var state = Guid.NewGuid().ToString();

                    using (var httpClient = new HttpClient())
                    {
                        // Unlike registration, the server address here is the fixed
                        // TorravioApiAddress rather than the redirect URI's origin; connectionGuid
                        // is added only when a connection exists.
                        var pendingUrl = TorravioApiAddress + $"/api/integrations/oauth/pending"
                            + $"?serviceCode={Uri.EscapeDataString(provider.ServiceCode)}&databaseName={Uri.EscapeDataString(SupervisorCore.DatabaseName)}&state={Uri.EscapeDataString(state)}"
                            + (connection?.Guid is Guid cg ? $"&connectionGuid={cg.ToString("D")}" : "");
                        var request = new HttpRequestMessage(HttpMethod.Get, pendingUrl);
                        var pendingResponse = await httpClient.SendAsync(request);
                        // When the server rejects the pending request, the browser is never
                        // opened, and the exception ends up in the log.
                        if (!pendingResponse.IsSuccessStatusCode)
                        {
                            var err = await pendingResponse.Content.ReadAsStringAsync();
                            throw new Exception("Vytvoreni pending requestu selhalo.");
                        }

                        RunBrowserWithLogin(clientId, clientSecret, config.GetOAuthCallbackUri(), state, config.AuthorizationUrl);
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
            }
        }
        /// <summary>
        /// Fixes the production registration base address and hands over to
        /// GetSoftwareStatementInternal.
        /// </summary>
        public static async Task<string> GetSoftwareStatement(string apiKey, X509Certificate2 certificate, string correlationId, string registrationBackUri, List<string> redirectUris, string softwareId)
        {
            return await GetSoftwareStatementInternal(apiKey, certificate, correlationId, registrationBackUri, redirectUris, softwareId, "https://client-registration.api-gateway.kb.cz/v3/");
        }

        /// <summary>
        /// Fixes the sandbox registration base address and hands over to
        /// GetSoftwareStatementInternal.
        /// </summary>
        public static async Task<string> GetSoftwareStatementSandbox(string apiKey, X509Certificate2 certificate, string correlationId, string registrationBackUri, List<string> redirectUris, string softwareId)
        {
            return await GetSoftwareStatementInternal(apiKey, certificate, correlationId, registrationBackUri, redirectUris, softwareId, "https://api-gateway.kb.cz/sandbox/client-registration/v3/");
        }

        /// <summary>
        /// Builds the statement metadata: code response type, authorization-code and refresh-token
        /// grants, basic token endpoint auth, and the caller's redirect and registration-back URIs.
        /// It posts this over mutual TLS with the apiKey header and returns the statement as a
        /// string. Every redirect string must parse as a Uri, or construction throws before any
        /// request.
        /// </summary>
        private static async Task<string> GetSoftwareStatementInternal(string apiKey, X509Certificate2 certificate, string correlationId, string registrationBackUri, List<string> redirectUris, string softwareId, string baseAddress)
        {

            var request = new SoftwareStatementRequest
            {
                SoftwareUri = new Uri("https://erp-vendor.example/"),
                RegistrationBackUri = new Uri(registrationBackUri),
                LogoUri = new Uri("https://erp-vendor.example/images/logo.png"),
                RedirectUris = redirectUris.Select(x => new Uri(x)).ToList(),
                SoftwareName = "Torravio ERP",
                SoftwareNameEn = "Torravio ERP",
                SoftwareId = softwareId,
                SoftwareVersion = "1",
                ResponseTypes = new List<ResponseTypes> { ResponseTypes.Code },
                GrantTypes = new List<GrantTypes>{GrantTypes.AuthorizationCode,GrantTypes.RefreshToken},
                TokenEndpointAuthMethod = SoftwareStatementRequestTokenEndpointAuthMethod.Basic,
                PolicyUri = new Uri("https://erp-vendor.example/policy/"),
                TosUri = new Uri("https://erp-vendor.example/policy/"),
                Contacts = new List<string> { "email: sales@erp-vendor.example" }
            };
            KBClientCertificateCompatibility.PrepareForMutualTls(certificate);

            using (var handler = new HttpClientHandler())
            {
                // Manual mode makes the handler present only certificates added to
                // ClientCertificates, which here is just the one passed in.
                handler.ClientCertificateOptions = ClientCertificateOption.Manual;
                handler.ClientCertificates.Add(certificate);
                using (var httpClient = new HttpClient(handler))
                {
                    httpClient.BaseAddress = new Uri(baseAddress);
                    httpClient.DefaultRequestHeaders.Add("apiKey", apiKey);
                    // A production base URL selects the dedicated production client over the
                    // configured HttpClient; any other URL uses the generic client, with BaseUrl
                    // set without a trailing slash.
                    var client = Alvilia.Komunikace.Core.KB.KB01.Production.ClientRegistrationClient.IsProductionBaseUrl(baseAddress)
                        ? new Alvilia.Komunikace.Core.KB.KB01.Production.ClientRegistrationClient(httpClient)
                        : new ClientRegistrationClient(httpClient) { BaseUrl = baseAddress.TrimEnd('/') };
                    client.ReadResponseAsString = true;
                    return await client.PostSoftwareStatementsAsync(correlationId, request);
                }
            }
        }

        public static void RunBrowserWithRegistrationRequest(string softwareStatementBase64, string encryptionKeyBase64,  string state, KBJsonConfig config, List<string> redirectUris)
        {
            var registrationBackUri = GetRegistrationBackUri(redirectUris);
            // Scopes split on commas, semicolons and spaces, so "a, b;c d" yields a, b, c and d;
            // an empty list throws before anything is opened.
            var scopes = (config.Scopes ?? string.Empty)
                .Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(scope => scope.Trim())
                .Where(scope => !string.IsNullOrWhiteSpace(scope))
                .ToList();
            if (scopes.Count == 0)
                throw new InvalidOperationException("KB: Scopes nejsou nakonfigurovane.");

            // redirect_uris carries only the registration-back URI, while the software statement
            // lists every redirect URI.
            var registrationRequestJson = JsonConvert.SerializeObject(new
            {
                client_name = "Torravio ERP",
                client_name_en = "Torravio ERP",
                application_type = "web",
                redirect_uris = new[] { registrationBackUri },
                scopes = scopes,
                encryption_key = encryptionKeyBase64,
                encryption_alg = "AES-256",
                software_statement = softwareStatementBase64
            });

            // JSON becomes UTF-8 bytes and then standard base64, which may contain '+', '/' and
            // '='; the escaping below percent-encodes those for the query string.
            var registrationRequestBase64 =  Convert.ToBase64String(Encoding.UTF8.GetBytes(registrationRequestJson));

            // An explicit RegistrationUrl wins. Otherwise "production" selects the production
            // page, and any other environment value, including null, selects the sandbox page.
            var registrationUrl = !string.IsNullOrWhiteSpace(config.RegistrationUrl)
                ? config.RegistrationUrl.Trim()
                : string.Equals(config.Environment?.Trim(), "production", StringComparison.OrdinalIgnoreCase)
                    ? "https://api-gateway.kb.cz/client-registration-ui/v2/saml/register"
                    : "https://api-gateway.kb.cz/sandbox/client-registration-ui/v2/saml/register";

            var url = $"{registrationUrl}?registrationRequest={Uri.EscapeDataString(registrationRequestBase64)}&state={Uri.EscapeDataString(state)}";

            // With UseShellExecute the URL goes to the operating system shell, which opens it in
            // the default handler; the call does not wait for the page.
            Process.Start(new ProcessStartInfo
            {
                FileName = url,
                UseShellExecute = true
            });

            
        }

        /// <summary>
        /// Shape of the register endpoint's JSON; Newtonsoft matches property names
        /// case-insensitively by default, and missing fields stay null.
        /// </summary>
        private sealed class RegistrationStartResponse
        {
            public string SoftwareStatement { get; set; }
            public Guid? ConnectionGuid { get; set; }
        }

        /// <summary>
        /// Shape of the verify response. Processed false means there is no outcome yet; Succeeded,
        /// ErrorMessage and ConnectionGuid are read only when Processed is true.
        /// </summary>
        private sealed class PendingStatusResponse
        {
            public bool Processed { get; set; }
            public bool Succeeded { get; set; }
            public string ErrorMessage { get; set; }
            public Guid? ConnectionGuid { get; set; }
        }
        /// <summary>
        /// Decrypts with HashHelper.DecryptAes256Gcm using the salt and a base64 key of the kind
        /// RegisterUserAsync generates, then deserializes the plaintext JSON.
        /// </summary>
        public static ClientRegistrationDto DecryptClientRegistration(	string encryptedDataBase64, string saltBase64, string encryptionKeyBase64)
        {
            var plaintextJson = HashHelper.DecryptAes256Gcm(encryptedDataBase64, saltBase64, encryptionKeyBase64);
            return JsonConvert.DeserializeObject<ClientRegistrationDto>(plaintextJson);
        }
        /// <summary>
        /// Builds an authorization-code URL with client id, redirect URI and state escaped, then
        /// opens it in the default browser. A blank redirectUri is replaced by the OAuth callback
        /// on TorravioApiAddress.
        /// </summary>
        public static void RunBrowserWithLogin(string clientId, string clientSecret, string redirectUri, string state, string authorizationUrl = "https://login.kb.cz/autfe/ssologin")
        {
            redirectUri = string.IsNullOrWhiteSpace(redirectUri) ? TorravioApiAddress + "/api/integrations/oauth/callback" : redirectUri;
             var url = $"{authorizationUrl}" +
      $"?response_type=code" +
      $"&scope=adaa" +
      $"&client_id={Uri.EscapeDataString(clientId)}" +
      $"&redirect_uri={Uri.EscapeDataString(redirectUri)}" +
      $"&state={Uri.EscapeDataString(state)}";

            Process.Start(new ProcessStartInfo
            {
                FileName = url,
                UseShellExecute = true
            });
        }

        /// <summary>
        /// Picks the token client by normalized base URL. A production URL uses OAuth2Api's
        /// defaults, a blank one OAUTH2Api's default, and anything else OAUTH2Api with that URL. It
        /// then adds the apiKey and forwards every grant parameter unchanged.
        /// </summary>
        public static async Task<GetTokenResponse> GetAccessToken(string apiKey, string correlationId, string grantType, string redirecturi, string code, string refreshToken, string clientId, string clientSecret, string tokenBaseUrl = null)
        {
            var normalizedTokenBaseUrl = KBJsonConfig.NormalizeTokenBaseUrl(tokenBaseUrl);
            var apiInstance = OAuth2Api.IsProductionBaseUrl(normalizedTokenBaseUrl)
                ? new OAuth2Api()
                : string.IsNullOrWhiteSpace(normalizedTokenBaseUrl)
                    ? new OAUTH2Api()
                    : new OAUTH2Api(normalizedTokenBaseUrl);
        
            apiInstance.Configuration.ApiKey.Add("apiKey", apiKey);

            GetTokenResponse response = await apiInstance.GetTokenAsync(correlationId, grantType, redirecturi, code, refreshToken, clientId, clientSecret);
            return response;
        }

        /// <summary>
        /// Fetches today's transactions for the account linked to the first enabled kb connection;
        /// the connection's Environment, when set, overrides the provider's. With no linked account
        /// the IBAN is empty, GetTransactions finds no match and throws, and the error is logged
        /// here.
        /// </summary>
        [GodFunction]
        public static async Task GetTransactionsKB()
        {
            try
            {
                using (var dp = new DatovyProstor())
                {
                    var provider = dp.Query<IntegrationProvider>()
                        .FirstOrDefault(p => p.ServiceCode == "kb" && p.IsEnabled);
                    if (provider == null)
                        throw new InvalidOperationException("Neni nakonfigurovan nebo aktivni provider pro KB.");

                    var connection = dp.Query<IntegrationConnection>()
                        .FirstOrDefault(c => c.ServiceCode == "kb" && c.IsEnabled);
                    if (connection == null)
                        throw new InvalidOperationException("Neni aktivni propojeni KB.");

                    var config = KBJsonConfig.FromProvider(provider);
                    if (!string.IsNullOrWhiteSpace(connection.Environment))
                        config.Environment = connection.Environment;

                    var ucet = dp.Query<BankovniUcet>()
                        .FirstOrDefault(x => x.IntegrationConnectionGuid == connection.Guid);

                    await GetTransactions(config.DataApiKey, connection.AccessToken, ucet?.IBAN ?? "", DateTime.Today, DateTime.Today, config.ApiBaseUrl);
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
            }
        }

        /// <summary>
        /// Lists the accounts, with a fresh correlation GUID for each call.
        /// </summary>
        public static async Task<List<Account>> GetAccounts(string apiKey, string accessToken, string apiBaseUrl = null)
        {
            var configuration = CreateDataApiConfiguration(apiKey, accessToken, apiBaseUrl);
            var api = new AccountsApi(configuration);

            return await api.GetAccountsAsync(Guid.NewGuid().ToString(), 0);
        }

        /// <summary>
        /// Finds the account by exact, case-sensitive IBAN match among all returned accounts, then
        /// pages through its history from page 0. Each request gets its own correlation id, and
        /// page contents are appended in order.
        /// </summary>
        public static async Task<List<AccountTransaction>> GetTransactions(string apiKey, string accessToken, string iban, DateTime from, DateTime to, string apiBaseUrl = null)
        {
            var configuration = CreateDataApiConfiguration(apiKey, accessToken, apiBaseUrl);
            var accountsApi = new AccountsApi(configuration);
            var accounts = await accountsApi.GetAccountsAsync(Guid.NewGuid().ToString(), 0);
            var account = accounts.FirstOrDefault(x => x.Iban == iban);

            if (account == null)
                throw new Exception("Account not found");

            var page = 0;
            PageSlice slice = null;
            var transactions = new List<AccountTransaction>();
            var historyApi = new HistoryApi(configuration);

            // The do-while always makes at least one request. With TotalPages 3 it fetches pages
            // 0, 1 and 2 and stops when page reaches 3; with TotalPages 0 or 1 only page 0 is
            // fetched.
            do
            {
                // Only the date part of from and to is kept, through DateOnly.FromDateTime.
                slice = await historyApi.GetTransactionsAsync(Guid.NewGuid().ToString(), account.AccountId, page, DateOnly.FromDateTime(from), DateOnly.FromDateTime(to), null, 0);
                transactions.AddRange(slice.Content);
                page++;
            }
            while (page < slice.TotalPages);

            return transactions;
        }

        /// <summary>
        /// Production base URLs start from DataApi.CreateConfiguration, and others from a blank
        /// Configuration. A supplied apiBaseUrl then overrides BasePath in both cases, with its
        /// trailing slash removed.
        /// </summary>
        private static Configuration CreateDataApiConfiguration(string apiKey, string accessToken, string apiBaseUrl)
        {
            var configuration = Alvilia.Komunikace.Core.KB.KB05.Production.DataApi.IsProductionBaseUrl(apiBaseUrl)
                ? Alvilia.Komunikace.Core.KB.KB05.Production.DataApi.CreateConfiguration()
                : new Configuration();
            if (!string.IsNullOrWhiteSpace(apiBaseUrl))
                configuration.BasePath = apiBaseUrl.TrimEnd('/');
            configuration.AccessToken = accessToken;
            // Dates are written as year-month-day with no time part.
            configuration.DateTimeFormat = "yyyy-MM-dd";
            configuration.AddApiKey("apiKey", apiKey);
            return configuration;
        }

        /// <summary>
        /// For each owner-firm account that has a token, type Fio_XML and a document series code,
        /// fetches the daily statement and imports its transactions into the same data space. A
        /// failed fetch is logged and the loop moves to the next account; exceptions are not caught
        /// here.
        /// </summary>
        [GodFunction]
        public static async Task ImportOperativniBankyDenni()
        {
            using (var dp = new DatovyProstor())
            {
                var ucty = dp.Query<BankovniUcet>()
                    .Where(x => x.Subjekt.Oid == SupervisorKlasikCore.FirmaMajiteleLicence.Oid && x.Token != null && x.TypABO == TypABOEnum.Fio_XML && x.KodRadyBankovnichDokladu != null);

                foreach (var ucet in ucty)
                {
                    AXImportBankyFio importBB = new AXImportBankyFio();
                    // A new importer is created for each account.
                    AXTaskResult<AXImportBanky.BLBankovniVypis> resultGetVypis =  await importBB.GetVypisFioDenni(ucet);
                    if (!resultGetVypis.IsSuccess)
                    {
                        SupervisorCore.LogEvent("Import BV Denni " + ucet.KodRadyBankovnichDokladu, resultGetVypis.Protocol);
                        continue;
                    }

                    var resultImport = importBB.ImportujBankovniTransakce(dp, ucet, resultGetVypis.Value, 0);
                    SupervisorCore.LogEvent("Import BV Denni " + ucet.KodRadyBankovnichDokladu, resultImport.Protocol);
                }
            }
        }
        /// <summary>
        /// Same loop as ImportOperativniBankyDenni, but it fetches through GetVypisFio and logs
        /// successful imports under a label without the daily marker.
        /// </summary>
        [GodFunction]
        public static async Task ImportOperativniBanky()
        {
            using (var dp = new DatovyProstor())
            {
                var ucty = dp.Query<BankovniUcet>()
                    .Where(x => x.Subjekt.Oid == SupervisorKlasikCore.FirmaMajiteleLicence.Oid && x.Token != null && x.TypABO == TypABOEnum.Fio_XML && x.KodRadyBankovnichDokladu != null);

                foreach (var ucet in ucty)
                {
                    AXImportBankyFio importBB = new AXImportBankyFio();
                    AXTaskResult<AXImportBanky.BLBankovniVypis> resultGetVypis = await importBB.GetVypisFio(ucet);
                    if (!resultGetVypis.IsSuccess)
                    {
                        SupervisorCore.LogEvent("Import BV Denni " + ucet.KodRadyBankovnichDokladu, resultGetVypis.Protocol);
                        continue;
                    }

                    var resultImport = importBB.ImportujBankovniTransakce(dp, ucet, resultGetVypis.Value, 0);
                    SupervisorCore.LogEvent("Import BV " + ucet.KodRadyBankovnichDokladu, resultImport.Protocol);
                }
            }
        } 

        /// <summary>
        /// Base address of the integration server, used for the pending login request and as the
        /// fallback login redirect.
        /// </summary>
        private static string TorravioApiAddress = "https://erp-api.example";
    }
}
