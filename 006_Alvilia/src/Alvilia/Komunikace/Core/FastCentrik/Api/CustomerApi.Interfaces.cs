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
    public interface ICustomerApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// View customer profile
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Customer&#39;s email</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCustomer</returns>
        System.Threading.Tasks.Task<OkResponseOfCustomer> OpenApiCustomerGetAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// View customer profile
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Customer&#39;s email</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCustomer)</returns>
        System.Threading.Tasks.Task<ApiResponse<OkResponseOfCustomer>> OpenApiCustomerGetWithHttpInfoAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// List customers
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="newsletterRegistered">Filter by newsletter registration status (optional)</param>
        /// <param name="disabled">Filter by visibility (optional)</param>
        /// <param name="consentGiven">Filter by visibility (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CustomerListResponse</returns>
        System.Threading.Tasks.Task<CustomerListResponse> OpenApiCustomerListAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? newsletterRegistered = default(bool?), bool? disabled = default(bool?), bool? consentGiven = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// List customers
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="newsletterRegistered">Filter by newsletter registration status (optional)</param>
        /// <param name="disabled">Filter by visibility (optional)</param>
        /// <param name="consentGiven">Filter by visibility (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CustomerListResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<CustomerListResponse>> OpenApiCustomerListWithHttpInfoAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? newsletterRegistered = default(bool?), bool? disabled = default(bool?), bool? consentGiven = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ICustomerApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// View customer profile
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Customer&#39;s email</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCustomer</returns>
        OkResponseOfCustomer OpenApiCustomerGet(string code, int operationIndex = 0);

        /// <summary>
        /// View customer profile
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Customer&#39;s email</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCustomer</returns>
        ApiResponse<OkResponseOfCustomer> OpenApiCustomerGetWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// List customers
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="newsletterRegistered">Filter by newsletter registration status (optional)</param>
        /// <param name="disabled">Filter by visibility (optional)</param>
        /// <param name="consentGiven">Filter by visibility (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CustomerListResponse</returns>
        CustomerListResponse OpenApiCustomerList(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? newsletterRegistered = default(bool?), bool? disabled = default(bool?), bool? consentGiven = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);

        /// <summary>
        /// List customers
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Filter by creation date (from) (optional)</param>
        /// <param name="createdTo">Filter by creation date (to) (optional)</param>
        /// <param name="newsletterRegistered">Filter by newsletter registration status (optional)</param>
        /// <param name="disabled">Filter by visibility (optional)</param>
        /// <param name="consentGiven">Filter by visibility (optional)</param>
        /// <param name="itemsOnPage">Number of results per one page (optional)</param>
        /// <param name="page">Page counter (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CustomerListResponse</returns>
        ApiResponse<CustomerListResponse> OpenApiCustomerListWithHttpInfo(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? newsletterRegistered = default(bool?), bool? disabled = default(bool?), bool? consentGiven = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);
        #endregion Synchronous Operations
    }
}
