/*
 * Declares the asynchronous operations on attributes: create, delete, list, an obsolete list and
 * update. Each is a Task that yields the body type, paired with a WithHttpInfo Task that yields
 * ApiResponse of that type. Unlike the article and category interfaces, it declares no get-by-code
 * operation. Every method takes an optional operationIndex, default 0, and an optional
 * CancellationToken. The interface extends IApiAccessor and is mirrored by IAttributeApiSync.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    public interface IAttributeApiAsync : IApiAccessor
    {
        /// <summary>
        /// Create and update take the whole Attribute model, while delete takes only a string code.
        /// </summary>
        Task<OkResponseOfAttribute> OpenApiAttributeCreateAsync(Attribute model, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<OkResponseOfAttribute>> OpenApiAttributeCreateWithHttpInfoAsync(Attribute model, int operationIndex = 0, CancellationToken cancellationToken = default);
        /// <summary>
        /// Delete has no typed body: a bare Task, or ApiResponse of object from the WithHttpInfo
        /// form.
        /// </summary>
        Task OpenApiAttributeDeleteAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<object>> OpenApiAttributeDeleteWithHttpInfoAsync(string code, int operationIndex = 0, CancellationToken cancellationToken = default);
        /// <summary>
        /// Listing adds a nullable varSystem flag between disabled and itemsOnPage, so the argument
        /// order differs from the other list methods. Callers who pass arguments by position must
        /// account for it, or use named arguments.
        /// </summary>
        Task<AttributeListResponse> OpenApiAttributeListAsync(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, bool? varSystem = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<AttributeListResponse>> OpenApiAttributeListWithHttpInfoAsync(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, bool? varSystem = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, CancellationToken cancellationToken = default);
        /// <summary>
        /// This method is obsolete and triggers a compiler warning. It keeps the varSystem
        /// parameter and the result type of the current list method.
        /// </summary>
        [System.Obsolete]
        Task<AttributeListResponse> OpenApiAttributeListObsoleteAsync(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, bool? varSystem = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, CancellationToken cancellationToken = default);
        [System.Obsolete]
        Task<ApiResponse<AttributeListResponse>> OpenApiAttributeListObsoleteWithHttpInfoAsync(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, bool? varSystem = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<OkResponseOfAttribute> OpenApiAttributeUpdateAsync(Attribute model, int operationIndex = 0, CancellationToken cancellationToken = default);
        Task<ApiResponse<OkResponseOfAttribute>> OpenApiAttributeUpdateWithHttpInfoAsync(Attribute model, int operationIndex = 0, CancellationToken cancellationToken = default);
    }
}
