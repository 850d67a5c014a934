using RestSharp;
using Newtonsoft.Json;
using Polly;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IOrderStatusApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// View statuses by criteria (DEPRECATED)
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Object</returns>
        [Obsolete]
        System.Threading.Tasks.Task<Object> OpenApiOrderStatusGetFilteredAsync(OrderStatusRequest orderStatusModel, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// View statuses by criteria (DEPRECATED)
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Object)</returns>
        [Obsolete]
        System.Threading.Tasks.Task<ApiResponse<Object>> OpenApiOrderStatusGetFilteredWithHttpInfoAsync(OrderStatusRequest orderStatusModel, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IOrderStatusApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// View statuses by criteria (DEPRECATED)
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>Object</returns>
        [Obsolete]
        Object OpenApiOrderStatusGetFiltered(OrderStatusRequest orderStatusModel, int operationIndex = 0);

        /// <summary>
        /// View statuses by criteria (DEPRECATED)
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of Object</returns>
        [Obsolete]
        ApiResponse<Object> OpenApiOrderStatusGetFilteredWithHttpInfo(OrderStatusRequest orderStatusModel, int operationIndex = 0);
        #endregion Synchronous Operations
    }
}
