/*
 * Declares the asynchronous operations on categories: create, delete, get by code, list, an
 * obsolete list and update. Each is a Task that yields the body type, paired with a WithHttpInfo
 * Task that yields ApiResponse of that type. Every method takes an optional operationIndex,
 * default 0, and an optional CancellationToken. The interface extends IApiAccessor, and
 * ICategoryApiSync declares the same operations in blocking form.
 */
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    public interface ICategoryApiAsync : IApiAccessor
    {
        Task<OkResponseOfCategory> OpenApiCategoryCreateAsync(Category model, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<OkResponseOfCategory>> OpenApiCategoryCreateWithHttpInfoAsync(Category model, int operationIndex = 0, CancellationToken cancellationToken = default);
        /// <summary>
        /// Delete declares no body type: the plain form is a bare Task, and the WithHttpInfo form
        /// returns ApiResponse of object.
        /// </summary>
        Task OpenApiCategoryDeleteAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<object>> OpenApiCategoryDeleteWithHttpInfoAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default);
        /// <summary>
        /// Get and delete take the category's string code, while create and update take the whole
        /// Category model.
        /// </summary>
        Task<OkResponseOfCategory> OpenApiCategoryGetAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<OkResponseOfCategory>> OpenApiCategoryGetWithHttpInfoAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default);
        /// <summary>
        /// All five filter and paging values are nullable with null defaults. A call with no
        /// arguments sets none of them, and named arguments such as itemsOnPage: 50 can set one
        /// alone.
        /// </summary>
        Task<CategoryListResponse> OpenApiCategoryListAsync(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<CategoryListResponse>> OpenApiCategoryListWithHttpInfoAsync(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, CancellationToken cancellationToken = default);
        /// <summary>
        /// This method is obsolete, so each call raises a compiler warning. Its parameters and
        /// result type match OpenApiCategoryListAsync, so only the name needs changing.
        /// </summary>
        [System.Obsolete]
        Task<CategoryListResponse> OpenApiCategoryListObsoleteAsync(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, CancellationToken cancellationToken = default);
        [System.Obsolete]
        Task<ApiResponse<CategoryListResponse>> OpenApiCategoryListObsoleteWithHttpInfoAsync(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<OkResponseOfCategory> OpenApiCategoryUpdateAsync(Category model, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<OkResponseOfCategory>> OpenApiCategoryUpdateWithHttpInfoAsync(Category model, int operationIndex = 0, CancellationToken cancellationToken = default);
    }
}
