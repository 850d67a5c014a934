/*
 * Declares the blocking forms of the category operations in ICategoryApiAsync, returning results
 * directly and taking no CancellationToken. Each operation pairs a body-returning method with a
 * WithHttpInfo method that returns ApiResponse of the same type. The interface extends
 * IApiAccessor.
 */
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    public interface ICategoryApiSync : IApiAccessor
    {
        OkResponseOfCategory OpenApiCategoryCreate(Category model, int operationIndex = 0);
        ApiResponse<OkResponseOfCategory> OpenApiCategoryCreateWithHttpInfo(Category model, int operationIndex = 0);
        /// <summary>
        /// Delete returns void; use the WithHttpInfo form to get a result, typed as ApiResponse of
        /// object.
        /// </summary>
        void OpenApiCategoryDelete(string code, int operationIndex = 0);
        ApiResponse<object> OpenApiCategoryDeleteWithHttpInfo(string code, int operationIndex = 0);
        OkResponseOfCategory OpenApiCategoryGet(string code, int operationIndex = 0);
        ApiResponse<OkResponseOfCategory> OpenApiCategoryGetWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// Filters and paging are optional nullable values, so OpenApiCategoryList() with no
        /// arguments leaves all five null.
        /// </summary>
        CategoryListResponse OpenApiCategoryList(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        ApiResponse<CategoryListResponse> OpenApiCategoryListWithHttpInfo(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// This method is obsolete and draws a compiler warning. It has the same parameters and
        /// result type as OpenApiCategoryList.
        /// </summary>
        [System.Obsolete]
        CategoryListResponse OpenApiCategoryListObsolete(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        [System.Obsolete]
        ApiResponse<CategoryListResponse> OpenApiCategoryListObsoleteWithHttpInfo(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        OkResponseOfCategory OpenApiCategoryUpdate(Category model, int operationIndex = 0);
        ApiResponse<OkResponseOfCategory> OpenApiCategoryUpdateWithHttpInfo(Category model, int operationIndex = 0);
    }
}
