using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mime;
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class PricelistApi : IPricelistApi
    {
        /// <summary>
        /// This placeholder returns null for every response, so nothing would be thrown. Every
        /// constructor replaces it with Configuration.DefaultExceptionFactory.
        /// </summary>
        private Alvilia.Komunikace.Core.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="PricelistApi"/> class
        /// using GlobalConfiguration.Instance for the base path.
        /// </summary>
        public PricelistApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PricelistApi"/> class
        /// using the provided basePath merged with GlobalConfiguration.Instance.
        /// </summary>
        /// <param name="basePath">Optional. The target service's base path in URL format.</param>
        public PricelistApi(string basePath)
        {
            // The global settings are merged first and the per-instance object second, so values
            // given here override GlobalConfiguration.Instance. A null basePath carries no value
            // of its own.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath }
            );
            // The synchronous and asynchronous clients are separate instances built from the same
            // merged base path. Replacing one through its property leaves the other unchanged.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PricelistApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        public PricelistApi(Alvilia.Komunikace.Core.Client.Configuration configuration)
        {
            // Fail fast here, before merging, so that a null configuration is rejected even when
            // global settings exist.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Explicit settings override the global ones in the same way as in the basePath
            // constructor.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PricelistApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public PricelistApi(Alvilia.Komunikace.Core.Client.ISynchronousClient client, Alvilia.Komunikace.Core.Client.IAsynchronousClient asyncClient, Alvilia.Komunikace.Core.Client.IReadableConfiguration configuration)
        {
            // All three dependencies are required, because the request methods use each of them
            // without further null checks.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Injected clients and configuration are used exactly as given. Unlike the other
            // constructors, nothing is merged with GlobalConfiguration.Instance here.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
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
            // This reads the merged or injected configuration, not the clients. It therefore shows
            // a base path changed on Configuration even when the clients were built with an older
            // one.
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
                // Only a single-target delegate is allowed, because a multicast invocation would
                // return only the last handler's exception and drop the others. Every read of the
                // property, including the checks in the request methods, throws when more than one
                // handler has been combined.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // Setting null is allowed. The request methods then return every response as it is,
            // whatever its status.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Ceník seznam
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="code">Kódy položek ceníku (optional)</param>
        /// <param name="itemsOnPage">Počet položek na stránce (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>PricelistListResponse</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.PricelistListResponse OpenApiPricelistList(DateTime? createdFrom = default, DateTime? createdTo = default, List<string> code = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0)
        {
            // Only the data is returned, so status and headers are discarded. Error handling has
            // already happened inside the WithHttpInfo call.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.PricelistListResponse> localVarResponse = OpenApiPricelistListWithHttpInfo(createdFrom, createdTo, code, itemsOnPage, page);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Ceník seznam
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="code">Kódy položek ceníku (optional)</param>
        /// <param name="itemsOnPage">Počet položek na stránce (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of PricelistListResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.PricelistListResponse> OpenApiPricelistListWithHttpInfo(DateTime? createdFrom = default, DateTime? createdTo = default, List<string> code = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0)
        {
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // The GET request has no body, so no content types are offered. The Content-Type
            // header is added only when the selector returns a value.
            string[] _contentTypes = new string[] {
                };

            // to determine the Content-Type header
            string localVarHttpContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // Only JSON responses are requested, matching the deserialization into
            // PricelistListResponse.
            string[] _accepts = new string[] {
                        "application/json"
                    };

            // to determine the Accept header
            string localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // query parameters
            if (createdFrom != null)
                localVarRequestOptions.QueryParameters.Add(
                    Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            if (createdTo != null)
                localVarRequestOptions.QueryParameters.Add(
                    Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            // The "multi" format repeats the parameter once per item, for example code=A&code=B
            // for two codes. An empty list is not null, so it still goes through this branch.
            if (code != null)
                localVarRequestOptions.QueryParameters.Add(
                    Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "code", code));
            // itemsOnPage and page are forwarded unchecked. Zero or negative values reach the
            // service as given.
            if (itemsOnPage != null)
                localVarRequestOptions.QueryParameters.Add(
                    Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            if (page != null)
                localVarRequestOptions.QueryParameters.Add(
                    Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));    // authentication (apiKey) required
            // The header is added only when the configured key, with any prefix, is non-empty.
            // Without a key the request is sent without Authorization rather than failing locally.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // The operation name and index travel with the request options, so the client layer
            // can tell this call apart from other operations.
            localVarRequestOptions.Operation = "PricelistApi.OpenApiPricelistList";
            localVarRequestOptions.OperationIndex = operationIndex;

            // make the HTTP request
            var localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.FastCentrik.Model.PricelistListResponse>("/openapi/pricelist", localVarRequestOptions, this.Configuration);

            // The response is passed to the factory before it is returned. A non-null result is
            // thrown, so failed statuses surface as exceptions instead of as a response object.
            if (ExceptionFactory != null)
            {
                // The first argument is the operation name without the class prefix, and it
                // differs from the Operation value set above.
                Exception exception = ExceptionFactory("OpenApiPricelistList", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned with its status, headers and deserialized data, for
            // callers that need more than the body.
            return localVarResponse;
        }

        /// <summary>
        /// Ceník seznam
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="code">Kódy položek ceníku (optional)</param>
        /// <param name="itemsOnPage">Počet položek na stránce (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of PricelistListResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.PricelistListResponse> OpenApiPricelistListAsync(DateTime? createdFrom = default, DateTime? createdTo = default, List<string> code = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) avoids resuming on the caller's synchronization context, so
            // blocking callers on a UI or legacy context do not deadlock here.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.PricelistListResponse> localVarResponse = await OpenApiPricelistListWithHttpInfoAsync(createdFrom, createdTo, code, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Ceník seznam
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum od (optional)</param>
        /// <param name="createdTo">Datum do (optional)</param>
        /// <param name="code">Kódy položek ceníku (optional)</param>
        /// <param name="itemsOnPage">Počet položek na stránce (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (PricelistListResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.PricelistListResponse>> OpenApiPricelistListWithHttpInfoAsync(DateTime? createdFrom = default, DateTime? createdTo = default, List<string> code = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // This builds the same request as the synchronous variant. Changes to headers,
            // parameters or authentication must be made in both places to keep the two in step.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                };

            // to determine the Content-Type header
            string localVarHttpContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                        "application/json"
                    };

            // to determine the Accept header
            string localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // query parameters
            if (createdFrom != null)
                localVarRequestOptions.QueryParameters.Add(
                    Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            if (createdTo != null)
                localVarRequestOptions.QueryParameters.Add(
                    Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            if (code != null)
                localVarRequestOptions.QueryParameters.Add(
                    Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "code", code));
            if (itemsOnPage != null)
                localVarRequestOptions.QueryParameters.Add(
                    Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            if (page != null)
                localVarRequestOptions.QueryParameters.Add(
                    Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));    // authentication (apiKey) required
            // The key is read on every call, so a key changed in Configuration applies to the next
            // request.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            localVarRequestOptions.Operation = "PricelistApi.OpenApiPricelistList";
            localVarRequestOptions.OperationIndex = operationIndex;

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.FastCentrik.Model.PricelistListResponse>("/openapi/pricelist", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The asynchronous path applies the same factory check as the synchronous one, so
            // errors are thrown from the awaited task.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiPricelistList", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

    }
}
