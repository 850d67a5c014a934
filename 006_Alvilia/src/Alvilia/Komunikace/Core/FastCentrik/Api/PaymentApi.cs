#nullable enable
#pragma warning disable CS0618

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
    public class PaymentApi : IPaymentApi, IPaymentApiSync, Alvilia.Komunikace.Core.Client.IApiAccessor, IPaymentApiAsync
    {
        /// <summary>
        /// Every constructor replaces this no-op factory with
        /// Configuration.DefaultExceptionFactory, so it applies only if a caller later sets the
        /// property back to it. A factory that returns null lets every response through unchanged.
        /// </summary>
        private Alvilia.Komunikace.Core.Client.ExceptionFactory? _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentApi"/> class
        /// using Configuration object
        /// </summary>
        /// <returns></returns>
        public PaymentApi() : this((string?)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="basePath">The target service's base path in URL format.</param>
        /// <returns></returns>
        /// <exception cref="ApiException"></exception>
        public PaymentApi(string? basePath)
        {
            // Global settings are merged with a configuration that carries only the base path. If
            // basePath is null, the merged BasePath is whatever the merge produces from the global
            // instance.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath }
            );
            // The sync and async clients are separate instances built from the merged base path.
            // Changing Configuration afterwards does not rebuild them.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration.</param>
        /// <returns></returns>
        public PaymentApi(Alvilia.Komunikace.Core.Client.Configuration configuration)
        {
            // Rejected before the merge so that a missing configuration fails here rather than
            // inside MergeConfigurations.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is merged with GlobalConfiguration.Instance, so this
            // instance keeps the merged result, not the object passed in.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public PaymentApi(Alvilia.Komunikace.Core.Client.ISynchronousClient client, Alvilia.Komunikace.Core.Client.IAsynchronousClient asyncClient, Alvilia.Komunikace.Core.Client.IReadableConfiguration configuration)
        {
            // Unlike the other constructors, this one keeps the given clients and configuration as
            // they are, with no merge with the global configuration. Null for any of them is
            // rejected immediately.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            // The default factory is installed here too, so injected clients still get exceptions
            // for failed calls unless the property is reset.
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
        public String GetBasePath()
        {
            // This reads from Configuration, which may differ from the base path the clients were
            // built with if Configuration was replaced after construction.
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
        public Alvilia.Komunikace.Core.Client.ExceptionFactory? ExceptionFactory
        {
            get
            {
                // The getter rejects a multicast delegate because only one exception could be
                // thrown per call. Each call site reads this property twice, so a combined
                // delegate fails at the null check, before the request result is inspected.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Request information about a payment Info about a payment methods available for ECOMMERCE channel.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="languageCode">Language code in ISO 639-1 format has to be passed as query parameter. Supported values: cs, en,  pl (optional)</param>
        /// <param name="createdFrom"> (optional)</param>
        /// <param name="createdTo"> (optional)</param>
        /// <param name="disabled"> (optional, default to false)</param>
        /// <param name="itemsOnPage">determines, how many items are on page (optional, default to 10)</param>
        /// <param name="page">determines, which page is loaded (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>PaymentListResponse</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.PaymentListResponse OpenApiPaymentList(string? languageCode = default, DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0)
        {
            // This is a thin wrapper that discards the status and headers and returns only the
            // deserialized body.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.PaymentListResponse> localVarResponse = OpenApiPaymentListWithHttpInfo(languageCode, createdFrom, createdTo, disabled, itemsOnPage, page);
            // Data is returned only after the exception factory has passed the response. Data may
            // be null if the factory let a failed response through.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Request information about a payment Info about a payment methods available for ECOMMERCE channel.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="languageCode">Language code in ISO 639-1 format has to be passed as query parameter. Supported values: cs, en,  pl (optional)</param>
        /// <param name="createdFrom"> (optional)</param>
        /// <param name="createdTo"> (optional)</param>
        /// <param name="disabled"> (optional, default to false)</param>
        /// <param name="itemsOnPage">determines, how many items are on page (optional, default to 10)</param>
        /// <param name="page">determines, which page is loaded (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of PaymentListResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.PaymentListResponse> OpenApiPaymentListWithHttpInfo(string? languageCode = default, DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0)
        {
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // An empty list is passed to SelectHeaderContentType, and a Content-Type header is
            // added only if it returns non-null. This GET sends no body.
            string[] localVarContentTypes = new string[] {
            };

            string[] localVarHttpHeaderAccepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(localVarContentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // The Accept header asks for JSON, which the client deserializes into
            // PaymentListResponse.
            string localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Each filter is added only when it has a value, so an omitted argument leaves the
            // parameter out of the query and the service applies its own default (10 items per
            // page, page 1, as documented above).
            if (languageCode != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "languageCode", languageCode));
            // createdFrom and createdTo are sent independently. Either end of the range may be
            // given alone.
            if (createdFrom != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            if (createdTo != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            // False is still a value and is sent explicitly. Only null drops the disabled filter.
            if (disabled != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            if (itemsOnPage != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            if (page != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));

            // The operation name and index travel with the request options so that
            // configuration-level hooks can identify this call.
            localVarRequestOptions.Operation = "PaymentApi.OpenApiPaymentList";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The Authorization header is added only when the configured key, with its prefix,
                // is non-empty. Otherwise the request is sent without it, and whether the service
                // rejects it is then up to the service.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.FastCentrik.Model.PaymentListResponse>("/openapi/payment", localVarRequestOptions, this.Configuration);

            // When ExceptionFactory is null, no response is turned into an exception, so error
            // statuses reach the caller as an ordinary ApiResponse and must be checked there.
            if (ExceptionFactory != null)
            {
                // The operation name passed here lets one shared factory tell this call apart from
                // others. A non-null result is thrown instead of returning the response.
                Exception? exception = ExceptionFactory("OpenApiPaymentList", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Request information about a payment Info about a payment methods available for ECOMMERCE channel.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="languageCode">Language code in ISO 639-1 format has to be passed as query parameter. Supported values: cs, en,  pl (optional)</param>
        /// <param name="createdFrom"> (optional)</param>
        /// <param name="createdTo"> (optional)</param>
        /// <param name="disabled"> (optional, default to false)</param>
        /// <param name="itemsOnPage">determines, how many items are on page (optional, default to 10)</param>
        /// <param name="page">determines, which page is loaded (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of PaymentListResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.PaymentListResponse> OpenApiPaymentListAsync(string? languageCode = default, DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) avoids resuming on the caller's synchronization context, so
            // blocking on this task from a UI thread does not deadlock on the continuation.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.PaymentListResponse> localVarResponse = await OpenApiPaymentListWithHttpInfoAsync(languageCode, createdFrom, createdTo, disabled, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Request information about a payment Info about a payment methods available for ECOMMERCE channel.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="languageCode">Language code in ISO 639-1 format has to be passed as query parameter. Supported values: cs, en,  pl (optional)</param>
        /// <param name="createdFrom"> (optional)</param>
        /// <param name="createdTo"> (optional)</param>
        /// <param name="disabled"> (optional, default to false)</param>
        /// <param name="itemsOnPage">determines, how many items are on page (optional, default to 10)</param>
        /// <param name="page">determines, which page is loaded (optional, default to 1)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (PaymentListResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.PaymentListResponse>> OpenApiPaymentListWithHttpInfoAsync(string? languageCode = default, DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, CancellationToken cancellationToken = default)
        {
            // The async variant builds the same options as the blocking one. Both must be kept in
            // step when a filter or header changes.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] localVarContentTypes = new string[] {
            };

            string[] localVarHttpHeaderAccepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(localVarContentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            string localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (languageCode != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "languageCode", languageCode));
            if (createdFrom != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            if (createdTo != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            if (disabled != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            if (itemsOnPage != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            if (page != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));

            localVarRequestOptions.Operation = "PaymentApi.OpenApiPaymentList";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // This is the same key lookup as in the blocking variant. An empty key means no
                // Authorization header is sent.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.FastCentrik.Model.PaymentListResponse>("/openapi/payment", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // This is the same check as in the blocking variant. A null factory means failed
            // responses come back as data rather than exceptions.
            if (ExceptionFactory != null)
            {
                // The factory runs only after the awaited call completes. A cancellation or
                // transport failure in GetAsync surfaces before this point.
                Exception? exception = ExceptionFactory("OpenApiPaymentList", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }
    }
}
