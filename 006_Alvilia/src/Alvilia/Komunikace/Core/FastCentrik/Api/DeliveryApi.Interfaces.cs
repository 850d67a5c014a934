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
    public interface IDeliveryApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// List delivery methods
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="languageCode">Filter by language (optional)</param>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="disabled">Filter by visibility (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of DeliveryListResponse</returns>
        System.Threading.Tasks.Task<DeliveryListResponse> OpenApiDeliveryListAsync(string languageCode = default(string), DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// List delivery methods
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="languageCode">Filter by language (optional)</param>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="disabled">Filter by visibility (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (DeliveryListResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<DeliveryListResponse>> OpenApiDeliveryListWithHttpInfoAsync(string languageCode = default(string), DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDeliveryApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// List delivery methods
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="languageCode">Filter by language (optional)</param>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="disabled">Filter by visibility (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>DeliveryListResponse</returns>
        DeliveryListResponse OpenApiDeliveryList(string languageCode = default(string), DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);

        /// <summary>
        /// List delivery methods
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="languageCode">Filter by language (optional)</param>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="disabled">Filter by visibility (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of DeliveryListResponse</returns>
        ApiResponse<DeliveryListResponse> OpenApiDeliveryListWithHttpInfo(string languageCode = default(string), DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);
        #endregion Synchronous Operations
    }
}
