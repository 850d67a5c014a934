using System;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;
namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ICategoryApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Create Category
        /// </summary>
        /// <remarks>
        /// Method for creation of Category.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCategory</returns>
        public OkResponseOfCategory OpenApiCategoryCreate(Category model, int operationIndex = 0);

        /// <summary>
        /// Create Category
        /// </summary>
        /// <remarks>
        /// Method for creation of Category.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCategory</returns>
        ApiResponse<OkResponseOfCategory> OpenApiCategoryCreateWithHttpInfo(Category model, int operationIndex = 0);
        /// <summary>
        /// Delete Category
        /// </summary>
        /// <remarks>
        /// Method for deletion of Category.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns></returns>
        public void OpenApiCategoryDelete(string code, int operationIndex = 0);

        /// <summary>
        /// Delete Category
        /// </summary>
        /// <remarks>
        /// Method for deletion of Category.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> OpenApiCategoryDeleteWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// Detail Category
        /// </summary>
        /// <remarks>
        /// Method to retrieve detail of Category.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCategory</returns>
        public OkResponseOfCategory OpenApiCategoryGet(string code, int operationIndex = 0);

        /// <summary>
        /// Detail Category
        /// </summary>
        /// <remarks>
        /// Method to retrieve detail of Category.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCategory</returns>
        ApiResponse<OkResponseOfCategory> OpenApiCategoryGetWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// List Category
        /// </summary>
        /// <remarks>
        /// Method to retrieve list of Category.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"> (optional)</param>
        /// <param name="createdTo"> (optional)</param>
        /// <param name="disabled"> (optional)</param>
        /// <param name="itemsOnPage"> (optional)</param>
        /// <param name="page"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CategoryListResponse</returns>
        public CategoryListResponse OpenApiCategoryList(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);

        /// <summary>
        /// List Category
        /// </summary>
        /// <remarks>
        /// Method to retrieve list of Category.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"> (optional)</param>
        /// <param name="createdTo"> (optional)</param>
        /// <param name="disabled"> (optional)</param>
        /// <param name="itemsOnPage"> (optional)</param>
        /// <param name="page"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CategoryListResponse</returns>
        ApiResponse<CategoryListResponse> OpenApiCategoryListWithHttpInfo(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);
        /// <summary>
        /// List Category (Deplicated)
        /// </summary>
        /// <remarks>
        /// Method to retrieve list of Category.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"> (optional)</param>
        /// <param name="createdTo"> (optional)</param>
        /// <param name="disabled"> (optional)</param>
        /// <param name="itemsOnPage"> (optional)</param>
        /// <param name="page"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CategoryListResponse</returns>
        [Obsolete]
        public CategoryListResponse OpenApiCategoryListObsolete(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);

        /// <summary>
        /// List Category (Deplicated)
        /// </summary>
        /// <remarks>
        /// Method to retrieve list of Category.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"> (optional)</param>
        /// <param name="createdTo"> (optional)</param>
        /// <param name="disabled"> (optional)</param>
        /// <param name="itemsOnPage"> (optional)</param>
        /// <param name="page"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CategoryListResponse</returns>
        [Obsolete]
        ApiResponse<CategoryListResponse> OpenApiCategoryListObsoleteWithHttpInfo(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);
        /// <summary>
        /// Update Category
        /// </summary>
        /// <remarks>
        /// Method for update of Category.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCategory</returns>
        public OkResponseOfCategory OpenApiCategoryUpdate(Category model, int operationIndex = 0);

        /// <summary>
        /// Update Category
        /// </summary>
        /// <remarks>
        /// Method for update of Category.
        /// </remarks>
        /// <exception cref="FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCategory</returns>
        ApiResponse<OkResponseOfCategory> OpenApiCategoryUpdateWithHttpInfo(Category model, int operationIndex = 0);
        #endregion Synchronous Operations
    }
}
