using RestSharp;
using Newtonsoft.Json;
using Polly;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ICouponApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Create new coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fields">Selection of returned fields of the entity. Separate names with a comma. For example: \&quot;code,fields\&quot;       (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCoupon</returns>
        System.Threading.Tasks.Task<OkResponseOfCoupon> OpenApiCouponCreateAsync(Coupon model, string fields = default(string), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Create new coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fields">Selection of returned fields of the entity. Separate names with a comma. For example: \&quot;code,fields\&quot;       (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCoupon)</returns>
        System.Threading.Tasks.Task<ApiResponse<OkResponseOfCoupon>> OpenApiCouponCreateWithHttpInfoAsync(Coupon model, string fields = default(string), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Delete coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Coupon code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task</returns>
        System.Threading.Tasks.Task OpenApiCouponDeleteAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Delete coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Coupon code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> OpenApiCouponDeleteWithHttpInfoAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Generate codes for coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Coupon code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfGenerateCodesResponse</returns>
        System.Threading.Tasks.Task<OkResponseOfGenerateCodesResponse> OpenApiCouponGenerateCodesAsync(string code, GenerateCodesRequest request, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Generate codes for coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Coupon code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfGenerateCodesResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<OkResponseOfGenerateCodesResponse>> OpenApiCouponGenerateCodesWithHttpInfoAsync(string code, GenerateCodesRequest request, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// View coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Coupon code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCoupon</returns>
        System.Threading.Tasks.Task<OkResponseOfCoupon> OpenApiCouponGetAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// View coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Coupon code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCoupon)</returns>
        System.Threading.Tasks.Task<ApiResponse<OkResponseOfCoupon>> OpenApiCouponGetWithHttpInfoAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// List coupons
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="disabled">Filter by visibility (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CouponListResponse</returns>
        System.Threading.Tasks.Task<CouponListResponse> OpenApiCouponListAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// List coupons
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="disabled">Filter by visibility (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CouponListResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<CouponListResponse>> OpenApiCouponListWithHttpInfoAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Update an existing coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fields">Selection of returned fields of the entity. Separate names with a comma. For example: \&quot;code,fields\&quot;       (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCoupon</returns>
        System.Threading.Tasks.Task<OkResponseOfCoupon> OpenApiCouponUpdateAsync(Coupon model, string fields = default(string), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Update an existing coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fields">Selection of returned fields of the entity. Separate names with a comma. For example: \&quot;code,fields\&quot;       (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCoupon)</returns>
        System.Threading.Tasks.Task<ApiResponse<OkResponseOfCoupon>> OpenApiCouponUpdateWithHttpInfoAsync(Coupon model, string fields = default(string), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ICouponApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Create new coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fields">Selection of returned fields of the entity. Separate names with a comma. For example: \&quot;code,fields\&quot;       (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCoupon</returns>
        OkResponseOfCoupon OpenApiCouponCreate(Coupon model, string fields = default(string), int operationIndex = 0);

        /// <summary>
        /// Create new coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fields">Selection of returned fields of the entity. Separate names with a comma. For example: \&quot;code,fields\&quot;       (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCoupon</returns>
        ApiResponse<OkResponseOfCoupon> OpenApiCouponCreateWithHttpInfo(Coupon model, string fields = default(string), int operationIndex = 0);
        /// <summary>
        /// Delete coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Coupon code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        void OpenApiCouponDelete(string code, int operationIndex = 0);

        /// <summary>
        /// Delete coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Coupon code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> OpenApiCouponDeleteWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// Generate codes for coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Coupon code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfGenerateCodesResponse</returns>
        OkResponseOfGenerateCodesResponse OpenApiCouponGenerateCodes(string code, GenerateCodesRequest request, int operationIndex = 0);

        /// <summary>
        /// Generate codes for coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Coupon code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfGenerateCodesResponse</returns>
        ApiResponse<OkResponseOfGenerateCodesResponse> OpenApiCouponGenerateCodesWithHttpInfo(string code, GenerateCodesRequest request, int operationIndex = 0);
        /// <summary>
        /// View coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Coupon code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCoupon</returns>
        OkResponseOfCoupon OpenApiCouponGet(string code, int operationIndex = 0);

        /// <summary>
        /// View coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Coupon code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCoupon</returns>
        ApiResponse<OkResponseOfCoupon> OpenApiCouponGetWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// List coupons
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="disabled">Filter by visibility (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CouponListResponse</returns>
        CouponListResponse OpenApiCouponList(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);

        /// <summary>
        /// List coupons
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="disabled">Filter by visibility (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CouponListResponse</returns>
        ApiResponse<CouponListResponse> OpenApiCouponListWithHttpInfo(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);
        /// <summary>
        /// Update an existing coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fields">Selection of returned fields of the entity. Separate names with a comma. For example: \&quot;code,fields\&quot;       (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCoupon</returns>
        OkResponseOfCoupon OpenApiCouponUpdate(Coupon model, string fields = default(string), int operationIndex = 0);

        /// <summary>
        /// Update an existing coupon
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fields">Selection of returned fields of the entity. Separate names with a comma. For example: \&quot;code,fields\&quot;       (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCoupon</returns>
        ApiResponse<OkResponseOfCoupon> OpenApiCouponUpdateWithHttpInfo(Coupon model, string fields = default(string), int operationIndex = 0);
        #endregion Synchronous Operations
    }
}
