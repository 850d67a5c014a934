/*
 * Declares the blocking forms of the article-category operations in IArticleCategoryApiAsync.
 * Results are returned directly and there is no CancellationToken, but the parameters are
 * otherwise the same. Each operation pairs a body-returning method with a WithHttpInfo method that
 * returns ApiResponse of the same type. The interface extends IApiAccessor.
 */
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    public interface IArticleCategoryApiSync : IApiAccessor
    {
        OkResponseOfArticleCategory OpenApiArticleCategoryCreate(ArticleCategory model, int operationIndex = 0);
        ApiResponse<OkResponseOfArticleCategory> OpenApiArticleCategoryCreateWithHttpInfo(ArticleCategory model, int operationIndex = 0);
        /// <summary>
        /// Delete returns void; use the WithHttpInfo form to get a result, which is typed as
        /// ApiResponse of object.
        /// </summary>
        void OpenApiArticleCategoryDelete(string code, int operationIndex = 0);
        ApiResponse<object> OpenApiArticleCategoryDeleteWithHttpInfo(string code, int operationIndex = 0);
        OkResponseOfArticleCategory OpenApiArticleCategoryGet(string code, int operationIndex = 0);
        ApiResponse<OkResponseOfArticleCategory> OpenApiArticleCategoryGetWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// Every filter and paging argument is optional and nullable, so
        /// OpenApiArticleCategoryList() with no arguments sets none of them.
        /// </summary>
        ArticleCategoryListResponse OpenApiArticleCategoryList(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        ApiResponse<ArticleCategoryListResponse> OpenApiArticleCategoryListWithHttpInfo(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// This method is obsolete and draws a compiler warning. Its parameters and result type are
        /// the same as OpenApiArticleCategoryList.
        /// </summary>
        [System.Obsolete]
        ArticleCategoryListResponse OpenApiArticleCategoryListObsolete(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        [System.Obsolete]
        ApiResponse<ArticleCategoryListResponse> OpenApiArticleCategoryListObsoleteWithHttpInfo(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        OkResponseOfArticleCategory OpenApiArticleCategoryUpdate(ArticleCategory model, int operationIndex = 0);
        ApiResponse<OkResponseOfArticleCategory> OpenApiArticleCategoryUpdateWithHttpInfo(ArticleCategory model, int operationIndex = 0);
    }
}
