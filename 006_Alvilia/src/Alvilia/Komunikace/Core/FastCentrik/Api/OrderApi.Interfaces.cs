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
    public interface IOrderApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Create new order
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfOrder</returns>
        System.Threading.Tasks.Task<OkResponseOfOrder> OpenApiOrderCreateAsync(CreateOrderRequest request, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Create new order
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfOrder)</returns>
        System.Threading.Tasks.Task<ApiResponse<OkResponseOfOrder>> OpenApiOrderCreateWithHttpInfoAsync(CreateOrderRequest request, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// View order
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber">Order number</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfOrder</returns>
        System.Threading.Tasks.Task<OkResponseOfOrder> OpenApiOrderGetAsync(string orderNumber, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// View order
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber">Order number</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfOrder)</returns>
        System.Threading.Tasks.Task<ApiResponse<OkResponseOfOrder>> OpenApiOrderGetWithHttpInfoAsync(string orderNumber, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// List orders
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="paid">Filter by payment (optional)</param>
        /// <param name="orderNumber">Filter by order number (optional)</param>
        /// <param name="email">Filter by customer email (optional)</param>
        /// <param name="phone">Filter by customer phone (optional)</param>
        /// <param name="statusCode">Filter by order status (optional)</param>
        /// <param name="sortBy">Status parameter to be sorted by: status | paidDate | internalComment (optional)</param>
        /// <param name="sortDescending">Sort from the biggest to the smallest (optional)</param>
        /// <param name="lastChangeFrom">Filter by order status creation date (from) (optional)</param>
        /// <param name="lastChangeTo">Filter by order status creation date (to) (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OrderListResponse</returns>
        System.Threading.Tasks.Task<OrderListResponse> OpenApiOrderListAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? paid = default(bool?), string orderNumber = default(string), string email = default(string), string phone = default(string), string statusCode = default(string), string sortBy = default(string), bool? sortDescending = default(bool?), DateTime? lastChangeFrom = default(DateTime?), DateTime? lastChangeTo = default(DateTime?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// List orders
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="paid">Filter by payment (optional)</param>
        /// <param name="orderNumber">Filter by order number (optional)</param>
        /// <param name="email">Filter by customer email (optional)</param>
        /// <param name="phone">Filter by customer phone (optional)</param>
        /// <param name="statusCode">Filter by order status (optional)</param>
        /// <param name="sortBy">Status parameter to be sorted by: status | paidDate | internalComment (optional)</param>
        /// <param name="sortDescending">Sort from the biggest to the smallest (optional)</param>
        /// <param name="lastChangeFrom">Filter by order status creation date (from) (optional)</param>
        /// <param name="lastChangeTo">Filter by order status creation date (to) (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OrderListResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<OrderListResponse>> OpenApiOrderListWithHttpInfoAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? paid = default(bool?), string orderNumber = default(string), string email = default(string), string phone = default(string), string statusCode = default(string), string sortBy = default(string), bool? sortDescending = default(bool?), DateTime? lastChangeFrom = default(DateTime?), DateTime? lastChangeTo = default(DateTime?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Update order status
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber">Order number</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfOrderStatus</returns>
        System.Threading.Tasks.Task<OkResponseOfOrderStatus> OpenApiOrderSaveOrderStatusAsync(string orderNumber, SetOrderStatus dto, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Update order status
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber">Order number</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfOrderStatus)</returns>
        System.Threading.Tasks.Task<ApiResponse<OkResponseOfOrderStatus>> OpenApiOrderSaveOrderStatusWithHttpInfoAsync(string orderNumber, SetOrderStatus dto, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Check order status
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber">Order number</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OrderStatuses</returns>
        System.Threading.Tasks.Task<OrderStatuses> OpenApiOrderStatusAsync(string orderNumber, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Check order status
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber">Order number</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OrderStatuses)</returns>
        System.Threading.Tasks.Task<ApiResponse<OrderStatuses>> OpenApiOrderStatusWithHttpInfoAsync(string orderNumber, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// View Status history of order
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="paid">Filter by payment (optional)</param>
        /// <param name="orderNumber">Filter by order number (optional)</param>
        /// <param name="email">Filter by customer email (optional)</param>
        /// <param name="phone">Filter by customer phone (optional)</param>
        /// <param name="statusCode">Filter by order status (optional)</param>
        /// <param name="sortBy">Status parameter to be sorted by: status | paidDate | internalComment (optional)</param>
        /// <param name="sortDescending">Sort from the biggest to the smallest (optional)</param>
        /// <param name="lastChangeFrom">Filter by order status creation date (from) (optional)</param>
        /// <param name="lastChangeTo">Filter by order status creation date (to) (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OrderStatusesResponse</returns>
        System.Threading.Tasks.Task<OrderStatusesResponse> OpenApiOrderStatusesAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? paid = default(bool?), string orderNumber = default(string), string email = default(string), string phone = default(string), string statusCode = default(string), string sortBy = default(string), bool? sortDescending = default(bool?), DateTime? lastChangeFrom = default(DateTime?), DateTime? lastChangeTo = default(DateTime?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// View Status history of order
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="paid">Filter by payment (optional)</param>
        /// <param name="orderNumber">Filter by order number (optional)</param>
        /// <param name="email">Filter by customer email (optional)</param>
        /// <param name="phone">Filter by customer phone (optional)</param>
        /// <param name="statusCode">Filter by order status (optional)</param>
        /// <param name="sortBy">Status parameter to be sorted by: status | paidDate | internalComment (optional)</param>
        /// <param name="sortDescending">Sort from the biggest to the smallest (optional)</param>
        /// <param name="lastChangeFrom">Filter by order status creation date (from) (optional)</param>
        /// <param name="lastChangeTo">Filter by order status creation date (to) (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OrderStatusesResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<OrderStatusesResponse>> OpenApiOrderStatusesWithHttpInfoAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? paid = default(bool?), string orderNumber = default(string), string email = default(string), string phone = default(string), string statusCode = default(string), string sortBy = default(string), bool? sortDescending = default(bool?), DateTime? lastChangeFrom = default(DateTime?), DateTime? lastChangeTo = default(DateTime?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Update an existing order
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fields">Selection of returned fields of the entity. Separate names with a comma. For example: \&quot;customer,deliveryAddress\&quot;       (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfOrder</returns>
        System.Threading.Tasks.Task<OkResponseOfOrder> OpenApiOrderUpdateAsync(UpdateOrderRequest request, string fields = default(string), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Update an existing order
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fields">Selection of returned fields of the entity. Separate names with a comma. For example: \&quot;customer,deliveryAddress\&quot;       (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfOrder)</returns>
        System.Threading.Tasks.Task<ApiResponse<OkResponseOfOrder>> OpenApiOrderUpdateWithHttpInfoAsync(UpdateOrderRequest request, string fields = default(string), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IOrderApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Create new order
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfOrder</returns>
        OkResponseOfOrder OpenApiOrderCreate(CreateOrderRequest request, int operationIndex = 0);

        /// <summary>
        /// Create new order
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfOrder</returns>
        ApiResponse<OkResponseOfOrder> OpenApiOrderCreateWithHttpInfo(CreateOrderRequest request, int operationIndex = 0);
        /// <summary>
        /// View order
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber">Order number</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfOrder</returns>
        OkResponseOfOrder OpenApiOrderGet(string orderNumber, int operationIndex = 0);

        /// <summary>
        /// View order
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber">Order number</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfOrder</returns>
        ApiResponse<OkResponseOfOrder> OpenApiOrderGetWithHttpInfo(string orderNumber, int operationIndex = 0);
        /// <summary>
        /// List orders
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="paid">Filter by payment (optional)</param>
        /// <param name="orderNumber">Filter by order number (optional)</param>
        /// <param name="email">Filter by customer email (optional)</param>
        /// <param name="phone">Filter by customer phone (optional)</param>
        /// <param name="statusCode">Filter by order status (optional)</param>
        /// <param name="sortBy">Status parameter to be sorted by: status | paidDate | internalComment (optional)</param>
        /// <param name="sortDescending">Sort from the biggest to the smallest (optional)</param>
        /// <param name="lastChangeFrom">Filter by order status creation date (from) (optional)</param>
        /// <param name="lastChangeTo">Filter by order status creation date (to) (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OrderListResponse</returns>
        OrderListResponse OpenApiOrderList(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? paid = default(bool?), string orderNumber = default(string), string email = default(string), string phone = default(string), string statusCode = default(string), string sortBy = default(string), bool? sortDescending = default(bool?), DateTime? lastChangeFrom = default(DateTime?), DateTime? lastChangeTo = default(DateTime?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);

        /// <summary>
        /// List orders
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="paid">Filter by payment (optional)</param>
        /// <param name="orderNumber">Filter by order number (optional)</param>
        /// <param name="email">Filter by customer email (optional)</param>
        /// <param name="phone">Filter by customer phone (optional)</param>
        /// <param name="statusCode">Filter by order status (optional)</param>
        /// <param name="sortBy">Status parameter to be sorted by: status | paidDate | internalComment (optional)</param>
        /// <param name="sortDescending">Sort from the biggest to the smallest (optional)</param>
        /// <param name="lastChangeFrom">Filter by order status creation date (from) (optional)</param>
        /// <param name="lastChangeTo">Filter by order status creation date (to) (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OrderListResponse</returns>
        ApiResponse<OrderListResponse> OpenApiOrderListWithHttpInfo(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? paid = default(bool?), string orderNumber = default(string), string email = default(string), string phone = default(string), string statusCode = default(string), string sortBy = default(string), bool? sortDescending = default(bool?), DateTime? lastChangeFrom = default(DateTime?), DateTime? lastChangeTo = default(DateTime?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);
        /// <summary>
        /// Update order status
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber">Order number</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfOrderStatus</returns>
        OkResponseOfOrderStatus OpenApiOrderSaveOrderStatus(string orderNumber, SetOrderStatus dto, int operationIndex = 0);

        /// <summary>
        /// Update order status
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber">Order number</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfOrderStatus</returns>
        ApiResponse<OkResponseOfOrderStatus> OpenApiOrderSaveOrderStatusWithHttpInfo(string orderNumber, SetOrderStatus dto, int operationIndex = 0);
        /// <summary>
        /// Check order status
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber">Order number</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OrderStatuses</returns>
        OrderStatuses OpenApiOrderStatus(string orderNumber, int operationIndex = 0);

        /// <summary>
        /// Check order status
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber">Order number</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OrderStatuses</returns>
        ApiResponse<OrderStatuses> OpenApiOrderStatusWithHttpInfo(string orderNumber, int operationIndex = 0);
        /// <summary>
        /// View Status history of order
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="paid">Filter by payment (optional)</param>
        /// <param name="orderNumber">Filter by order number (optional)</param>
        /// <param name="email">Filter by customer email (optional)</param>
        /// <param name="phone">Filter by customer phone (optional)</param>
        /// <param name="statusCode">Filter by order status (optional)</param>
        /// <param name="sortBy">Status parameter to be sorted by: status | paidDate | internalComment (optional)</param>
        /// <param name="sortDescending">Sort from the biggest to the smallest (optional)</param>
        /// <param name="lastChangeFrom">Filter by order status creation date (from) (optional)</param>
        /// <param name="lastChangeTo">Filter by order status creation date (to) (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OrderStatusesResponse</returns>
        OrderStatusesResponse OpenApiOrderStatuses(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? paid = default(bool?), string orderNumber = default(string), string email = default(string), string phone = default(string), string statusCode = default(string), string sortBy = default(string), bool? sortDescending = default(bool?), DateTime? lastChangeFrom = default(DateTime?), DateTime? lastChangeTo = default(DateTime?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);

        /// <summary>
        /// View Status history of order
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="paid">Filter by payment (optional)</param>
        /// <param name="orderNumber">Filter by order number (optional)</param>
        /// <param name="email">Filter by customer email (optional)</param>
        /// <param name="phone">Filter by customer phone (optional)</param>
        /// <param name="statusCode">Filter by order status (optional)</param>
        /// <param name="sortBy">Status parameter to be sorted by: status | paidDate | internalComment (optional)</param>
        /// <param name="sortDescending">Sort from the biggest to the smallest (optional)</param>
        /// <param name="lastChangeFrom">Filter by order status creation date (from) (optional)</param>
        /// <param name="lastChangeTo">Filter by order status creation date (to) (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OrderStatusesResponse</returns>
        ApiResponse<OrderStatusesResponse> OpenApiOrderStatusesWithHttpInfo(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? paid = default(bool?), string orderNumber = default(string), string email = default(string), string phone = default(string), string statusCode = default(string), string sortBy = default(string), bool? sortDescending = default(bool?), DateTime? lastChangeFrom = default(DateTime?), DateTime? lastChangeTo = default(DateTime?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);
        /// <summary>
        /// Update an existing order
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fields">Selection of returned fields of the entity. Separate names with a comma. For example: \&quot;customer,deliveryAddress\&quot;       (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfOrder</returns>
        OkResponseOfOrder OpenApiOrderUpdate(UpdateOrderRequest request, string fields = default(string), int operationIndex = 0);

        /// <summary>
        /// Update an existing order
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fields">Selection of returned fields of the entity. Separate names with a comma. For example: \&quot;customer,deliveryAddress\&quot;       (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfOrder</returns>
        ApiResponse<OkResponseOfOrder> OpenApiOrderUpdateWithHttpInfo(UpdateOrderRequest request, string fields = default(string), int operationIndex = 0);
        #endregion Synchronous Operations
    }
}
