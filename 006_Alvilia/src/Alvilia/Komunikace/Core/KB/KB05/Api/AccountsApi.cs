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
    public class AccountsApi : IAccountsApi
    {
        /// <summary>
        /// Fallback used only until a constructor runs: it returns null, so no response is ever
        /// turned into an exception. Every constructor below replaces it with
        /// Configuration.DefaultExceptionFactory.
        /// </summary>
        private Alvilia.Komunikace.Core.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountsApi"/> class
        /// using Configuration.Default.BasePath for the API endpoint.
        /// </summary>
        public AccountsApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountsApi"/> class
        /// using Configuration.Default.BasePath for the API endpoint.
        /// </summary>
        /// <param name="basePath">The target service's base path in URL format.</param>
        public AccountsApi(string basePath)
        {
            // Combines the process-wide GlobalConfiguration with a configuration that carries only
            // the base path. A null base path here comes from the parameterless constructor, so
            // the global settings supply everything else, including tokens and keys.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath }
            );
            // The blocking and asynchronous calls each get their own ApiClient. Both point at the
            // same merged base path, so both forms of a call reach the same server.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            // Installs the shared default mapping from response to exception, so errors from the
            // server surface as thrown exceptions and not as a returned response.
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountsApi"/> class
        /// </summary>
        public AccountsApi(Alvilia.Komunikace.Core.Client.Configuration configuration)
        {
            // A null configuration is rejected before merging, so a caller cannot silently fall
            // back to global settings alone.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is merged over the global one. The result is a new object
            // held by this instance, and the base path for both clients is read from it.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountsApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public AccountsApi(Alvilia.Komunikace.Core.Client.ISynchronousClient client, Alvilia.Komunikace.Core.Client.IAsynchronousClient asyncClient, Alvilia.Komunikace.Core.Client.IReadableConfiguration configuration)
        {
            // All three dependencies are mandatory because every call dereferences one client plus
            // the configuration, with no fallback.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Injected clients and configuration are used exactly as given and are not merged with
            // GlobalConfiguration. Settings held only globally are therefore not seen by this
            // instance.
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
                // Only one exception can be thrown per response. A delegate combined with += would
                // run every handler and keep only the last result, so a multicast factory is
                // refused when it is read, at the next call.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// List accounts For a provided clientId ### AISP Visibility * Any account linked / granted for AISP is returned only if its &#x60;aispStatus &#x3D; granted&#x60; and &#x60;aispValidUntil &gt; now()&#x60;.  * Any account linked / granted for PISP is returned only if its &#x60;pispStatus &#x3D; granted&#x60; and &#x60;pispValidUntil &gt; now()&#x60;.  * Any account linked / granted for CISP is returned only if its &#x60;cispStatus &#x3D; granted&#x60; and &#x60;cispValidUntil &gt; now()&#x60;.  ### Sync-window context * Until first full sync: accounts may exist but \\\&quot;not usable\\\&quot; (UI can show helper text and limit actions). * After first full window snapshot: showing balance/history is allowed.
        /// </summary>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>List&lt;Account&gt;</returns>
        public List<Account> GetAccounts(string xCorrelationId, int operationIndex = 0)
        {
            // Returns only the deserialized body. Status code and headers are dropped; use
            // GetAccountsWithHttpInfo when they are needed.
            Alvilia.Komunikace.Core.Client.ApiResponse<List<Account>> localVarResponse = GetAccountsWithHttpInfo(xCorrelationId);
            return localVarResponse.Data;
        }

        /// <summary>
        /// List accounts For a provided clientId ### AISP Visibility * Any account linked / granted for AISP is returned only if its &#x60;aispStatus &#x3D; granted&#x60; and &#x60;aispValidUntil &gt; now()&#x60;.  * Any account linked / granted for PISP is returned only if its &#x60;pispStatus &#x3D; granted&#x60; and &#x60;pispValidUntil &gt; now()&#x60;.  * Any account linked / granted for CISP is returned only if its &#x60;cispStatus &#x3D; granted&#x60; and &#x60;cispValidUntil &gt; now()&#x60;.  ### Sync-window context * Until first full sync: accounts may exist but \\\&quot;not usable\\\&quot; (UI can show helper text and limit actions). * After first full window snapshot: showing balance/history is allowed.
        /// </summary>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of List&lt;Account&gt;</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<List<Account>> GetAccountsWithHttpInfo(string xCorrelationId, int operationIndex = 0)
        {
            // verify the required parameter 'xCorrelationId' is set
            if (xCorrelationId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'xCorrelationId' when calling AccountsApi->GetAccounts");

            // A fresh options object per call keeps headers from one request out of the next, so
            // instances can serve several calls.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // The request has no body, so no Content-Type is offered. The header is added below
            // only if the selector still returns a value.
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

            // The correlation ID is checked only for null above; an empty string passes and is
            // sent as an empty header.
            localVarRequestOptions.HeaderParameters.Add("x-correlation-id", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(xCorrelationId)); // header parameter

            // Operation name and index tag the request for the client layer. They do not change
            // the URL or the headers sent.
            localVarRequestOptions.Operation = "AccountsApi.GetAccounts";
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
            var localVarResponse = this.Client.Get<List<Account>>("/accounts", localVarRequestOptions, this.Configuration);
            // The factory sees the whole response before anything is returned, and a non-null
            // result is thrown instead. A null factory skips the check and returns the response as
            // is, even an error response.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetAccounts", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// List accounts For a provided clientId ### AISP Visibility * Any account linked / granted for AISP is returned only if its &#x60;aispStatus &#x3D; granted&#x60; and &#x60;aispValidUntil &gt; now()&#x60;.  * Any account linked / granted for PISP is returned only if its &#x60;pispStatus &#x3D; granted&#x60; and &#x60;pispValidUntil &gt; now()&#x60;.  * Any account linked / granted for CISP is returned only if its &#x60;cispStatus &#x3D; granted&#x60; and &#x60;cispValidUntil &gt; now()&#x60;.  ### Sync-window context * Until first full sync: accounts may exist but \\\&quot;not usable\\\&quot; (UI can show helper text and limit actions). * After first full window snapshot: showing balance/history is allowed.
        /// </summary>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of List&lt;Account&gt;</returns>
        public async System.Threading.Tasks.Task<List<Account>> GetAccountsAsync(string xCorrelationId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context, so blocking on this task from a UI thread does not deadlock here.
            Alvilia.Komunikace.Core.Client.ApiResponse<List<Account>> localVarResponse = await GetAccountsWithHttpInfoAsync(xCorrelationId, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// List accounts For a provided clientId ### AISP Visibility * Any account linked / granted for AISP is returned only if its &#x60;aispStatus &#x3D; granted&#x60; and &#x60;aispValidUntil &gt; now()&#x60;.  * Any account linked / granted for PISP is returned only if its &#x60;pispStatus &#x3D; granted&#x60; and &#x60;pispValidUntil &gt; now()&#x60;.  * Any account linked / granted for CISP is returned only if its &#x60;cispStatus &#x3D; granted&#x60; and &#x60;cispValidUntil &gt; now()&#x60;.  ### Sync-window context * Until first full sync: accounts may exist but \\\&quot;not usable\\\&quot; (UI can show helper text and limit actions). * After first full window snapshot: showing balance/history is allowed.
        /// </summary>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;Account&gt;)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<List<Account>>> GetAccountsWithHttpInfoAsync(string xCorrelationId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'xCorrelationId' is set
            if (xCorrelationId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'xCorrelationId' when calling AccountsApi->GetAccounts");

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

            localVarRequestOptions.HeaderParameters.Add("x-correlation-id", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(xCorrelationId)); // header parameter

            localVarRequestOptions.Operation = "AccountsApi.GetAccounts";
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
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<Account>>("/accounts", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Error mapping matches the blocking form, so both forms throw the same exceptions for
            // the same response.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetAccounts", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

    }
}
