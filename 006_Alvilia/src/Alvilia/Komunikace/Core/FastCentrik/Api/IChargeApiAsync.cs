using System;
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IChargeApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Create Charge
        /// </summary>
        /// <remarks>
        /// Method to create Charge.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCharge</returns>
        System.Threading.Tasks.Task<OkResponseOfCharge> OpenApiChargeCreateAsync(Charge model, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Create Charge
        /// </summary>
        /// <remarks>
        /// Method to create Charge.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCharge)</returns>
        System.Threading.Tasks.Task<ApiResponse<OkResponseOfCharge>> OpenApiChargeCreateWithHttpInfoAsync(Charge model, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Delete Charge
        /// </summary>
        /// <remarks>
        /// Method for deletion of Charge.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task OpenApiChargeDeleteAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Delete Charge
        /// </summary>
        /// <remarks>
        /// Method for deletion of Charge.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> OpenApiChargeDeleteWithHttpInfoAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// List Charge
        /// </summary>
        /// <remarks>
        /// Method to retrieve list of Charges.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"> (optional)</param>
        /// <param name="createdTo"> (optional)</param>
        /// <param name="disabled"> (optional)</param>
        /// <param name="itemsOnPage"> (optional)</param>
        /// <param name="page"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ChargeListResponse</returns>
        System.Threading.Tasks.Task<ChargeListResponse> OpenApiChargeListAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// List Charge
        /// </summary>
        /// <remarks>
        /// Method to retrieve list of Charges.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"> (optional)</param>
        /// <param name="createdTo"> (optional)</param>
        /// <param name="disabled"> (optional)</param>
        /// <param name="itemsOnPage"> (optional)</param>
        /// <param name="page"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ChargeListResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ChargeListResponse>> OpenApiChargeListWithHttpInfoAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// List Charge (Deplicated)
        /// </summary>
        /// <remarks>
        /// Method to retrieve list of Charges.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"> (optional)</param>
        /// <param name="createdTo"> (optional)</param>
        /// <param name="disabled"> (optional)</param>
        /// <param name="itemsOnPage"> (optional)</param>
        /// <param name="page"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ChargeListResponse</returns>
        [Obsolete]
        System.Threading.Tasks.Task<ChargeListResponse> OpenApiChargeListObsoleteAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// List Charge (Deplicated)
        /// </summary>
        /// <remarks>
        /// Method to retrieve list of Charges.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"> (optional)</param>
        /// <param name="createdTo"> (optional)</param>
        /// <param name="disabled"> (optional)</param>
        /// <param name="itemsOnPage"> (optional)</param>
        /// <param name="page"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ChargeListResponse)</returns>
        [Obsolete]
        System.Threading.Tasks.Task<ApiResponse<ChargeListResponse>> OpenApiChargeListObsoleteWithHttpInfoAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Update Charge
        /// </summary>
        /// <remarks>
        /// Method for update of Charge.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCharge</returns>
        System.Threading.Tasks.Task<OkResponseOfCharge> OpenApiChargeUpdateAsync(Charge model, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Update Charge
        /// </summary>
        /// <remarks>
        /// Method for update of Charge.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCharge)</returns>
        System.Threading.Tasks.Task<ApiResponse<OkResponseOfCharge>> OpenApiChargeUpdateWithHttpInfoAsync(Charge model, int operationIndex = 0, CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }
}
