using System;
using System.Collections.Generic;

namespace Alvilia.Komunikace.Core.Client
{
    /// <summary>
    /// Turns a finished response into the exception the API class throws, or null to return it.
    /// </summary>
    public delegate Exception ExceptionFactory(string methodName, IApiResponse response);

    /// <summary>
    /// Settings an API class reads for each request.
    /// </summary>
    public interface IReadableConfiguration
    {
        string BasePath { get; }
        string Username { get; }
        string Password { get; }
        string AccessToken { get; }
        string DateTimeFormat { get; }
        string UserAgent { get; }
        int Timeout { get; }
        IDictionary<string, string> ApiKey { get; }
        IDictionary<string, string> ApiKeyPrefix { get; }
        IDictionary<string, string> DefaultHeaders { get; }
        string GetApiKeyWithPrefix(string apiKeyIdentifier);
    }

    /// <summary>
    /// Settings of one service: its base address, credentials and API keys.
    /// </summary>
    public class Configuration : IReadableConfiguration
    {
        public const string ISO8601_DATETIME_FORMAT = "o";

        /// <summary>
        /// Non-success status (400 and up) or a transport failure (status 0) becomes an ApiException.
        /// </summary>
        public static readonly ExceptionFactory DefaultExceptionFactory = (methodName, response) =>
        {
            int status = (int)response.StatusCode;
            if (status >= 400)
                return new ApiException(status, $"Error calling {methodName}: {response.RawContent}", response.RawContent, response.Headers);
            if (status == 0)
                return new ApiException(status, $"Error calling {methodName}: {response.ErrorText}", response.ErrorText);
            return null;
        };

        public Configuration()
        {
            BasePath = "http://localhost";
            UserAgent = "Alvilia.Komunikace";
            Timeout = 100000;
            DateTimeFormat = ISO8601_DATETIME_FORMAT;
            ApiKey = new Dictionary<string, string>();
            ApiKeyPrefix = new Dictionary<string, string>();
            DefaultHeaders = new Dictionary<string, string>();
        }

        /// <summary>
        /// The default configuration, the same object as GlobalConfiguration.Instance.
        /// </summary>
        public static IReadableConfiguration Default => GlobalConfiguration.Instance;

        private string _basePath;

        /// <summary>
        /// Base address of the service; a trailing slash is dropped.
        /// </summary>
        public virtual string BasePath
        {
            get => _basePath;
            set => _basePath = value?.TrimEnd('/');
        }

        public virtual string Username { get; set; }
        public virtual string Password { get; set; }
        /// <summary>
        /// The bearer token; a merged configuration reads it from the caller's configuration it was made from, where a
        /// client sets it after signing in.
        /// </summary>
        public virtual string AccessToken { get => _tokenSource?.AccessToken ?? _accessToken; set => _accessToken = value; }
        private string _accessToken;
        private IReadableConfiguration _tokenSource;
        public virtual string DateTimeFormat { get; set; }
        public virtual string UserAgent { get; set; }
        public virtual int Timeout { get; set; }
        public virtual IDictionary<string, string> ApiKey { get; set; }
        public virtual IDictionary<string, string> ApiKeyPrefix { get; set; }
        public virtual IDictionary<string, string> DefaultHeaders { get; set; }

        public void AddApiKey(string key, string value)
        {
            ApiKey[key] = value;
        }

        public void AddApiKeyPrefix(string key, string value)
        {
            ApiKeyPrefix[key] = value;
        }

        /// <summary>
        /// The API key under the identifier, preceded by its prefix and a space when one is set;
        /// with no key set, the bearer token for "Authorization", else null.
        /// </summary>
        public string GetApiKeyWithPrefix(string apiKeyIdentifier)
        {
            if (!ApiKey.TryGetValue(apiKeyIdentifier, out var apiKeyValue))
                return apiKeyIdentifier == "Authorization" && !string.IsNullOrEmpty(AccessToken) ? "Bearer " + AccessToken : null;
            return ApiKeyPrefix.TryGetValue(apiKeyIdentifier, out var prefix) && !string.IsNullOrEmpty(prefix)
                ? prefix + " " + apiKeyValue
                : apiKeyValue;
        }

        /// <summary>
        /// A new configuration holding first's values overlaid by second's (keys merged, second wins,
        /// null or unset values of second keep first's).
        /// </summary>
        public static IReadableConfiguration MergeConfigurations(IReadableConfiguration first, IReadableConfiguration second)
        {
            if (second == null) return first ?? GlobalConfiguration.Instance;

            var apiKey = new Dictionary<string, string>(first.ApiKey);
            var apiKeyPrefix = new Dictionary<string, string>(first.ApiKeyPrefix);
            var defaultHeaders = new Dictionary<string, string>(first.DefaultHeaders);
            foreach (var kv in second.ApiKey) apiKey[kv.Key] = kv.Value;
            foreach (var kv in second.ApiKeyPrefix) apiKeyPrefix[kv.Key] = kv.Value;
            foreach (var kv in second.DefaultHeaders) defaultHeaders[kv.Key] = kv.Value;

            return new Configuration
            {
                ApiKey = apiKey,
                ApiKeyPrefix = apiKeyPrefix,
                DefaultHeaders = defaultHeaders,
                BasePath = second.BasePath ?? first.BasePath,
                Username = second.Username ?? first.Username,
                Password = second.Password ?? first.Password,
                AccessToken = first.AccessToken,
                _tokenSource = second,
                DateTimeFormat = second.DateTimeFormat ?? first.DateTimeFormat,
                UserAgent = second.UserAgent ?? first.UserAgent,
                Timeout = second.Timeout,
            };
        }
    }

    /// <summary>
    /// The process-wide configuration that every API class merges its own over.
    /// </summary>
    public class GlobalConfiguration : Configuration
    {
        private static readonly object GlobalConfigSync = new object();
        private static IReadableConfiguration _globalConfiguration = new GlobalConfiguration();

        public static IReadableConfiguration Instance
        {
            get => _globalConfiguration;
            set
            {
                lock (GlobalConfigSync)
                {
                    _globalConfiguration = value;
                }
            }
        }
    }
}
