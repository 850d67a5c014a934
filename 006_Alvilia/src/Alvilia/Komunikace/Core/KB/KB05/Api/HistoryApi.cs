using System;
using RestSharp;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.KB.KB05.Model;

namespace Alvilia.Komunikace.Core.KB.KB05.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class HistoryApi : IHistoryApi
    {
        /// <summary>
        /// Placeholder factory until a constructor runs. It returns null, so it never raises an
        /// exception.
        /// </summary>
        private Alvilia.Komunikace.Core.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="HistoryApi"/> class
        /// using Configuration.Default.BasePath for the API endpoint.
        /// </summary>
        public HistoryApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HistoryApi"/> class
        /// using Configuration.Default.BasePath for the API endpoint.
        /// </summary>
        /// <param name="basePath">The target service's base path in URL format.</param>
        public HistoryApi(string basePath)
        {
            // A null base path from the parameterless constructor leaves the endpoint and
            // credentials to GlobalConfiguration.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath }
            );
            // Blocking and asynchronous calls use distinct ApiClient instances on the same base
            // path.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HistoryApi"/> class
        /// </summary>
        public HistoryApi(Alvilia.Komunikace.Core.Client.Configuration configuration)
        {
            // A null configuration is rejected before merging.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is merged over the global one into a new object owned by
            // this instance.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HistoryApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public HistoryApi(Alvilia.Komunikace.Core.Client.ISynchronousClient client, Alvilia.Komunikace.Core.Client.IAsynchronousClient asyncClient, Alvilia.Komunikace.Core.Client.IReadableConfiguration configuration)
        {
            // All three dependencies are required; there is no fallback for any of them.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Injected parts are kept as given, with no merge with GlobalConfiguration.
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
                // Multicast factories are refused on read because only one exception can be thrown
                // per response.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Get posted/booked transactions for account ### Notes * **Sorting**: postedAt DESC; **Pagination**: 1-based, server allows up to 200 items per page. * **Dates**: string(date) in &#x60;YYYY-MM-DD&#x60;; applies to either issueDate or postedAt (KB defines exact mapping).
        /// </summary>
        /// <param name="fromDate">YYYY-MM-DD inclusive</param>
        /// <param name="toDate">YYYY-MM-DD inclusive</param>
        /// <param name="size">Items per page (max 200) (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>PageSlice</returns>
        public PageSlice GetTransactions(string xCorrelationId, string accountId, int page, DateOnly? fromDate = default, DateOnly? toDate = default, int? size = default, int operationIndex = 0)
        {
            // Returns only the PageSlice body. The page number is 1-based, and it is sent as given
            // without being checked here.
            Alvilia.Komunikace.Core.Client.ApiResponse<PageSlice> localVarResponse = GetTransactionsWithHttpInfo(xCorrelationId, accountId, page, fromDate, toDate, size);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get posted/booked transactions for account ### Notes * **Sorting**: postedAt DESC; **Pagination**: 1-based, server allows up to 200 items per page. * **Dates**: string(date) in &#x60;YYYY-MM-DD&#x60;; applies to either issueDate or postedAt (KB defines exact mapping).
        /// </summary>
        /// <param name="fromDate">YYYY-MM-DD inclusive</param>
        /// <param name="toDate">YYYY-MM-DD inclusive</param>
        /// <param name="size">Items per page (max 200) (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of PageSlice</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<PageSlice> GetTransactionsWithHttpInfo(string xCorrelationId, string accountId, int page, DateOnly? fromDate = default, DateOnly? toDate = default, int? size = default, int operationIndex = 0)
        {
            // verify the required parameter 'xCorrelationId' is set
            if (xCorrelationId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'xCorrelationId' when calling HistoryApi->GetTransactions");
            // verify the required parameter 'accountId' is set
            if (accountId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'accountId' when calling HistoryApi->GetTransactions");

            // Fresh options per call, so query parameters from one page request never carry over
            // to the next.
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

            // Fills the {accountId} route placeholder. This key must match the name used in the
            // route string.
            localVarRequestOptions.PathParameters.Add("accountId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(accountId)); // path parameter
            // Each filter is added only when it has a value. A date left null adds no query entry,
            // so no filter is sent for that bound. Both bounds are inclusive, so fromDate and
            // toDate of 2024-03-01 select a single day.
            if (fromDate != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "fromDate", fromDate));
            }
            if (toDate != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "toDate", toDate));
            }
            // page is always sent, even 0 or a negative value, because the client does no range
            // check and the server decides.
            localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            // size is optional: null sends nothing and leaves the page size to the server. Pages
            // are 1-based, so page 3 with size 50 covers items 101 to 150 in postedAt-descending
            // order.
            if (size != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "size", size));
            }
            // The correlation ID header is added after path and query values; this order is not
            // significant to the request.
            localVarRequestOptions.HeaderParameters.Add("x-correlation-id", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(xCorrelationId)); // header parameter

            localVarRequestOptions.Operation = "HistoryApi.GetTransactions";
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
            var localVarResponse = this.Client.Get<PageSlice>("/accounts/{accountId}/transactions", localVarRequestOptions, this.Configuration);
            // A non-null factory result replaces the returned page with a thrown exception.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetTransactions", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get posted/booked transactions for account ### Notes * **Sorting**: postedAt DESC; **Pagination**: 1-based, server allows up to 200 items per page. * **Dates**: string(date) in &#x60;YYYY-MM-DD&#x60;; applies to either issueDate or postedAt (KB defines exact mapping).
        /// </summary>
        /// <param name="fromDate">YYYY-MM-DD inclusive</param>
        /// <param name="toDate">YYYY-MM-DD inclusive</param>
        /// <param name="size">Items per page (max 200) (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of PageSlice</returns>
        public async System.Threading.Tasks.Task<PageSlice> GetTransactionsAsync(string xCorrelationId, string accountId, int page, DateOnly? fromDate = default, DateOnly? toDate = default, int? size = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) avoids capturing the caller's context; all paging and filter
            // arguments are passed through unchanged.
            Alvilia.Komunikace.Core.Client.ApiResponse<PageSlice> localVarResponse = await GetTransactionsWithHttpInfoAsync(xCorrelationId, accountId, page, fromDate, toDate, size, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get posted/booked transactions for account ### Notes * **Sorting**: postedAt DESC; **Pagination**: 1-based, server allows up to 200 items per page. * **Dates**: string(date) in &#x60;YYYY-MM-DD&#x60;; applies to either issueDate or postedAt (KB defines exact mapping).
        /// </summary>
        /// <param name="fromDate">YYYY-MM-DD inclusive</param>
        /// <param name="toDate">YYYY-MM-DD inclusive</param>
        /// <param name="size">Items per page (max 200) (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (PageSlice)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<PageSlice>> GetTransactionsWithHttpInfoAsync(string xCorrelationId, string accountId, int page, DateOnly? fromDate = default, DateOnly? toDate = default, int? size = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'xCorrelationId' is set
            if (xCorrelationId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'xCorrelationId' when calling HistoryApi->GetTransactions");
            // verify the required parameter 'accountId' is set
            if (accountId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'accountId' when calling HistoryApi->GetTransactions");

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
            // As in the blocking form, a null bound adds no query entry and the range is left open
            // on that side.
            if (fromDate != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "fromDate", fromDate));
            }
            if (toDate != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "toDate", toDate));
            }
            // page is always sent as given; there is no local check for values below 1.
            localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            // A null size omits the parameter, so the server's default page size applies.
            if (size != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "size", size));
            }
            localVarRequestOptions.HeaderParameters.Add("x-correlation-id", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(xCorrelationId)); // header parameter

            localVarRequestOptions.Operation = "HistoryApi.GetTransactions";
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
            var localVarResponse = await this.AsynchronousClient.GetAsync<PageSlice>("/accounts/{accountId}/transactions", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Error mapping is identical to the blocking form, so both forms report failures the
            // same way.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetTransactions", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

    }
}
