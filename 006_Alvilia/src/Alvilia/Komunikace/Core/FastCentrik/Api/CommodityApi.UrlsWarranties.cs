using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mime;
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
        /// Purpose: get URLs of specified commodities
        /// Please note:
        /// - If neither of categoryCode, commodityCode, masterCommodityCode is provided result is empty.
        /// - In case of multiple search parameters returned commodity URLs have to match all of them
        /// - Maximal time range is 1 hour. If not provided, defaults to value of createdFrom parameter plus one hour. If it's nor provided, defaults to the Start of Day a few days ago time plus one hour.
        /// - When using either `commodityCode` or `masterCommodityCode + createdFrom`, most recently created variants might not have a commodity url created yet. Please use more general queries for syncing with product variants or query by unique `commodityCode` for each variant.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"> (optional)</param>
        /// <param name="createdTo">Filter by creation date. The query response contains only records created in period defined with createdFrom and createdTo parameters. If createdFrom or createdTo parameter is provided, the second will be optional. (optional)</param>
        /// <param name="disabled">Selects all commodities which are (not) disabled. (optional, default to false)</param>
        /// <param name="categoryCode">Filter commodities by category code. You can use a comma-separated list. (optional)</param>
        /// <param name="commodityCode">Filter commodities by commodity code. You can use a comma-separated list. (optional)</param>
        /// <param name="excludeVariants">Return URLs only for products. Excludes URLs of variants. (optional)</param>
        /// <param name="masterCommodityCode">Filter commodities by master commodity code. Master commodity is a commodity variant or commodity itself when not variant. (optional)</param>
        /// <param name="itemsOnPage">Pagination - filter the number of results per page (optional, default to 1000)</param>
        /// <param name="page">Pagination - fetch results from a concrete page (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CommodityUrlsResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityUrlsResponse> OpenApiCommodityUrlsAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) lets the continuation run on any thread pool thread instead of
            // the caller's captured context. Without it, a caller that blocks on this task from a
            // single-threaded context can deadlock.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityUrlsResponse> localVarResponse = await OpenApiCommodityUrlsWithHttpInfoAsync(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            // Only the deserialized body is returned, so the status code and headers are dropped
            // here. Callers that need them should use OpenApiCommodityUrlsWithHttpInfoAsync
            // directly.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Purpose: get URLs of specified commodities
        /// Please note:
        /// - If neither of categoryCode, commodityCode, masterCommodityCode is provided result is empty.
        /// - In case of multiple search parameters returned commodity URLs have to match all of them
        /// - Maximal time range is 1 hour. If not provided, defaults to value of createdFrom parameter plus one hour. If it's nor provided, defaults to the Start of Day a few days ago time plus one hour.
        /// - When using either `commodityCode` or `masterCommodityCode + createdFrom`, most recently created variants might not have a commodity url created yet. Please use more general queries for syncing with product variants or query by unique `commodityCode` for each variant.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"></param>
        /// <param name="createdTo">Filter by creation date. The query response contains only records created in period defined with createdFrom and createdTo parameters. If createdFrom or createdTo parameter is provided, the second will be optional. (optional)</param>
        /// <param name="disabled">Selects all commodities which are (not) disabled. (optional, default to false)</param>
        /// <param name="categoryCode">Filter commodities by category code. You can use a comma-separated list. (optional)</param>
        /// <param name="commodityCode">Filter commodities by commodity code. You can use a comma-separated list. (optional)</param>
        /// <param name="excludeVariants">Return URLs only for products. Excludes URLs of variants. (optional)</param>
        /// <param name="masterCommodityCode">Filter commodities by master commodity code. Master commodity is a commodity variant or commodity itself when not variant. (optional)</param>
        /// <param name="itemsOnPage">Pagination - filter the number of results per page (optional, default to 1000)</param>
        /// <param name="page">Pagination - fetch results from a concrete page (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityUrlsResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityUrlsResponse> OpenApiCommodityUrlsWithHttpInfo(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // A fresh options object is built for every call, so headers and query parameters
            // never carry over from one request to the next.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // This is a GET with no body, so no content types are declared. The Content-Type
            // header is added only if SelectHeaderContentType still returns a value for an empty
            // list.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarRequestOptions_ContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The null guard keeps a null value from being added as a header.
            if (localVarRequestOptions_ContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarRequestOptions_ContentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };
            // Only JSON is listed, so the response is expected to deserialize from JSON into
            // CommodityUrlsResponse.
            string localVarRequestOptions_Accept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarRequestOptions_Accept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarRequestOptions_Accept);

            // Every filter below is added only when it is not null. An omitted argument therefore
            // leaves the parameter out of the query string entirely, and the server's own default
            // applies. For example, null disabled means false, null itemsOnPage means 1000, and
            // null page means 1. This client never sends an explicit null.
            if (createdFrom != null)
            {
                // The time window is not checked here. A range wider than the documented one hour,
                // or createdTo earlier than createdFrom, is sent as given, and the server decides
                // how to handle it.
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
            // The list filters use the "multi" collection format, while the scalar filters use the
            // empty format. The null check does not catch an empty list, so an empty categoryCode
            // list is still handed to ParameterToMultiMap.
            if (categoryCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode));
            }
            // If categoryCode, commodityCode and masterCommodityCode are all null, the request is
            // still sent. The documented result is then empty, not an error.
            if (commodityCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode));
            }
            if (excludeVariants != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants));
            }
            // masterCommodityCode is a single string and is not split here. An empty string is not
            // null, so it is still added to the query.
            if (masterCommodityCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode));
            }
            // Paging is left to the caller. Each call fetches exactly one page, so reading
            // everything means raising page until a short or empty page comes back.
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }

            // authentication (BearerAuth) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The Authorization header is sent only when the configured key, with its prefix,
                // is non-empty. Without a key the request goes out unauthenticated and the server
                // decides the outcome. The value is read twice, so both reads must agree.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // This name, together with OperationIndex, identifies the call to the client. It
            // should stay in step with the method it labels.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityUrls";
            localVarRequestOptions.OperationIndex = operationIndex;

            // make the HTTP request           
            var localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityUrlsResponse>("/openapi/commodity/url", localVarRequestOptions, this.Configuration);
            // ExceptionFactory is optional. When it is null, the response is returned unchecked,
            // including one with an error status.
            if (ExceptionFactory != null)
            {
                // The factory receives the short operation name without the class prefix, which
                // differs from the Operation value set above. A null result means the response is
                // accepted.
                Exception exception = ExceptionFactory("OpenApiCommodityUrls", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full ApiResponse is returned, so the caller can inspect the status code and
            // headers as well as Data.
            return localVarResponse;
        }

        /// <summary>
        /// Purpose: get URLs of specified commodities
        /// Please note:
        /// - If neither of categoryCode, commodityCode, masterCommodityCode is provided result is empty.
        /// - In case of multiple search parameters returned commodity URLs have to match all of them
        /// - Maximal time range is 1 hour. If not provided, defaults to value of createdFrom parameter plus one hour. If it's nor provided, defaults to the Start of Day a few days ago time plus one hour.
        /// - When using either `commodityCode` or `masterCommodityCode + createdFrom`, most recently created variants might not have a commodity url created yet. Please use more general queries for syncing with product variants or query by unique `commodityCode` for each variant.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"> (optional)</param>
        /// <param name="createdTo">Filter by creation date. The query response contains only records created in period defined with createdFrom and createdTo parameters. If createdFrom or createdTo parameter is provided, the second will be optional. (optional)</param>
        /// <param name="disabled">Selects all commodities which are (not) disabled. (optional, default to false)</param>
        /// <param name="categoryCode">Filter commodities by category code. You can use a comma-separated list. (optional)</param>
        /// <param name="commodityCode">Filter commodities by commodity code. You can use a comma-separated list. (optional)</param>
        /// <param name="excludeVariants">Return URLs only for products. Excludes URLs of variants. (optional)</param>
        /// <param name="masterCommodityCode">Filter commodities by master commodity code. Master commodity is a commodity variant or commodity itself when not variant. (optional)</param>
        /// <param name="itemsOnPage">Pagination - filter the number of results per page (optional, default to 1000)</param>
        /// <param name="page">Pagination - fetch results from a concrete page (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CommodityUrlsResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityUrlsResponse>> OpenApiCommodityUrlsWithHttpInfoAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // The async variant builds its request exactly like OpenApiCommodityUrlsWithHttpInfo.
            // A change to the headers or filters there must be mirrored here, or the two paths
            // will send different queries.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No request body is sent, so no content types are listed. The guard below decides
            // whether a Content-Type header appears.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarRequestOptions_ContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarRequestOptions_ContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarRequestOptions_ContentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };
            // The request accepts JSON only, to match the CommodityUrlsResponse model.
            string localVarRequestOptions_Accept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarRequestOptions_Accept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarRequestOptions_Accept);

            // Null arguments are omitted from the query, so the server defaults apply. The
            // documented one-hour window is not enforced client side, and longer spans must be
            // split by the caller.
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
            // Category and commodity codes go through the "multi" collection format. An empty list
            // is not null and is still passed on.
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
            // One call fetches a single page. The caller walks page numbers until the results run
            // out.
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }

            // authentication (BearerAuth) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Authorization is added only for a non-empty configured key. Otherwise the call
                // is sent without credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // The operation label must match the synchronous variant, so both paths are identified
            // the same way.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityUrls";
            localVarRequestOptions.OperationIndex = operationIndex;

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityUrlsResponse>("/openapi/commodity/url", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // With no ExceptionFactory configured, an error response is returned to the caller
            // rather than thrown.
            if (ExceptionFactory != null)
            {
                // A null exception from the factory means the response is accepted as is.
                Exception exception = ExceptionFactory("OpenApiCommodityUrls", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Purpose: get warranty details of specified commodities In case of multiple search parameters returned warranties have to match all of them. If neither of categoryCode, commodityCode, masterCommodityCode is provided result is empty.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"></param>
        /// <param name="createdTo">Filter by creation date - the result contains only commodity IDs created between createdFrom and createdTo date range. If createdFrom or createdTo parameter is provided, the second will be optional. (optional)</param>
        /// <param name="disabled">Filter commodities by disabled flag. (optional, default to false)</param>
        /// <param name="categoryCode">Filter commodities by category code. You can use a comma-separated list. (optional)</param>
        /// <param name="commodityCode">Filter commodities by commodity code. You can use a comma-separated list. (optional)</param>
        /// <param name="excludeVariants">Return warranty details only for products. Excludes details for variants. (optional)</param>
        /// <param name="masterCommodityCode">Filter commodities by master commodity code. Master commodity is a commodity variant or commodity itself when not variant. (optional)</param>
        /// <param name="itemsOnPage">Pagination - filter the number of results per page (optional, default to 1000)</param>
        /// <param name="page">Pagination - fetch results from a concrete page (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityWarrantiesResponse</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.CommodityWarrantiesResponse OpenApiCommodityWarranties(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // The synchronous wrapper blocks the calling thread for the whole HTTP round trip.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityWarrantiesResponse> localVarResponse = OpenApiCommodityWarrantiesWithHttpInfo(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page);
            // Only Data is returned, and status and headers are discarded. Use
            // OpenApiCommodityWarrantiesWithHttpInfo to see them.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Purpose: get warranty details of specified commodities In case of multiple search parameters returned warranties have to match all of them. If neither of categoryCode, commodityCode, masterCommodityCode is provided result is empty.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"> (optional)</param>
        /// <param name="createdTo">Filter by creation date - the result contains only commodity IDs created between createdFrom and createdTo date range. If createdFrom or createdTo parameter is provided, the second will be optional. (optional)</param>
        /// <param name="disabled">Filter commodities by disabled flag. (optional, default to false)</param>
        /// <param name="categoryCode">Filter commodities by category code. You can use a comma-separated list. (optional)</param>
        /// <param name="commodityCode">Filter commodities by commodity code. You can use a comma-separated list. (optional)</param>
        /// <param name="excludeVariants">Return warranty details only for products. Excludes details for variants. (optional)</param>
        /// <param name="masterCommodityCode">Filter commodities by master commodity code. Master commodity is a commodity variant or commodity itself when not variant. (optional)</param>
        /// <param name="itemsOnPage">Pagination - filter the number of results per page (optional, default to 1000)</param>
        /// <param name="page">Pagination - fetch results from a concrete page (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CommodityWarrantiesResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityWarrantiesResponse> OpenApiCommodityWarrantiesAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) avoids resuming on a captured context, which prevents
            // deadlocks when callers block on the task.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityWarrantiesResponse> localVarResponse = await OpenApiCommodityWarrantiesWithHttpInfoAsync(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            // The wrapper unwraps Data only, and the HTTP status and headers are lost here.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Purpose: get warranty details of specified commodities In case of multiple search parameters returned warranties have to match all of them. If neither of categoryCode, commodityCode, masterCommodityCode is provided result is empty.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"></param>
        /// <param name="createdTo">Filter by creation date - the result contains only commodity IDs created between createdFrom and createdTo date range. If createdFrom or createdTo parameter is provided, the second will be optional. (optional)</param>
        /// <param name="disabled">Filter commodities by disabled flag. (optional, default to false)</param>
        /// <param name="categoryCode">Filter commodities by category code. You can use a comma-separated list. (optional)</param>
        /// <param name="commodityCode">Filter commodities by commodity code. You can use a comma-separated list. (optional)</param>
        /// <param name="excludeVariants">Return warranty details only for products. Excludes details for variants. (optional)</param>
        /// <param name="masterCommodityCode">Filter commodities by master commodity code. Master commodity is a commodity variant or commodity itself when not variant. (optional)</param>
        /// <param name="itemsOnPage">Pagination - filter the number of results per page (optional, default to 1000)</param>
        /// <param name="page">Pagination - fetch results from a concrete page (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityWarrantiesResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityWarrantiesResponse> OpenApiCommodityWarrantiesWithHttpInfo(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // The warranties request is assembled the same way as the URLs request. Only the path
            // and operation name differ, so shared changes belong in both.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // A GET carries no body, so no content types are declared.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarRequestOptions_ContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarRequestOptions_ContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarRequestOptions_ContentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };
            // The request asks for JSON only, to deserialize into CommodityWarrantiesResponse.
            string localVarRequestOptions_Accept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarRequestOptions_Accept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarRequestOptions_Accept);

            // Each filter is sent only when it is non-null, so omitted ones fall back to server
            // defaults. No range or date validation happens before sending.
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
            // List filters use the "multi" format. An empty list passes the null check and is
            // still processed.
            if (categoryCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode));
            }
            // With no category, commodity or master code given, the request still goes out and the
            // documented result is empty.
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
            // Paging is the caller's job, since each call returns a single page.
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }

            // authentication (BearerAuth) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The bearer value is attached only when non-empty. An unset key sends the request
                // without Authorization.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // The operation label identifies this endpoint to the client together with
            // OperationIndex.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityWarranties";
            localVarRequestOptions.OperationIndex = operationIndex;

            // make the HTTP request           
            var localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityWarrantiesResponse>("/openapi/commodity/warranties", localVarRequestOptions, this.Configuration);
            // ExceptionFactory is optional. Without it, error responses are returned, not thrown.
            if (ExceptionFactory != null)
            {
                // A null result from the factory means the response passes through unchanged.
                Exception exception = ExceptionFactory("OpenApiCommodityWarranties", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned, so the caller can check the status code before
            // trusting Data.
            return localVarResponse;
        }

        /// <summary>
        /// Purpose: get warranty details of specified commodities In case of multiple search parameters returned warranties have to match all of them. If neither of categoryCode, commodityCode, masterCommodityCode is provided result is empty.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"> (optional)</param>
        /// <param name="createdTo">Filter by creation date - the result contains only commodity IDs created between createdFrom and createdTo date range. If createdFrom or createdTo parameter is provided, the second will be optional. (optional)</param>
        /// <param name="disabled">Filter commodities by disabled flag. (optional, default to false)</param>
        /// <param name="categoryCode">Filter commodities by category code. You can use a comma-separated list. (optional)</param>
        /// <param name="commodityCode">Filter commodities by commodity code. You can use a comma-separated list. (optional)</param>
        /// <param name="excludeVariants">Return warranty details only for products. Excludes details for variants. (optional)</param>
        /// <param name="masterCommodityCode">Filter commodities by master commodity code. Master commodity is a commodity variant or commodity itself when not variant. (optional)</param>
        /// <param name="itemsOnPage">Pagination - filter the number of results per page (optional, default to 1000)</param>
        /// <param name="page">Pagination - fetch results from a concrete page (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CommodityWarrantiesResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityWarrantiesResponse>> OpenApiCommodityWarrantiesWithHttpInfoAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // This mirrors OpenApiCommodityWarrantiesWithHttpInfo step for step, apart from the
            // async client and the cancellation token. Keep the two in step.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarRequestOptions_ContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarRequestOptions_ContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarRequestOptions_ContentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };
            string localVarRequestOptions_Accept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarRequestOptions_Accept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarRequestOptions_Accept);

            // Omitted filters are left out of the query, and server defaults apply. The time
            // window is not validated here.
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
            // Category codes use the "multi" collection format. An empty list is still passed
            // along.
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
            // Each call fetches one page, and the caller iterates the page numbers.
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }

            // authentication (BearerAuth) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Authorization is sent only when a non-empty key is configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityWarranties";
            localVarRequestOptions.OperationIndex = operationIndex;

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityWarrantiesResponse>("/openapi/commodity/warranties", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Without an ExceptionFactory, error responses are returned to the caller unchanged.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommodityWarranties", localVarResponse);
                if (exception != null) throw exception;
            }

            // Returning the full ApiResponse keeps the status and headers available to the caller.
            return localVarResponse;
        }

    }
}
