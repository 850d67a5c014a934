using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http.Json;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class CommodityApi : ICommodityApi
    {
        /// <summary>
        /// Get categories and commodity data Get extended data about categories and commodities. You can specify both categories and commodities filter.  It brings only commodities and categories which meet next conditions:  * it is not deleted - \&quot;deleted\&quot; flag is false * it is visible - \&quot;visible\&quot; flag is true * in future it will be also possible to filter just changes since given  timestamp (: &#x60;updatedAt&#x60; parameter)  Commodities are paginable.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">filter for commodities by time of insert into the database (local time) - bottom limit (optional)</param>
        /// <param name="createdTo">filter for commodities by time of insert into the database (local time) - upper limit (optional)</param>
        /// <param name="disabled">filter for disabled (not displayed) commodities (optional)</param>
        /// <param name="categoryCode">filter for one or more categories (optional)</param>
        /// <param name="commodityCode">filter for one or more commodities (optional)</param>
        /// <param name="excludeVariants">returns commodities together with their variants (optional)</param>
        /// <param name="masterCommodityCode">filter for variants od commodity (optional)</param>
        /// <param name="itemsOnPage">count of commodities on one page - 10 to 1000, default 500 (optional)</param>
        /// <param name="page">required page number (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityCategoriesResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityCategoriesResponse> OpenApiCommodityExtendedWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string> categoryCode = null, List<string> commodityCode = null, bool? excludeVariants = null, string masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0)
        {
            // One options object is built per call and carries the headers, query values,
            // operation name and index into the HTTP client, so nothing is shared between
            // concurrent requests.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // A GET to this endpoint sends no body, so no content type is listed here.
            string[] localVarHttpContentTypes = new string[] {
            };
            string localVarHttpContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);
            // Content-Type is added only when a type was selected; with the empty list above, the
            // request goes out without it unless the selector returns a value.
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // The endpoint answers with JSON only, and the response is deserialized into
            // CommodityCategoriesResponse.
            string[] localVarHttpHeaderAccepts = new string[] {
                "application/json"
            };
            string localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Accept is added only when the selector returns a value.
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Each filter is sent only when the caller supplied it, so an omitted filter leaves
            // the server's own default in effect rather than sending an empty value.
            if (createdFrom != null)
            {
                // The empty collection format means a scalar value becomes a single createdFrom
                // entry in the query.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            }
            // createdFrom and createdTo are independent, so either bound may be sent alone to get
            // an open-ended range.
            if (createdTo != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            }
            // A false value still passes the null check and is sent, which differs from leaving
            // the filter out.
            if (disabled != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            }
            // The "multi" format repeats the key once per list element, for example
            // categoryCode=A&categoryCode=B for the list ["A", "B"]. An empty list still passes
            // the null check.
            if (categoryCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode));
            }
            // Commodity codes use the same repeated-key form as category codes, so several
            // commodities can be requested in one call.
            if (commodityCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode));
            }
            // A false value is sent explicitly, just as a true one is.
            if (excludeVariants != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants));
            }
            if (masterCommodityCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode));
            }
            // Per the parameter docs, the server accepts 10 to 1000 items and uses 500 when this
            // is left out. No range check is done here, so an out-of-range value reaches the
            // server unchanged.
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            // When page is left out, the server returns its default first page. To read all
            // results, the caller has to raise this value on each call.
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }


            // The operation name and index travel with the request so the client and the exception
            // factory can tell which endpoint produced a response.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityExtended";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The key is read with its configured prefix, so the header holds the full scheme
                // and token. When no key is configured, the request is sent with no Authorization
                // header at all.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityCategoriesResponse>("/openapi/commodity/extended", localVarRequestOptions, this.Configuration);

            // Without an ExceptionFactory, nothing is thrown here, and an error response is
            // returned to the caller like any other.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityExtended", localVarResponse);
                // The factory decides which responses count as failures. A null result means the
                // response is passed through.
                if (_exception != null) throw _exception;
            }

            // The full response is returned, including status and headers, not only the
            // deserialized data.
            return localVarResponse;
        }

        /// <summary>
        /// Get categories and commodity data Get extended data about categories and commodities. You can specify both categories and commodities filter.  It brings only commodities and categories which meet next conditions:  * it is not deleted - \&quot;deleted\&quot; flag is false * it is visible - \&quot;visible\&quot; flag is true * in future it will be also possible to filter just changes since given  timestamp (: &#x60;updatedAt&#x60; parameter)  Commodities are paginable.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">filter for commodities by time of insert into the database (local time) - bottom limit (optional)</param>
        /// <param name="createdTo">filter for commodities by time of insert into the database (local time) - upper limit (optional)</param>
        /// <param name="disabled">filter for disabled (not displayed) commodities (optional)</param>
        /// <param name="categoryCode">filter for one or more categories (optional)</param>
        /// <param name="commodityCode">filter for one or more commodities (optional)</param>
        /// <param name="excludeVariants">returns commodities together with their variants (optional)</param>
        /// <param name="masterCommodityCode">filter for variants od commodity (optional)</param>
        /// <param name="itemsOnPage">count of commodities on one page - 10 to 1000, default 500 (optional)</param>
        /// <param name="page">required page number (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CommodityCategoriesResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityCategoriesResponse> OpenApiCommodityExtendedAsync(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string> categoryCode = null, List<string> commodityCode = null, bool? excludeVariants = null, string masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context, so blocking on this task from a UI or legacy context does not deadlock.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityCategoriesResponse> localVarResponse = await OpenApiCommodityExtendedWithHttpInfoAsync(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            // Only the deserialized body is returned. Status and headers are dropped, so callers
            // that need them must use the WithHttpInfo variant.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get categories and commodity data Get extended data about categories and commodities. You can specify both categories and commodities filter.  It brings only commodities and categories which meet next conditions:  * it is not deleted - \&quot;deleted\&quot; flag is false * it is visible - \&quot;visible\&quot; flag is true * in future it will be also possible to filter just changes since given  timestamp (: &#x60;updatedAt&#x60; parameter)  Commodities are paginable.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">filter for commodities by time of insert into the database (local time) - bottom limit (optional)</param>
        /// <param name="createdTo">filter for commodities by time of insert into the database (local time) - upper limit (optional)</param>
        /// <param name="disabled">filter for disabled (not displayed) commodities (optional)</param>
        /// <param name="categoryCode">filter for one or more categories (optional)</param>
        /// <param name="commodityCode">filter for one or more commodities (optional)</param>
        /// <param name="excludeVariants">returns commodities together with their variants (optional)</param>
        /// <param name="masterCommodityCode">filter for variants od commodity (optional)</param>
        /// <param name="itemsOnPage">count of commodities on one page - 10 to 1000, default 500 (optional)</param>
        /// <param name="page">required page number (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CommodityCategoriesResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityCategoriesResponse>> OpenApiCommodityExtendedWithHttpInfoAsync(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string> categoryCode = null, List<string> commodityCode = null, bool? excludeVariants = null, string masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // This is the asynchronous twin of OpenApiCommodityExtendedWithHttpInfo. It builds the
            // same query, so any change to one request must be copied to the other.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // A GET carries no body, so no content type is listed.
            string[] localVarHttpContentTypes = new string[] {
            };
            string localVarHttpContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] localVarHttpHeaderAccepts = new string[] {
                "application/json"
            };
            string localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // As in the synchronous version, a filter is added only when it is non-null.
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
            // The repeated-key "multi" form is used here as well; an empty list still passes the
            // null check.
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
            // Per the parameter docs, the allowed range is 10 to 1000, with 500 as the default;
            // nothing is checked on this side.
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }


            // The operation name must match the synchronous version so that both paths are
            // reported under the same name.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityExtended";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // When the configured key is empty, no Authorization header is sent.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityCategoriesResponse>("/openapi/commodity/extended", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // With no factory set, error responses are returned rather than thrown.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityExtended", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get attributes of a commodity Get attributes of a commodity - only not deleted, but also disabled commodities
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">filter for commodities by time of insert into the database (local time) - bottom limit (optional)</param>
        /// <param name="createdTo">filter for commodities by time of insert into the database (local time) - upper limit (optional)</param>
        /// <param name="disabled">filter for disabled (not displayed) commodities (optional)</param>
        /// <param name="categoryCode">filter for one or more categories (optional)</param>
        /// <param name="commodityCode">filter for one or more commodities (optional)</param>
        /// <param name="excludeVariants">returns commodities together with their variants (optional)</param>
        /// <param name="masterCommodityCode">filter for variants od commodity (optional)</param>
        /// <param name="itemsOnPage">count of commodities on one page - 10 to 1000, default 500 (optional)</param>
        /// <param name="page">required page number (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityAttributesResponse</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.CommodityAttributesResponse OpenApiCommodityGetAttributes(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string> categoryCode = null, List<string> commodityCode = null, bool? excludeVariants = null, string masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0)
        {
            // The synchronous data-only call returns just the body of the full-response call.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityAttributesResponse> localVarResponse = OpenApiCommodityGetAttributesWithHttpInfo(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page);
            // Status and headers are discarded here.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get attributes of a commodity Get attributes of a commodity - only not deleted, but also disabled commodities
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">filter for commodities by time of insert into the database (local time) - bottom limit (optional)</param>
        /// <param name="createdTo">filter for commodities by time of insert into the database (local time) - upper limit (optional)</param>
        /// <param name="disabled">filter for disabled (not displayed) commodities (optional)</param>
        /// <param name="categoryCode">filter for one or more categories (optional)</param>
        /// <param name="commodityCode">filter for one or more commodities (optional)</param>
        /// <param name="excludeVariants">returns commodities together with their variants (optional)</param>
        /// <param name="masterCommodityCode">filter for variants od commodity (optional)</param>
        /// <param name="itemsOnPage">count of commodities on one page - 10 to 1000, default 500 (optional)</param>
        /// <param name="page">required page number (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityAttributesResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityAttributesResponse> OpenApiCommodityGetAttributesWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string> categoryCode = null, List<string> commodityCode = null, bool? excludeVariants = null, string masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0)
        {
            // This builds the request for /openapi/commodity/attributes. It takes the same filters
            // as the extended endpoint, and per the summary it also includes disabled, non-deleted
            // commodities.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // A GET carries no body, so no content type is listed.
            string[] localVarHttpContentTypes = new string[] {
            };
            string localVarHttpContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] localVarHttpHeaderAccepts = new string[] {
                "application/json"
            };
            string localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Filters are sent only when supplied; the order they are added in does not change
            // their meaning.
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
            // Each category code becomes its own repeated query entry.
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
            // Per the parameter docs, the allowed range is 10 to 1000, with 500 as the default.
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }


            // The operation name identifies this endpoint to the client and to the exception
            // factory.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetAttributes";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The header is added only when a prefixed key is configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityAttributesResponse>("/openapi/commodity/attributes", localVarRequestOptions, this.Configuration);

            // The exception factory, when set, decides whether this response becomes an exception.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityGetAttributes", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get attributes of a commodity Get attributes of a commodity - only not deleted, but also disabled commodities
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">filter for commodities by time of insert into the database (local time) - bottom limit (optional)</param>
        /// <param name="createdTo">filter for commodities by time of insert into the database (local time) - upper limit (optional)</param>
        /// <param name="disabled">filter for disabled (not displayed) commodities (optional)</param>
        /// <param name="categoryCode">filter for one or more categories (optional)</param>
        /// <param name="commodityCode">filter for one or more commodities (optional)</param>
        /// <param name="excludeVariants">returns commodities together with their variants (optional)</param>
        /// <param name="masterCommodityCode">filter for variants od commodity (optional)</param>
        /// <param name="itemsOnPage">count of commodities on one page - 10 to 1000, default 500 (optional)</param>
        /// <param name="page">required page number (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CommodityAttributesResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityAttributesResponse> OpenApiCommodityGetAttributesAsync(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string> categoryCode = null, List<string> commodityCode = null, bool? excludeVariants = null, string masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) avoids resuming on the caller's context.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityAttributesResponse> localVarResponse = await OpenApiCommodityGetAttributesWithHttpInfoAsync(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            // Only the body is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get attributes of a commodity Get attributes of a commodity - only not deleted, but also disabled commodities
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">filter for commodities by time of insert into the database (local time) - bottom limit (optional)</param>
        /// <param name="createdTo">filter for commodities by time of insert into the database (local time) - upper limit (optional)</param>
        /// <param name="disabled">filter for disabled (not displayed) commodities (optional)</param>
        /// <param name="categoryCode">filter for one or more categories (optional)</param>
        /// <param name="commodityCode">filter for one or more commodities (optional)</param>
        /// <param name="excludeVariants">returns commodities together with their variants (optional)</param>
        /// <param name="masterCommodityCode">filter for variants od commodity (optional)</param>
        /// <param name="itemsOnPage">count of commodities on one page - 10 to 1000, default 500 (optional)</param>
        /// <param name="page">required page number (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CommodityAttributesResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityAttributesResponse>> OpenApiCommodityGetAttributesWithHttpInfoAsync(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string> categoryCode = null, List<string> commodityCode = null, bool? excludeVariants = null, string masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // This is the asynchronous twin of the attributes request; its query building must
            // stay in step with the synchronous version.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] localVarHttpContentTypes = new string[] {
            };
            string localVarHttpContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] localVarHttpHeaderAccepts = new string[] {
                "application/json"
            };
            string localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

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
            // Category codes use the repeated-key "multi" form.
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


            // The operation name must be the same as in the synchronous attributes call.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetAttributes";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityAttributesResponse>("/openapi/commodity/attributes", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // With no factory set, error responses are returned, not thrown.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityGetAttributes", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get availabilities of commodities 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">filter for commodities by time of insert into the database (local time) - bottom limit (optional)</param>
        /// <param name="createdTo">filter for commodities by time of insert into the database (local time) - upper limit (optional)</param>
        /// <param name="disabled">filter for disabled (not displayed) commodities (optional)</param>
        /// <param name="categoryCode">filter for one or more categories (optional)</param>
        /// <param name="commodityCode">filter for one or more commodities (optional)</param>
        /// <param name="excludeVariants">returns commodities together with their variants (optional)</param>
        /// <param name="masterCommodityCode">filter for variants od commodity (optional)</param>
        /// <param name="itemsOnPage">count of commodities on one page - 10 to 1000, default 500 (optional)</param>
        /// <param name="page">required page number (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityStockAvailabilityResponse</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.CommodityStockAvailabilityResponse OpenApiCommodityGetAvailabilities(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string> categoryCode = null, List<string> commodityCode = null, bool? excludeVariants = null, string masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0)
        {
            // The synchronous data-only call for stock availabilities returns just the body.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityStockAvailabilityResponse> localVarResponse = OpenApiCommodityGetAvailabilitiesWithHttpInfo(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get availabilities of commodities 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">filter for commodities by time of insert into the database (local time) - bottom limit (optional)</param>
        /// <param name="createdTo">filter for commodities by time of insert into the database (local time) - upper limit (optional)</param>
        /// <param name="disabled">filter for disabled (not displayed) commodities (optional)</param>
        /// <param name="categoryCode">filter for one or more categories (optional)</param>
        /// <param name="commodityCode">filter for one or more commodities (optional)</param>
        /// <param name="excludeVariants">returns commodities together with their variants (optional)</param>
        /// <param name="masterCommodityCode">filter for variants od commodity (optional)</param>
        /// <param name="itemsOnPage">count of commodities on one page - 10 to 1000, default 500 (optional)</param>
        /// <param name="page">required page number (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityStockAvailabilityResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityStockAvailabilityResponse> OpenApiCommodityGetAvailabilitiesWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string> categoryCode = null, List<string> commodityCode = null, bool? excludeVariants = null, string masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0)
        {
            // This builds the request for /openapi/commodity/stock-availabilities, with the same
            // filter set as the other list endpoints.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // A GET carries no body, so no content type is listed.
            string[] localVarHttpContentTypes = new string[] {
            };
            string localVarHttpContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] localVarHttpHeaderAccepts = new string[] {
                "application/json"
            };
            string localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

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
            // Each category code becomes its own query entry.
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
            // Per the parameter docs, the allowed range is 10 to 1000, with 500 as the default;
            // the value is not checked here.
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }


            // The operation name identifies this endpoint in the client and the exception factory.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetAvailabilities";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The header is sent only when a prefixed key is configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityStockAvailabilityResponse>("/openapi/commodity/stock-availabilities", localVarRequestOptions, this.Configuration);

            // Without a factory, the response is returned whatever its status.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityGetAvailabilities", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get availabilities of commodities 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">filter for commodities by time of insert into the database (local time) - bottom limit (optional)</param>
        /// <param name="createdTo">filter for commodities by time of insert into the database (local time) - upper limit (optional)</param>
        /// <param name="disabled">filter for disabled (not displayed) commodities (optional)</param>
        /// <param name="categoryCode">filter for one or more categories (optional)</param>
        /// <param name="commodityCode">filter for one or more commodities (optional)</param>
        /// <param name="excludeVariants">returns commodities together with their variants (optional)</param>
        /// <param name="masterCommodityCode">filter for variants od commodity (optional)</param>
        /// <param name="itemsOnPage">count of commodities on one page - 10 to 1000, default 500 (optional)</param>
        /// <param name="page">required page number (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CommodityStockAvailabilityResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityStockAvailabilityResponse> OpenApiCommodityGetAvailabilitiesAsync(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string> categoryCode = null, List<string> commodityCode = null, bool? excludeVariants = null, string masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) avoids resuming on the caller's context.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityStockAvailabilityResponse> localVarResponse = await OpenApiCommodityGetAvailabilitiesWithHttpInfoAsync(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            // Only the deserialized body reaches the caller.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get availabilities of commodities 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">filter for commodities by time of insert into the database (local time) - bottom limit (optional)</param>
        /// <param name="createdTo">filter for commodities by time of insert into the database (local time) - upper limit (optional)</param>
        /// <param name="disabled">filter for disabled (not displayed) commodities (optional)</param>
        /// <param name="categoryCode">filter for one or more categories (optional)</param>
        /// <param name="commodityCode">filter for one or more commodities (optional)</param>
        /// <param name="excludeVariants">returns commodities together with their variants (optional)</param>
        /// <param name="masterCommodityCode">filter for variants od commodity (optional)</param>
        /// <param name="itemsOnPage">count of commodities on one page - 10 to 1000, default 500 (optional)</param>
        /// <param name="page">required page number (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CommodityStockAvailabilityResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityStockAvailabilityResponse>> OpenApiCommodityGetAvailabilitiesWithHttpInfoAsync(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string> categoryCode = null, List<string> commodityCode = null, bool? excludeVariants = null, string masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // This is the asynchronous twin of the availabilities request; keep its query building
            // the same as in the synchronous version.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] localVarHttpContentTypes = new string[] {
            };
            string localVarHttpContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] localVarHttpHeaderAccepts = new string[] {
                "application/json"
            };
            string localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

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
            // Category codes are sent in the repeated-key "multi" form.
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


            // The operation name must be the same as in the synchronous availabilities call.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetAvailabilities";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityStockAvailabilityResponse>("/openapi/commodity/stock-availabilities", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory, when present, turns a failing response into an exception.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityGetAvailabilities", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get a single commodity availability This endpoint provides availabilities of all variations of a commodity with a given code. The provided code is case-sensitive.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfStockAvailabilityInfo</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfStockAvailabilityInfo OpenApiCommodityGetAvailability(string code, int operationIndex = 0)
        {
            // This single-commodity lookup takes a case-sensitive code and returns availabilities
            // for all variations of that commodity.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfStockAvailabilityInfo> localVarResponse = OpenApiCommodityGetAvailabilityWithHttpInfo(code);
            // Only the body is returned; status and headers are dropped.
            return localVarResponse.Data;
        }
    }
}
