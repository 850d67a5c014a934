/*
 * Declares the blocking counterparts of the article operations in IArticleApiAsync. They keep the
 * same names without the Async suffix and the same parameters without the CancellationToken, and
 * they return results directly rather than in a Task. Methods again come in pairs: one returns the
 * response body type, and its WithHttpInfo twin returns ApiResponse of that type. The interface
 * also extends IApiAccessor.
 */
using System.Collections.Generic;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    public interface IArticleApiSync : IApiAccessor
    {
        OkResponseOfArticle OpenApiArticleCreate(Article model, int operationIndex = 0);
        ApiResponse<OkResponseOfArticle> OpenApiArticleCreateWithHttpInfo(Article model, int operationIndex = 0);
        /// <summary>
        /// Delete returns void, so only its WithHttpInfo form yields anything, typed as ApiResponse
        /// of object because no body type is declared.
        /// </summary>
        void OpenApiArticleDelete(string code, int operationIndex = 0);
        ApiResponse<object> OpenApiArticleDeleteWithHttpInfo(string code, int operationIndex = 0);
        OkResponseOfArticle OpenApiArticleGet(string code, int operationIndex = 0);
        ApiResponse<OkResponseOfArticle> OpenApiArticleGetWithHttpInfo(string code, int operationIndex = 0);
        OkResponseOfCategoryOfArticle OpenApiArticleGetCategoriesOfArticle(string code, int operationIndex = 0);
        ApiResponse<OkResponseOfCategoryOfArticle> OpenApiArticleGetCategoriesOfArticleWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// When every filter keeps its null default, the call carries no date bounds, no disabled
        /// flag and no paging values.
        /// </summary>
        ArticleListResponse OpenApiArticleList(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        ApiResponse<ArticleListResponse> OpenApiArticleListWithHttpInfo(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// This method is obsolete, so calls compile with a warning. Its signature matches
        /// OpenApiArticleList, so switching needs only the new name.
        /// </summary>
        [System.Obsolete]
        ArticleListResponse OpenApiArticleListObsolete(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        [System.Obsolete]
        ApiResponse<ArticleListResponse> OpenApiArticleListObsoleteWithHttpInfo(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// This method takes the article code and a list of CategoryOfArticle. It returns the same
        /// type as OpenApiArticleGetCategoriesOfArticle, so a caller can handle both results the
        /// same way.
        /// </summary>
        OkResponseOfCategoryOfArticle OpenApiArticleSaveCategoriesOfArticle(string code, List<CategoryOfArticle> categories, int operationIndex = 0);
        ApiResponse<OkResponseOfCategoryOfArticle> OpenApiArticleSaveCategoriesOfArticleWithHttpInfo(string code, List<CategoryOfArticle> categories, int operationIndex = 0);
        OkResponseOfArticle OpenApiArticleUpdate(Article model, int operationIndex = 0);
        ApiResponse<OkResponseOfArticle> OpenApiArticleUpdateWithHttpInfo(Article model, int operationIndex = 0);
    }
}
