using RestSharp;
using Newtonsoft.Json;
using Polly;
using System;
using System.Collections.Concurrent;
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
    public interface IOrderStatusOptionApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// List order status
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="type">Type of status (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OrderStatusOptionListResponse</returns>
        System.Threading.Tasks.Task<OrderStatusOptionListResponse> OpenApiOrderStatusOptionListAsync(string type = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// List order status
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="type">Type of status (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OrderStatusOptionListResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<OrderStatusOptionListResponse>> OpenApiOrderStatusOptionListWithHttpInfoAsync(string type = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IOrderStatusOptionApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// List order status
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="type">Type of status (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OrderStatusOptionListResponse</returns>
        OrderStatusOptionListResponse OpenApiOrderStatusOptionList(string type = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);

        /// <summary>
        /// List order status
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="type">Type of status (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OrderStatusOptionListResponse</returns>
        ApiResponse<OrderStatusOptionListResponse> OpenApiOrderStatusOptionListWithHttpInfo(string type = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);
        #endregion Synchronous Operations
    }
}
