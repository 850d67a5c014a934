using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Xml.Serialization;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ICommodityApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// List of commodity categories
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityCategoriesResponse</returns>
        CommodityCategoriesResponse OpenApiCommodityCategories(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);

        /// <summary>
        /// List of commodity categories
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityCategoriesResponse</returns>
        ApiResponse<CommodityCategoriesResponse> OpenApiCommodityCategoriesWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// List of commodity charges
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityChargesResponse</returns>
        CommodityChargesResponse OpenApiCommodityCharges(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);

        /// <summary>
        /// List of commodity charges
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityChargesResponse</returns>
        ApiResponse<CommodityChargesResponse> OpenApiCommodityChargesWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// Create and update commodities
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fields">Definice polí určených k vrácení. Aplikovatelné pro volání create, update a getką-commodity (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodity</returns>
        OkResponseOfCommodity OpenApiCommodityCreate(Commodity model, string? fields = null, int operationIndex = 0);

        /// <summary>
        /// Create and update commodities
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fields">Definice polí určených k vrácení. Aplikovatelné pro volání create, update a getką-commodity (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodity</returns>
        ApiResponse<OkResponseOfCommodity> OpenApiCommodityCreateWithHttpInfo(Commodity model, string? fields = null, int operationIndex = 0);
        /// <summary>
        /// List of extended commodities (commodity, category, url, charges, variants, in stock status)
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityCategoriesResponse</returns>
        CommodityCategoriesResponse OpenApiCommodityExtended(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);

        /// <summary>
        /// List of extended commodities (commodity, category, url, charges, variants, in stock status)
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityCategoriesResponse</returns>
        ApiResponse<CommodityCategoriesResponse> OpenApiCommodityExtendedWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// List of commodity attributes
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityAttributesResponse</returns>
        CommodityAttributesResponse OpenApiCommodityGetAttributes(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);

        /// <summary>
        /// List of commodity attributes
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityAttributesResponse</returns>
        ApiResponse<CommodityAttributesResponse> OpenApiCommodityGetAttributesWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// List of commodity availabilities
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityStockAvailabilityResponse</returns>
        CommodityStockAvailabilityResponse OpenApiCommodityGetAvailabilities(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);

        /// <summary>
        /// List of commodity availabilities
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityStockAvailabilityResponse</returns>
        ApiResponse<CommodityStockAvailabilityResponse> OpenApiCommodityGetAvailabilitiesWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// Stock availability by availability
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Availability code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfStockAvailabilityInfo</returns>
        OkResponseOfStockAvailabilityInfo OpenApiCommodityGetAvailability(string code, int operationIndex = 0);

        /// <summary>
        /// Stock availability by availability
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Availability code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfStockAvailabilityInfo</returns>
        ApiResponse<OkResponseOfStockAvailabilityInfo> OpenApiCommodityGetAvailabilityWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// Commodity by code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodity</returns>
        OkResponseOfCommodity OpenApiCommodityGetCommodity(string code, int operationIndex = 0);

        /// <summary>
        /// Commodity by code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodity</returns>
        ApiResponse<OkResponseOfCommodity> OpenApiCommodityGetCommodityWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// List of attributes by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityAttribute</returns>
        OkResponseOfCommodityAttribute OpenApiCommodityGetCommodityAttributes(string code, int operationIndex = 0);

        /// <summary>
        /// List of attributes by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityAttribute</returns>
        ApiResponse<OkResponseOfCommodityAttribute> OpenApiCommodityGetCommodityAttributesWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// List of commodity categories by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityCategory</returns>
        OkResponseOfCommodityCategory OpenApiCommodityGetCommodityCategories(string code, int operationIndex = 0);

        /// <summary>
        /// List of commodity categories by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityCategory</returns>
        ApiResponse<OkResponseOfCommodityCategory> OpenApiCommodityGetCommodityCategoriesWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// List of commodity charges by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityCharge</returns>
        OkResponseOfCommodityCharge OpenApiCommodityGetCommodityCharges(string code, int operationIndex = 0);

        /// <summary>
        /// List of commodity charges by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityCharge</returns>
        ApiResponse<OkResponseOfCommodityCharge> OpenApiCommodityGetCommodityChargesWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// List of gifts by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityGift</returns>
        OkResponseOfCommodityGift OpenApiCommodityGetCommodityGifts(string code, int operationIndex = 0);

        /// <summary>
        /// List of gifts by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityGift</returns>
        ApiResponse<OkResponseOfCommodityGift> OpenApiCommodityGetCommodityGiftsWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// List of links by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityLink</returns>
        OkResponseOfCommodityLink OpenApiCommodityGetCommodityLinks(string code, int operationIndex = 0);

        /// <summary>
        /// List of links by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityLink</returns>
        ApiResponse<OkResponseOfCommodityLink> OpenApiCommodityGetCommodityLinksWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// List of parameters by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityParameter</returns>
        OkResponseOfCommodityParameter OpenApiCommodityGetCommodityParameters(string code, int operationIndex = 0);

        /// <summary>
        /// List of parameters by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityParameter</returns>
        ApiResponse<OkResponseOfCommodityParameter> OpenApiCommodityGetCommodityParametersWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// List of persons by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityPerson</returns>
        OkResponseOfCommodityPerson OpenApiCommodityGetCommodityPersons(string code, int operationIndex = 0);

        /// <summary>
        /// List of persons by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityPerson</returns>
        ApiResponse<OkResponseOfCommodityPerson> OpenApiCommodityGetCommodityPersonsWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// Price groups by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfPrices</returns>
        OkResponseOfPrices OpenApiCommodityGetCommodityPrices(string code, int operationIndex = 0);

        /// <summary>
        /// Price groups by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfPrices</returns>
        ApiResponse<OkResponseOfPrices> OpenApiCommodityGetCommodityPricesWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// Pricing by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfPricing</returns>
        OkResponseOfPricing OpenApiCommodityGetCommodityPricing(string code, int operationIndex = 0);

        /// <summary>
        /// Pricing by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfPricing</returns>
        ApiResponse<OkResponseOfPricing> OpenApiCommodityGetCommodityPricingWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// List of related commodities by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfRelatedObjects</returns>
        OkResponseOfRelatedObjects OpenApiCommodityGetCommodityRelated(string code, int operationIndex = 0);

        /// <summary>
        /// List of related commodities by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfRelatedObjects</returns>
        ApiResponse<OkResponseOfRelatedObjects> OpenApiCommodityGetCommodityRelatedWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// List of resources by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityResource</returns>
        OkResponseOfCommodityResource OpenApiCommodityGetCommodityResources(string code, int operationIndex = 0);

        /// <summary>
        /// List of resources by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityResource</returns>
        ApiResponse<OkResponseOfCommodityResource> OpenApiCommodityGetCommodityResourcesWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// List of units by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityUnit</returns>
        OkResponseOfCommodityUnit OpenApiCommodityGetCommodityUnits(string code, int operationIndex = 0);

        /// <summary>
        /// List of units by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityUnit</returns>
        ApiResponse<OkResponseOfCommodityUnit> OpenApiCommodityGetCommodityUnitsWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// List of urls by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityUrl</returns>
        OkResponseOfCommodityUrl OpenApiCommodityGetCommodityUrl(string code, int operationIndex = 0);

        /// <summary>
        /// List of urls by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityUrl</returns>
        ApiResponse<OkResponseOfCommodityUrl> OpenApiCommodityGetCommodityUrlWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// Warranty by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityWarranty</returns>
        OkResponseOfCommodityWarranty OpenApiCommodityGetCommodityWarranty(string code, int operationIndex = 0);

        /// <summary>
        /// Warranty by commodity
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityWarranty</returns>
        ApiResponse<OkResponseOfCommodityWarranty> OpenApiCommodityGetCommodityWarrantyWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// List of commodity gifts
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityGiftsResponse</returns>
        CommodityGiftsResponse OpenApiCommodityGifts(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);

        /// <summary>
        /// List of commodity gifts
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityGiftsResponse</returns>
        ApiResponse<CommodityGiftsResponse> OpenApiCommodityGiftsWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// List of commodity links
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityLinksResponse</returns>
        CommodityLinksResponse OpenApiCommodityLinks(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);

        /// <summary>
        /// List of commodity links
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityLinksResponse</returns>
        ApiResponse<CommodityLinksResponse> OpenApiCommodityLinksWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// List of commodities
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="languageCode">Jazyk vracení informací (optional)</param>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityListResponse</returns>
        CommodityListResponse OpenApiCommodityList(string? languageCode = null, DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);

        /// <summary>
        /// List of commodities
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="languageCode">Jazyk vracení informací (optional)</param>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityListResponse</returns>
        ApiResponse<CommodityListResponse> OpenApiCommodityListWithHttpInfo(string? languageCode = null, DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// List of commodity parameters
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityParametersResponse</returns>
        CommodityParametersResponse OpenApiCommodityParameters(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);

        /// <summary>
        /// List of commodity parameters
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityParametersResponse</returns>
        ApiResponse<CommodityParametersResponse> OpenApiCommodityParametersWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// List of commodity persons
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityPersonsResponse</returns>
        CommodityPersonsResponse OpenApiCommodityPersons(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);

        /// <summary>
        /// List of commodity persons
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityPersonsResponse</returns>
        ApiResponse<CommodityPersonsResponse> OpenApiCommodityPersonsWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// Upsert commodities pricing
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        void OpenApiCommodityPostOpenapiCommodityPricing(List<CommodityPricing> pricings, int operationIndex = 0);

        /// <summary>
        /// Upsert commodities pricing
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> OpenApiCommodityPostOpenapiCommodityPricingWithHttpInfo(List<CommodityPricing> pricings, int operationIndex = 0);
        /// <summary>
        /// List of commodity price groups
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityPricesResponse</returns>
        CommodityPricesResponse OpenApiCommodityPrices(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);

        /// <summary>
        /// List of commodity price groups
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityPricesResponse</returns>
        ApiResponse<CommodityPricesResponse> OpenApiCommodityPricesWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// List of related commodities
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityRelatedResponse</returns>
        CommodityRelatedResponse OpenApiCommodityRelated(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);

        /// <summary>
        /// List of related commodities
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityRelatedResponse</returns>
        ApiResponse<CommodityRelatedResponse> OpenApiCommodityRelatedWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// List of commodity resources
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityResourcesResponse</returns>
        CommodityResourcesResponse OpenApiCommodityResources(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);

        /// <summary>
        /// List of commodity resources
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityResourcesResponse</returns>
        ApiResponse<CommodityResourcesResponse> OpenApiCommodityResourcesWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// Store attributes by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityAttribute</returns>
        OkResponseOfCommodityAttribute OpenApiCommoditySaveCommodityAttributes(string code, List<CommodityAttribute> attributes, int operationIndex = 0);

        /// <summary>
        /// Store attributes by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityAttribute</returns>
        ApiResponse<OkResponseOfCommodityAttribute> OpenApiCommoditySaveCommodityAttributesWithHttpInfo(string code, List<CommodityAttribute> attributes, int operationIndex = 0);
        /// <summary>
        /// Store categories by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityCategory</returns>
        OkResponseOfCommodityCategory OpenApiCommoditySaveCommodityCategories(string code, List<CommodityCategory> categories, int operationIndex = 0);

        /// <summary>
        /// Store categories by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityCategory</returns>
        ApiResponse<OkResponseOfCommodityCategory> OpenApiCommoditySaveCommodityCategoriesWithHttpInfo(string code, List<CommodityCategory> categories, int operationIndex = 0);
        /// <summary>
        /// Store charges by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityCharge</returns>
        OkResponseOfCommodityCharge OpenApiCommoditySaveCommodityCharges(string code, List<CommodityCharge> charges, int operationIndex = 0);

        /// <summary>
        /// Store charges by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityCharge</returns>
        ApiResponse<OkResponseOfCommodityCharge> OpenApiCommoditySaveCommodityChargesWithHttpInfo(string code, List<CommodityCharge> charges, int operationIndex = 0);
        /// <summary>
        /// Store gifts by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityGift</returns>
        OkResponseOfCommodityGift OpenApiCommoditySaveCommodityGifts(string code, List<CommodityGift> gifts, int operationIndex = 0);

        /// <summary>
        /// Store gifts by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityGift</returns>
        ApiResponse<OkResponseOfCommodityGift> OpenApiCommoditySaveCommodityGiftsWithHttpInfo(string code, List<CommodityGift> gifts, int operationIndex = 0);
        /// <summary>
        /// Store parameters by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityParameter</returns>
        OkResponseOfCommodityParameter OpenApiCommoditySaveCommodityParameters(string code, List<CommodityParameter> parameters, int operationIndex = 0);

        /// <summary>
        /// Store parameters by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityParameter</returns>
        ApiResponse<OkResponseOfCommodityParameter> OpenApiCommoditySaveCommodityParametersWithHttpInfo(string code, List<CommodityParameter> parameters, int operationIndex = 0);
        /// <summary>
        /// Store persons by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityPerson</returns>
        OkResponseOfCommodityPerson OpenApiCommoditySaveCommodityPersons(string code, List<CommodityPerson> persons, int operationIndex = 0);

        /// <summary>
        /// Store persons by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityPerson</returns>
        ApiResponse<OkResponseOfCommodityPerson> OpenApiCommoditySaveCommodityPersonsWithHttpInfo(string code, List<CommodityPerson> persons, int operationIndex = 0);
        /// <summary>
        /// Upsert commodity pricing
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfPricing</returns>
        OkResponseOfPricing OpenApiCommoditySaveCommodityPricing(string code, Pricing dto, int operationIndex = 0);

        /// <summary>
        /// Upsert commodity pricing
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfPricing</returns>
        ApiResponse<OkResponseOfPricing> OpenApiCommoditySaveCommodityPricingWithHttpInfo(string code, Pricing dto, int operationIndex = 0);
        /// <summary>
        /// Store related commodities by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfRelatedObjects</returns>
        OkResponseOfRelatedObjects OpenApiCommoditySaveCommodityRelated(string code, RelatedObjects related, int operationIndex = 0);

        /// <summary>
        /// Store related commodities by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfRelatedObjects</returns>
        ApiResponse<OkResponseOfRelatedObjects> OpenApiCommoditySaveCommodityRelatedWithHttpInfo(string code, RelatedObjects related, int operationIndex = 0);
        /// <summary>
        /// Store resources by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityResource</returns>
        OkResponseOfCommodityResource OpenApiCommoditySaveCommodityResources(string code, List<CommodityResource> resources, int operationIndex = 0);

        /// <summary>
        /// Store resources by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityResource</returns>
        ApiResponse<OkResponseOfCommodityResource> OpenApiCommoditySaveCommodityResourcesWithHttpInfo(string code, List<CommodityResource> resources, int operationIndex = 0);
        /// <summary>
        /// Store units by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityUnit</returns>
        OkResponseOfCommodityUnit OpenApiCommoditySaveCommodityUnits(string code, List<CommodityUnit> units, int operationIndex = 0);

        /// <summary>
        /// Store units by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityUnit</returns>
        ApiResponse<OkResponseOfCommodityUnit> OpenApiCommoditySaveCommodityUnitsWithHttpInfo(string code, List<CommodityUnit> units, int operationIndex = 0);
        /// <summary>
        /// Store urls by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityUrl</returns>
        OkResponseOfCommodityUrl OpenApiCommoditySaveCommodityUrl(string code, List<CommodityUrl> models, int operationIndex = 0);

        /// <summary>
        /// Store urls by commodity code
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityUrl</returns>
        ApiResponse<OkResponseOfCommodityUrl> OpenApiCommoditySaveCommodityUrlWithHttpInfo(string code, List<CommodityUrl> models, int operationIndex = 0);
        /// <summary>
        /// Store warranty by article
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityWarranty</returns>
        OkResponseOfCommodityWarranty OpenApiCommoditySaveCommodityWarranty(string code, CommodityWarranty warranty, int operationIndex = 0);

        /// <summary>
        /// Store warranty by article
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityWarranty</returns>
        ApiResponse<OkResponseOfCommodityWarranty> OpenApiCommoditySaveCommodityWarrantyWithHttpInfo(string code, CommodityWarranty warranty, int operationIndex = 0);
        /// <summary>
        /// List of commodity units - zaokrouhlení a minimální prodejní množství
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityUnitsResponse</returns>
        CommodityUnitsResponse OpenApiCommodityUnits(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);

        /// <summary>
        /// List of commodity units - zaokrouhlení a minimální prodejní množství
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityUnitsResponse</returns>
        ApiResponse<CommodityUnitsResponse> OpenApiCommodityUnitsWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// Create and update commodities
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fields">Definice polí určených k vrácení. Aplikovatelné pro volání create, update a getką-commodity (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodity</returns>
        OkResponseOfCommodity OpenApiCommodityUpdate(Commodity model, string? fields = null, int operationIndex = 0);

        /// <summary>
        /// Create and update commodities
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fields">Definice polí určených k vrácení. Aplikovatelné pro volání create, update a getką-commodity (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodity</returns>
        ApiResponse<OkResponseOfCommodity> OpenApiCommodityUpdateWithHttpInfo(Commodity model, string? fields = null, int operationIndex = 0);
        /// <summary>
        /// Update commodity availabilities
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fields">Definice polí určených k vrácení. Aplikovatelné pro volání create, update a getką-commodity (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityStockAvailability</returns>
        OkResponseOfCommodityStockAvailability OpenApiCommodityUpdateAvailabilities(List<CommodityStockAvailability> availabilities, string? fields = null, int operationIndex = 0);

        /// <summary>
        /// Update commodity availabilities
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fields">Definice polí určených k vrácení. Aplikovatelné pro volání create, update a getką-commodity (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityStockAvailability</returns>
        ApiResponse<OkResponseOfCommodityStockAvailability> OpenApiCommodityUpdateAvailabilitiesWithHttpInfo(List<CommodityStockAvailability> availabilities, string? fields = null, int operationIndex = 0);
        /// <summary>
        /// Stock availability by availability
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Availability code</param>
        /// <param name="fields">Definice polí určených k vrácení. Aplikovatelné pro volání create, update a getką-commodity (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfStockAvailabilityInfo</returns>
        OkResponseOfStockAvailabilityInfo OpenApiCommodityUpdateAvailability(string code, StockAvailabilityInfo availability, string? fields = null, int operationIndex = 0);

        /// <summary>
        /// Stock availability by availability
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Availability code</param>
        /// <param name="fields">Definice polí určených k vrácení. Aplikovatelné pro volání create, update a getką-commodity (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfStockAvailabilityInfo</returns>
        ApiResponse<OkResponseOfStockAvailabilityInfo> OpenApiCommodityUpdateAvailabilityWithHttpInfo(string code, StockAvailabilityInfo availability, string? fields = null, int operationIndex = 0);
        /// <summary>
        /// List of commodity urls
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityUrlsResponse</returns>
        CommodityUrlsResponse OpenApiCommodityUrls(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);

        /// <summary>
        /// List of commodity urls
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityUrlsResponse</returns>
        ApiResponse<CommodityUrlsResponse> OpenApiCommodityUrlsWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// List of commodity warranties
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityWarrantiesResponse</returns>
        CommodityWarrantiesResponse OpenApiCommodityWarranties(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);

        /// <summary>
        /// List of commodity warranties
        /// </summary>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="disabled">Neaktivní (optional)</param>
        /// <param name="categoryCode">Kategorie (optional)</param>
        /// <param name="commodityCode">Kód zboží (optional)</param>
        /// <param name="excludeVariants">Exclude commodity base variant. (Typicky vynechat VARIANTA1) (optional)</param>
        /// <param name="masterCommodityCode">Zboží (typově varianta) pouze pro zadaný hlavní kód</param>
        /// <param name="itemsOnPage">How many records are you willing to get in one response</param>
        /// <param name="page">The index of the page that you want to retrieve</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CommodityWarrantiesResponse</returns>
        ApiResponse<CommodityWarrantiesResponse> OpenApiCommodityWarrantiesWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string>? categoryCode = null, List<string>? commodityCode = null, bool? excludeVariants = null, string? masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        #endregion Synchronous Operations
    }
}
