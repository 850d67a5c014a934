using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Net;
using System.Net.Mime;

using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class CommodityApi : IApiAccessor, ICommodityApi
    {
        /// <summary>
        /// Get related commodities to master commodity (1:N)
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Vybere pouze informace o zboží zanesené do databáze po 24.10.2022 v 06:36. Zadejte ve formátu ISO. (optional)</param>
        /// <param name="createdTo">Vybere pouze informace o zboží zanesené do databáze do 24.10.2022 v 06:36. Zadejte ve formátu ISO. (optional)</param>
        /// <param name="disabled">Vybere pouze informace o zboží vyřazené(nebo nevyřazené) z distribuce. (optional)</param>
        /// <param name="categoryCode">Vybere pouze informace o zboží náležející do kategorií specifikovaných jejich kódy (optional)</param>
        /// <param name="commodityCode">Vybere pouze informace o zboží specifikovaných kódů (optional)</param>
        /// <param name="excludeVariants">Vynechá varianty ze seznamu, vrací tak zbožové karty pouze jako produkty bez variantního členění (optional)</param>
        /// <param name="masterCommodityCode">Kód zboží &lt;h1&gt;Obsah názvu a popisu produktu&lt;/h1&gt; Obsahuje název produktu v českém jazyce, v sobě i s označením variant. &lt;h1&gt;Popis produktu&lt;/h1&gt; Je to takový bohatší popis, pokud v požadavku předáte &#x60;attributes&#x60; tak bude šablonou popisu produktu v češtině. V &#x60;template&#x60; můžete použít značky specifikované v rozšířujícím schema &#x60;FastcentrikCommodity&#x60; pro kategorizaci produktů dle &lt;a href href&#x3D;\\\&quot;https://developers.fastcentrik.cz/api/shoptet-fast-commodity#morebsubelement\\\&quot;&gt;specifikace&lt;/a&gt; (optional)</param>
        /// <param name="itemsOnPage">Pro stránkování (optional)</param>
        /// <param name="page">Pro stránkování (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>Task of ApiResponse (CommodityRelatedResponse)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<CommodityRelatedResponse>> OpenApiCommodityRelatedWithHttpInfoAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // This GET has no body, so the content-type list is empty. The null check below then
            // leaves the Content-Type header off.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };


            // SelectHeaderContentType picks one entry from the candidate list. When it returns
            // null, no Content-Type header is added.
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
            // Optional filters are added only when set, so a null leaves the filter out entirely
            // and the service applies its own default rather than receiving an empty value.
            if (createdFrom != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom)); }
            if (createdTo != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo)); }
            if (disabled != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "disabled", disabled)); }
            // The "multi" format sends each list element as its own repeated categoryCode query
            // pair rather than one joined value. An empty list still passes the null check but may
            // add no pairs.
            if (categoryCode != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode)); }
            // commodityCode also uses the "multi" format, so two codes become two commodityCode
            // entries in the query string.
            if (commodityCode != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode)); }
            if (excludeVariants != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants)); }
            if (masterCommodityCode != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode)); }
            if (itemsOnPage != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage)); }
            if (page != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page)); }


            // Operation and OperationIndex go to the shared client along with the request, so any
            // per-operation handling keyed on this name sees
            // "CommodityApi.OpenApiCommodityRelated".
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityRelated";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The key is looked up a second time here, with its prefix applied. When no key is
                // configured, the request goes out without an Authorization header instead of
                // failing locally.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<CommodityRelatedResponse>("/openapi/commodity/related", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // ExceptionFactory is optional. When it is unset, or returns null for this response,
            // an error status is not turned into an exception and the response is returned as is.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityRelated", localVarResponse);
                if (_exception != null)
                {
                    throw _exception;
                }
            }

            // The full ApiResponse is returned so the caller can inspect the status and headers as
            // well as Data.
            return localVarResponse;
        }

        /// <summary>
        /// Seznam identifikátorů bohatého popisu zboží Pomocí volání seznamu zbožových karet lze přiřadit příslušné identifikátory &#x60;resources&lt;/code&gt; ke konkrétnímu zboží.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Vybere pouze informace o zboží zanesené do databáze po 24.10.2022 v 06:36. Zadejte ve formátu ISO. (optional)</param>
        /// <param name="createdTo">Vybere pouze informace o zboží zanesené do databáze do 24.10.2022 v 06:36. Zadejte ve formátu ISO. (optional)</param>
        /// <param name="disabled">Vybere pouze informace o zboží vyřazené(nebo nevyřazené) z distribuce. (optional)</param>
        /// <param name="categoryCode">Vybere pouze informace o zboží náležející do kategorií specifikovaných jejich kódy (optional)</param>
        /// <param name="commodityCode">Vybere pouze informace o zboží specifikovaných kódů (optional)</param>
        /// <param name="excludeVariants">Vynechá varianty ze seznamu, vrací tak zbožové karty pouze jako produkty bez variantního členění (optional)</param>
        /// <param name="masterCommodityCode">Kód zboží &lt;h1&gt;Obsah názvu a popisu produktu&lt;/h1&gt; Obsahuje název produktu v českém jazyce, v sobě i s označením variant. &lt;h1&gt;Popis produktu&lt;/h1&gt; Je to takový bohatší popis, pokud v požadavku předáte &#x60;attributes&#x60; tak bude šablonou popisu produktu v češtině. V &#x60;template&#x60; můžete použít značky specifikované v rozšířujícím schema &#x60;FastcentrikCommodity&#x60; pro kategorizaci produktů dle &lt;a href href&#x3D;\\\&quot;https://developers.fastcentrik.cz/api/shoptet-fast-commodity#morebsubelement\\\&quot;&gt;specifikace&lt;/a&gt; (optional)</param>
        /// <param name="itemsOnPage">Pro stránkování (optional)</param>
        /// <param name="page">Pro stránkování (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityResourcesResponse</returns>
        public CommodityResourcesResponse OpenApiCommodityResources(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // The blocking wrapper hands back only the body, so the status code and headers are
            // dropped; callers that need them should call OpenApiCommodityResourcesWithHttpInfo
            // directly.
            Alvilia.Komunikace.Core.Client.ApiResponse<CommodityResourcesResponse> localVarResponse = OpenApiCommodityResourcesWithHttpInfo(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Seznam identifikátorů bohatého popisu zboží Pomocí volání seznamu zbožových karet lze přiřadit příslušné identifikátory &#x60;resources&lt;/code&gt; ke konkrétnímu zboží.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Vybere pouze informace o zboží zanesené do databáze po 24.10.2022 v 06:36. Zadejte ve formátu ISO. (optional)</param>
        /// <param name="createdTo">Vybere pouze informace o zboží zanesené do databáze do 24.10.2022 v 06:36. Zadejte ve formátu ISO. (optional)</param>
        /// <param name="disabled">Vybere pouze informace o zboží vyřazené(nebo nevyřazené) z distribuce. (optional)</param>
        /// <param name="categoryCode">Vybere pouze informace o zboží náležející do kategorií specifikovaných jejich kódy (optional)</param>
        /// <param name="commodityCode">Vybere pouze informace o zboží specifikovaných kódů (optional)</param>
        /// <param name="excludeVariants">Vynechá varianty ze seznamu, vrací tak zbožové karty pouze jako produkty bez variantního členění (optional)</param>
        /// <param name="masterCommodityCode">Kód zboží &lt;h1&gt;Obsah názvu a popisu produktu&lt;/h1&gt; Obsahuje název produktu v českém jazyce, v sobě i s označením variant. &lt;h1&gt;Popis produktu&lt;/h1&gt; Je to takový bohatší popis, pokud v požadavku předáte &#x60;attributes&#x60; tak bude šablonou popisu produktu v češtině. V &#x60;template&#x60; můžete použít značky specifikované v rozšířujícím schema &#x60;FastcentrikCommodity&#x60; pro kategorizaci produktů dle &lt;a href href&#x3D;\\\&quot;https://developers.fastcentrik.cz/api/shoptet-fast-commodity#morebsubelement\\\&quot;&gt;specifikace&lt;/a&gt; (optional)</param>
        /// <param name="itemsOnPage">Pro stránkování (optional)</param>
        /// <param name="page">Pro stránkování (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityResourcesResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<CommodityResourcesResponse> OpenApiCommodityResourcesWithHttpInfo(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // Each call builds a fresh RequestOptions, so parameters and headers never carry over
            // between requests.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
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
            // Nullable dates and flags are sent only when they have a value. ParameterToMultiMap
            // with an empty format emits a single name/value pair.
            if (createdFrom != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom)); }
            if (createdTo != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo)); }
            if (disabled != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "disabled", disabled)); }
            if (categoryCode != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode)); }
            if (commodityCode != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode)); }
            if (excludeVariants != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants)); }
            if (masterCommodityCode != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode)); }
            if (itemsOnPage != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage)); }
            if (page != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page)); }


            // The blocking and non-blocking forms share this operation name, so both are handled
            // alike downstream.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityResources";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Get<CommodityResourcesResponse>("/openapi/commodity/resources", localVarRequestOptions, this.Configuration);

            // The exception factory runs after the blocking Get returns, so transport-level
            // failures raised inside Get bypass this step.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityResources", localVarResponse);
                if (_exception != null)
                {
                    throw _exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Seznam identifikátorů bohatého popisu zboží Pomocí volání seznamu zbožových karet lze přiřadit příslušné identifikátory &#x60;resources&lt;/code&gt; ke konkrétnímu zboží.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Vybere pouze informace o zboží zanesené do databáze po 24.10.2022 v 06:36. Zadejte ve formátu ISO. (optional)</param>
        /// <param name="createdTo">Vybere pouze informace o zboží zanesené do databáze do 24.10.2022 v 06:36. Zadejte ve formátu ISO. (optional)</param>
        /// <param name="disabled">Vybere pouze informace o zboží vyřazené(nebo nevyřazené) z distribuce. (optional)</param>
        /// <param name="categoryCode">Vybere pouze informace o zboží náležející do kategorií specifikovaných jejich kódy (optional)</param>
        /// <param name="commodityCode">Vybere pouze informace o zboží specifikovaných kódů (optional)</param>
        /// <param name="excludeVariants">Vynechá varianty ze seznamu, vrací tak zbožové karty pouze jako produkty bez variantního členění (optional)</param>
        /// <param name="masterCommodityCode">Kód zboží &lt;h1&gt;Obsah názvu a popisu produktu&lt;/h1&gt; Obsahuje název produktu v českém jazyce, v sobě i s označením variant. &lt;h1&gt;Popis produktu&lt;/h1&gt; Je to takový bohatší popis, pokud v požadavku předáte &#x60;attributes&#x60; tak bude šablonou popisu produktu v češtině. V &#x60;template&#x60; můžete použít značky specifikované v rozšířujícím schema &#x60;FastcentrikCommodity&#x60; pro kategorizaci produktů dle &lt;a href href&#x3D;\\\&quot;https://developers.fastcentrik.cz/api/shoptet-fast-commodity#morebsubelement\\\&quot;&gt;specifikace&lt;/a&gt; (optional)</param>
        /// <param name="itemsOnPage">Pro stránkování (optional)</param>
        /// <param name="page">Pro stránkování (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>Task of CommodityResourcesResponse</returns>
        public async System.Threading.Tasks.Task<CommodityResourcesResponse> OpenApiCommodityResourcesAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) lets the continuation run on any thread, so a caller that
            // blocks on this task from a single-threaded context does not deadlock.
            Alvilia.Komunikace.Core.Client.ApiResponse<CommodityResourcesResponse> localVarResponse = await OpenApiCommodityResourcesWithHttpInfoAsync(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Seznam identifikátorů bohatého popisu zboží Pomocí volání seznamu zbožových karet lze přiřadit příslušné identifikátory &#x60;resources&lt;/code&gt; ke konkrétnímu zboží.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Vybere pouze informace o zboží zanesené do databáze po 24.10.2022 v 06:36. Zadejte ve formátu ISO. (optional)</param>
        /// <param name="createdTo">Vybere pouze informace o zboží zanesené do databáze do 24.10.2022 v 06:36. Zadejte ve formátu ISO. (optional)</param>
        /// <param name="disabled">Vybere pouze informace o zboží vyřazené(nebo nevyřazené) z distribuce. (optional)</param>
        /// <param name="categoryCode">Vybere pouze informace o zboží náležející do kategorií specifikovaných jejich kódy (optional)</param>
        /// <param name="commodityCode">Vybere pouze informace o zboží specifikovaných kódů (optional)</param>
        /// <param name="excludeVariants">Vynechá varianty ze seznamu, vrací tak zbožové karty pouze jako produkty bez variantního členění (optional)</param>
        /// <param name="masterCommodityCode">Kód zboží &lt;h1&gt;Obsah názvu a popisu produktu&lt;/h1&gt; Obsahuje název produktu v českém jazyce, v sobě i s označením variant. &lt;h1&gt;Popis produktu&lt;/h1&gt; Je to takový bohatší popis, pokud v požadavku předáte &#x60;attributes&#x60; tak bude šablonou popisu produktu v češtině. V &#x60;template&#x60; můžete použít značky specifikované v rozšířujícím schema &#x60;FastcentrikCommodity&#x60; pro kategorizaci produktů dle &lt;a href href&#x3D;\\\&quot;https://developers.fastcentrik.cz/api/shoptet-fast-commodity#morebsubelement\\\&quot;&gt;specifikace&lt;/a&gt; (optional)</param>
        /// <param name="itemsOnPage">Pro stránkování (optional)</param>
        /// <param name="page">Pro stránkování (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>Task of ApiResponse (CommodityResourcesResponse)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<CommodityResourcesResponse>> OpenApiCommodityResourcesWithHttpInfoAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // This method mirrors the blocking form, except that it uses AsynchronousClient and
            // forwards the cancellation token.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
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
            if (createdFrom != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom)); }
            if (createdTo != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo)); }
            if (disabled != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "disabled", disabled)); }
            if (categoryCode != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode)); }
            if (commodityCode != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode)); }
            if (excludeVariants != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants)); }
            if (masterCommodityCode != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode)); }
            if (itemsOnPage != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage)); }
            if (page != null) { localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page)); }


            // The operation name matches the blocking variant on purpose.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityResources";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<CommodityResourcesResponse>("/openapi/commodity/resources", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // ExceptionFactory is checked only after the awaited call completes. A cancellation
            // surfaces from the await instead of from here.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommodityResources", localVarResponse);
                if (_exception != null)
                {
                    throw _exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Bohatý popis zboží Umožní obohatit produktové stránky o další text, moc detailní text, my ale doporučujeme pro psaní daleko větší cíl. Pokud se vám text do popisu zboží nevejde nebo pokud jej chcete obsah sdílet mezi více než jedním produktem/variantou použijte volání &#x60;/openapi/commodity/{code}/resources&#x60; případně &#x60;/openapi/category/{code}/resources&#x60;. Pokud můžete zajistěte krátký nepřeformátovaný obsah, v provozu provádíme HTML filtrování pro nevhodné odkazy.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Kód produktu.</param>
        /// <param name="attributes">Atributy, které se mají uložit k tomuto zboží.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityAttribute</returns>
        public OkResponseOfCommodityAttribute OpenApiCommoditySaveCommodityAttributes(string code, List<CommodityAttribute> attributes, int operationIndex = 0)
        {
            // As with the other blocking wrappers, only Data is returned, so a null body yields
            // null.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityAttribute> localVarResponse = OpenApiCommoditySaveCommodityAttributesWithHttpInfo(code, attributes);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Bohatý popis zboží Umožní obohatit produktové stránky o další text, moc detailní text, my ale doporučujeme pro psaní daleko větší cíl. Pokud se vám text do popisu zboží nevejde nebo pokud jej chcete obsah sdílet mezi více než jedním produktem/variantou použijte volání &#x60;/openapi/commodity/{code}/resources&#x60; případně &#x60;/openapi/category/{code}/resources&#x60;. Pokud můžete zajistěte krátký nepřeformátovaný obsah, v provozu provádíme HTML filtrování pro nevhodné odkazy.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Kód produktu.</param>
        /// <param name="attributes">Atributy, které se mají uložit k tomuto zboží.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityAttribute</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityAttribute> OpenApiCommoditySaveCommodityAttributesWithHttpInfo(string code, List<CommodityAttribute> attributes, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityAttributes");
            // verify the required parameter 'attributes' is set
            if (attributes == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'attributes' when calling CommodityApi->OpenApiCommoditySaveCommodityAttributes");

            // Both required arguments have been checked by this point, so the path parameter and
            // the body below are never null.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Several body formats are offered, and SelectHeaderContentType picks one of them for
            // the Content-Type header.
            string[] _contentTypes = new string[] {
                    "application/json",
                    "text/json",
                    "application/xml",
                    "text/xml",
                    "application/x-www-form-urlencoded"
                };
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
            // The code is inserted into the {code} placeholder of the route, so it must name a
            // single product.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The attribute list becomes the request body as a whole. An empty list is still sent,
            // since only null is rejected above.
            localVarRequestOptions.Data = attributes;


            // The name identifies the attribute-save operation for the shared client.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityAttributes";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Post<OkResponseOfCommodityAttribute>("/openapi/commodity/{code}/attributes", localVarRequestOptions, this.Configuration);

            // Without a configured factory, a failed save is returned as a response rather than
            // thrown.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommoditySaveCommodityAttributes", localVarResponse);
                if (_exception != null)
                {
                    throw _exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Bohatý popis zboží Umožní obohatit produktové stránky o další text, moc detailní text, my ale doporučujeme pro psaní daleko větší cíl. Pokud se vám text do popisu zboží nevejde nebo pokud jej chcete obsah sdílet mezi více než jedním produktem/variantou použijte volání &#x60;/openapi/commodity/{code}/resources&#x60; případně &#x60;/openapi/category/{code}/resources&#x60;. Pokud můžete zajistěte krátký nepřeformátovaný obsah, v provozu provádíme HTML filtrování pro nevhodné odkazy.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Kód produktu.</param>
        /// <param name="attributes">Atributy, které se mají uložit k tomuto zboží.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>Task of OkResponseOfCommodityAttribute</returns>
        public async System.Threading.Tasks.Task<OkResponseOfCommodityAttribute> OpenApiCommoditySaveCommodityAttributesAsync(string code, List<CommodityAttribute> attributes, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The async wrapper forwards operationIndex and the token, then unwraps Data.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityAttribute> localVarResponse = await OpenApiCommoditySaveCommodityAttributesWithHttpInfoAsync(code, attributes, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Bohatý popis zboží Umožní obohatit produktové stránky o další text, moc detailní text, my ale doporučujeme pro psaní daleko větší cíl. Pokud se vám text do popisu zboží nevejde nebo pokud jej chcete obsah sdílet mezi více než jedním produktem/variantou použijte volání &#x60;/openapi/commodity/{code}/resources&#x60; případně &#x60;/openapi/category/{code}/resources&#x60;. Pokud můžete zajistěte krátký nepřeformátovaný obsah, v provozu provádíme HTML filtrování pro nevhodné odkazy.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Kód produktu.</param>
        /// <param name="attributes">Atributy, které se mají uložit k tomuto zboží.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodityAttribute)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityAttribute>> OpenApiCommoditySaveCommodityAttributesWithHttpInfoAsync(string code, List<CommodityAttribute> attributes, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityAttributes");
            // verify the required parameter 'attributes' is set
            if (attributes == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'attributes' when calling CommodityApi->OpenApiCommoditySaveCommodityAttributes");

            // The null checks above throw ApiException with status 400 before any request is
            // built, so nothing is sent for missing arguments.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                    "application/json",
                    "text/json",
                    "application/xml",
                    "text/xml",
                    "application/x-www-form-urlencoded"
                };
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
            // The path parameter fills {code} in "/openapi/commodity/{code}/attributes".
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The list object itself is assigned as the body, so later changes to it before
            // serialization show up in the request.
            localVarRequestOptions.Data = attributes;


            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityAttributes";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PostAsync<OkResponseOfCommodityAttribute>("/openapi/commodity/{code}/attributes", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // This has the same error mapping as the blocking form, applied after the awaited
            // POST.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommoditySaveCommodityAttributes", localVarResponse);
                if (_exception != null)
                {
                    throw _exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Bohatý popis zboží Umožní obohatit produktové stránky o další text, moc detailní text, my ale doporučujeme pro psaní daleko větší cíl. Pokud se vám text do popisu zboží nevejde nebo pokud jej chcete obsah sdílet mezi více než jedním produktem/variantou použijte volání &#x60;/openapi/commodity/{code}/resources&#x60; případně &#x60;/openapi/category/{code}/resources&#x60;. Pokud můžete zajistěte krátký nepřeformátovaný obsah, v provozu provádíme HTML filtrování pro nevhodné odkazy.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Kód produktu.</param>
        /// <param name="categories">Kategorie, ke kterým tento produkt chcete vyambulovat. Kategorie musí být už v systému založeny, v opačném případě se kategorizace nedoplní. Jde o napojení na externí seznam kategorií.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityCategory</returns>
        public OkResponseOfCommodityCategory OpenApiCommoditySaveCommodityCategories(string code, List<CommodityCategory> categories, int operationIndex = 0)
        {
            // Only the body of the categories save is returned to the caller.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityCategory> localVarResponse = OpenApiCommoditySaveCommodityCategoriesWithHttpInfo(code, categories);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Bohatý popis zboží Umožní obohatit produktové stránky o další text, moc detailní text, my ale doporučujeme pro psaní daleko větší cíl. Pokud se vám text do popisu zboží nevejde nebo pokud jej chcete obsah sdílet mezi více než jedním produktem/variantou použijte volání &#x60;/openapi/commodity/{code}/resources&#x60; případně &#x60;/openapi/category/{code}/resources&#x60;. Pokud můžete zajistěte krátký nepřeformátovaný obsah, v provozu provádíme HTML filtrování pro nevhodné odkazy.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Kód produktu.</param>
        /// <param name="categories">Kategorie, ke kterým tento produkt chcete vyambulovat. Kategorie musí být už v systému založeny, v opačném případě se kategorizace nedoplní. Jde o napojení na externí seznam kategorií.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityCategory</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityCategory> OpenApiCommoditySaveCommodityCategoriesWithHttpInfo(string code, List<CommodityCategory> categories, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityCategories");
            // verify the required parameter 'categories' is set
            if (categories == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'categories' when calling CommodityApi->OpenApiCommoditySaveCommodityCategories");

            // Categories are posted to the product's categories route. The list is required, but
            // it may be empty.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Content types are offered in the same order as for the other save calls.
            string[] _contentTypes = new string[] {
                    "application/json",
                    "text/json",
                    "application/xml",
                    "text/xml",
                    "application/x-www-form-urlencoded"
                };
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
            // The product code goes into {code} in "/openapi/commodity/{code}/categories".
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The category list is the whole request body.
            localVarRequestOptions.Data = categories;


            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityCategories";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Post<OkResponseOfCommodityCategory>("/openapi/commodity/{code}/categories", localVarRequestOptions, this.Configuration);

            // When the factory returns null, a non-success response is passed through to the
            // caller.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommoditySaveCommodityCategories", localVarResponse);
                if (_exception != null)
                {
                    throw _exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Bohatý popis zboží Umožní obohatit produktové stránky o další text, moc detailní text, my ale doporučujeme pro psaní daleko větší cíl. Pokud se vám text do popisu zboží nevejde nebo pokud jej chcete obsah sdílet mezi více než jedním produktem/variantou použijte volání &#x60;/openapi/commodity/{code}/resources&#x60; případně &#x60;/openapi/category/{code}/resources&#x60;. Pokud můžete zajistěte krátký nepřeformátovaný obsah, v provozu provádíme HTML filtrování pro nevhodné odkazy.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Kód produktu.</param>
        /// <param name="categories">Kategorie, ke kterým tento produkt chcete vyambulovat. Kategorie musí být už v systému založeny, v opačném případě se kategorizace nedoplní. Jde o napojení na externí seznam kategorií.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>Task of OkResponseOfCommodityCategory</returns>
        public async System.Threading.Tasks.Task<OkResponseOfCommodityCategory> OpenApiCommoditySaveCommodityCategoriesAsync(string code, List<CommodityCategory> categories, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The awaited result is unwrapped, so status and headers are discarded.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityCategory> localVarResponse = await OpenApiCommoditySaveCommodityCategoriesWithHttpInfoAsync(code, categories, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Bohatý popis zboží Umožní obohatit produktové stránky o další text, moc detailní text, my ale doporučujeme pro psaní daleko větší cíl. Pokud se vám text do popisu zboží nevejde nebo pokud jej chcete obsah sdílet mezi více než jedním produktem/variantou použijte volání &#x60;/openapi/commodity/{code}/resources&#x60; případně &#x60;/openapi/category/{code}/resources&#x60;. Pokud můžete zajistěte krátký nepřeformátovaný obsah, v provozu provádíme HTML filtrování pro nevhodné odkazy.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Kód produktu.</param>
        /// <param name="categories">Kategorie, ke kterým tento produkt chcete vyambulovat. Kategorie musí být už v systému založeny, v opačném případě se kategorizace nedoplní. Jde o napojení na externí seznam kategorií.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodityCategory)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityCategory>> OpenApiCommoditySaveCommodityCategoriesWithHttpInfoAsync(string code, List<CommodityCategory> categories, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityCategories");
            // verify the required parameter 'categories' is set
            if (categories == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'categories' when calling CommodityApi->OpenApiCommoditySaveCommodityCategories");

            // Missing arguments are rejected locally with status 400 before this point.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                    "application/json",
                    "text/json",
                    "application/xml",
                    "text/xml",
                    "application/x-www-form-urlencoded"
                };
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
            // The code fills the {code} segment of the categories route.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            localVarRequestOptions.Data = categories;


            // The operation name is shared with the blocking categories save.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityCategories";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }
            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PostAsync<OkResponseOfCommodityCategory>("/openapi/commodity/{code}/categories", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Errors are mapped by ExceptionFactory after the awaited POST returns.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommoditySaveCommodityCategories", localVarResponse);
                if (_exception != null)
                {
                    throw _exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Bohatý popis zboží Umožní obohatit produktové stránky o další text, moc detailní text, my ale doporučujeme pro psaní daleko větší cíl. Pokud se vám text do popisu zboží nevejde nebo pokud jej chcete obsah sdílet mezi více než jedním produktem/variantou použijte volání &#x60;/openapi/commodity/{code}/resources&#x60; případně &#x60;/openapi/category/{code}/resources&#x60;. Pokud můžete zajistěte krátký nepřeformátovaný obsah, v provozu provádíme HTML filtrování pro nevhodné odkazy.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Kód produktu.</param>
        /// <param name="charges">Ceny zboží.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityCharge</returns>
        public OkResponseOfCommodityCharge OpenApiCommoditySaveCommodityCharges(string code, List<CommodityCharge> charges, int operationIndex = 0)
        {
            // Only the body of the charges save is returned.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityCharge> localVarResponse = OpenApiCommoditySaveCommodityChargesWithHttpInfo(code, charges);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Bohatý popis zboží Umožní obohatit produktové stránky o další text, moc detailní text, my ale doporučujeme pro psaní daleko větší cíl. Pokud se vám text do popisu zboží nevejde nebo pokud jej chcete obsah sdílet mezi více než jedním produktem/variantou použijte volání &#x60;/openapi/commodity/{code}/resources&#x60; případně &#x60;/openapi/category/{code}/resources&#x60;. Pokud můžete zajistěte krátký nepřeformátovaný obsah, v provozu provádíme HTML filtrování pro nevhodné odkazy.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Kód produktu.</param>
        /// <param name="charges">Ceny zboží.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityCharge</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityCharge> OpenApiCommoditySaveCommodityChargesWithHttpInfo(string code, List<CommodityCharge> charges, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityCharges");
            // verify the required parameter 'charges' is set
            if (charges == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'charges' when calling CommodityApi->OpenApiCommoditySaveCommodityCharges");

            // Prices are posted to the product's charges route. The list must not be null, but an
            // empty list is still sent.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                    "application/json",
                    "text/json",
                    "application/xml",
                    "text/xml",
                    "application/x-www-form-urlencoded"
                };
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
            // The code fills {code} in "/openapi/commodity/{code}/charges".
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The list of prices is serialized as the whole request body.
            localVarRequestOptions.Data = charges;


            // This name tags the charges save for the shared client.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityCharges";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Post<OkResponseOfCommodityCharge>("/openapi/commodity/{code}/charges", localVarRequestOptions, this.Configuration);

            // The blocking POST has already completed here. The factory decides whether its status
            // becomes an exception.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCommoditySaveCommodityCharges", localVarResponse);
                if (_exception != null)
                {
                    throw _exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Bohatý popis zboží Umožní obohatit produktové stránky o další text, moc detailní text, my ale doporučujeme pro psaní daleko větší cíl. Pokud se vám text do popisu zboží nevejde nebo pokud jej chcete obsah sdílet mezi více než jedním produktem/variantou použijte volání &#x60;/openapi/commodity/{code}/resources&#x60; případně &#x60;/openapi/category/{code}/resources&#x60;. Pokud můžete zajistěte krátký nepřeformátovaný obsah, v provozu provádíme HTML filtrování pro nevhodné odkazy.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Kód produktu.</param>
        /// <param name="charges">Ceny zboží.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>Task of OkResponseOfCommodityCharge</returns>
        public async System.Threading.Tasks.Task<OkResponseOfCommodityCharge> OpenApiCommoditySaveCommodityChargesAsync(string code, List<CommodityCharge> charges, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The non-blocking charges save passes operationIndex and the cancellation token
            // through, then returns Data.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityCharge> localVarResponse = await OpenApiCommoditySaveCommodityChargesWithHttpInfoAsync(code, charges, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

    }
}
