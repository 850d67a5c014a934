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
    public class CustomerApi : ICustomerApi
    {
        /// <summary>
        /// Fallback delegate that never produces an exception. Every constructor replaces it with
        /// Configuration.DefaultExceptionFactory, so it only applies if no constructor assignment
        /// runs.
        /// </summary>
        private Alvilia.Komunikace.Core.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerApi"/> class
        /// using Configuration.Default
        /// </summary>
        /// <returns></returns>
        public CustomerApi() : this((string)null)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerApi"/> class
        /// using Configuration.Default
        /// </summary>
        /// <param name="basePath">The base path.</param>
        /// <returns></returns>
        public CustomerApi(String basePath)
        {
            // The per-instance configuration is merged over GlobalConfiguration.Instance. From the
            // parameterless constructor, basePath is null, and the merge decides what BasePath
            // ends up being.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath }
            );
            // Both transport clients are built from the merged BasePath at construction. Changing
            // Configuration later does not rebuild them.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(Configuration.BasePath);
            // This is a separate ApiClient instance from Client, so the sync and async paths share
            // no client state.
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(Configuration.BasePath);
            // Replaces the no-op field initializer. Non-success responses are then turned into
            // exceptions, as decided by DefaultExceptionFactory.
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerApi"/> class
        /// using the configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public CustomerApi(Alvilia.Komunikace.Core.Client.Configuration configuration)
        {
            // Rejected before the merge, so a null configuration never silently falls back to the
            // global settings.
            if (configuration == null) throw new ArgumentNullException("configuration");
            // The caller's configuration is layered over GlobalConfiguration.Instance rather than
            // used as given. Global values still apply wherever the merge keeps them.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                configuration
            );
            // The transport clients use the merged BasePath, not necessarily the one on the
            // configuration argument.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(Configuration.BasePath);

            // The same default exception factory as the other constructors, so a caller-supplied
            // configuration does not change error handling.
            ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public CustomerApi(Alvilia.Komunikace.Core.Client.ISynchronousClient client, Alvilia.Komunikace.Core.Client.IAsynchronousClient asyncClient, Alvilia.Komunikace.Core.Client.IReadableConfiguration configuration)
        {
            // All three dependencies are required. A null here would otherwise only fail on the
            // first request.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Injected clients are used as they are. This constructor creates no ApiClient and
            // reads no base path from them.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            // Unlike the other constructors, this configuration is not merged with
            // GlobalConfiguration.Instance. Global API keys and base path are therefore not
            // applied.
            this.Configuration = configuration;
            // The caller can still replace or clear this through the ExceptionFactory setter after
            // construction.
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
            // Reads the current Configuration, so it reflects a later replacement of that property
            // even though the clients built in the constructor keep their original base path.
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
                // A combined (multicast) delegate can be assigned without error. The check runs on
                // every read, so the failure only appears at the next request, which reads this
                // property before inspecting the response.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    // Thrown instead of returning the delegate, because only one factory result
                    // can decide whether a response becomes an exception.
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // Null is accepted. The request methods then skip error mapping entirely and return
            // the raw response whatever its status.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Returns customer data by customer code OpenAPI-CustomerGet
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns><see cref="OkResponseOfCustomer"/></returns>
        public OkResponseOfCustomer OpenApiCustomerGet(string code, int operationIndex = 0)
        {
            // Only the payload is returned; status code and headers from the full response are
            // dropped. Errors still surface as exceptions from the inner call when the factory
            // produces one.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCustomer> localVarResponse = OpenApiCustomerGetWithHttpInfo(code);
            // Data can be null if the response carried no deserialisable body and the exception
            // factory returned no exception.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns customer data by customer code OpenAPI-CustomerGet
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCustomer</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCustomer> OpenApiCustomerGetWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CustomerApi->OpenApiCustomerGet");

            // A fresh options object is used per call, so headers and parameters never leak
            // between requests.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // A GET with no request body, so no content types are offered.
            String[] _contentTypes = new String[] {
            };

            // to determine the Content-Type header
            String localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The Content-Type header is only added when a value was selected, which keeps it off
            // body-less requests.
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // to determine the Accept header
            String[] _accepts = new String[] {
                    "application/json"
                };
            // The only accepted response type is JSON, matching the typed deserialisation into
            // OkResponseOfCustomer.
            String localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept is sent only when SelectHeaderAccept yields a value.
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key "code" must match the {code} placeholder in the request path, or the
            // placeholder is left unfilled. Only null is rejected above, so an empty code still
            // reaches this point.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The operation name and index are handed to the client with the request options. They
            // must stay in step with the method name if it is renamed.
            localVarRequestOptions.Operation = "CustomerApi.OpenApiCustomerGet";
            // The operationIndex argument is recorded as given here, defaulting to 0.
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyAuth) required

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The key, with any configured prefix, is read a second time for the header value.
                // When the key is null or empty the header is left out and the request is sent
                // without authorisation.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request


            var localVarResponse = this.Client.Get<OkResponseOfCustomer>("/openapi/customer/{code}", localVarRequestOptions, this.Configuration);
            // Reading ExceptionFactory can itself throw if a multicast delegate was assigned.
            if (ExceptionFactory != null)
            {
                // The factory receives the short operation name, without the class prefix used for
                // Operation, along with the full response. A non-null result is thrown in place of
                // returning.
                Exception exception = ExceptionFactory("OpenApiCustomerGet", localVarResponse);
                // A factory that returns null for a failed response lets that response reach the
                // caller as a normal return value.
                if (exception != null) throw exception;
            }

            // Full response, including status and headers, for callers that need more than the
            // payload.
            return localVarResponse;
        }

        /// <summary>
        /// Returns customer data by customer code OpenAPI-CustomerGet
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCustomer</returns>
        public async System.Threading.Tasks.Task<OkResponseOfCustomer> OpenApiCustomerGetAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) avoids resuming on the caller's synchronisation context, so
            // blocking callers on such a context do not deadlock. Here operationIndex and
            // cancellationToken are passed through.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCustomer> localVarResponse = await OpenApiCustomerGetWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
            // Only the payload is kept, as in the synchronous version.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Returns customer data by customer code OpenAPI-CustomerGet
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCustomer)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCustomer>> OpenApiCustomerGetWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CustomerApi->OpenApiCustomerGet");

            // Request construction mirrors the synchronous method step for step. A change to
            // headers, parameters or auth must be made in both.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            String[] _contentTypes = new String[] {
            };

            // to determine the Content-Type header
            String localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Content-Type is added only when selected from the empty list above.
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // to determine the Accept header
            String[] _accepts = new String[] {
                    "application/json"
                };
            String localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept is limited to JSON, as in the synchronous path.
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The path parameter name must match {code} in the template passed to GetAsync.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            localVarRequestOptions.Operation = "CustomerApi.OpenApiCustomerGet";
            // The operationIndex argument is recorded here as given.
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyAuth) required

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The Authorization header is omitted, not sent blank, when no key is configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.GetAsync<OkResponseOfCustomer>("/openapi/customer/{code}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Same error mapping as the synchronous path. It runs only after the awaited call
            // completes, so a cancelled request never reaches it.
            if (ExceptionFactory != null)
            {
                // The operation name passed here is shared with the synchronous method, so one
                // factory handles both paths alike.
                Exception exception = ExceptionFactory("OpenApiCustomerGet", localVarResponse);
                if (exception != null) throw exception;
            }

            // Returned only when the factory produced no exception.
            return localVarResponse;
        }

        /// <summary>
        /// Returns paginated customer list OpenAPI-CustomerList
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum registrace od (optional)</param>
        /// <param name="createdTo">Datum registrace do (optional)</param>
        /// <param name="newsletterRegistered">Registrován k odběru novinek (optional)</param>
        /// <param name="disabled">Zákazník byl zakázán (optional)</param>
        /// <param name="consentGiven">Povinné souhlasy byly udělány (optional)</param>
        /// <param name="itemsOnPage">Položek na stránku (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns><see cref="CustomerListResponse"/></returns>
        public CustomerListResponse OpenApiCustomerList(DateTime? createdFrom = default, DateTime? createdTo = default, bool? newsletterRegistered = default, bool? disabled = default, bool? consentGiven = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0)
        {
            // Every filter is passed straight through. A null filter results in no query parameter
            // at all.
            Alvilia.Komunikace.Core.Client.ApiResponse<CustomerListResponse> localVarResponse = OpenApiCustomerListWithHttpInfo(createdFrom, createdTo, newsletterRegistered, disabled, consentGiven, itemsOnPage, page);
            // The page payload only; paging is driven by the page and itemsOnPage arguments.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns paginated customer list OpenAPI-CustomerList
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum registrace od (optional)</param>
        /// <param name="createdTo">Datum registrace do (optional)</param>
        /// <param name="newsletterRegistered">Registrován k odběru novinek (optional)</param>
        /// <param name="disabled">Zákazník byl zakázán (optional)</param>
        /// <param name="consentGiven">Povinné souhlasy byly udělány (optional)</param>
        /// <param name="itemsOnPage">Položek na stránku (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CustomerListResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<CustomerListResponse> OpenApiCustomerListWithHttpInfo(DateTime? createdFrom = default, DateTime? createdTo = default, bool? newsletterRegistered = default, bool? disabled = default, bool? consentGiven = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0)
        {
            // New options per call, so filters from one call never carry into the next.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No request body on this GET, hence no content types.
            String[] _contentTypes = new String[] {
            };

            // to determine the Content-Type header
            String localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Added only when a content type was selected.
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // to determine the Accept header
            String[] _accepts = new String[] {
                    "application/json"
                };
            String localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON is the only accepted response format.
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Each filter is added only when it has a value. A null bool means "do not filter",
            // while false is sent and filters for the false case.
            if (createdFrom != null)
            {
                // The empty collection-format argument applies to single values like this one. The
                // key name must match what the service expects, since it is sent as written.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            }
            if (createdTo != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            }
            // Nullable bools keep three states apart: null sends nothing, while true and false
            // each send a parameter.
            if (newsletterRegistered != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "newsletterRegistered", newsletterRegistered));
            }
            if (disabled != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            }
            if (consentGiven != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "consentGiven", consentGiven));
            }
            // The value is sent as given with no range check here. Zero or negative values reach
            // the service unchanged.
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            // Page is also unchecked. Leaving it null leaves the choice of page to the service.
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }
            // Operation name for the list call; keep it in step with the method name.
            localVarRequestOptions.Operation = "CustomerApi.OpenApiCustomerList";
            // Carries the operationIndex argument, defaulting to 0.
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyAuth) required

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The configured key and prefix go into Authorization. With no key set the request
                // is sent unauthenticated.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request


            var localVarResponse = this.Client.Get<CustomerListResponse>("/openapi/customer/list", localVarRequestOptions, this.Configuration);
            // The getter may throw for a multicast factory before the response is looked at.
            if (ExceptionFactory != null)
            {
                // The short operation name and the full response are passed to the factory to
                // decide on an exception.
                Exception exception = ExceptionFactory("OpenApiCustomerList", localVarResponse);
                // A null result means the response is treated as success and returned.
                if (exception != null) throw exception;
            }

            // Full response with status and headers.
            return localVarResponse;
        }

        /// <summary>
        /// Returns paginated customer list OpenAPI-CustomerList
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum registrace od (optional)</param>
        /// <param name="createdTo">Datum registrace do (optional)</param>
        /// <param name="newsletterRegistered">Registrován k odběru novinek (optional)</param>
        /// <param name="disabled">Zákazník byl zakázán (optional)</param>
        /// <param name="consentGiven">Povinné souhlasy byly udělány (optional)</param>
        /// <param name="itemsOnPage">Položek na stránku (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CustomerListResponse</returns>
        public async System.Threading.Tasks.Task<CustomerListResponse> OpenApiCustomerListAsync(DateTime? createdFrom = default, DateTime? createdTo = default, bool? newsletterRegistered = default, bool? disabled = default, bool? consentGiven = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // Passes operationIndex and cancellationToken through. ConfigureAwait(false) keeps the
            // continuation off the caller's context.
            Alvilia.Komunikace.Core.Client.ApiResponse<CustomerListResponse> localVarResponse = await OpenApiCustomerListWithHttpInfoAsync(createdFrom, createdTo, newsletterRegistered, disabled, consentGiven, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            // The list payload only.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Returns paginated customer list OpenAPI-CustomerList
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.FastCentrik.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Datum registrace od (optional)</param>
        /// <param name="createdTo">Datum registrace do (optional)</param>
        /// <param name="newsletterRegistered">Registrován k odběru novinek (optional)</param>
        /// <param name="disabled">Zákazník byl zakázán (optional)</param>
        /// <param name="consentGiven">Povinné souhlasy byly udělány (optional)</param>
        /// <param name="itemsOnPage">Položek na stránku (optional)</param>
        /// <param name="page">Číslo stránky (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CustomerListResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<CustomerListResponse>> OpenApiCustomerListWithHttpInfoAsync(DateTime? createdFrom = default, DateTime? createdTo = default, bool? newsletterRegistered = default, bool? disabled = default, bool? consentGiven = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // Must mirror the synchronous list method: same filters, same names, same auth.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            String[] _contentTypes = new String[] {
            };

            // to determine the Content-Type header
            String localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Content-Type only when selected.
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // to determine the Accept header
            String[] _accepts = new String[] {
                    "application/json"
                };
            String localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept only when selected.
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Only filters that have a value are sent, exactly as in the synchronous version.
            if (createdFrom != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            }
            if (createdTo != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            }
            if (newsletterRegistered != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "newsletterRegistered", newsletterRegistered));
            }
            if (disabled != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            }
            if (consentGiven != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "consentGiven", consentGiven));
            }
            // Paging values are forwarded unchecked.
            if (itemsOnPage != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }
            // Shares its operation name with the synchronous list call.
            localVarRequestOptions.Operation = "CustomerApi.OpenApiCustomerList";
            // The operationIndex argument is recorded as given.
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyAuth) required

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The header is omitted when the key is empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.GetAsync<CustomerListResponse>("/openapi/customer/list", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs after the awaited call completes; a cancellation surfaces from GetAsync
            // instead.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCustomerList", localVarResponse);
                if (exception != null) throw exception;
            }

            // Returned when the factory yields no exception.
            return localVarResponse;
        }

    }
}
