/*
 * Declares the asynchronous operations on articles: create, delete, get by code, reading and
 * saving an article's categories, listing, an obsolete listing, and update. Each operation comes
 * as a pair: a Task that yields the response body type, and a WithHttpInfo twin that yields
 * ApiResponse wrapping that same type, for callers who need more than the body. Every method ends
 * with an operationIndex that defaults to 0 and a CancellationToken that defaults to none, so
 * callers can leave both out. The interface extends IApiAccessor, so an implementation must also
 * meet that contract, and IArticleApiSync lists the same operations in blocking form.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    public interface IArticleApiAsync : IApiAccessor
    {
        Task<OkResponseOfArticle> OpenApiArticleCreateAsync(Article model, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<OkResponseOfArticle>> OpenApiArticleCreateWithHttpInfoAsync(Article model, int operationIndex = 0, CancellationToken cancellationToken = default);
        /// <summary>
        /// Delete declares no typed body: the plain form is a bare Task, and the WithHttpInfo form
        /// falls back to ApiResponse of object.
        /// </summary>
        Task OpenApiArticleDeleteAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<object>> OpenApiArticleDeleteWithHttpInfoAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default);
        /// <summary>
        /// Get, delete and the category pair address one article by its string code, while create
        /// and update take a whole Article model instead.
        /// </summary>
        Task<OkResponseOfArticle> OpenApiArticleGetAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<OkResponseOfArticle>> OpenApiArticleGetWithHttpInfoAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<OkResponseOfCategoryOfArticle> OpenApiArticleGetCategoriesOfArticleAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<OkResponseOfCategoryOfArticle>> OpenApiArticleGetCategoriesOfArticleWithHttpInfoAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default);
        /// <summary>
        /// All filter and paging parameters are nullable and default to null, so a call with no
        /// arguments leaves every one of them null; named arguments let a caller set just one, for
        /// example page: 2.
        /// </summary>
        Task<ArticleListResponse> OpenApiArticleListAsync(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<ArticleListResponse>> OpenApiArticleListWithHttpInfoAsync(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, CancellationToken cancellationToken = default);
        /// <summary>
        /// This method is marked obsolete, so each call compiles with a warning. Its parameters and
        /// result type match OpenApiArticleListAsync, so moving a caller over changes only the
        /// method name.
        /// </summary>
        [System.Obsolete]
        Task<ArticleListResponse> OpenApiArticleListObsoleteAsync(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, CancellationToken cancellationToken = default);
        [System.Obsolete]
        Task<ApiResponse<ArticleListResponse>> OpenApiArticleListObsoleteWithHttpInfoAsync(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, CancellationToken cancellationToken = default);
        /// <summary>
        /// Saving takes the article code together with the full list of CategoryOfArticle entries.
        /// It returns OkResponseOfCategoryOfArticle, the same type that the get-categories method
        /// returns.
        /// </summary>
        Task<OkResponseOfCategoryOfArticle> OpenApiArticleSaveCategoriesOfArticleAsync(string code, List<CategoryOfArticle> categories, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<OkResponseOfCategoryOfArticle>> OpenApiArticleSaveCategoriesOfArticleWithHttpInfoAsync(string code, List<CategoryOfArticle> categories, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<OkResponseOfArticle> OpenApiArticleUpdateAsync(Article model, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<OkResponseOfArticle>> OpenApiArticleUpdateWithHttpInfoAsync(Article model, int operationIndex = 0, CancellationToken cancellationToken = default);
    }
}
