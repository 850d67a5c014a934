using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class CommodityApi : ICommodityApi, ICommodityApiSync, Alvilia.Komunikace.Core.Client.IApiAccessor, ICommodityApiAsync
    {
        /// <summary>
        /// Placeholder that always returns null, so no response is turned into an exception. Every
        /// constructor replaces it with the configured default factory.
        /// </summary>
        private Alvilia.Komunikace.Core.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommodityApi"/> class
        /// using Configuration.Default
        /// </summary>
        /// <returns></returns>
        public CommodityApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommodityApi"/> class
        /// </summary>
        /// <param name="basePath">The target service's base path in URL format.</param>
        /// <returns></returns>
        public CommodityApi(string basePath)
        {
            // Values from the shared global configuration are combined with this instance's
            // settings. With the parameterless constructor, basePath is null, so the merged result
            // decides the base path.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath }
            );
            // The sync and async clients are separate objects, both built from the merged base
            // path. Changing one later does not change the other.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommodityApi"/> class
        /// using a Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public CommodityApi(Alvilia.Komunikace.Core.Client.Configuration configuration)
        {
            // A null configuration is rejected up front instead of being merged.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Same merge as the base-path constructor, so settings not given in the supplied
            // configuration are taken from the global instance.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommodityApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public CommodityApi(Alvilia.Komunikace.Core.Client.ISynchronousClient client, Alvilia.Komunikace.Core.Client.IAsynchronousClient asyncClient, Alvilia.Komunikace.Core.Client.IReadableConfiguration configuration)
        {
            // All three collaborators are required. Requests dereference them without further
            // checks.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The supplied clients and configuration are used exactly as given, with no merge with
            // the global configuration. The caller owns their setup.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            // Supplied clients still get the default exception factory, so error responses raise
            // exceptions as with the other constructors.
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
            // Reads from the configuration, not from the clients. After Configuration or a client
            // is replaced, the two can differ.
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
                // Only a single-target delegate is allowed. With a combined delegate, only the
                // last target's return value would reach the caller, so other exceptions would be
                // silently lost. The getter rejects that case rather than pick one.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    // Thrown on read, not on assignment, so a bad assignment only surfaces at the
                    // next API call.
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // Null is accepted here. The call sites check for null and then return every response
            // without raising an error.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Retrieves Open API List of Commodities Categories 
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Return commodities created after or at this time (optional)</param>
        /// <param name="createdTo">Return commodities created before this time (optional)</param>
        /// <param name="disabled">Filter by disabled state (optional)</param>
        /// <param name="categoryCode">Filter by category code (multiple values are allowed) (optional)</param>
        /// <param name="commodityCode">Filter by commodity code (multiple values are allowed) (optional)</param>
        /// <param name="excludeVariants">Exclude variants (optional)</param>
        /// <param name="masterCommodityCode">Filter by master commodity code (optional)</param>
        /// <param name="itemsOnPage">Items on page (optional, default to 200)</param>
        /// <param name="page">Page (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityCategoriesResponse</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.CommodityCategoriesResponse OpenApiCommodityCategories(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // Returns only the body. Use the WithHttpInfo variant when status code or headers are
            // needed.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityCategoriesResponse> localVarResponse = OpenApiCommodityCategoriesWithHttpInfo(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page);
            // Data may be null when the exception factory lets a response through without a body.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Retrieves Open API List of Commodities Categories 
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Return commodities created after or at this time (optional)</param>
        /// <param name="createdTo">Return commodities created before this time (optional)</param>
        /// <param name="disabled">Filter by disabled state (optional)</param>
        /// <param name="categoryCode">Filter by category code (multiple values are allowed) (optional)</param>
        /// <param name="commodityCode">Filter by commodity code (multiple values are allowed) (optional)</param>
        /// <param name="excludeVariants">Exclude variants (optional)</param>
        /// <param name="masterCommodityCode">Filter by master commodity code (optional)</param>
        /// <param name="itemsOnPage">Items on page (optional, default to 200)</param>
        /// <param name="page">Page (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityCategoriesResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityCategoriesResponse> OpenApiCommodityCategoriesWithHttpInfo(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // A fresh options object per call, so headers and query values never carry over
            // between requests.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // A GET sends no body, so no content types are offered.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };


            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The Content-Type header is added only when a value was selected. With the empty list
            // above, the header depends on what SelectHeaderContentType returns for no candidates.
            if (localVarContentType != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            // Filters are sent only when non-null. A value of false for disabled or
            // excludeVariants is still sent, because only null is skipped.
            if (createdFrom != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            }
            if (createdTo != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            }
            if (disabled != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            }
            // List filters use the "multi" format, so each code is repeated under the same key,
            // for example categoryCode=A&categoryCode=B. An empty list is not null and is still
            // passed on.
            if (categoryCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode));
            }
            if (commodityCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode));
            }
            if (excludeVariants != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants));
            }
            if (masterCommodityCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode));
            }
            // When itemsOnPage is omitted, the server applies its own page size (documented as
            // 200).
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }

            // The operation name and index travel with the request options. The sync and async
            // paths set the same name, so both are treated as one operation.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityCategories";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (oauth2-code) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The key is read a second time here. A configuration that changes between the two
                // reads would send the newer value.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityCategoriesResponse>("/openapi/commodity/categories", localVarRequestOptions, this.Configuration);
            // The factory inspects every response, successful or not. A null result means the
            // response is returned to the caller unchanged.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityCategories", localVarResponse);
                // The factory's exception replaces the return value. The response is reachable
                // only through whatever the factory put into that exception.
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Retrieves Open API List of Commodities Categories 
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Return commodities created after or at this time (optional)</param>
        /// <param name="createdTo">Return commodities created before this time (optional)</param>
        /// <param name="disabled">Filter by disabled state (optional)</param>
        /// <param name="categoryCode">Filter by category code (multiple values are allowed) (optional)</param>
        /// <param name="commodityCode">Filter by commodity code (multiple values are allowed) (optional)</param>
        /// <param name="excludeVariants">Exclude variants (optional)</param>
        /// <param name="masterCommodityCode">Filter by master commodity code (optional)</param>
        /// <param name="itemsOnPage">Items on page (optional, default to 200)</param>
        /// <param name="page">Page (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CommodityCategoriesResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityCategoriesResponse> OpenApiCommodityCategoriesAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) avoids resuming on the caller's synchronization context. Code
            // after the await must not rely on that context.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityCategoriesResponse> localVarResponse = await OpenApiCommodityCategoriesWithHttpInfoAsync(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Retrieves Open API List of Commodities Categories 
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Return commodities created after or at this time (optional)</param>
        /// <param name="createdTo">Return commodities created before this time (optional)</param>
        /// <param name="disabled">Filter by disabled state (optional)</param>
        /// <param name="categoryCode">Filter by category code (multiple values are allowed) (optional)</param>
        /// <param name="commodityCode">Filter by commodity code (multiple values are allowed) (optional)</param>
        /// <param name="excludeVariants">Exclude variants (optional)</param>
        /// <param name="masterCommodityCode">Filter by master commodity code (optional)</param>
        /// <param name="itemsOnPage">Items on page (optional, default to 200)</param>
        /// <param name="page">Page (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CommodityCategoriesResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityCategoriesResponse>> OpenApiCommodityCategoriesWithHttpInfoAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Same request building as the sync variant. Only the transport call and cancellation
            // differ, so keep the two in step when editing filters.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };


            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            if (createdFrom != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            }
            if (createdTo != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            }
            if (disabled != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            }
            if (categoryCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode));
            }
            if (commodityCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode));
            }
            if (excludeVariants != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants));
            }
            if (masterCommodityCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode));
            }
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }

            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityCategories";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (oauth2-code) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityCategoriesResponse>("/openapi/commodity/categories", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Cancellation surfaces from the awaited call before this check. A cancelled request
            // never reaches the exception factory.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityCategories", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Retrieves Open API List of Commodities Charges 
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Return commodities created after or at this time (optional)</param>
        /// <param name="createdTo">Return commodities created before this time (optional)</param>
        /// <param name="disabled">Filter by disabled state (optional)</param>
        /// <param name="categoryCode">Filter by category code (multiple values are allowed) (optional)</param>
        /// <param name="commodityCode">Filter by commodity code (multiple values are allowed) (optional)</param>
        /// <param name="excludeVariants">Exclude variants (optional)</param>
        /// <param name="masterCommodityCode">Filter by master commodity code (optional)</param>
        /// <param name="itemsOnPage">Items on page (optional, default to 200)</param>
        /// <param name="page">Page (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityChargesResponse</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.CommodityChargesResponse OpenApiCommodityCharges(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // Returns only the body of the charges listing. The filters are the same as for
            // categories, but the endpoint and response type differ.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityChargesResponse> localVarResponse = OpenApiCommodityChargesWithHttpInfo(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Retrieves Open API List of Commodities Charges 
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Return commodities created after or at this time (optional)</param>
        /// <param name="createdTo">Return commodities created before this time (optional)</param>
        /// <param name="disabled">Filter by disabled state (optional)</param>
        /// <param name="categoryCode">Filter by category code (multiple values are allowed) (optional)</param>
        /// <param name="commodityCode">Filter by commodity code (multiple values are allowed) (optional)</param>
        /// <param name="excludeVariants">Exclude variants (optional)</param>
        /// <param name="masterCommodityCode">Filter by master commodity code (optional)</param>
        /// <param name="itemsOnPage">Items on page (optional, default to 200)</param>
        /// <param name="page">Page (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityChargesResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityChargesResponse> OpenApiCommodityChargesWithHttpInfo(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // Request building mirrors the categories listing, except for the path and operation
            // name. A new filter has to be added to all four listing methods.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };


            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            if (createdFrom != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            }
            if (createdTo != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            }
            if (disabled != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            }
            if (categoryCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode));
            }
            if (commodityCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode));
            }
            if (excludeVariants != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants));
            }
            if (masterCommodityCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode));
            }
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }

            // The operation name differs from the categories calls, so anything keyed on the name
            // can tell the two listings apart.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityCharges";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (oauth2-code) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityChargesResponse>("/openapi/commodity/charges", localVarRequestOptions, this.Configuration);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityCharges", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Retrieves Open API List of Commodities Charges 
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Return commodities created after or at this time (optional)</param>
        /// <param name="createdTo">Return commodities created before this time (optional)</param>
        /// <param name="disabled">Filter by disabled state (optional)</param>
        /// <param name="categoryCode">Filter by category code (multiple values are allowed) (optional)</param>
        /// <param name="commodityCode">Filter by commodity code (multiple values are allowed) (optional)</param>
        /// <param name="excludeVariants">Exclude variants (optional)</param>
        /// <param name="masterCommodityCode">Filter by master commodity code (optional)</param>
        /// <param name="itemsOnPage">Items on page (optional, default to 200)</param>
        /// <param name="page">Page (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CommodityChargesResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityChargesResponse> OpenApiCommodityChargesAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Awaits the full-response variant and unwraps Data. An exception from the factory
            // propagates through this await.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityChargesResponse> localVarResponse = await OpenApiCommodityChargesWithHttpInfoAsync(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Retrieves Open API List of Commodities Charges 
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Return commodities created after or at this time (optional)</param>
        /// <param name="createdTo">Return commodities created before this time (optional)</param>
        /// <param name="disabled">Filter by disabled state (optional)</param>
        /// <param name="categoryCode">Filter by category code (multiple values are allowed) (optional)</param>
        /// <param name="commodityCode">Filter by commodity code (multiple values are allowed) (optional)</param>
        /// <param name="excludeVariants">Exclude variants (optional)</param>
        /// <param name="masterCommodityCode">Filter by master commodity code (optional)</param>
        /// <param name="itemsOnPage">Items on page (optional, default to 200)</param>
        /// <param name="page">Page (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CommodityChargesResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityChargesResponse>> OpenApiCommodityChargesWithHttpInfoAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };


            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            if (createdFrom != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            }
            if (createdTo != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            }
            if (disabled != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            }
            if (categoryCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode));
            }
            if (commodityCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode));
            }
            if (excludeVariants != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants));
            }
            if (masterCommodityCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode));
            }
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }

            // Same operation name as the sync charges call.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityCharges";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (oauth2-code) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityChargesResponse>("/openapi/commodity/charges", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityCharges", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Create new commodity (including category and price if given) 
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model">Item to create</param>
        /// <param name="fields">Show additional fields (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodity</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodity OpenApiCommodityCreate(Alvilia.Komunikace.Core.FastCentrik.Model.Commodity model, string fields = default(string), int operationIndex = 0)
        {
            // Returns only the body of the create response.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodity> localVarResponse = OpenApiCommodityCreateWithHttpInfo(model, fields);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Create new commodity (including category and price if given) 
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model">Item to create</param>
        /// <param name="fields">Show additional fields (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodity</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodity> OpenApiCommodityCreateWithHttpInfo(Alvilia.Komunikace.Core.FastCentrik.Model.Commodity model, string fields = default(string), int operationIndex = 0)
        {
            // verify the required parameter 'model' is set
            if (model == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'model' when calling CommodityApi->OpenApiCommodityCreate");

            // The model check above throws before this point, so a null model never produces an
            // HTTP request. The ApiException carries status 400 even though nothing was sent.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // The candidates are listed in order of preference. Which one is sent depends on
            // SelectHeaderContentType, and the body must be serialized to match it.
            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };


            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            // fields is added only when non-null. An empty string is still sent as an empty value.
            if (fields != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "fields", fields));
            }
            // The model object is attached as the request body. It is not copied here, so changing
            // it before the call completes changes what is sent.
            localVarRequestOptions.Data = model;

            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityCreate";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (oauth2-code) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Post<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodity>("/openapi/commodity", localVarRequestOptions, this.Configuration);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityCreate", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Create new commodity (including category and price if given) 
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model">Item to create</param>
        /// <param name="fields">Show additional fields (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCommodity</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodity> OpenApiCommodityCreateAsync(Alvilia.Komunikace.Core.FastCentrik.Model.Commodity model, string fields = default(string), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Forwards operationIndex and cancellationToken to the full-response variant and then
            // unwraps Data.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodity> localVarResponse = await OpenApiCommodityCreateWithHttpInfoAsync(model, fields, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Create new commodity (including category and price if given) 
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model">Item to create</param>
        /// <param name="fields">Show additional fields (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodity)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodity>> OpenApiCommodityCreateWithHttpInfoAsync(Alvilia.Komunikace.Core.FastCentrik.Model.Commodity model, string fields = default(string), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'model' is set
            if (model == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'model' when calling CommodityApi->OpenApiCommodityCreate");

            // Same null-model rule as the sync create. The exception is thrown before the returned
            // task does any I/O.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };


            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            if (fields != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "fields", fields));
            }
            // As in the sync create, the model object itself becomes the request body.
            localVarRequestOptions.Data = model;

            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityCreate";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (oauth2-code) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodity>("/openapi/commodity", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory decides whether a failed create raises an exception. With a null
            // factory, error responses come back as ordinary results.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityCreate", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Retrieves Open API List of Commodities Categories including modification of custom extended properties
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Return commodities created after or at this time (optional)</param>
        /// <param name="createdTo">Return commodities created before this time (optional)</param>
        /// <param name="disabled">Filter by disabled state (optional)</param>
        /// <param name="categoryCode">Filter by category code (multiple values are allowed) (optional)</param>
        /// <param name="commodityCode">Filter by commodity code (multiple values are allowed) (optional)</param>
        /// <param name="excludeVariants">Exclude variants (optional)</param>
        /// <param name="masterCommodityCode">Filter by master commodity code (optional)</param>
        /// <param name="itemsOnPage">Items on page (optional, default to 200)</param>
        /// <param name="page">Page (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityCategoriesResponse</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.CommodityCategoriesResponse OpenApiCommodityExtended(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // The extended listing returns the same CommodityCategoriesResponse type as the
            // categories listing. Only the server endpoint distinguishes them.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityCategoriesResponse> localVarResponse = OpenApiCommodityExtendedWithHttpInfo(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page);
            // Data may be null when the factory passes a response without a body.
            return localVarResponse.Data;
        }
    }
}
