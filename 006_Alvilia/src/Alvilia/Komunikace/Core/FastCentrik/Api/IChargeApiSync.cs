using System;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;
namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IChargeApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Create Charge
        /// </summary>
        /// <remarks>
        /// Method to create Charge.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCharge</returns>
        public OkResponseOfCharge OpenApiChargeCreate(Charge model, int operationIndex = 0);

        /// <summary>
        /// Create Charge
        /// </summary>
        /// <remarks>
        /// Method to create Charge.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCharge</returns>
        ApiResponse<OkResponseOfCharge> OpenApiChargeCreateWithHttpInfo(Charge model, int operationIndex = 0);
        /// <summary>
        /// Delete Charge
        /// </summary>
        /// <remarks>
        /// Method for deletion of Charge.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns></returns>
        public void OpenApiChargeDelete(string code, int operationIndex = 0);

        /// <summary>
        /// Delete Charge
        /// </summary>
        /// <remarks>
        /// Method for deletion of Charge.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> OpenApiChargeDeleteWithHttpInfo(string code, int operationIndex = 0);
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
        /// <returns>ChargeListResponse</returns>
        public ChargeListResponse OpenApiChargeList(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);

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
        /// <returns>ApiResponse of ChargeListResponse</returns>
        ApiResponse<ChargeListResponse> OpenApiChargeListWithHttpInfo(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);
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
        /// <returns>ChargeListResponse</returns>
        [Obsolete]
        public ChargeListResponse OpenApiChargeListObsolete(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);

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
        /// <returns>ApiResponse of ChargeListResponse</returns>
        [Obsolete]
        ApiResponse<ChargeListResponse> OpenApiChargeListObsoleteWithHttpInfo(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);
        /// <summary>
        /// Update Charge
        /// </summary>
        /// <remarks>
        /// Method for update of Charge.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCharge</returns>
        public OkResponseOfCharge OpenApiChargeUpdate(Charge model, int operationIndex = 0);

        /// <summary>
        /// Update Charge
        /// </summary>
        /// <remarks>
        /// Method for update of Charge.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCharge</returns>
        ApiResponse<OkResponseOfCharge> OpenApiChargeUpdateWithHttpInfo(Charge model, int operationIndex = 0);
        #endregion Synchronous Operations
    }
}
