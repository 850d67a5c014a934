/*
 * Declares four resource operations, each in four forms: listing files, listing images, uploading
 * a file and uploading an image. The plain, WithHttpInfo, async and WithHttpInfo async variants of
 * one operation take the same arguments, apart from the trailing CancellationToken on the async
 * ones. The listing calls return ResourceListResponse and the upload calls return
 * OkResponseOfResourceList. All sixteen methods sit in one interface that extends IApiAccessor, so
 * an implementer must supply every one.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// The calls of ResourceApi, synchronous and asynchronous.
    /// </summary>
    public interface IResourceApi : IApiAccessor
    {
        /// <summary>
        /// folderPath, itemsOnPage and page all default to null, so the call can be made with no
        /// arguments; operationIndex defaults to 0.
        /// </summary>
        Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse OpenApiResourceListFiles(string folderPath = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);
        /// <summary>
        /// Takes the same arguments as OpenApiResourceListFiles and returns the
        /// ResourceListResponse wrapped in ApiResponse.
        /// </summary>
        Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse> OpenApiResourceListFilesWithHttpInfo(string folderPath = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);
        /// <summary>
        /// Async form. default(CancellationToken) equals CancellationToken.None, which never
        /// requests cancellation.
        /// </summary>
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse> OpenApiResourceListFilesAsync(string folderPath = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse>> OpenApiResourceListFilesWithHttpInfoAsync(string folderPath = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Takes the same folderPath and paging arguments as the file listing and returns the same
        /// ResourceListResponse type, so callers can handle both listings with one code path.
        /// </summary>
        Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse OpenApiResourceListImages(string folderPath = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);
        Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse> OpenApiResourceListImagesWithHttpInfo(string folderPath = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0);
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse> OpenApiResourceListImagesAsync(string folderPath = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse>> OpenApiResourceListImagesWithHttpInfoAsync(string folderPath = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// The upload calls take only operationIndex, plus a token in the async forms; no folder,
        /// paging or content argument appears in these signatures.
        /// </summary>
        Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList OpenApiResourceUploadFile(int operationIndex = 0);
        Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList> OpenApiResourceUploadFileWithHttpInfo(int operationIndex = 0);
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList> OpenApiResourceUploadFileAsync(int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList>> OpenApiResourceUploadFileWithHttpInfoAsync(int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Image upload mirrors file upload exactly, in its parameters and in its
        /// OkResponseOfResourceList result type.
        /// </summary>
        Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList OpenApiResourceUploadImage(int operationIndex = 0);
        Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList> OpenApiResourceUploadImageWithHttpInfo(int operationIndex = 0);
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList> OpenApiResourceUploadImageAsync(int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Last of the sixteen members: the async form that returns OkResponseOfResourceList
        /// wrapped in ApiResponse.
        /// </summary>
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList>> OpenApiResourceUploadImageWithHttpInfoAsync(int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
    }
}
