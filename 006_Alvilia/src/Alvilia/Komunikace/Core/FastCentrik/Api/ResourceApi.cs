using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;
using RestSharp;
using Polly;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using System.Net.Mime;
using System.Runtime.CompilerServices;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class ResourceApi : IResourceApi
    {
        /// <summary>
        /// The field starts as a factory that always returns null, so no response is turned into an
        /// exception. Every constructor replaces it with Configuration.DefaultExceptionFactory, so
        /// this value is only seen if that assignment is removed.
        /// </summary>
        private Alvilia.Komunikace.Core.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceApi"/> class
        /// using Configuration.Default and ApiClient
        /// </summary>
        public ResourceApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceApi"/> class
        /// using Configuration.Default and ApiClient
        /// </summary>
        /// <param name="basePath">The base path</param>
        public ResourceApi(string basePath)
        {
            // Combines the process-wide GlobalConfiguration.Instance with a configuration that
            // holds only the base path. A null basePath here leaves the base path to whatever the
            // merge produces from the global instance.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath }
            );
            // Builds the synchronous and asynchronous clients as two separate ApiClient instances.
            // Both take the merged base path, so they point at the same server. Replacing one
            // through its property does not affect the other.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            // Must use the same merged BasePath as the synchronous client. Otherwise the sync and
            // async methods would reach different servers.
            AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            // Enables failure reporting. Without this line, failed calls would return their
            // response without throwing, because of the field's null-returning default.
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceApi"/> class
        /// </summary>
        public ResourceApi(Alvilia.Komunikace.Core.Client.Configuration configuration)
        {
            // Checked before merging, so a missing configuration fails here rather than inside
            // MergeConfigurations.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is layered together with the global instance rather than
            // used alone. Settings the caller leaves unset can still come from
            // GlobalConfiguration.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public ResourceApi(Alvilia.Komunikace.Core.Client.ISynchronousClient client, Alvilia.Komunikace.Core.Client.IAsynchronousClient asyncClient, Alvilia.Komunikace.Core.Client.IReadableConfiguration configuration)
        {
            // All three dependencies are required. Each request method dereferences Client or
            // AsynchronousClient and Configuration without checking for null.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Client = client;
            this.AsynchronousClient = asyncClient;
            // This constructor keeps the given configuration as is and does not merge it with
            // GlobalConfiguration.Instance. The clients are also taken as given, so their base
            // path is whatever the caller built them with, not necessarily Configuration.BasePath.
            this.Configuration = configuration;
            // Set even when clients are injected, so failed calls still throw by default.
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// The client for accessing this underlying API asynchronously.
        /// </summary>
        public Alvilia.Komunikace.Core.Client.IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// The client for accessing this underlying API synchronously.
        /// </summary>
        public Alvilia.Komunikace.Core.Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads from Configuration, not from the clients. With injected clients, the returned
            // path may differ from the one the clients actually call.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public Alvilia.Komunikace.Core.Client.IReadableConfiguration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public Alvilia.Komunikace.Core.Client.ExceptionFactory ExceptionFactory
        {
            get
            {
                // A multicast delegate would run every handler, but invoking it yields only the
                // last handler's return value. The other handlers' exceptions would be silently
                // lost, so combined factories are refused at read time. Because every request
                // method reads this property, assigning a combined delegate makes each later call
                // throw InvalidOperationException before any exception mapping happens.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                // May return null when a caller set it to null. The request methods then return
                // every response without checking it.
                return _exceptionFactory;
            }
            // The setter accepts anything, including null and multicast delegates. The multicast
            // check only happens on the next read.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets all files from the given folder 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="folderPath">The virtual folder path (eg. media/pictures) (optional)</param>
        /// <param name="itemsOnPage">How many item will be on single page (optional)</param>
        /// <param name="page">Number of page to load (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ResourceListResponse</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse OpenApiResourceListFiles(string folderPath = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // Delegates to the WithHttpInfo variant so that the request building and failure check
            // live in one place.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse> localVarResponse = OpenApiResourceListFilesWithHttpInfo(folderPath, itemsOnPage, page, operationIndex);
            // Only the deserialized body is returned; status code and headers are dropped. Use the
            // WithHttpInfo variant when those are needed. If the exception factory returned null
            // for a failed call, Data can be unpopulated here.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets all files from the given folder 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="folderPath">The virtual folder path (eg. media/pictures) (optional)</param>
        /// <param name="itemsOnPage">How many item will be on single page (optional)</param>
        /// <param name="page">Number of page to load (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of ResourceListResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse> OpenApiResourceListFilesWithHttpInfo(string folderPath = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // A fresh RequestOptions is created per call, so headers and query values never carry
            // over between requests.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No request content types are declared for this GET. Content-Type is added only if
            // SelectHeaderContentType returns non-null for the empty list.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            String[] _contentType = _contentTypes;
            // With an empty list, no Content-Type header is expected. The null check keeps a null
            // from being added as a header value.
            String localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentType);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // The only accepted response type is JSON, matching the ResourceListResponse the call
            // deserializes into.
            string[] _accepts = new string[] {
                "application/json"
            };


            // to determine the Accept header
            String localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept is added only when a value was selected, so a null result never becomes a
            // header.
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Each optional argument is sent only when non-null, so omitted ones produce no query
            // key at all. For example, passing only page = 2 sends just "page=2" and leaves
            // folderPath and itemsOnPage to the server. An empty string folderPath is not null and
            // is still sent.
            if (folderPath != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "folderPath", folderPath));
            }
            // Zero or negative values are not rejected here. They are passed to the server as
            // given.
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }

            // The operation name and index travel with the request options so the client layer can
            // identify which call it is handling. The name must stay in step with the method name.
            localVarRequestOptions.Operation = "ResourceApi.OpenApiResourceListFiles";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (BearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse>("/openapi/resources/files", localVarRequestOptions, this.Configuration);
            // The factory sees every response, successful or not, and decides. A null exception
            // means the response is returned to the caller. Reading ExceptionFactory here also
            // performs the multicast check in its getter.
            if (ExceptionFactory != null)
            {
                // The first argument is the bare method name, without the "ResourceApi." prefix
                // used for Operation.
                Exception _exception = ExceptionFactory("OpenApiResourceListFiles", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned, so callers can inspect status and headers.
            return localVarResponse;
        }

        /// <summary>
        /// Gets all files from the given folder 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="folderPath">The virtual folder path (eg. media/pictures) (optional)</param>
        /// <param name="itemsOnPage">How many item will be on single page (optional)</param>
        /// <param name="page">Number of page to load (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ResourceListResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse> OpenApiResourceListFilesAsync(string folderPath = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) avoids resuming on the caller's synchronization context.
            // Without it, a caller blocking on the returned task under such a context could
            // deadlock.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse> localVarResponse = await OpenApiResourceListFilesWithHttpInfoAsync(folderPath, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets all files from the given folder 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="folderPath">The virtual folder path (eg. media/pictures) (optional)</param>
        /// <param name="itemsOnPage">How many item will be on single page (optional)</param>
        /// <param name="page">Number of page to load (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ResourceListResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse>> OpenApiResourceListFilesWithHttpInfoAsync(string folderPath = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Async twin of OpenApiResourceListFilesWithHttpInfo. Headers, query rules and
            // authorization must be kept identical to the synchronous version.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            String[] _contentType = _contentTypes;
            String localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentType);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            string[] _accepts = new string[] {
                "application/json"
            };


            // to determine the Accept header
            String localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // As in the synchronous variant, null arguments are left out of the query, while empty
            // or zero values are sent.
            if (folderPath != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "folderPath", folderPath));
            }
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }

            // Uses the same operation name as the synchronous call, so both paths report as one
            // operation.
            localVarRequestOptions.Operation = "ResourceApi.OpenApiResourceListFiles";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (BearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse>("/openapi/resources/files", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The failure check runs after the await completes. A cancelled request ends with the
            // task's cancellation exception, not with a factory-made exception.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiResourceListFiles", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets all images from the given folder 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="folderPath">The virtual folder path (eg. media/pictures) (optional)</param>
        /// <param name="itemsOnPage">How many item will be on single page (optional)</param>
        /// <param name="page">Number of page to load (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ResourceListResponse</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse OpenApiResourceListImages(string folderPath = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // Same shape as the files listing, but targets the images endpoint and reports under
            // the images operation name.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse> localVarResponse = OpenApiResourceListImagesWithHttpInfo(folderPath, itemsOnPage, page, operationIndex);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets all images from the given folder 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="folderPath">The virtual folder path (eg. media/pictures) (optional)</param>
        /// <param name="itemsOnPage">How many item will be on single page (optional)</param>
        /// <param name="page">Number of page to load (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of ResourceListResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse> OpenApiResourceListImagesWithHttpInfo(string folderPath = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // Identical request building to the files listing. Only the path and operation name
            // differ, so changes to one should be mirrored in the other.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            String[] _contentType = _contentTypes;
            String localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentType);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            string[] _accepts = new string[] {
                "application/json"
            };


            // to determine the Accept header
            String localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Null arguments are omitted from the query. Empty strings and zero or negative
            // numbers are sent unchanged.
            if (folderPath != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "folderPath", folderPath));
            }
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }

            // The name must match this method, not the files listing, so the client layer can tell
            // the two apart.
            localVarRequestOptions.Operation = "ResourceApi.OpenApiResourceListImages";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (BearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse>("/openapi/resources/images", localVarRequestOptions, this.Configuration);
            // The factory receives "OpenApiResourceListImages". A factory that filters by name
            // must use this exact string.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiResourceListImages", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets all images from the given folder 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="folderPath">The virtual folder path (eg. media/pictures) (optional)</param>
        /// <param name="itemsOnPage">How many item will be on single page (optional)</param>
        /// <param name="page">Number of page to load (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ResourceListResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse> OpenApiResourceListImagesAsync(string folderPath = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Continues without the caller's context, like the other async wrappers. Only Data is
            // handed back.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse> localVarResponse = await OpenApiResourceListImagesWithHttpInfoAsync(folderPath, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets all images from the given folder 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="folderPath">The virtual folder path (eg. media/pictures) (optional)</param>
        /// <param name="itemsOnPage">How many item will be on single page (optional)</param>
        /// <param name="page">Number of page to load (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ResourceListResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse>> OpenApiResourceListImagesWithHttpInfoAsync(string folderPath = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Async twin of OpenApiResourceListImagesWithHttpInfo. Keep it in step with the
            // synchronous version.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            String[] _contentType = _contentTypes;
            String localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentType);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            string[] _accepts = new string[] {
                "application/json"
            };


            // to determine the Accept header
            String localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (folderPath != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "folderPath", folderPath));
            }
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }

            // Same operation name as the synchronous images listing.
            localVarRequestOptions.Operation = "ResourceApi.OpenApiResourceListImages";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (BearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.FastCentrik.Model.ResourceListResponse>("/openapi/resources/images", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked after the response arrives. With a null factory, a failed listing is
            // returned as a normal response.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiResourceListImages", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Upload a file 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfResourceList</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList OpenApiResourceUploadFile(int operationIndex = 0)
        {
            // Returns only the body of the upload response. Status and headers are available
            // through the WithHttpInfo variant.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList> localVarResponse = OpenApiResourceUploadFileWithHttpInfo(operationIndex);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Upload a file 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfResourceList</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList> OpenApiResourceUploadFileWithHttpInfo(int operationIndex = 0)
        {
            // The upload builds its request from headers alone. No query or body parameters are
            // added in this method, and no content type is declared.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            String[] _contentType = _contentTypes;
            String localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentType);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // The upload still expects a JSON reply, deserialized as OkResponseOfResourceList.
            string[] _accepts = new string[] {
                "application/json"
            };


            // to determine the Accept header
            String localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The POST goes to the same "/openapi/resources/files" path as the files listing. Only
            // the HTTP method separates upload from listing.
            localVarRequestOptions.Operation = "ResourceApi.OpenApiResourceUploadFile";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (BearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Sent only when a non-empty key is configured, as for the listings.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList>("/openapi/resources/files", localVarRequestOptions, this.Configuration);
            // The factory is called with "OpenApiResourceUploadFile", which differs from the
            // listing's name even though the path is shared.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiResourceUploadFile", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Upload a file 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfResourceList</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList> OpenApiResourceUploadFileAsync(int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Async wrapper. It passes the cancellation token through and returns only Data.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList> localVarResponse = await OpenApiResourceUploadFileWithHttpInfoAsync(operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Upload a file 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfResourceList)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList>> OpenApiResourceUploadFileWithHttpInfoAsync(int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Async twin of the file upload. It uses the same path and the same header rules.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            String[] _contentType = _contentTypes;
            String localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentType);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            string[] _accepts = new string[] {
                "application/json"
            };


            // to determine the Accept header
            String localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Same operation name as the synchronous upload.
            localVarRequestOptions.Operation = "ResourceApi.OpenApiResourceUploadFile";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (BearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList>("/openapi/resources/files", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs only after the POST completes. Cancellation surfaces from the await rather than
            // through the factory.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiResourceUploadFile", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Upload an image 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfResourceList</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList OpenApiResourceUploadImage(int operationIndex = 0)
        {
            // Image upload. The body is returned without status or headers.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList> localVarResponse = OpenApiResourceUploadImageWithHttpInfo(operationIndex);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Upload an image 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfResourceList</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList> OpenApiResourceUploadImageWithHttpInfo(int operationIndex = 0)
        {
            // As with the file upload, only headers are set before posting.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            String[] _contentType = _contentTypes;
            String localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentType);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            string[] _accepts = new string[] {
                "application/json"
            };


            // to determine the Accept header
            String localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Posts to "/openapi/resources/images", the same path the image listing reads with
            // GET.
            localVarRequestOptions.Operation = "ResourceApi.OpenApiResourceUploadImage";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (BearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Added only when a non-empty key is configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList>("/openapi/resources/images", localVarRequestOptions, this.Configuration);
            // The factory receives "OpenApiResourceUploadImage" and decides alone whether this
            // response becomes an exception.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiResourceUploadImage", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Upload an image 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfResourceList</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList> OpenApiResourceUploadImageAsync(int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Resumes without the caller's context and returns only the body.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList> localVarResponse = await OpenApiResourceUploadImageWithHttpInfoAsync(operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Upload an image 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfResourceList)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList>> OpenApiResourceUploadImageWithHttpInfoAsync(int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Async twin of the image upload. Keep headers and path matching the synchronous
            // version.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            String[] _contentType = _contentTypes;
            String localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentType);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            string[] _accepts = new string[] {
                "application/json"
            };


            // to determine the Accept header
            String localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Same operation name as the synchronous image upload.
            localVarRequestOptions.Operation = "ResourceApi.OpenApiResourceUploadImage";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (BearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfResourceList>("/openapi/resources/images", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Evaluated after the await. A null factory returns failed uploads as ordinary
            // responses.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiResourceUploadImage", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

    }
}
