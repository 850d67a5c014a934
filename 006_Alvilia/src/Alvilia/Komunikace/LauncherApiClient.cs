/*
 * Asks the launcher API for the startup configuration (version, SQL connection data, library name)
 * that belongs to a database login. ResolveStartupAsync posts the credentials as JSON; if that
 * route answers 404 it falls back to ResolveStartupLegacyAsync, which sends them as query
 * parameters and tries one more route on 401. Both paths turn a failed status into
 * InvalidOperationException, using the detail text that TryReadProblemDetail extracts. A
 * successful body is parsed into LauncherVersionInfo with case-insensitive names. The client
 * either creates and owns its HttpClient or uses an injected one that it leaves undisposed.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

namespace Alvilia.Komunikace
{
    public sealed class LauncherApiClient : IDisposable
    {
        private readonly HttpClient client;
        private readonly bool ownsClient;

        public LauncherApiClient()
        {
            string apiUrl = Environment.GetEnvironmentVariable("TORRAVIO_API_URL");
            // Trailing slashes are cut and exactly one is added, because HttpClient resolves
            // relative paths against the base. With a base ending in /root, api/Installer/...
            // would replace root; with /root/ it is appended below it. An unset or blank variable
            // falls back to the built-in address.
            string normalizedApiUrl = (string.IsNullOrWhiteSpace(apiUrl)
                ? "https://vendorsoftapi.example"
                : apiUrl).TrimEnd('/') + "/";
            client = new HttpClient
            {
                BaseAddress = new Uri(normalizedApiUrl),
                Timeout = TimeSpan.FromMinutes(2)
            };
            ownsClient = true;
        }

        public LauncherApiClient(HttpClient client)
        {
            // An injected client keeps ownsClient false, so Dispose leaves it to its owner.
            this.client = client ?? throw new ArgumentNullException(nameof(client));
        }

        public async Task<LauncherVersionInfo> ResolveStartupAsync(
            string database,
            string login,
            string password,
            bool isTest,
            CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            string body = JsonSerializer.Serialize(new
            {
                database,
                login,
                password,
                isTest
            });
            using StringContent content = new StringContent(body, Encoding.UTF8, "application/json");
            using HttpResponseMessage response = await client.PostAsync(
                "api/Installer/ResolveStartup",
                content,
                cancellationToken);

            // The body is read before the status check so the error message can include it.
            string responseJson = await response.Content.ReadAsStringAsync(cancellationToken);
            // On 404 the same credentials go to the older query-string routes instead.
            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                return await ResolveStartupLegacyAsync(
                    client,
                    database,
                    login,
                    password,
                    isTest,
                    cancellationToken);
            }

            if (!response.IsSuccessStatusCode)
            {
                string detail = TryReadProblemDetail(responseJson) ?? responseJson;
                throw new InvalidOperationException(
                    $"TorravioAPI vratilo chybu {(int)response.StatusCode}: {detail}".Trim());
            }

            // A body that parses to null, such as the literal null, throws instead of returning
            // null.
            return JsonSerializer.Deserialize<LauncherVersionInfo>(
                responseJson,
                JsonOptions)
                ?? throw new InvalidOperationException(
                    "TorravioAPI vratilo prazdnou startovaci konfiguraci.");
        }

        private static async Task<LauncherVersionInfo> ResolveStartupLegacyAsync(
            HttpClient client,
            string database,
            string login,
            string password,
            bool isTest,
            CancellationToken cancellationToken = default)
        {
            // Values are URL-escaped and a null password is sent as empty; isTest is formatted by
            // bool.ToString, so it reads True or False.
            string query =
                $"database={Uri.EscapeDataString(database)}&login={Uri.EscapeDataString(login)}&password={Uri.EscapeDataString(password ?? string.Empty)}&isTest={isTest}";

            HttpResponseMessage response = await client.GetAsync(
                "api/Installer/GetActualVersionWithCredentials?" + query,
                cancellationToken);

            HttpResponseMessage finalResponse = response;

            // On 401 the first response is disposed and a second route is tried without isTest.
            // Whichever response is final is then disposed by the using below, only once even when
            // it is the first one.
            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                response.Dispose();

                finalResponse = await client.GetAsync(
                    "api/Installer/GetActualVersionWithCredentialsKlubko?database=" +
                    Uri.EscapeDataString(database) +
                    "&login=" + Uri.EscapeDataString(login) +
                    "&password=" + Uri.EscapeDataString(password ?? string.Empty),
                    cancellationToken);
            }

            using HttpResponseMessage finalResponseMessage = finalResponse;

            string responseJson =
                await finalResponse.Content.ReadAsStringAsync(cancellationToken);

            if (!finalResponse.IsSuccessStatusCode)
            {
                string detail = TryReadProblemDetail(responseJson) ?? responseJson;
                throw new InvalidOperationException(
                    $"TorravioAPI vratilo chybu {(int)finalResponse.StatusCode}: {detail}".Trim());
            }

            return JsonSerializer.Deserialize<LauncherVersionInfo>(
                responseJson,
                JsonOptions)
                ?? throw new InvalidOperationException(
                    "TorravioAPI vratilo prazdnou startovaci konfiguraci.");
        }

        /// <summary>
        /// Returns the detail property of a JSON object body or the value of a JSON string body.
        /// Anything else, including text that is not JSON, gives null, so callers fall back to the
        /// raw body.
        /// </summary>
        private static string TryReadProblemDetail(string json)
        {
            try
            {
                using JsonDocument document = JsonDocument.Parse(json);
                if (document.RootElement.ValueKind == JsonValueKind.Object &&
                    document.RootElement.TryGetProperty("detail", out JsonElement detail))
                {
                    return detail.GetString();
                }

                if (document.RootElement.ValueKind == JsonValueKind.String)
                {
                    return document.RootElement.GetString();
                }
            }
            catch (JsonException)
            {
            }

            return null;
        }

        public void Dispose()
        {
            if (ownsClient)
            {
                client.Dispose();
            }
        }

        /// <summary>
        /// Case-insensitive, so camelCase names in the reply bind to the PascalCase properties.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true
        };
    }

    public sealed class LauncherVersionInfo
    {
        public Version Version { get; set; }
        public string SqlServer { get; set; }

        /// <summary>
        /// The reply carries this value as sqlDatabaze, so the name is mapped explicitly.
        /// </summary>
        [JsonPropertyName("sqlDatabaze")]
        public string SqlDatabase { get; set; }

        public string SqlUser { get; set; }
        public string SqlPassword { get; set; }
        public string LibraryName { get; set; }
        public bool JeKlubko { get; set; }
    }
}
