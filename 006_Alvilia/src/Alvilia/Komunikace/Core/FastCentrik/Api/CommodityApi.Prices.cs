using System;
using System.Collections.Generic;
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
        /// Stok personalizovaného artiklu pro segment
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum vytvoření od (optional)</param>
        /// <param name="createdTo">Datum vytvoření do (optional)</param>
        /// <param name="disabled">Vrácet i neaktivní artikly (optional)</param>
        /// <param name="categoryCode">Kód kategorie. (optional)</param>
        /// <param name="commodityCode">Kód artiklu (optional)</param>
        /// <param name="excludeVariants">Vrátí kód &#x60;false&#x60; pouze pro artikly bez alternativ (optional)</param>
        /// <param name="masterCommodityCode">Kód artiklu (optional)</param>
        /// <param name="itemsOnPage">Počet záznamů na stránce. Výchozí hodnota je 1000. (optional)</param>
        /// <param name="page">Čísla stránev (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityPersonsResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityPersonsResponse> OpenApiCommodityPersonsWithHttpInfo(DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, List<string>? categoryCode = default, List<string>? commodityCode = default, bool? excludeVariants = default, string? masterCommodityCode = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0)
        {
            // Built fresh on every call, so headers and query values from one request never reach
            // another.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // The GET sends no body, so no request content type is offered here.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // The Content-Type header is added only when the selection returns a value; with
            // nothing offered, the request may go out without it.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            // Asks for a JSON reply so the response can be deserialized into
            // CommodityPersonsResponse.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            // Each filter is added only when the caller supplied it, so the server's own default
            // applies to anything left null.
            if (createdFrom != null)
            {
                // createdFrom and createdTo form a creation-date window, and either end may be
                // given alone for an open-ended range.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            }

            if (createdTo != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            }

            if (disabled != null)
            {
                // Passing false differs from passing null: false is sent as a value, while null
                // leaves the parameter out entirely.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            }

            // A null list leaves the filter out, but an empty list is not null and is still handed
            // on for encoding.
            if (categoryCode != null)
            {
                // The "multi" format is used for list parameters so each code is encoded as its
                // own value under the same name rather than joined into one.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode));
            }

            if (commodityCode != null)
            {
                // Several product codes can be requested at once through the same "multi" encoding
                // as categoryCode.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode));
            }

            if (excludeVariants != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants));
            }

            // masterCommodityCode is a single string, so it uses the plain format rather than
            // "multi".
            if (masterCommodityCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode));
            }

            // The client passes itemsOnPage through without checking it; any range or default is
            // left to the server.
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }

            // Pages are fetched one per call. For example, 2500 matches at 1000 per page take
            // three calls with successive page values.
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }


            // Operation and OperationIndex label the request for the client and configuration
            // layers, for example when choosing per-operation settings.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityPersons";
            localVarRequestOptions.OperationIndex = operationIndex;

            // make the HTTP request
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The header is set only when the configured key, with its prefix, is non-empty;
                // otherwise the request is sent without an Authorization header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // This call is synchronous and blocks the calling thread until the response arrives.
            var localVarResponse = this.Client.Get<CommodityPersonsResponse>("/openapi/commodity/persons", localVarRequestOptions, this.Configuration);
            // With no ExceptionFactory set, the response is returned as received, whatever its
            // status, and the caller has to inspect it.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityPersons", localVarResponse);
                // A non-null result from the factory is thrown, so an error reply never reaches
                // the return below.
                if (_exception != null) throw _exception;
            }

            // The full response is returned, including status and headers, not just the
            // deserialized body.
            return localVarResponse;
        }

        /// <summary>
        /// Stok personalizovaného artiklu pro segment
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum vytvoření od (optional)</param>
        /// <param name="createdTo">Datum vytvoření do (optional)</param>
        /// <param name="disabled">Vrácet i neaktivní artikly (optional)</param>
        /// <param name="categoryCode">Kód kategorie. (optional)</param>
        /// <param name="commodityCode">Kód artiklu (optional)</param>
        /// <param name="excludeVariants">Vrátí kód &#x60;false&#x60; pouze pro artikly bez alternativ (optional)</param>
        /// <param name="masterCommodityCode">Kód artiklu (optional)</param>
        /// <param name="itemsOnPage">Počet záznamů na stránce. Výchozí hodnota je 1000. (optional)</param>
        /// <param name="page">Čísla stránev (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CommodityPersonsResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityPersonsResponse> OpenApiCommodityPersonsAsync(DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, List<string>? categoryCode = default, List<string>? commodityCode = default, bool? excludeVariants = default, string? masterCommodityCode = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) means the continuation does not need the caller's
            // synchronization context, which avoids deadlocks when callers block on the task.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityPersonsResponse> localVarResponse = await OpenApiCommodityPersonsWithHttpInfoAsync(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            // Only the deserialized body is handed back; status and headers are dropped, so
            // callers who need them should use the WithHttpInfo variant.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Stok personalizovaného artiklu pro segment
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum vytvoření od (optional)</param>
        /// <param name="createdTo">Datum vytvoření do (optional)</param>
        /// <param name="disabled">Vrácet i neaktivní artikly (optional)</param>
        /// <param name="categoryCode">Kód kategorie. (optional)</param>
        /// <param name="commodityCode">Kód artiklu (optional)</param>
        /// <param name="excludeVariants">Vrátí kód &#x60;false&#x60; pouze pro artikly bez alternativ (optional)</param>
        /// <param name="masterCommodityCode">Kód artiklu (optional)</param>
        /// <param name="itemsOnPage">Počet záznamů na stránce. Výchozí hodnota je 1000. (optional)</param>
        /// <param name="page">Čísla stránev (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CommodityPersonsResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityPersonsResponse>> OpenApiCommodityPersonsWithHttpInfoAsync(DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, List<string>? categoryCode = default, List<string>? commodityCode = default, bool? excludeVariants = default, string? masterCommodityCode = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // The asynchronous twin of the synchronous builder above. Keep the parameter handling
            // in both identical so both paths send the same query.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // No request body is sent, so the Content-Type header is added only if the selection
            // still returns something.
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

            // Filters are added only when non-null, matching the synchronous variant in order and
            // encoding.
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
                // List filters use "multi" so each category code is sent as a separate value.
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
                // Page selection is left entirely to the server when page is null.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }


            // The operation name matches the synchronous variant, so both paths are treated the
            // same downstream.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityPersons";
            localVarRequestOptions.OperationIndex = operationIndex;

            // make the HTTP request
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The key is read twice: once to test it and once to send it. Both reads use the
                // same "Authorization" identifier.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // The cancellation token is passed through to the HTTP call, so cancelling stops the
            // request itself and not just the wait.
            var localVarResponse = await this.AsynchronousClient.GetAsync<CommodityPersonsResponse>("/openapi/commodity/persons", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // As in the synchronous path, a missing ExceptionFactory means error statuses are
            // returned rather than thrown.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityPersons", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Aktualizace ceníku artiklu
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="pricings">Ceny artiklů/variant</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        public void OpenApiCommodityPostOpenapiCommodityPricing(List<CommodityPricing> pricings, int operationIndex = 0)
        {
            // The response is discarded. Failures reach the caller only as exceptions thrown from
            // the WithHttpInfo call.
            ApiResponse<object> localVarResponse = OpenApiCommodityPostOpenapiCommodityPricingWithHttpInfo(pricings);
        }

        /// <summary>
        /// Aktualizace ceníku artiklu
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="pricings">Ceny artiklů/variant</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<object> OpenApiCommodityPostOpenapiCommodityPricingWithHttpInfo(List<CommodityPricing> pricings, int operationIndex = 0)
        {
            // verify the required parameter 'pricings' is set
            if (pricings == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'pricings' when calling CommodityApi->OpenApiCommodityPostOpenapiCommodityPricing");

            // The pricing upload sends its list as the body, so unlike the GET calls it offers
            // several content types.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // These are the body formats the endpoint accepts; the selection below picks the one
            // used for the Content-Type header.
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

            // Unlike the GETs, this list is non-empty, so a Content-Type header is expected to be
            // set for the body.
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

            // The whole list becomes the request body in a single POST. An empty list passes the
            // null check above and is sent as is.
            localVarRequestOptions.Data = pricings;

            // The operation name is shared with the asynchronous variant.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityPostOpenapiCommodityPricing";
            localVarRequestOptions.OperationIndex = operationIndex;

            // make the HTTP request
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Uploading price lists uses the same key handling as the reads, and no header is
                // sent when the key is empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // Post<object> leaves the reply untyped, because this call returns no model.
            var localVarResponse = this.Client.Post<object>("/openapi/commodity/pricing", localVarRequestOptions, this.Configuration);
            // Without an ExceptionFactory, a rejected upload comes back as a normal response and
            // is not thrown.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityPostOpenapiCommodityPricing", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Aktualizace ceníku artiklu
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="pricings">Ceny artiklů/variant</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task OpenApiCommodityPostOpenapiCommodityPricingAsync(List<CommodityPricing> pricings, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // Awaited only for completion and errors, since the response object is not returned.
            await OpenApiCommodityPostOpenapiCommodityPricingWithHttpInfoAsync(pricings, operationIndex, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Aktualizace ceníku artiklu
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="pricings">Ceny artiklů/variant</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<object>> OpenApiCommodityPostOpenapiCommodityPricingWithHttpInfoAsync(List<CommodityPricing> pricings, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'pricings' is set
            if (pricings == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'pricings' when calling CommodityApi->OpenApiCommodityPostOpenapiCommodityPricing");

            // This must mirror the synchronous upload so both send the same body and headers.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Same accepted body formats as the synchronous upload. Change both together.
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

            // The caller's list is set as the body. Changing it before the request is sent may
            // change what is uploaded.
            localVarRequestOptions.Data = pricings;

            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityPostOpenapiCommodityPricing";
            localVarRequestOptions.OperationIndex = operationIndex;

            // make the HTTP request
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // The cancellation token reaches the POST itself. Whether a cancelled upload was
            // already applied on the server cannot be told from this side.
            var localVarResponse = await this.AsynchronousClient.PostAsync<object>("/openapi/commodity/pricing", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Error handling mirrors the synchronous upload.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityPostOpenapiCommodityPricing", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Stok artiklu pro segment.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum vytvoření od. (optional)</param>
        /// <param name="createdTo">Datum vytvoření do. (optional)</param>
        /// <param name="disabled">Vrát vypnuté artikly. (optional)</param>
        /// <param name="categoryCode">Kód kategorie. (optional)</param>
        /// <param name="commodityCode">Kód artiklu. Pro jednotlivé artikly můžete zadat celou sadu pomocí &#x60;*&#x60;. Například &#x60;00318814&#x60; a &#x60;00318814-1*&#x60;. (optional)</param>
        /// <param name="excludeVariants">Nezahrnovat varianty. Pokud je artikl ve formátu varianta, tak není vrácen v seznamu, pouze jeho master artikl. (optional)</param>
        /// <param name="masterCommodityCode">Zastešující master artikl kód. (optional)</param>
        /// <param name="itemsOnPage">Počet položek na stránce (max 1000). (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityPricesResponse</returns>
        public CommodityPricesResponse OpenApiCommodityPrices(DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, List<string>? categoryCode = default, List<string>? commodityCode = default, bool? excludeVariants = default, string? masterCommodityCode = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0)
        {
            // Returns only the body of the price query. The full response, with status, is
            // available from OpenApiCommodityPricesWithHttpInfo.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityPricesResponse> localVarResponse = OpenApiCommodityPricesWithHttpInfo(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Stok artiklu pro segment.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum vytvoření od. (optional)</param>
        /// <param name="createdTo">Datum vytvoření do. (optional)</param>
        /// <param name="disabled">Vrát vypnuté artikly. (optional)</param>
        /// <param name="categoryCode">Kód kategorie. (optional)</param>
        /// <param name="commodityCode">Kód artiklu. Pro jednotlivé artikly můžete zadat celou sadu pomocí &#x60;*&#x60;. Například &#x60;00318814&#x60; a &#x60;00318814-1*&#x60;. (optional)</param>
        /// <param name="excludeVariants">Nezahrnovat varianty. Pokud je artikl ve formátu varianta, tak není vrácen v seznamu, pouze jeho master artikl. (optional)</param>
        /// <param name="masterCommodityCode">Zastešující master artikl kód. (optional)</param>
        /// <param name="itemsOnPage">Počet položek na stránce (max 1000). (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityPricesResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityPricesResponse> OpenApiCommodityPricesWithHttpInfo(DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, List<string>? categoryCode = default, List<string>? commodityCode = default, bool? excludeVariants = default, string? masterCommodityCode = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0)
        {
            // The price query builds its request the same way as the personalised-product query,
            // against a different path.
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

            // Null filters are left out so the server applies its own defaults.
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

            // Codes go out one per value through the "multi" format, so a code containing a
            // wildcard is passed on unchanged for the server to expand.
            if (commodityCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode));
            }

            // excludeVariants is sent only when set; null and false are not the same request.
            if (excludeVariants != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants));
            }

            if (masterCommodityCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode));
            }

            // The client does not enforce the 1000-item maximum per page that the parameter
            // description states.
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }

            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }


            // Operation label for the price query, shared with its asynchronous variant.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityPrices";
            localVarRequestOptions.OperationIndex = operationIndex;

            // make the HTTP request
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Authorization is attached only when a non-empty key is configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // A blocking GET to the prices endpoint, deserialized into CommodityPricesResponse.
            var localVarResponse = this.Client.Get<CommodityPricesResponse>("/openapi/commodity/prices", localVarRequestOptions, this.Configuration);
            // Error replies are thrown only when an ExceptionFactory is set and returns an
            // exception.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityPrices", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Stok artiklu pro segment.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum vytvoření od. (optional)</param>
        /// <param name="createdTo">Datum vytvoření do. (optional)</param>
        /// <param name="disabled">Vrát vypnuté artikly. (optional)</param>
        /// <param name="categoryCode">Kód kategorie. (optional)</param>
        /// <param name="commodityCode">Kód artiklu. Pro jednotlivé artikly můžete zadat celou sadu pomocí &#x60;*&#x60;. Například &#x60;00318814&#x60; a &#x60;00318814-1*&#x60;. (optional)</param>
        /// <param name="excludeVariants">Nezahrnovat varianty. Pokud je artikl ve formátu varianta, tak není vrácen v seznamu, pouze jeho master artikl. (optional)</param>
        /// <param name="masterCommodityCode">Zastešující master artikl kód. (optional)</param>
        /// <param name="itemsOnPage">Počet položek na stránce (max 1000). (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CommodityPricesResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityPricesResponse> OpenApiCommodityPricesAsync(DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, List<string>? categoryCode = default, List<string>? commodityCode = default, bool? excludeVariants = default, string? masterCommodityCode = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // Awaits the full response and then unwraps its body, without capturing the caller's
            // context.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityPricesResponse> localVarResponse = await OpenApiCommodityPricesWithHttpInfoAsync(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Stok artiklu pro segment.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum vytvoření od. (optional)</param>
        /// <param name="createdTo">Datum vytvoření do. (optional)</param>
        /// <param name="disabled">Vrát vypnuté artikly. (optional)</param>
        /// <param name="categoryCode">Kód kategorie. (optional)</param>
        /// <param name="commodityCode">Kód artiklu. Pro jednotlivé artikly můžete zadat celou sadu pomocí &#x60;*&#x60;. Například &#x60;00318814&#x60; a &#x60;00318814-1*&#x60;. (optional)</param>
        /// <param name="excludeVariants">Nezahrnovat varianty. Pokud je artikl ve formátu varianta, tak není vrácen v seznamu, pouze jeho master artikl. (optional)</param>
        /// <param name="masterCommodityCode">Zastešující master artikl kód. (optional)</param>
        /// <param name="itemsOnPage">Počet položek na stránce (max 1000). (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CommodityPricesResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityPricesResponse>> OpenApiCommodityPricesWithHttpInfoAsync(DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, List<string>? categoryCode = default, List<string>? commodityCode = default, bool? excludeVariants = default, string? masterCommodityCode = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // The asynchronous price query must send the same query as the synchronous one.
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

            // Each optional filter appears in the query only when non-null.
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
                // List parameters keep the "multi" encoding here as well, so mixed sync and async
                // callers get the same results.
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


            // Same operation label as the synchronous price query.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityPrices";
            localVarRequestOptions.OperationIndex = operationIndex;

            // make the HTTP request
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // The token is passed to the HTTP layer, so cancelling aborts the request.
            var localVarResponse = await this.AsynchronousClient.GetAsync<CommodityPricesResponse>("/openapi/commodity/prices", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Error conversion depends entirely on ExceptionFactory being set.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityPrices", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Stok artiklu pro segment.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum vytvoření od. (optional)</param>
        /// <param name="createdTo">Datum vytvoření do. (optional)</param>
        /// <param name="disabled">Vrát vypnuté artikly. (optional)</param>
        /// <param name="categoryCode">Kód kategorie. (optional)</param>
        /// <param name="commodityCode">Kód artiklu. Pro jednotlivé artikly můžete zadat celou sadu pomocí &#x60;*&#x60;. Například &#x60;00318814&#x60; a &#x60;00318814-1*&#x60;. (optional)</param>
        /// <param name="excludeVariants">Nezahrnovat varianty. Pokud je artikl ve formátu varianta, tak není vrácen v seznamu, pouze jeho master artikl. (optional)</param>
        /// <param name="masterCommodityCode">Zastešující master artikl kód. (optional)</param>
        /// <param name="itemsOnPage">Počet položek na stránce (max 1000). (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityRelatedResponse</returns>
        public CommodityRelatedResponse OpenApiCommodityRelated(DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, List<string>? categoryCode = default, List<string>? commodityCode = default, bool? excludeVariants = default, string? masterCommodityCode = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0)
        {
            // Returns only the body of the related-product query. Use the WithHttpInfo variant
            // when status or headers matter.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityRelatedResponse> localVarResponse = OpenApiCommodityRelatedWithHttpInfo(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Stok artiklu pro segment.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum vytvoření od. (optional)</param>
        /// <param name="createdTo">Datum vytvoření do. (optional)</param>
        /// <param name="disabled">Vrát vypnuté artikly. (optional)</param>
        /// <param name="categoryCode">Kód kategorie. (optional)</param>
        /// <param name="commodityCode">Kód artiklu. Pro jednotlivé artikly můžete zadat celou sadu pomocí &#x60;*&#x60;. Například &#x60;00318814&#x60; a &#x60;00318814-1*&#x60;. (optional)</param>
        /// <param name="excludeVariants">Nezahrnovat varianty. Pokud je artikl ve formátu varianta, tak není vrácen v seznamu, pouze jeho master artikl. (optional)</param>
        /// <param name="masterCommodityCode">Zastešující master artikl kód. (optional)</param>
        /// <param name="itemsOnPage">Počet položek na stránce (max 1000). (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityRelatedResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityRelatedResponse> OpenApiCommodityRelatedWithHttpInfo(DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, List<string>? categoryCode = default, List<string>? commodityCode = default, bool? excludeVariants = default, string? masterCommodityCode = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0)
        {
            // The related-product query builds its request like the other reads, against the
            // related path.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // There is no body on this GET, so a Content-Type header is set only if the selection
            // returns one.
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

            // Creation-date bounds are optional and may be given independently.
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
                // Category codes are sent as repeated values through the "multi" format.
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

            // The page size is passed through unchecked.
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }

            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }


            // Operation label for the related-product query.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityRelated";
            localVarRequestOptions.OperationIndex = operationIndex;

            // make the HTTP request
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The configured key, with its prefix, is sent only when it is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // A blocking GET to the related endpoint, deserialized into CommodityRelatedResponse.
            var localVarResponse = this.Client.Get<CommodityRelatedResponse>("/openapi/commodity/related", localVarRequestOptions, this.Configuration);
            // Without an ExceptionFactory, error statuses come back in the returned response.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityRelated", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Stok artiklu pro segment.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum vytvoření od. (optional)</param>
        /// <param name="createdTo">Datum vytvoření do. (optional)</param>
        /// <param name="disabled">Vrát vypnuté artikly. (optional)</param>
        /// <param name="categoryCode">Kód kategorie. (optional)</param>
        /// <param name="commodityCode">Kód artiklu. Pro jednotlivé artikly můžete zadat celou sadu pomocí &#x60;*&#x60;. Například &#x60;00318814&#x60; a &#x60;00318814-1*&#x60;. (optional)</param>
        /// <param name="excludeVariants">Nezahrnovat varianty. Pokud je artikl ve formátu varianta, tak není vrácen v seznamu, pouze jeho master artikl. (optional)</param>
        /// <param name="masterCommodityCode">Zastešující master artikl kód. (optional)</param>
        /// <param name="itemsOnPage">Počet položek na stránce (max 1000). (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CommodityRelatedResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityRelatedResponse> OpenApiCommodityRelatedAsync(DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, List<string>? categoryCode = default, List<string>? commodityCode = default, bool? excludeVariants = default, string? masterCommodityCode = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // Delegates to the asynchronous WithHttpInfo variant and keeps only the deserialized
            // body.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityRelatedResponse> localVarResponse = await OpenApiCommodityRelatedWithHttpInfoAsync(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }
    }
}
