/*
 * Declares the blocking forms of the attribute operations in IAttributeApiAsync, returning results
 * directly and taking no CancellationToken. Each operation has a body-returning method and a
 * WithHttpInfo method returning ApiResponse of the same type. There is no get-by-code operation,
 * and the interface extends IApiAccessor.
 */
using System;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    public interface IAttributeApiSync : IApiAccessor
    {
        OkResponseOfAttribute OpenApiAttributeCreate(Attribute model, int operationIndex = 0);
        ApiResponse<OkResponseOfAttribute> OpenApiAttributeCreateWithHttpInfo(Attribute model, int operationIndex = 0);
        /// <summary>
        /// Delete returns void; only the WithHttpInfo form returns something, typed as ApiResponse
        /// of object.
        /// </summary>
        void OpenApiAttributeDelete(string code, int operationIndex = 0);
        ApiResponse<object> OpenApiAttributeDeleteWithHttpInfo(string code, int operationIndex = 0);
        /// <summary>
        /// The extra varSystem flag sits fourth, after disabled, so positional calls copied from
        /// other list methods would shift their paging values into the wrong parameters.
        /// </summary>
        AttributeListResponse OpenApiAttributeList(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, bool? varSystem = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        ApiResponse<AttributeListResponse> OpenApiAttributeListWithHttpInfo(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, bool? varSystem = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        /// <summary>
        /// This method is obsolete, so calls warn at compile time. It has the same parameters and
        /// result type as OpenApiAttributeList.
        /// </summary>
        [System.Obsolete]
        AttributeListResponse OpenApiAttributeListObsolete(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, bool? varSystem = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        [System.Obsolete]
        ApiResponse<AttributeListResponse> OpenApiAttributeListObsoleteWithHttpInfo(System.DateTime? createdFrom = null, System.DateTime? createdTo = null, bool? disabled = null, bool? varSystem = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0);
        OkResponseOfAttribute OpenApiAttributeUpdate(Attribute model, int operationIndex = 0);
        ApiResponse<OkResponseOfAttribute> OpenApiAttributeUpdateWithHttpInfo(Attribute model, int operationIndex = 0);
    }
}
