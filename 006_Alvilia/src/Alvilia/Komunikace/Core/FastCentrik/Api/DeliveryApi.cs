using System;
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class DeliveryApi : IDeliveryApi
    {
        /// <summary>
        /// No-op fallback. The constructors overwrite it with DefaultExceptionFactory.
        /// </summary>
        private Alvilia.Komunikace.Core.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryApi"/> class
        /// using Configuration.Default
        /// </summary>
        /// <returns></returns>
        public DeliveryApi() : this((string)null)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryApi"/> class
        /// using Configuration.Default
        /// </summary>
        /// <param name="basePath">The base path.</param>
        /// <returns></returns>
        public DeliveryApi(String basePath)
        {
            // Merges GlobalConfiguration.Instance with a configuration holding only basePath,
            // which is null from the parameterless constructor.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath }
            );
            // Two independent ApiClient instances are bound to the merged BasePath at
            // construction.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(Configuration.BasePath);
            // Replaces the no-op fallback so failed responses can become exceptions.
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryApi"/> class
        /// using the configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public DeliveryApi(Alvilia.Komunikace.Core.Client.Configuration configuration)
        {
            // Rejected up front rather than silently falling back to the global settings.
            if (configuration == null) throw new ArgumentNullException("configuration");
            // The caller's settings are layered over the global instance.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(Configuration.BasePath);

            // Error mapping is the same as in the other constructors.
            ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public DeliveryApi(Alvilia.Komunikace.Core.Client.ISynchronousClient client, Alvilia.Komunikace.Core.Client.IAsynchronousClient asyncClient, Alvilia.Komunikace.Core.Client.IReadableConfiguration configuration)
        {
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            // All three dependencies are required.
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Client = client;
            this.AsynchronousClient = asyncClient;
            // Used as given, not merged with GlobalConfiguration.Instance.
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
                // A multicast delegate is only detected here, on read, so a bad assignment fails
                // at the next request.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // Null disables error mapping; the raw response is then returned whatever its status.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Returns paginated delivery list OpenAPI-DeliveryList
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="languageCode">Kód jazyka (optional)</param>
        /// <param name="createdFrom">Datum registrace (od) (optional)</param>
        /// <param name="createdTo">Datum registrace (do) (optional)</param>
        /// <param name="disabled">Zakázaný (optional)</param>
        /// <param name="itemsOnPage">Položek na stránku (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns><see cref="DeliveryListResponse"/></returns>
        public DeliveryListResponse OpenApiDeliveryList(string languageCode = default, DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0)
        {
            // Returns just the payload of the delivery list page.
            Alvilia.Komunikace.Core.Client.ApiResponse<DeliveryListResponse> localVarResponse = OpenApiDeliveryListWithHttpInfo(languageCode, createdFrom, createdTo, disabled, itemsOnPage, page);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns paginated delivery list OpenAPI-DeliveryList
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="languageCode">Kód jazyka (optional)</param>
        /// <param name="createdFrom">Datum registrace (od) (optional)</param>
        /// <param name="createdTo">Datum registrace (do) (optional)</param>
        /// <param name="disabled">Zakázaný (optional)</param>
        /// <param name="itemsOnPage">Položek na stránku (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of DeliveryListResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<DeliveryListResponse> OpenApiDeliveryListWithHttpInfo(string languageCode = default, DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0)
        {
            // Fresh request options for each call.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            String[] _contentTypes = new String[] {
            };

            // to determine the Content-Type header
            String localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // to determine the Accept header
            String[] _accepts = new String[] {
                    "application/json"
                };
            String localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Only null omits the language filter. An empty string is not null and is sent as an
            // empty languageCode value.
            if (languageCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "languageCode", languageCode));
            }
            if (createdFrom != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            }
            if (createdTo != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            }
            // A null bool sends no filter; false is sent and filters for that case.
            if (disabled != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            }
            // Paging values are forwarded without range checks.
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }
            // Keep this operation name in step with the method name.
            localVarRequestOptions.Operation = "DeliveryApi.OpenApiDeliveryList";
            // The operationIndex argument is recorded here.
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyAuth) required

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Authorization is added only when a key is configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request


            var localVarResponse = this.Client.Get<DeliveryListResponse>("/openapi/delivery", localVarRequestOptions, this.Configuration);
            // Reading ExceptionFactory may throw for a multicast delegate.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiDeliveryList", localVarResponse);
                // A non-null factory result replaces the normal return.
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns paginated delivery list OpenAPI-DeliveryList
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="languageCode">Kód jazyka (optional)</param>
        /// <param name="createdFrom">Datum registrace (od) (optional)</param>
        /// <param name="createdTo">Datum registrace (do) (optional)</param>
        /// <param name="disabled">Zakázaný (optional)</param>
        /// <param name="itemsOnPage">Položek na stránku (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of DeliveryListResponse</returns>
        public async System.Threading.Tasks.Task<DeliveryListResponse> OpenApiDeliveryListAsync(string languageCode = default, DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // Passes operationIndex and cancellationToken through, with ConfigureAwait(false).
            Alvilia.Komunikace.Core.Client.ApiResponse<DeliveryListResponse> localVarResponse = await OpenApiDeliveryListWithHttpInfoAsync(languageCode, createdFrom, createdTo, disabled, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Returns paginated delivery list OpenAPI-DeliveryList
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="languageCode">Kód jazyka (optional)</param>
        /// <param name="createdFrom">Datum registrace (od) (optional)</param>
        /// <param name="createdTo">Datum registrace (do) (optional)</param>
        /// <param name="disabled">Zakázaný (optional)</param>
        /// <param name="itemsOnPage">Položek na stránku (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (DeliveryListResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<DeliveryListResponse>> OpenApiDeliveryListWithHttpInfoAsync(string languageCode = default, DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // Must mirror the synchronous delivery list method step for step.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            String[] _contentTypes = new String[] {
            };

            // to determine the Content-Type header
            String localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // to determine the Accept header
            String[] _accepts = new String[] {
                    "application/json"
                };
            String localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Same null-only check as the synchronous version; an empty language code is still
            // sent.
            if (languageCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "languageCode", languageCode));
            }
            if (createdFrom != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            }
            if (createdTo != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            }
            if (disabled != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            }
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }
            // Shares its operation name with the synchronous call.
            localVarRequestOptions.Operation = "DeliveryApi.OpenApiDeliveryList";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyAuth) required

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The header is omitted when no key is configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.GetAsync<DeliveryListResponse>("/openapi/delivery", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Error mapping runs after the awaited request completes.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiDeliveryList", localVarResponse);
                if (exception != null) throw exception;
            }

            // Full response, returned when no exception was produced.
            return localVarResponse;
        }

    }
}
