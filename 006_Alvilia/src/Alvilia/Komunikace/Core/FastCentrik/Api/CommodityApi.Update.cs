using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;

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
        /// Blocking form of the product unit listing that keeps the full ApiResponse, so the caller
        /// also gets the status code and headers. Every filter is optional. A filter left null is
        /// not sent at all, so the server applies its own default: its docs give 10 items on page
        /// 1. The allowed itemsOnPage values (10, 20, 30, 40, 50, 100, 200, 300, 400, 500) are not
        /// checked here, so any other number goes to the server unchanged.
        /// </summary>
        public ApiResponse<CommodityUnitsResponse> OpenApiCommodityUnitsWithHttpInfo(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string? masterCommodityCode = default(string?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // A fresh RequestOptions per call keeps headers and query parameters from leaking
            // between calls on the same CommodityApi instance.
            RequestOptions requestOptions = new RequestOptions();

            // to determine the Content-Type header
            string[] _contentTypes = new string[] {
        };
            // The content type list is empty because this GET carries no body. The Content-Type
            // header is added only when the selection yields a non-null value.
            string _contentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
            "application/json"
        };
            // Only JSON is offered in Accept, since the response is deserialized into
            // CommodityUnitsResponse.
            string _accept = ClientUtils.SelectHeaderAccept(_accepts);
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);

            // Dates go out only when set. createdFrom and createdTo are independent, so either one
            // alone gives an open-ended range.
            if (createdFrom != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            }
            if (createdTo != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            }
            // A null disabled sends no filter at all. That differs from false, which is sent and
            // asks only for active items.
            if (disabled != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            }
            // Only null skips this filter. An empty list still passes the check and is handed to
            // ParameterToMultiMap.
            if (categoryCode != null)
            {
                // Category codes use the "multi" collection format, unlike the single-value
                // filters that pass an empty format. A list of several codes is therefore not
                // flattened into one value.
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode));
            }
            if (commodityCode != null)
            {
                // Product codes use the same "multi" format as category codes.
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode));
            }
            if (excludeVariants != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants));
            }
            // An empty string is not null, so it is still sent as a masterCommodityCode filter.
            if (masterCommodityCode != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode));
            }
            // Paging values are passed as given. Zero or a negative page is not rejected here and
            // reaches the server.
            if (itemsOnPage != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "page", page));
            }

            // The operation name is the same in the blocking and asynchronous forms, so anything
            // keyed on it treats both alike.
            requestOptions.Operation = "CommodityApi.OpenApiCommodityUnits";
            requestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyQuery) required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // The relative path is combined with the base address from Configuration by the
            // synchronous client.
            var localVarResponse = this.Client.Get<CommodityUnitsResponse>("/openapi/commodity/units", requestOptions, this.Configuration);
            // ExceptionFactory is optional. When it is null, or when it returns null, the response
            // is returned whatever its status, so callers must check the status themselves.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityUnits", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Zbožíí Vrátí uživateli v dané pagenaci seznam zboží s požadovanými filtry.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Vyber od data (optional)</param>
        /// <param name="createdTo">Vyber do data (optional)</param>
        /// <param name="disabled">Zobrazovat pouze neaktivní/aktivní položky (optional)</param>
        /// <param name="categoryCode">Kód kategorie (optional)</param>
        /// <param name="commodityCode">Kód produktu (optional)</param>
        /// <param name="excludeVariants">Vyloučení variant (optional)</param>
        /// <param name="masterCommodityCode">Kód produktu vybrané varianty (optional)</param>
        /// <param name="itemsOnPage">Počet zobrazených položek na jednu stránku. Povolené hodnoty: 10, 20, 30, 40, 50, 100, 200, 300, 400, 500 (optional, default to 10)</param>
        /// <param name="page">Číslo stránky (optional, default to 1)</param>
        /// <returns>Task of CommodityUnitsResponse</returns>
        public async System.Threading.Tasks.Task<CommodityUnitsResponse> OpenApiCommodityUnitsAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string? masterCommodityCode = default(string?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context. A caller that blocks on this task therefore does not deadlock that context.
            ApiResponse<CommodityUnitsResponse> localVarResponse = await OpenApiCommodityUnitsWithHttpInfoAsync(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            // Only the deserialized body is returned. The status code and headers are dropped, so
            // use the WithHttpInfo form when they matter.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Zbožíí Vrátí uživateli v dané pagenaci seznam zboží s požadovanými filtry.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Vyber od data (optional)</param>
        /// <param name="createdTo">Vyber do data (optional)</param>
        /// <param name="disabled">Zobrazovat pouze neaktivní/aktivní položky (optional)</param>
        /// <param name="categoryCode">Kód kategorie (optional)</param>
        /// <param name="commodityCode">Kód produktu (optional)</param>
        /// <param name="excludeVariants">Vyloučení variant (optional)</param>
        /// <param name="masterCommodityCode">Kód produktu vybrané varianty (optional)</param>
        /// <param name="itemsOnPage">Počet zobrazených položek na jednu stránku. Povolené hodnoty: 10, 20, 30, 40, 50, 100, 200, 300, 400, 500 (optional, default to 10)</param>
        /// <param name="page">Číslo stránky (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CommodityUnitsResponse)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<CommodityUnitsResponse>> OpenApiCommodityUnitsWithHttpInfoAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string? masterCommodityCode = default(string?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Asynchronous twin of the blocking units call. The filter rules and request shape
            // must stay identical to it.
            RequestOptions requestOptions = new RequestOptions();

            // to determine the Content-Type header
            string[] _contentTypes = new string[] {
        };
            string _contentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
            "application/json"
        };
            string _accept = ClientUtils.SelectHeaderAccept(_accepts);
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);

            if (createdFrom != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            }
            if (createdTo != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            }
            if (disabled != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            }
            if (categoryCode != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode));
            }
            if (commodityCode != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode));
            }
            if (excludeVariants != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants));
            }
            if (masterCommodityCode != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode));
            }
            if (itemsOnPage != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "page", page));
            }

            requestOptions.Operation = "CommodityApi.OpenApiCommodityUnits";
            requestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyQuery) required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // The cancellation token is passed to the HTTP call, so cancelling aborts the request
            // itself.
            var localVarResponse = await this.AsynchronousClient.GetAsync<CommodityUnitsResponse>("/openapi/commodity/units", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityUnits", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Zbožíí Metoda slouží pro úpravu vlastností existijícího zboží
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="fields">Omezuje zobrazení údajů v odpovědi na zadaná pole (optional)</param>
        /// <returns>OkResponseOfCommodity</returns>
        public OkResponseOfCommodity OpenApiCommodityUpdate(Commodity model, string? fields = default(string?), int operationIndex = 0)
        {
            // Returns only the body of the update response.
            ApiResponse<OkResponseOfCommodity> localVarResponse = OpenApiCommodityUpdateWithHttpInfo(model, fields);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Zbožíí Metoda slouží pro úpravu vlastností existijícího zboží
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="fields">Omezuje zobrazení údajů v odpovědi na zadaná pole (optional)</param>
        /// <returns>ApiResponse of OkResponseOfCommodity</returns>
        public ApiResponse<OkResponseOfCommodity> OpenApiCommodityUpdateWithHttpInfo(Commodity model, string? fields = default(string?), int operationIndex = 0)
        {
            // verify the required parameter 'model' is set
            if (model == null)
                throw new ApiException(400, "Missing required parameter 'model' when calling CommodityApi->OpenApiCommodityUpdate");

            // The null check above runs before any request is built. A missing model therefore
            // fails locally with status 400 and nothing is sent.
            RequestOptions requestOptions = new RequestOptions();

            // JSON is listed first among the accepted body formats for the serialized model.
            string[] _contentTypes = new string[] {
            "application/json",
            "text/json",
            "application/xml",
            "text/xml",
            "application/x-www-form-urlencoded"
        };

            // to determine the Content-Type header
            string _contentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
            "application/json"
        };
            string _accept = ClientUtils.SelectHeaderAccept(_accepts);
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);

            // fields narrows which properties come back in the response. An empty string is not
            // null and is still sent.
            if (fields != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "fields", fields));
            }

            // The whole Commodity object is the request body. The path has no product code, so the
            // body alone identifies which product is updated.
            requestOptions.Data = model;

            requestOptions.Operation = "CommodityApi.OpenApiCommodityUpdate";
            requestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyQuery) required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // The update uses PUT on the collection path rather than a per-product path.
            var localVarResponse = this.Client.Put<OkResponseOfCommodity>("/openapi/commodity", requestOptions, this.Configuration);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityUpdate", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Zbožíí Metoda slouží pro úpravu vlastností existijícího zboží
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="fields">Omezuje zobrazení údajů v odpovědi na zadaná pole (optional)</param>
        /// <returns>Task of OkResponseOfCommodity</returns>
        public async System.Threading.Tasks.Task<OkResponseOfCommodity> OpenApiCommodityUpdateAsync(Commodity model, string? fields = default(string?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The asynchronous update forwards operationIndex and the cancellation token to its
            // WithHttpInfo form.
            ApiResponse<OkResponseOfCommodity> localVarResponse = await OpenApiCommodityUpdateWithHttpInfoAsync(model, fields, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Zbožíí Metoda slouží pro úpravu vlastností existijícího zboží
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="fields">Omezuje zobrazení údajů v odpovědi na zadaná pole (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodity)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<OkResponseOfCommodity>> OpenApiCommodityUpdateWithHttpInfoAsync(Commodity model, string? fields = default(string?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'model' is set
            if (model == null)
                throw new ApiException(400, "Missing required parameter 'model' when calling CommodityApi->OpenApiCommodityUpdate");

            // Asynchronous twin of the update. The required-model check and the body handling
            // match the blocking form.
            RequestOptions requestOptions = new RequestOptions();

            string[] _contentTypes = new string[] {
            "application/json",
            "text/json",
            "application/xml",
            "text/xml",
            "application/x-www-form-urlencoded"
        };

            // to determine the Content-Type header
            string _contentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
            "application/json"
        };
            string _accept = ClientUtils.SelectHeaderAccept(_accepts);
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);

            if (fields != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "fields", fields));
            }

            requestOptions.Data = model;

            requestOptions.Operation = "CommodityApi.OpenApiCommodityUpdate";
            requestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyQuery) required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // The asynchronous update also uses PUT on /openapi/commodity, with cancellation
            // passed through.
            var localVarResponse = await this.AsynchronousClient.PutAsync<OkResponseOfCommodity>("/openapi/commodity", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityUpdate", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Zbožíí Hromadný import zásob - skladové dostupnosti včetně předpokládaného data nových dodávek. Metoda slouží pro hromadnou úpravu vlastností skladové dostupnosti u existujícího seznamu zboží. Pokud není nějaké ze zadaných zboží nalezen, pokus o aktualizaci tohoto zboží je ignorován. Předpokládané datum nových dodávek je nepovinné pole.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="availabilities">pole požadavků upravujících dostupnost pro zadaný produkt</param>
        /// <param name="fields">Omezuje zobrazení údajů v odpovědi na zadaná pole (optional)</param>
        /// <returns>OkResponseOfCommodityStockAvailability</returns>
        public OkResponseOfCommodityStockAvailability OpenApiCommodityUpdateAvailabilities(List<CommodityStockAvailability> availabilities, string? fields = default(string?), int operationIndex = 0)
        {
            // Bulk stock availability update that returns only the body.
            ApiResponse<OkResponseOfCommodityStockAvailability> localVarResponse = OpenApiCommodityUpdateAvailabilitiesWithHttpInfo(availabilities, fields);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Zbožíí Hromadný import zásob - skladové dostupnosti včetně předpokládaného data nových dodávek. Metoda slouží pro hromadnou úpravu vlastností skladové dostupnosti u existujícího seznamu zboží. Pokud není nějaké ze zadaných zboží nalezen, pokus o aktualizaci tohoto zboží je ignorován. Předpokládané datum nových dodávek je nepovinné pole.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="availabilities">pole požadavků upravujících dostupnost pro zadaný produkt</param>
        /// <param name="fields">Omezuje zobrazení údajů v odpovědi na zadaná pole (optional)</param>
        /// <returns>ApiResponse of OkResponseOfCommodityStockAvailability</returns>
        public ApiResponse<OkResponseOfCommodityStockAvailability> OpenApiCommodityUpdateAvailabilitiesWithHttpInfo(List<CommodityStockAvailability> availabilities, string? fields = default(string?), int operationIndex = 0)
        {
            // verify the required parameter 'availabilities' is set
            if (availabilities == null)
                throw new ApiException(400, "Missing required parameter 'availabilities' when calling CommodityApi->OpenApiCommodityUpdateAvailabilities");

            // Only a null list is rejected. An empty list passes and is sent as an empty body.
            RequestOptions requestOptions = new RequestOptions();

            string[] _contentTypes = new string[] {
            "application/json",
            "text/json",
            "application/xml",
            "text/xml",
            "application/x-www-form-urlencoded"
        };

            // to determine the Content-Type header
            string _contentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
            "application/json"
        };
            string _accept = ClientUtils.SelectHeaderAccept(_accepts);
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);

            if (fields != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "fields", fields));
            }

            // The list is the body. According to the method's own summary, products that are not
            // found are skipped instead of failing the whole batch.
            requestOptions.Data = availabilities;

            requestOptions.Operation = "CommodityApi.OpenApiCommodityUpdateAvailabilities";
            requestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyQuery) required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // The bulk update uses PUT, while the single-product variant below uses POST.
            var localVarResponse = this.Client.Put<OkResponseOfCommodityStockAvailability>("/openapi/commodity/stock-availabilities", requestOptions, this.Configuration);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityUpdateAvailabilities", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Zbožíí Hromadný import zásob - skladové dostupnosti včetně předpokládaného data nových dodávek. Metoda slouží pro hromadnou úpravu vlastností skladové dostupnosti u existujícího seznamu zboží. Pokud není nějaké ze zadaných zboží nalezen, pokus o aktualizaci tohoto zboží je ignorován. Předpokládané datum nových dodávek je nepovinné pole.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="availabilities">pole požadavků upravujících dostupnost pro zadaný produkt</param>
        /// <param name="fields">Omezuje zobrazení údajů v odpovědi na zadaná pole (optional)</param>
        /// <returns>Task of OkResponseOfCommodityStockAvailability</returns>
        public async System.Threading.Tasks.Task<OkResponseOfCommodityStockAvailability> OpenApiCommodityUpdateAvailabilitiesAsync(List<CommodityStockAvailability> availabilities, string? fields = default(string?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The asynchronous bulk availability update returns only the body.
            ApiResponse<OkResponseOfCommodityStockAvailability> localVarResponse = await OpenApiCommodityUpdateAvailabilitiesWithHttpInfoAsync(availabilities, fields, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Zbožíí Hromadný import zásob - skladové dostupnosti včetně předpokládaného data nových dodávek. Metoda slouží pro hromadnou úpravu vlastností skladové dostupnosti u existujícího seznamu zboží. Pokud není nějaké ze zadaných zboží nalezen, pokus o aktualizaci tohoto zboží je ignorován. Předpokládané datum nových dodávek je nepovinné pole.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="availabilities">pole požadavků upravujících dostupnost pro zadaný produkt</param>
        /// <param name="fields">Omezuje zobrazení údajů v odpovědi na zadaná pole (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodityStockAvailability)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<OkResponseOfCommodityStockAvailability>> OpenApiCommodityUpdateAvailabilitiesWithHttpInfoAsync(List<CommodityStockAvailability> availabilities, string? fields = default(string?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'availabilities' is set
            if (availabilities == null)
                throw new ApiException(400, "Missing required parameter 'availabilities' when calling CommodityApi->OpenApiCommodityUpdateAvailabilities");

            // Asynchronous twin of the bulk availability update, with the same null check and the
            // same body.
            RequestOptions requestOptions = new RequestOptions();

            string[] _contentTypes = new string[] {
            "application/json",
            "text/json",
            "application/xml",
            "text/xml",
            "application/x-www-form-urlencoded"
        };

            // to determine the Content-Type header
            string _contentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
            "application/json"
        };
            string _accept = ClientUtils.SelectHeaderAccept(_accepts);
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);

            if (fields != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "fields", fields));
            }

            requestOptions.Data = availabilities;

            requestOptions.Operation = "CommodityApi.OpenApiCommodityUpdateAvailabilities";
            requestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyQuery) required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // Cancellation is passed through to the PUT.
            var localVarResponse = await this.AsynchronousClient.PutAsync<OkResponseOfCommodityStockAvailability>("/openapi/commodity/stock-availabilities", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityUpdateAvailabilities", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Zbožíí Import zásob pro produkt - skladová dostupnost s předpokládaného data nové dodávky. Metoda slouží pro úpravu vlastností skladové dostupnosti u existijícího zboží. Pokud není zadaný produkt nalezen, aktualizace se nezdaří. Předpokládané datum nových dodávek je nepovinné pole.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">kód zboží</param>
        /// <param name="availability">požadavek upravující dostupnost pro zadaný produkt</param>
        /// <param name="fields">Omezuje zobrazení údajů v odpovědi na zadaná pole (optional)</param>
        /// <returns>OkResponseOfStockAvailabilityInfo</returns>
        public OkResponseOfStockAvailabilityInfo OpenApiCommodityUpdateAvailability(string code, StockAvailabilityInfo availability, string? fields = default(string?), int operationIndex = 0)
        {
            // Single-product availability update that returns only the body.
            ApiResponse<OkResponseOfStockAvailabilityInfo> localVarResponse = OpenApiCommodityUpdateAvailabilityWithHttpInfo(code, availability, fields);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Zbožíí Import zásob pro produkt - skladová dostupnost s předpokládaného data nové dodávky. Metoda slouží pro úpravu vlastností skladové dostupnosti u existijícího zboží. Pokud není zadaný produkt nalezen, aktualizace se nezdaří. Předpokládané datum nových dodávek je nepovinné pole.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">kód zboží</param>
        /// <param name="availability">požadavek upravující dostupnost pro zadaný produkt</param>
        /// <param name="fields">Omezuje zobrazení údajů v odpovědi na zadaná pole (optional)</param>
        /// <returns>ApiResponse of OkResponseOfStockAvailabilityInfo</returns>
        public ApiResponse<OkResponseOfStockAvailabilityInfo> OpenApiCommodityUpdateAvailabilityWithHttpInfo(string code, StockAvailabilityInfo availability, string? fields = default(string?), int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityUpdateAvailability");
            // verify the required parameter 'availability' is set
            if (availability == null)
                throw new ApiException(400, "Missing required parameter 'availability' when calling CommodityApi->OpenApiCommodityUpdateAvailability");

            // Both code and availability are checked for null before anything is built. Each
            // missing one throws its own ApiException with status 400.
            RequestOptions requestOptions = new RequestOptions();

            string[] _contentTypes = new string[] {
            "application/json",
            "text/json",
            "application/xml",
            "text/xml",
            "application/x-www-form-urlencoded"
        };

            // to determine the Content-Type header
            string _contentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
            "application/json"
        };
            string _accept = ClientUtils.SelectHeaderAccept(_accepts);
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);

            // The product code fills the {code} placeholder in the path. The check above rejects
            // only null, so an empty code still reaches this line.
            requestOptions.PathParameters.Add("code", ClientUtils.ParameterToString(code, null));
            if (fields != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "fields", fields));
            }

            // Only the availability goes in the body, because the product is named by the path.
            // According to the summary, an unknown code makes this call fail rather than be
            // skipped.
            requestOptions.Data = availability;

            requestOptions.Operation = "CommodityApi.OpenApiCommodityUpdateAvailability";
            requestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyQuery) required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // POST on the per-product path. The {code} placeholder is resolved from
            // PathParameters.
            var localVarResponse = this.Client.Post<OkResponseOfStockAvailabilityInfo>("/openapi/commodity/{code}/stock-availability", requestOptions, this.Configuration);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityUpdateAvailability", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Zbožíí Import zásob pro produkt - skladová dostupnost s předpokládaného data nové dodávky. Metoda slouží pro úpravu vlastností skladové dostupnosti u existijícího zboží. Pokud není zadaný produkt nalezen, aktualizace se nezdaří. Předpokládané datum nových dodávek je nepovinné pole.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">kód zboží</param>
        /// <param name="availability">požadavek upravující dostupnost pro zadaný produkt</param>
        /// <param name="fields">Omezuje zobrazení údajů v odpovědi na zadaná pole (optional)</param>
        /// <returns>Task of OkResponseOfStockAvailabilityInfo</returns>
        public async System.Threading.Tasks.Task<OkResponseOfStockAvailabilityInfo> OpenApiCommodityUpdateAvailabilityAsync(string code, StockAvailabilityInfo availability, string? fields = default(string?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The asynchronous single-product update returns only the body.
            ApiResponse<OkResponseOfStockAvailabilityInfo> localVarResponse = await OpenApiCommodityUpdateAvailabilityWithHttpInfoAsync(code, availability, fields, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Zbožíí Import zásob pro produkt - skladová dostupnost s předpokládaného data nové dodávky. Metoda slouží pro úpravu vlastností skladové dostupnosti u existijícího zboží. Pokud není zadaný produkt nalezen, aktualizace se nezdaří. Předpokládané datum nových dodávek je nepovinné pole.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">kód zboží</param>
        /// <param name="availability">požadavek upravující dostupnost pro zadaný produkt</param>
        /// <param name="fields">Omezuje zobrazení údajů v odpovědi na zadaná pole (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfStockAvailabilityInfo)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<OkResponseOfStockAvailabilityInfo>> OpenApiCommodityUpdateAvailabilityWithHttpInfoAsync(string code, StockAvailabilityInfo availability, string? fields = default(string?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityUpdateAvailability");
            // verify the required parameter 'availability' is set
            if (availability == null)
                throw new ApiException(400, "Missing required parameter 'availability' when calling CommodityApi->OpenApiCommodityUpdateAvailability");

            // Asynchronous twin of the single-product availability update.
            RequestOptions requestOptions = new RequestOptions();

            string[] _contentTypes = new string[] {
            "application/json",
            "text/json",
            "application/xml",
            "text/xml",
            "application/x-www-form-urlencoded"
        };

            // to determine the Content-Type header
            string _contentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
            "application/json"
        };
            string _accept = ClientUtils.SelectHeaderAccept(_accepts);
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);

            // Fills the same {code} placeholder as in the blocking form.
            requestOptions.PathParameters.Add("code", ClientUtils.ParameterToString(code, null));
            if (fields != null)
            {
                requestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "fields", fields));
            }

            requestOptions.Data = availability;

            requestOptions.Operation = "CommodityApi.OpenApiCommodityUpdateAvailability";
            requestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyQuery) required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // POST with the cancellation token, mirroring the blocking call.
            var localVarResponse = await this.AsynchronousClient.PostAsync<OkResponseOfStockAvailabilityInfo>("/openapi/commodity/{code}/stock-availability", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityUpdateAvailability", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Zbožíí Vrátí uživateli v dané pagenaci seznam URL produktů s požadovanými filtry.
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Vyber od data (optional)</param>
        /// <param name="createdTo">Vyber do data (optional)</param>
        /// <param name="disabled">Zobrazovat pouze neaktivní/aktivní položky (optional)</param>
        /// <param name="categoryCode">Kód kategorie (optional)</param>
        /// <param name="commodityCode">Kód produktu (optional)</param>
        /// <param name="excludeVariants">Vyloučení variant (optional)</param>
        /// <param name="masterCommodityCode">Kód produktu vybrané varianty (optional)</param>
        /// <param name="itemsOnPage">Počet zobrazených položek na jednu stránku. Povolené hodnoty: 10, 20, 30, 40, 50, 100, 200, 300, 400, 500 (optional, default to 10)</param>
        /// <param name="page">Číslo stránky (optional, default to 1)</param>
        /// <returns>CommodityUrlsResponse</returns>
        public CommodityUrlsResponse OpenApiCommodityUrls(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string? masterCommodityCode = default(string?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // The URL listing takes the same filters and paging rules as the unit listing, but
            // returns CommodityUrlsResponse, body only.
            ApiResponse<CommodityUrlsResponse> localVarResponse = OpenApiCommodityUrlsWithHttpInfo(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page);
            return localVarResponse.Data;
        }
    }
}
