using System;
using System.Collections.Generic;
using RestSharp;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.KB.KB05.Model;

namespace Alvilia.Komunikace.Core.KB.KB05.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class BalancesApi : IBalancesApi
    {
        /// <summary>
        /// Fallback until a constructor assigns the default factory: it returns null, which means
        /// no exception is raised.
        /// </summary>
        private Alvilia.Komunikace.Core.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="BalancesApi"/> class
        /// using Configuration.Default.BasePath for the API endpoint.
        /// </summary>
        public BalancesApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BalancesApi"/> class
        /// using Configuration.Default.BasePath for the API endpoint.
        /// </summary>
        /// <param name="basePath">The target service's base path in URL format.</param>
        public BalancesApi(string basePath)
        {
            // The parameterless constructor passes a null base path, so the base path and
            // credentials come from GlobalConfiguration.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath }
            );
            // Separate clients for the blocking and asynchronous calls, both bound to the merged
            // base path.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BalancesApi"/> class
        /// </summary>
        public BalancesApi(Alvilia.Komunikace.Core.Client.Configuration configuration)
        {
            // A null configuration is refused outright and not treated as "use global".
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's settings are merged over GlobalConfiguration into a new configuration
            // owned by this instance.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BalancesApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public BalancesApi(Alvilia.Komunikace.Core.Client.ISynchronousClient client, Alvilia.Komunikace.Core.Client.IAsynchronousClient asyncClient, Alvilia.Komunikace.Core.Client.IReadableConfiguration configuration)
        {
            // Each dependency is required, since every call uses one of the clients together with
            // the configuration.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Injected objects are used unmerged, so values held only in GlobalConfiguration do
            // not apply to this instance.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// The client for accessing this underlying API asynchronously.
        /// </summary>
        public Alvilia.Komunikace.Core.Client.IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// The client for accessing this underlying API synchronously.
        /// </summary>
        public Alvilia.Komunikace.Core.Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public Alvilia.Komunikace.Core.Client.IReadableConfiguration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public Alvilia.Komunikace.Core.Client.ExceptionFactory ExceptionFactory
        {
            get
            {
                // A combined delegate would run every handler but return only the last result, so
                // more than one handler is rejected on read.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// List balances for account ### Notes * Returns all known balances for the account. * A 403 is returned if the account\&#39;s AISP is missing, suspended, or expired.
        /// </summary>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>List&lt;AccountBalance&gt;</returns>
        public List<AccountBalance> GetBalances(string xCorrelationId, string accountId, int operationIndex = 0)
        {
            // Returns the body alone. Use GetBalancesWithHttpInfo for the status code and headers.
            Alvilia.Komunikace.Core.Client.ApiResponse<List<AccountBalance>> localVarResponse = GetBalancesWithHttpInfo(xCorrelationId, accountId);
            return localVarResponse.Data;
        }

        /// <summary>
        /// List balances for account ### Notes * Returns all known balances for the account. * A 403 is returned if the account\&#39;s AISP is missing, suspended, or expired.
        /// </summary>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of List&lt;AccountBalance&gt;</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<List<AccountBalance>> GetBalancesWithHttpInfo(string xCorrelationId, string accountId, int operationIndex = 0)
        {
            // verify the required parameter 'xCorrelationId' is set
            if (xCorrelationId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'xCorrelationId' when calling BalancesApi->GetBalances");
            // verify the required parameter 'accountId' is set
            if (accountId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'accountId' when calling BalancesApi->GetBalances");

            // New options per call, so path, header and auth entries never leak between requests.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key matches the {accountId} placeholder in the route. If the two names drift
            // apart, the placeholder is not filled. The ID is only checked for null, so an empty
            // string is passed through into the path.
            localVarRequestOptions.PathParameters.Add("accountId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(accountId)); // path parameter
            localVarRequestOptions.HeaderParameters.Add("x-correlation-id", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(xCorrelationId)); // header parameter

            // Tags the request for the client layer only; it does not affect the wire format.
            localVarRequestOptions.Operation = "BalancesApi.GetBalances";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (BearerAuth) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("apiKey")))
            {
                localVarRequestOptions.HeaderParameters.Add("apiKey", this.Configuration.GetApiKeyWithPrefix("apiKey"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<AccountBalance>>("/accounts/{accountId}/balances", localVarRequestOptions, this.Configuration);
            // A non-null result from the factory is thrown in place of the response. With no
            // factory set, error responses are returned to the caller.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetBalances", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// List balances for account ### Notes * Returns all known balances for the account. * A 403 is returned if the account\&#39;s AISP is missing, suspended, or expired.
        /// </summary>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of List&lt;AccountBalance&gt;</returns>
        public async System.Threading.Tasks.Task<List<AccountBalance>> GetBalancesAsync(string xCorrelationId, string accountId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) avoids resuming on the caller's context and so avoids
            // sync-over-async deadlocks.
            Alvilia.Komunikace.Core.Client.ApiResponse<List<AccountBalance>> localVarResponse = await GetBalancesWithHttpInfoAsync(xCorrelationId, accountId, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// List balances for account ### Notes * Returns all known balances for the account. * A 403 is returned if the account\&#39;s AISP is missing, suspended, or expired.
        /// </summary>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;AccountBalance&gt;)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<List<AccountBalance>>> GetBalancesWithHttpInfoAsync(string xCorrelationId, string accountId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'xCorrelationId' is set
            if (xCorrelationId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'xCorrelationId' when calling BalancesApi->GetBalances");
            // verify the required parameter 'accountId' is set
            if (accountId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'accountId' when calling BalancesApi->GetBalances");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            localVarRequestOptions.PathParameters.Add("accountId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(accountId)); // path parameter
            localVarRequestOptions.HeaderParameters.Add("x-correlation-id", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(xCorrelationId)); // header parameter

            localVarRequestOptions.Operation = "BalancesApi.GetBalances";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (BearerAuth) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("apiKey")))
            {
                localVarRequestOptions.HeaderParameters.Add("apiKey", this.Configuration.GetApiKeyWithPrefix("apiKey"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<AccountBalance>>("/accounts/{accountId}/balances", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Same error mapping as the blocking form, so both forms behave alike on a 403 or any
            // other error.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetBalances", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

    }
}
