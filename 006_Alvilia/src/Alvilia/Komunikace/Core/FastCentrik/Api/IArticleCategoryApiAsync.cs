/*
 * Declares the asynchronous operations on article categories: create, delete, get by code, list,
 * an obsolete list and update. The shape matches the article interface, minus its
 * category-of-article pair. Each operation is a Task that yields the body type, paired with a
 * WithHttpInfo Task that yields ApiResponse of that type. All methods accept an optional
 * operationIndex, default 0, and an optional CancellationToken. The interface extends IApiAccessor
 * and is mirrored by IArticleCategoryApiSync.
 */
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    public interface IArticleCategoryApiAsync : IApiAccessor
    {
        Task<OkResponseOfArticleCategory> OpenApiArticleCategoryCreateAsync(ArticleCategory model, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<OkResponseOfArticleCategory>> OpenApiArticleCategoryCreateWithHttpInfoAsync(ArticleCategory model, int operationIndex = 0, CancellationToken cancellationToken = default);
        /// <summary>
        /// Delete pairs a bare Task with ApiResponse of object, since no body type is declared for
        /// it.
        /// </summary>
        Task OpenApiArticleCategoryDeleteAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<object>> OpenApiArticleCategoryDeleteWithHttpInfoAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default);
        /// <summary>
        /// Get and delete identify the category by its string code, while create and update take
        /// the whole ArticleCategory model.
        /// </summary>
        Task<OkResponseOfArticleCategory> OpenApiArticleCategoryGetAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<OkResponseOfArticleCategory>> OpenApiArticleCategoryGetWithHttpInfoAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default);
        /// <summary>
        /// Filters and paging are nullable with null defaults, so callers can pass them by name in
        /// any combination; with no arguments, all five stay null.
        /// </summary>
        Task<ArticleCategoryListResponse> OpenApiArticleCategoryListAsync(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<ArticleCategoryListResponse>> OpenApiArticleCategoryListWithHttpInfoAsync(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, CancellationToken cancellationToken = default);
        /// <summary>
        /// This is the obsolete twin of the list method, with the same parameters and result type,
        /// so callers get a compiler warning and can switch by renaming the call.
        /// </summary>
        [System.Obsolete]
        Task<ArticleCategoryListResponse> OpenApiArticleCategoryListObsoleteAsync(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, CancellationToken cancellationToken = default);
        [System.Obsolete]
        Task<ApiResponse<ArticleCategoryListResponse>> OpenApiArticleCategoryListObsoleteWithHttpInfoAsync(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, CancellationToken cancellationToken = default);
        /// <summary>
        /// Update has the same shape as create: one ArticleCategory in, OkResponseOfArticleCategory
        /// out.
        /// </summary>
        Task<OkResponseOfArticleCategory> OpenApiArticleCategoryUpdateAsync(ArticleCategory model, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<OkResponseOfArticleCategory>> OpenApiArticleCategoryUpdateWithHttpInfoAsync(ArticleCategory model, int operationIndex = 0, CancellationToken cancellationToken = default);
    }
}
