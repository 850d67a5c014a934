using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Web;
using Alvilia.Komunikace.Core.FastCentrik.Model;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class CommodityApi : ICommodityApi
    {
        /// <summary>
        /// Get commodity assigment with categories and variants
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Only returns commodities created from this date (default, last 30 days)</param>
        /// <param name="createdTo">Only returns commodities created to this date (default to +24days from now)</param>
        /// <param name="disabled">Only returns commodities with the disabled flag (default false)</param>
        /// <param name="categoryCode">Only returns commodities with the selected categorycode (default null)</param>
        /// <param name="commodityCode">Only returns commodities with the selected commoditycode (default null)</param>
        /// <param name="excludeVariants">Excludes variants from the list (default null)</param>
        /// <param name="masterCommodityCode">Only returns commodities of the master commodity with the selected commoditycode (default null)</param>
        /// <param name="itemsOnPage">Only returns the selected number of items on the page (default 20)</param>
        /// <param name="page">Slect the page with the assigments. (default 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityLinksResponse</returns>
        public ApiResponse<CommodityLinksResponse> OpenApiCommodityLinksWithHttpInfo(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // Each call builds a fresh options object, so headers and query values never carry
            // over from one request to the next.
            RequestOptions localVarRequestOptions = new RequestOptions();

            // This GET sends no body, so no content type is offered. The Content-Type header below
            // is added only if the selector still returns a value.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            // A null selection leaves the header out entirely rather than sending an empty value.
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // Only JSON is accepted, because the response is deserialized into
            // CommodityLinksResponse.
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            // The Accept header is only added when the selector returns a value.
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Every filter is optional. A null argument leaves its key out of the query, so the
            // server's own default applies: the last 30 days for createdFrom, 20 items per page,
            // and page 1.
            if (createdFrom != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            if (createdTo != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            if (disabled != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            // The "multi" format repeats the key once per list element, for example
            // categoryCode=A&categoryCode=B. Scalar filters use "" and send a single value.
            if (categoryCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode));
            if (commodityCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode));
            if (excludeVariants != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants));
            if (masterCommodityCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode));
            if (itemsOnPage != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            if (page != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "page", page));

            // The operation name and index travel with the request so the client and configuration
            // can tell which endpoint call this is.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityLinks";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (bearerAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The header is sent only when the configured key, with its prefix, is non-empty.
                // Without a key the request goes out unauthenticated and the server decides the
                // outcome.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<CommodityLinksResponse>("/openapi/commodity/links", localVarRequestOptions, this.Configuration);

            // Without an ExceptionFactory, no status check happens here, and a failed call comes
            // back as an ordinary response.
            if (ExceptionFactory != null)
            {
                // The factory chooses whether this response counts as an error. If it returns
                // null, the response is passed on unchanged.
                Exception exception = ExceptionFactory("OpenApiCommodityLinks", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned, including status and headers, for callers that need
            // more than the data.
            return localVarResponse;
        }

        /// <summary>
        /// Get commodity assigment with categories and variants
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Only returns commodities created from this date (default, last 30 days) (optional)</param>
        /// <param name="createdTo">Only returns commodities created to this date (default to +24days from now) (optional)</param>
        /// <param name="disabled">Only returns commodities with the disabled flag (default false) (optional)</param>
        /// <param name="categoryCode">Only returns commodities with the selected categorycode (default null) (optional)</param>
        /// <param name="commodityCode">Only returns commodities with the selected commoditycode (default null) (optional)</param>
        /// <param name="excludeVariants">Excludes variants from the list (default null) (optional)</param>
        /// <param name="masterCommodityCode">Only returns commodities of the master commodity with the selected commoditycode (default null) (optional)</param>
        /// <param name="itemsOnPage">Only returns the selected number of items on the page (default 20) (optional)</param>
        /// <param name="page">Slect the page with the assigments. (default 1) (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CommodityLinksResponse</returns>
        public async System.Threading.Tasks.Task<CommodityLinksResponse> OpenApiCommodityLinksAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) resumes without the captured context, so a caller that blocks
            // on this task cannot deadlock on it.
            ApiResponse<CommodityLinksResponse> localVarResponse = await OpenApiCommodityLinksWithHttpInfoAsync(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            // Only the payload is returned. It can be null when the response carried no body.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get commodity assigment with categories and variants
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Only returns commodities created from this date (default, last 30 days) (optional)</param>
        /// <param name="createdTo">Only returns commodities created to this date (default to +24days from now) (optional)</param>
        /// <param name="disabled">Only returns commodities with the disabled flag (default false) (optional)</param>
        /// <param name="categoryCode">Only returns commodities with the selected categorycode (default null) (optional)</param>
        /// <param name="commodityCode">Only returns commodities with the selected commoditycode (default null) (optional)</param>
        /// <param name="excludeVariants">Excludes variants from the list (default null) (optional)</param>
        /// <param name="masterCommodityCode">Only returns commodities of the master commodity with the selected commoditycode (default null) (optional)</param>
        /// <param name="itemsOnPage">Only returns the selected number of items on the page (default 20) (optional)</param>
        /// <param name="page">Slect the page with the assigments. (default 1) (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CommodityLinksResponse)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<CommodityLinksResponse>> OpenApiCommodityLinksWithHttpInfoAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // The asynchronous twin of OpenApiCommodityLinksWithHttpInfo. It builds the same
            // request and differs only in sending it through AsynchronousClient with the
            // cancellation token.
            RequestOptions localVarRequestOptions = new RequestOptions();

            // There is no request body, so no content type is offered.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Null filters are left out of the query, so the server defaults apply.
            if (createdFrom != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            if (createdTo != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            if (disabled != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            // List filters repeat the key once per element.
            if (categoryCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode));
            if (commodityCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode));
            if (excludeVariants != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants));
            if (masterCommodityCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode));
            if (itemsOnPage != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            if (page != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "page", page));

            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityLinks";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (bearerAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The bearer key is attached only when it is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<CommodityLinksResponse>("/openapi/commodity/links", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Error handling is the same as in the blocking form: the factory decides whether to
            // throw.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommodityLinks", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get commodity list
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="languageCode">Language code for generated translation (optional)</param>
        /// <param name="createdFrom">Only returns commodities created from this date (default, last 30 days) (optional)</param>
        /// <param name="createdTo">Only returns commodities created to this date (default to +24days from now) (optional)</param>
        /// <param name="disabled">Only returns commodities with the disabled flag (default false) (optional)</param>
        /// <param name="categoryCode">Only returns commodities with the selected categorycode (default null) (optional)</param>
        /// <param name="commodityCode">Only returns commodities with the selected commoditycode (default null) (optional)</param>
        /// <param name="excludeVariants">Excludes variants from the list (default null) (optional)</param>
        /// <param name="masterCommodityCode">Only returns commodities of the master commodity with the selected commoditycode (default null) (optional)</param>
        /// <param name="itemsOnPage">Only returns the selected number of items on the page (default 20) (optional)</param>
        /// <param name="page">Slect the page with the assigments. (default 1) (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityListResponse</returns>
        public CommodityListResponse OpenApiCommodityList(string languageCode = default(string), DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // Only the payload is returned to the caller. Status and headers are dropped.
            ApiResponse<CommodityListResponse> localVarResponse = OpenApiCommodityListWithHttpInfo(languageCode, createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get commodity list
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="languageCode">Language code for generated translation (optional)</param>
        /// <param name="createdFrom">Only returns commodities created from this date (default, last 30 days) (optional)</param>
        /// <param name="createdTo">Only returns commodities created to this date (default to +24days from now) (optional)</param>
        /// <param name="disabled">Only returns commodities with the disabled flag (default false) (optional)</param>
        /// <param name="categoryCode">Only returns commodities with the selected categorycode (default null) (optional)</param>
        /// <param name="commodityCode">Only returns commodities with the selected commoditycode (default null) (optional)</param>
        /// <param name="excludeVariants">Excludes variants from the list (default null) (optional)</param>
        /// <param name="masterCommodityCode">Only returns commodities of the master commodity with the selected commoditycode (default null) (optional)</param>
        /// <param name="itemsOnPage">Only returns the selected number of items on the page (default 20) (optional)</param>
        /// <param name="page">Slect the page with the assigments. (default 1) (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityListResponse</returns>
        public ApiResponse<CommodityListResponse> OpenApiCommodityListWithHttpInfo(string languageCode = default(string), DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // This builds the request for /openapi/commodity/list. It has one more filter than the
            // links call: languageCode.
            RequestOptions localVarRequestOptions = new RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // The response is expected as JSON and deserialized into CommodityListResponse.
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // languageCode selects the language of the generated translation. When it is null, the
            // key is omitted and the server picks the language.
            if (languageCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "languageCode", languageCode));
            if (createdFrom != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            if (createdTo != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            if (disabled != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            // Both code filters use the "multi" format, so each code becomes its own query entry.
            if (categoryCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode));
            if (commodityCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode));
            if (excludeVariants != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants));
            if (masterCommodityCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode));
            if (itemsOnPage != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            if (page != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "page", page));

            // The operation name must match this endpoint so that per-operation settings apply to
            // the right call.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityList";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (bearerAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The key with its prefix goes into the Authorization header only when it is
                // non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<CommodityListResponse>("/openapi/commodity/list", localVarRequestOptions, this.Configuration);

            // When no factory is set, failures are not turned into exceptions here.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommodityList", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get commodity list
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="languageCode">Language code for generated translation (optional)</param>
        /// <param name="createdFrom">Only returns commodities created from this date (default, last 30 days) (optional)</param>
        /// <param name="createdTo">Only returns commodities created to this date (default to +24days from now) (optional)</param>
        /// <param name="disabled">Only returns commodities with the disabled flag (default false) (optional)</param>
        /// <param name="categoryCode">Only returns commodities with the selected categorycode (default null) (optional)</param>
        /// <param name="commodityCode">Only returns commodities with the selected commoditycode (default null) (optional)</param>
        /// <param name="excludeVariants">Excludes variants from the list (default null) (optional)</param>
        /// <param name="masterCommodityCode">Only returns commodities of the master commodity with the selected commoditycode (default null) (optional)</param>
        /// <param name="itemsOnPage">Only returns the selected number of items on the page (default 20) (optional)</param>
        /// <param name="page">Slect the page with the assigments. (default 1) (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CommodityListResponse</returns>
        public async System.Threading.Tasks.Task<CommodityListResponse> OpenApiCommodityListAsync(string languageCode = default(string), DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // The result is awaited without the captured context, and only the data is returned.
            ApiResponse<CommodityListResponse> localVarResponse = await OpenApiCommodityListWithHttpInfoAsync(languageCode, createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get commodity list
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="languageCode">Language code for generated translation (optional)</param>
        /// <param name="createdFrom">Only returns commodities created from this date (default, last 30 days) (optional)</param>
        /// <param name="createdTo">Only returns commodities created to this date (default to +24days from now) (optional)</param>
        /// <param name="disabled">Only returns commodities with the disabled flag (default false) (optional)</param>
        /// <param name="categoryCode">Only returns commodities with the selected categorycode (default null) (optional)</param>
        /// <param name="commodityCode">Only returns commodities with the selected commoditycode (default null) (optional)</param>
        /// <param name="excludeVariants">Excludes variants from the list (default null) (optional)</param>
        /// <param name="masterCommodityCode">Only returns commodities of the master commodity with the selected commoditycode (default null) (optional)</param>
        /// <param name="itemsOnPage">Only returns the selected number of items on the page (default 20) (optional)</param>
        /// <param name="page">Slect the page with the assigments. (default 1) (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CommodityListResponse)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<CommodityListResponse>> OpenApiCommodityListWithHttpInfoAsync(string languageCode = default(string), DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // The asynchronous form of the list request. It uses the same parameters and query
            // rules as the blocking form.
            RequestOptions localVarRequestOptions = new RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // languageCode is added only when it is given.
            if (languageCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "languageCode", languageCode));
            if (createdFrom != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            if (createdTo != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            if (disabled != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            if (categoryCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode));
            if (commodityCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode));
            if (excludeVariants != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants));
            if (masterCommodityCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode));
            if (itemsOnPage != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            if (page != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "page", page));

            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityList";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (bearerAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The bearer key is attached only when it is configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<CommodityListResponse>("/openapi/commodity/list", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                // Whether a response becomes an exception is up to the factory. A null result
                // means the response is returned.
                Exception exception = ExceptionFactory("OpenApiCommodityList", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get assigned parameters and values for commodities
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Only returns commodities created from this date (default, last 30 days)</param>
        /// <param name="createdTo">Only returns commodities created to this date (default to +24days from now)</param>
        /// <param name="disabled">Only returns commodities with the disabled flag (default false)</param>
        /// <param name="categoryCode">Only returns commodities with the selected categorycode (default null)</param>
        /// <param name="commodityCode">Only returns commodities with the selected commoditycode (default null)</param>
        /// <param name="excludeVariants">Excludes variants from the list (default null)</param>
        /// <param name="masterCommodityCode">Only returns commodities of the master commodity with the selected commoditycode (default null)</param>
        /// <param name="itemsOnPage">Only returns the selected number of items on the page (default 20)</param>
        /// <param name="page">Slect the page with the assigments. (default 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityParametersResponse</returns>
        public CommodityParametersResponse OpenApiCommodityParameters(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // Only the payload is returned to the caller.
            ApiResponse<CommodityParametersResponse> localVarResponse = OpenApiCommodityParametersWithHttpInfo(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get assigned parameters and values for commodities
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Only returns commodities created from this date (default, last 30 days)</param>
        /// <param name="createdTo">Only returns commodities created to this date (default to +24days from now)</param>
        /// <param name="disabled">Only returns commodities with the disabled flag (default false)</param>
        /// <param name="categoryCode">Only returns commodities with the selected categorycode (default null)</param>
        /// <param name="commodityCode">Only returns commodities with the selected commoditycode (default null)</param>
        /// <param name="excludeVariants">Excludes variants from the list (default null)</param>
        /// <param name="masterCommodityCode">Only returns commodities of the master commodity with the selected commoditycode (default null)</param>
        /// <param name="itemsOnPage">Only returns the selected number of items on the page (default 20)</param>
        /// <param name="page">Slect the page with the assigments. (default 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityParametersResponse</returns>
        public ApiResponse<CommodityParametersResponse> OpenApiCommodityParametersWithHttpInfo(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // This builds the request for /openapi/commodity/parameters with the same filter set
            // as the links call.
            RequestOptions localVarRequestOptions = new RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Omitted filters fall back to the server defaults.
            if (createdFrom != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            if (createdTo != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            if (disabled != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            // List filters are expanded to one query entry per code.
            if (categoryCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode));
            if (commodityCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode));
            if (excludeVariants != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants));
            if (masterCommodityCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode));
            if (itemsOnPage != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            if (page != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "page", page));

            // The operation name identifies this endpoint to the client.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityParameters";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (bearerAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Authorization is sent only when a key is configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<CommodityParametersResponse>("/openapi/commodity/parameters", localVarRequestOptions, this.Configuration);

            // Without a factory, the response is returned whatever its status.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommodityParameters", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get assigned parameters and values for commodities
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Only returns commodities created from this date (default, last 30 days) (optional)</param>
        /// <param name="createdTo">Only returns commodities created to this date (default to +24days from now) (optional)</param>
        /// <param name="disabled">Only returns commodities with the disabled flag (default false) (optional)</param>
        /// <param name="categoryCode">Only returns commodities with the selected categorycode (default null) (optional)</param>
        /// <param name="commodityCode">Only returns commodities with the selected commoditycode (default null) (optional)</param>
        /// <param name="excludeVariants">Excludes variants from the list (default null) (optional)</param>
        /// <param name="masterCommodityCode">Only returns commodities of the master commodity with the selected commoditycode (default null) (optional)</param>
        /// <param name="itemsOnPage">Only returns the selected number of items on the page (default 20) (optional)</param>
        /// <param name="page">Slect the page with the assigments. (default 1) (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CommodityParametersResponse</returns>
        public async System.Threading.Tasks.Task<CommodityParametersResponse> OpenApiCommodityParametersAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // The result is awaited without the captured context, and only the data is returned.
            ApiResponse<CommodityParametersResponse> localVarResponse = await OpenApiCommodityParametersWithHttpInfoAsync(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get assigned parameters and values for commodities
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Only returns commodities created from this date (default, last 30 days) (optional)</param>
        /// <param name="createdTo">Only returns commodities created to this date (default to +24days from now) (optional)</param>
        /// <param name="disabled">Only returns commodities with the disabled flag (default false) (optional)</param>
        /// <param name="categoryCode">Only returns commodities with the selected categorycode (default null) (optional)</param>
        /// <param name="commodityCode">Only returns commodities with the selected commoditycode (default null) (optional)</param>
        /// <param name="excludeVariants">Excludes variants from the list (default null) (optional)</param>
        /// <param name="masterCommodityCode">Only returns commodities of the master commodity with the selected commoditycode (default null) (optional)</param>
        /// <param name="itemsOnPage">Only returns the selected number of items on the page (default 20) (optional)</param>
        /// <param name="page">Slect the page with the assigments. (default 1) (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CommodityParametersResponse)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<CommodityParametersResponse>> OpenApiCommodityParametersWithHttpInfoAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // The asynchronous form of the parameters request, sent through AsynchronousClient.
            RequestOptions localVarRequestOptions = new RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Null filters are left out so the server defaults apply.
            if (createdFrom != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            if (createdTo != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            if (disabled != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            if (categoryCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode));
            if (commodityCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode));
            if (excludeVariants != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants));
            if (masterCommodityCode != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode));
            if (itemsOnPage != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            if (page != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "page", page));

            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityParameters";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (bearerAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The bearer key is attached only when it is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<CommodityParametersResponse>("/openapi/commodity/parameters", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                // The factory may turn the response into an exception. A null result returns the
                // response.
                Exception exception = ExceptionFactory("OpenApiCommodityParameters", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get assigned producers for commodities
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Only returns commodities created from this date (default, last 30 days)</param>
        /// <param name="createdTo">Only returns commodities created to this date (default to +24days from now)</param>
        /// <param name="disabled">Only returns commodities with the disabled flag (default false)</param>
        /// <param name="categoryCode">Only returns commodities with the selected categorycode (default null)</param>
        /// <param name="commodityCode">Only returns commodities with the selected commoditycode (default null)</param>
        /// <param name="excludeVariants">Excludes variants from the list (default null)</param>
        /// <param name="masterCommodityCode">Only returns commodities of the master commodity with the selected commoditycode (default null)</param>
        /// <param name="itemsOnPage">Only returns the selected number of items on the page (default 20)</param>
        /// <param name="page">Slect the page with the assigments. (default 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityPersonsResponse</returns>
        public CommodityPersonsResponse OpenApiCommodityPersons(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // This delegates to the detailed form, which returns the response for the producers
            // endpoint.
            ApiResponse<CommodityPersonsResponse> localVarResponse = OpenApiCommodityPersonsWithHttpInfo(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page, 0);
            // Only the payload is returned. Status and headers are dropped.
            return localVarResponse.Data;
        }
    }
}
