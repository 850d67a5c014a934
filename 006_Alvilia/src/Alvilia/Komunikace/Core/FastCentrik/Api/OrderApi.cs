/*
 * Wraps the order endpoints of a remote HTTP API in typed C# calls, each in four shapes: a
 * synchronous and an asynchronous method that return only the deserialized body, each delegating
 * to a WithHttpInfo twin that returns the full ApiResponse. Every WithHttpInfo method takes the
 * same path: reject a null required argument with an ApiException carrying 400, fill a fresh
 * RequestOptions with headers, path or query values and body, add Authorization when a key is
 * configured, send through Client or AsynchronousClient, then pass the response to
 * ExceptionFactory. Configuration, both clients and the factory are shared by all calls on an
 * instance, and every constructor sets them before any request method can run.
 */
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
    public class OrderApi : IOrderApi, IOrderApiSync, Alvilia.Komunikace.Core.Client.IApiAccessor, IOrderApiAsync
    {
        /// <summary>
        /// Starts as a single delegate that returns null for any operation name and response,
        /// meaning no exception is raised. Each constructor below overwrites it with
        /// Configuration.DefaultExceptionFactory, and callers can replace it later through the
        /// ExceptionFactory property.
        /// </summary>
        private Alvilia.Komunikace.Core.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderApi"/> class
        /// using Configuration.default and ApiClient
        /// </summary>
        /// <returns></returns>
        public OrderApi() : this((string) null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderApi"/> class
        /// using Configuration.default and ApiClient
        /// </summary>
        /// <returns></returns>
        public OrderApi(String basePath)
        {
            // Combines the process-wide GlobalConfiguration.Instance with a new Configuration that
            // sets only BasePath. With the parameterless constructor basePath is null, and how
            // MergeConfigurations resolves that null is decided there, not here.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath }
            );
            // The synchronous client takes the merged BasePath rather than the raw argument, so it
            // and GetBasePath start from the same value.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            // A second, separate ApiClient serves the async methods. Both are built from the same
            // BasePath but are distinct objects, so later assigning Client leaves
            // AsynchronousClient unchanged and the reverse.
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            // Replaces the null-returning delegate from the field initializer, so responses from
            // every request method are handed to the default mapping from response to exception.
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderApi"/> class
        /// </summary>
        /// <returns></returns>
        public OrderApi(Alvilia.Komunikace.Core.Client.Configuration configuration)
        {
            // Null is rejected up front because the merge below and every later request read this
            // configuration; the exception names the parameter.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration goes through the same merge with
            // GlobalConfiguration.Instance as in the basePath constructor, so this constructor and
            // that one differ only in how much the caller can set before the merge.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                configuration
            );
            // Client and AsynchronousClient are built exactly as in the basePath constructor, from
            // the BasePath of the merged configuration, not from the argument directly.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            // Same default factory as the other constructors, so all three start with identical
            // error handling.
            ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public OrderApi(Alvilia.Komunikace.Core.Client.ISynchronousClient client, Alvilia.Komunikace.Core.Client.IAsynchronousClient asyncClient, Alvilia.Komunikace.Core.Client.IReadableConfiguration configuration)
        {
            // All three dependencies are required. Unlike the other constructors, no
            // MergeConfigurations call happens here, so the request methods see only what the
            // given configuration reports.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The given clients are used as they are; one object implementing both interfaces may
            // be passed as both client and asyncClient.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            // Stored without merging, so GetBasePath and every Authorization lookup read this
            // object alone.
            this.Configuration = configuration;
            // Even with caller-supplied clients, error mapping still starts from the default
            // factory and can be replaced afterwards.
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
            // Reads through the current Configuration property, so after the three-argument
            // constructor it is the caller's own value, and after assigning a new Configuration it
            // follows that object.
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
            // Request methods read this property twice per call, once for the null test and once
            // to invoke it, and each read repeats the multicast check below.
            get
            {
                // An invocation list longer than one means several delegates were combined with
                // +=. Only one exception can be thrown per response, so a combined delegate is
                // refused instead of choosing one of its results.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    // Request methods read this property only after the HTTP call returns, so a
                    // multicast factory shows up as this InvalidOperationException once a response
                    // has already been received.
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                // A null factory is returned as is; callers test for null before invoking it.
                return _exceptionFactory;
            }
            // The setter accepts anything, including null and multicast delegates. Null makes the
            // request methods skip the exception step and return every response unchanged; a
            // multicast value is refused only when the getter is next read.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Creates a new order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="request"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfOrder</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder OpenApiOrderCreate(Alvilia.Komunikace.Core.FastCentrik.Model.CreateOrderRequest request, int operationIndex = 0)
        {
            // Validation, header setup, the HTTP call and error mapping all happen in
            // OpenApiOrderCreateWithHttpInfo; this method adds nothing of its own.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder> localVarResponse = OpenApiOrderCreateWithHttpInfo(request, operationIndex);
            // Only the body is returned; the status code and headers held by the ApiResponse are
            // dropped. A null request or an exception from the factory propagates to the caller
            // unchanged.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Creates a new order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="request"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfOrder</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder> OpenApiOrderCreateWithHttpInfo(Alvilia.Komunikace.Core.FastCentrik.Model.CreateOrderRequest request, int operationIndex = 0)
        {
            // verify the required parameter 'request' is set
            if (request == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'request' when calling OrderApi->OpenApiOrderCreate");

            // A fresh RequestOptions per call keeps headers, parameters and body from one request
            // out of the next, since the client instances are shared.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Candidate encodings for the order body. SelectHeaderContentType chooses the
            // Content-Type from this list, so the order of entries matters to that choice.
            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };
            // Only JSON is requested back, the single form this method expects to deserialize into
            // OkResponseOfOrder.
            string[] _accepts = new string[] {
                "application/json"
            };

            // The Content-Type header is added only when a type is selected; a null result leaves
            // that header off the request options.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is likewise added only for a non-null selection from the single-entry list
            // above.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The request object becomes the body; how it is encoded depends on the client and on
            // the Content-Type picked above.
            localVarRequestOptions.Data = request;

            // The operation name and index travel with the options to the client. The name is that
            // of the public method, OpenApiOrderCreate, not of this WithHttpInfo variant.
            localVarRequestOptions.Operation = "OrderApi.OpenApiOrderCreate";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // GetApiKeyWithPrefix is called twice, once for the emptiness test and once for
                // the value. With no key configured, or an empty one, the request goes out without
                // an Authorization header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder>("/openapi/order", localVarRequestOptions, this.Configuration);

            // With a null factory no mapping happens, and a response the server rejected is
            // returned to the caller like a successful one.
            if (ExceptionFactory != null)
            {
                // The factory gets the public operation name and the raw response. A non-null
                // result is thrown from here; a null result lets the response pass through.
                Exception _exception = ExceptionFactory("OpenApiOrderCreate", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full ApiResponse lets callers see the status and headers that OpenApiOrderCreate
            // discards.
            return localVarResponse;
        }

        /// <summary>
        /// Creates a new order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="request"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfOrder</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder> OpenApiOrderCreateAsync(Alvilia.Komunikace.Core.FastCentrik.Model.CreateOrderRequest request, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Awaits the WithHttpInfo variant with ConfigureAwait(false), so the continuation does
            // not resume on the caller's synchronization context, and cancellationToken is passed
            // down to the HTTP call.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder> localVarResponse = await OpenApiOrderCreateWithHttpInfoAsync(request, operationIndex, cancellationToken).ConfigureAwait(false);
            // As in the synchronous form, only the body is returned and exceptions from the inner
            // call propagate.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Creates a new order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="request"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfOrder)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder>> OpenApiOrderCreateWithHttpInfoAsync(Alvilia.Komunikace.Core.FastCentrik.Model.CreateOrderRequest request, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'request' is set
            if (request == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'request' when calling OrderApi->OpenApiOrderCreate");

            // The request is built the same way as in the synchronous create. Only the client used
            // and the cancellation token differ.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Same five candidate body encodings as the synchronous create, so both paths
            // negotiate the same Content-Type.
            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };
            // JSON is the only accepted response type here as well.
            string[] _accepts = new string[] {
                "application/json"
            };


            // A null selection leaves the Content-Type header off, exactly as in the synchronous
            // path.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is set only when a value was selected.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The CreateOrderRequest is the body of the POST.
            localVarRequestOptions.Data = request;

            // Same operation name as the synchronous create, so the client and the factory see
            // both paths as one operation.
            localVarRequestOptions.Operation = "OrderApi.OpenApiOrderCreate";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The header is added only for a non-empty prefixed key; the lookup runs twice, as
                // in the synchronous form.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PostAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder>("/openapi/order", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory check runs only after the awaited request completes; a cancelled request
            // throws before reaching it.
            if (ExceptionFactory != null)
            {
                // A non-null exception from the factory is thrown inside the task, so callers see
                // it when they await.
                Exception _exception = ExceptionFactory("OpenApiOrderCreate", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The task completes with the full ApiResponse when the factory raised nothing.
            return localVarResponse;
        }

        /// <summary>
        /// Gets order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfOrder</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder OpenApiOrderGet(string orderNumber, int operationIndex = 0)
        {
            // orderNumber is validated and placed in the URL by OpenApiOrderGetWithHttpInfo; this
            // method only unwraps the result.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder> localVarResponse = OpenApiOrderGetWithHttpInfo(orderNumber, operationIndex);
            // Returns just the deserialized order; status and headers are discarded.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfOrder</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder> OpenApiOrderGetWithHttpInfo(string orderNumber, int operationIndex = 0)
        {
            // verify the required parameter 'orderNumber' is set
            if (orderNumber == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'orderNumber' when calling OrderApi->OpenApiOrderGet");

            // Reached only for a non-null orderNumber. An empty string passes the null check and
            // is placed in the path as is.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Empty list: this GET sends no body, so there is no content type to offer, and the
            // header is added below only if the selection still returns something.
            string[] _contentTypes = new string[] {
            };
            // JSON is the only response type requested.
            string[] _accepts = new string[] {
                "application/json"
            };

            // With the empty list above, whether a Content-Type header is added depends only on
            // what SelectHeaderContentType returns for no candidates.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is added when the single JSON entry is selected.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key orderNumber matches the {orderNumber} placeholder in the path template
            // passed to Get below; the client fills the placeholder from this entry. For
            // orderNumber "1001" the value string comes from ParameterToString.
            localVarRequestOptions.PathParameters.Add("orderNumber", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(orderNumber)); // path parameter

            // The public operation name is recorded, not the WithHttpInfo name, matching the name
            // given to the factory below.
            localVarRequestOptions.Operation = "OrderApi.OpenApiOrderGet";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Same conditional Authorization header as every other operation in this class.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder>("/openapi/order/{orderNumber}", localVarRequestOptions, this.Configuration);

            // Without a factory, a failed lookup, for example an unknown order number, is returned
            // as a response rather than thrown.
            if (ExceptionFactory != null)
            {
                // The factory is asked with the name OpenApiOrderGet; a non-null exception it
                // returns is thrown here.
                Exception _exception = ExceptionFactory("OpenApiOrderGet", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Callers needing the status code or headers of the lookup use this method instead of
            // OpenApiOrderGet.
            return localVarResponse;
        }

        /// <summary>
        /// Gets order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfOrder</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder> OpenApiOrderGetAsync(string orderNumber, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Unwraps the awaited WithHttpInfo result; ConfigureAwait(false) avoids resuming on
            // the caller's context, and the token reaches the HTTP call.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder> localVarResponse = await OpenApiOrderGetWithHttpInfoAsync(orderNumber, operationIndex, cancellationToken).ConfigureAwait(false);
            // Only the body is returned; failures surface as exceptions when the task is awaited.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfOrder)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder>> OpenApiOrderGetWithHttpInfoAsync(string orderNumber, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'orderNumber' is set
            if (orderNumber == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'orderNumber' when calling OrderApi->OpenApiOrderGet");

            // The null check above runs before this point, so an async call with a null
            // orderNumber faults without any request being built.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No body on this GET, hence no candidate content types.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };


            // The same conditional Content-Type handling as the synchronous Get.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Fills the {orderNumber} placeholder of the path template, exactly as the synchronous
            // Get does.
            localVarRequestOptions.PathParameters.Add("orderNumber", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(orderNumber)); // path parameter

            // Shares its operation name with the synchronous Get.
            localVarRequestOptions.Operation = "OrderApi.OpenApiOrderGet";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The prefixed key is looked up twice, and only a non-empty value is sent.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder>("/openapi/order/{orderNumber}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Error mapping runs after the awaited GET has completed.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiOrderGet", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The task yields the full ApiResponse when the factory raised nothing.
            return localVarResponse;
        }

        /// <summary>
        /// Gets list of order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"></param>
        /// <param name="createdTo"></param>
        /// <param name="paid"></param>
        /// <param name="orderNumber"></param>
        /// <param name="email"></param>
        /// <param name="phone"></param>
        /// <param name="statusCode"></param>
        /// <param name="sortBy"></param>
        /// <param name="sortDescending"></param>
        /// <param name="lastChangeFrom"></param>
        /// <param name="lastChangeTo"></param>
        /// <param name="itemsOnPage"></param>
        /// <param name="page"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OrderListResponse</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OrderListResponse OpenApiOrderList(DateTime? createdFrom = null, DateTime? createdTo = null, bool? paid = null, string orderNumber = null, string email = null, string phone = null, string statusCode = null, string sortBy = null, bool? sortDescending = null, DateTime? lastChangeFrom = null, DateTime? lastChangeTo = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0)
        {
            // Passes all thirteen filters plus operationIndex, in order, to
            // OpenApiOrderListWithHttpInfo; named arguments at call sites protect against mixing
            // the many optional parameters of the same type.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OrderListResponse> localVarResponse = OpenApiOrderListWithHttpInfo(createdFrom, createdTo, paid, orderNumber, email, phone, statusCode, sortBy, sortDescending, lastChangeFrom, lastChangeTo, itemsOnPage, page, operationIndex);
            // Returns only the OrderListResponse body.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets list of order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"></param>
        /// <param name="createdTo"></param>
        /// <param name="paid"></param>
        /// <param name="orderNumber"></param>
        /// <param name="email"></param>
        /// <param name="phone"></param>
        /// <param name="statusCode"></param>
        /// <param name="sortBy"></param>
        /// <param name="sortDescending"></param>
        /// <param name="lastChangeFrom"></param>
        /// <param name="lastChangeTo"></param>
        /// <param name="itemsOnPage"></param>
        /// <param name="page"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OrderListResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OrderListResponse> OpenApiOrderListWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? paid = null, string orderNumber = null, string email = null, string phone = null, string statusCode = null, string sortBy = null, bool? sortDescending = null, DateTime? lastChangeFrom = null, DateTime? lastChangeTo = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0)
        {
            // No required-argument checks: every filter is optional, so a call with no arguments
            // requests /openapi/order/list with an empty query.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // A GET listing with no body, so no content types are offered.
            string[] _contentTypes = new string[] {
            };
            // Only JSON responses are requested.
            string[] _accepts = new string[] {
                "application/json"
            };

            // Content-Type is added only if a value comes back from an empty candidate list.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is set from the single JSON entry when selected.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Each filter is added only when non-null, so an omitted argument leaves its key out
            // of the query instead of sending an empty value. For example paid: true with page: 2
            // adds exactly two entries, paid and page, and every other key is absent.
            if (createdFrom != null)
            {
                // ParameterToMultiMap turns the value into the entries for the createdFrom key,
                // and the text form of the DateTime is decided there.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            }
            if (createdTo != null)
            {
                // createdTo is sent independently of createdFrom; no check here that it is not
                // earlier than createdFrom.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            }
            if (paid != null)
            {
                // A nullable bool lets three states through: null sends no paid key, while true
                // and false both send it.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "paid", paid));
            }
            if (orderNumber != null)
            {
                // Here orderNumber is a query filter, unlike OpenApiOrderGet, which puts it in the
                // path.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "orderNumber", orderNumber));
            }
            if (email != null)
            {
                // email goes through the same conversion as the other filters, with nothing
                // checked or changed here.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "email", email));
            }
            if (phone != null)
            {
                // phone is passed along as given.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "phone", phone));
            }
            if (statusCode != null)
            {
                // statusCode is sent as given; no check here against known codes.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "statusCode", statusCode));
            }
            if (sortBy != null)
            {
                // sortBy is a free string passed to the server as given.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "sortBy", sortBy));
            }
            if (sortDescending != null)
            {
                // sortDescending is sent only when set, so null leaves the sort direction to the
                // server.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "sortDescending", sortDescending));
            }
            if (lastChangeFrom != null)
            {
                // lastChangeFrom and lastChangeTo filter on change time, separately from the
                // created range above, and both ranges can be sent together.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "lastChangeFrom", lastChangeFrom));
            }
            if (lastChangeTo != null)
            {
                // As with createdTo, no ordering against lastChangeFrom is checked.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "lastChangeTo", lastChangeTo));
            }
            if (itemsOnPage != null)
            {
                // No range check on itemsOnPage here; zero or negative values are sent as given.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                // page is likewise passed as given, with no lower bound enforced here.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }

            // The name recorded for the client and later for the factory is OpenApiOrderList.
            localVarRequestOptions.Operation = "OrderApi.OpenApiOrderList";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The list is requested with Authorization only when a non-empty prefixed key
                // exists.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.FastCentrik.Model.OrderListResponse>("/openapi/order/list", localVarRequestOptions, this.Configuration);

            // The factory is consulted only after the list response has come back.
            if (ExceptionFactory != null)
            {
                // A non-null exception from the factory for OpenApiOrderList is thrown here,
                // before the caller sees the list.
                Exception _exception = ExceptionFactory("OpenApiOrderList", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full ApiResponse gives access to status and headers alongside the list body.
            return localVarResponse;
        }

        /// <summary>
        /// Gets list of order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"></param>
        /// <param name="createdTo"></param>
        /// <param name="paid"></param>
        /// <param name="orderNumber"></param>
        /// <param name="email"></param>
        /// <param name="phone"></param>
        /// <param name="statusCode"></param>
        /// <param name="sortBy"></param>
        /// <param name="sortDescending"></param>
        /// <param name="lastChangeFrom"></param>
        /// <param name="lastChangeTo"></param>
        /// <param name="itemsOnPage"></param>
        /// <param name="page"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OrderListResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OrderListResponse> OpenApiOrderListAsync(DateTime? createdFrom = null, DateTime? createdTo = null, bool? paid = null, string orderNumber = null, string email = null, string phone = null, string statusCode = null, string sortBy = null, bool? sortDescending = null, DateTime? lastChangeFrom = null, DateTime? lastChangeTo = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Forwards every filter, operationIndex and the token, in order, to
            // OpenApiOrderListWithHttpInfoAsync, without resuming on the caller's context.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OrderListResponse> localVarResponse = await OpenApiOrderListWithHttpInfoAsync(createdFrom, createdTo, paid, orderNumber, email, phone, statusCode, sortBy, sortDescending, lastChangeFrom, lastChangeTo, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            // Returns only the list body once the awaited call succeeds.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets list of order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"></param>
        /// <param name="createdTo"></param>
        /// <param name="paid"></param>
        /// <param name="orderNumber"></param>
        /// <param name="email"></param>
        /// <param name="phone"></param>
        /// <param name="statusCode"></param>
        /// <param name="sortBy"></param>
        /// <param name="sortDescending"></param>
        /// <param name="lastChangeFrom"></param>
        /// <param name="lastChangeTo"></param>
        /// <param name="itemsOnPage"></param>
        /// <param name="page"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OrderListResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OrderListResponse>> OpenApiOrderListWithHttpInfoAsync(DateTime? createdFrom = null, DateTime? createdTo = null, bool? paid = null, string orderNumber = null, string email = null, string phone = null, string statusCode = null, string sortBy = null, bool? sortDescending = null, DateTime? lastChangeFrom = null, DateTime? lastChangeTo = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // As in the synchronous listing, nothing is required, so no validation precedes
            // building the options.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No request body, hence an empty content-type list.
            string[] _contentTypes = new string[] {
            };
            // JSON is the only accepted response type.
            string[] _accepts = new string[] {
                "application/json"
            };


            // Content-Type handling is identical to the synchronous listing.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is set when the JSON entry is selected.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Filters are added one by one and only when non-null, so the async query string
            // matches the synchronous one for the same arguments.
            if (createdFrom != null)
            {
                // The DateTime is converted to its query form by ParameterToMultiMap, as in the
                // synchronous path.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            }
            if (createdTo != null)
            {
                // createdTo is sent without comparing it to createdFrom.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            }
            if (paid != null)
            {
                // Only a non-null paid value adds the key.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "paid", paid));
            }
            // orderNumber filters the list through the query here, not the path.
            if (orderNumber != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "orderNumber", orderNumber));
            }
            // email is sent as given.
            if (email != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "email", email));
            }
            // phone is sent as given.
            if (phone != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "phone", phone));
            }
            // statusCode is sent as given.
            if (statusCode != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "statusCode", statusCode));
            }
            // sortBy and sortDescending are independent; either may be sent without the other.
            if (sortBy != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "sortBy", sortBy));
            }
            if (sortDescending != null)
            {
                // Only a non-null sortDescending adds the key.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "sortDescending", sortDescending));
            }
            if (lastChangeFrom != null)
            {
                // The change-time range is separate from the created range.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "lastChangeFrom", lastChangeFrom));
            }
            if (lastChangeTo != null)
            {
                // No ordering check between the two change-time bounds.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "lastChangeTo", lastChangeTo));
            }
            if (itemsOnPage != null)
            {
                // itemsOnPage is not range-checked before sending.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                // page is sent as given when present.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }

            // Shares its operation name with the synchronous listing.
            localVarRequestOptions.Operation = "OrderApi.OpenApiOrderList";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The same conditional Authorization header as every other operation.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OrderListResponse>("/openapi/order/list", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Error mapping runs after the awaited GET completes.
            if (ExceptionFactory != null)
            {
                // A non-null exception from the factory is thrown into the task.
                Exception _exception = ExceptionFactory("OpenApiOrderList", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The task completes with the full list response.
            return localVarResponse;
        }

        /// <summary>
        /// Save the order status
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber"></param>
        /// <param name="dto"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfOrderStatus</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrderStatus OpenApiOrderSaveOrderStatus(string orderNumber, Alvilia.Komunikace.Core.FastCentrik.Model.SetOrderStatus dto, int operationIndex = 0)
        {
            // Both arguments are checked and placed in the request by
            // OpenApiOrderSaveOrderStatusWithHttpInfo; this wrapper only unwraps the result.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrderStatus> localVarResponse = OpenApiOrderSaveOrderStatusWithHttpInfo(orderNumber, dto, operationIndex);
            // Returns only the OkResponseOfOrderStatus body.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Save the order status
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber"></param>
        /// <param name="dto"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfOrderStatus</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrderStatus> OpenApiOrderSaveOrderStatusWithHttpInfo(string orderNumber, Alvilia.Komunikace.Core.FastCentrik.Model.SetOrderStatus dto, int operationIndex = 0)
        {
            // verify the required parameter 'orderNumber' is set
            if (orderNumber == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'orderNumber' when calling OrderApi->OpenApiOrderSaveOrderStatus");
            // verify the required parameter 'dto' is set
            if (dto == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'dto' when calling OrderApi->OpenApiOrderSaveOrderStatus");

            // Reached only when both arguments are non-null. orderNumber is checked first, so when
            // both are null the exception names orderNumber.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // This POST carries a SetOrderStatus body, so the same five candidate encodings as
            // create and update are offered.
            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };
            // Only JSON is requested back.
            string[] _accepts = new string[] {
                "application/json"
            };

            // Content-Type is added when a type is selected from the list above.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is added when the single JSON entry is selected.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Fills the {orderNumber} placeholder in /openapi/order/{orderNumber}/status, the same
            // path OpenApiOrderStatus reads with GET.
            localVarRequestOptions.PathParameters.Add("orderNumber", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(orderNumber)); // path parameter
            // The status payload is the body; the order it applies to comes from the path, not the
            // body.
            localVarRequestOptions.Data = dto;

            // The name passed on, and later to the factory, is OpenApiOrderSaveOrderStatus.
            localVarRequestOptions.Operation = "OrderApi.OpenApiOrderSaveOrderStatus";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Sent only when a non-empty prefixed key is configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrderStatus>("/openapi/order/{orderNumber}/status", localVarRequestOptions, this.Configuration);

            // A null factory returns the status response without any error mapping.
            if (ExceptionFactory != null)
            {
                // The factory decides from the response whether this status change becomes an
                // exception.
                Exception _exception = ExceptionFactory("OpenApiOrderSaveOrderStatus", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response lets callers check the status code of the change as well as the
            // body.
            return localVarResponse;
        }

        /// <summary>
        /// Save the order status
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber"></param>
        /// <param name="dto"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfOrderStatus</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrderStatus> OpenApiOrderSaveOrderStatusAsync(string orderNumber, Alvilia.Komunikace.Core.FastCentrik.Model.SetOrderStatus dto, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Awaits the WithHttpInfo variant without resuming on the caller's context; the token
            // cancels the POST.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrderStatus> localVarResponse = await OpenApiOrderSaveOrderStatusWithHttpInfoAsync(orderNumber, dto, operationIndex, cancellationToken).ConfigureAwait(false);
            // Only the body is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Save the order status
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber"></param>
        /// <param name="dto"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfOrderStatus)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrderStatus>> OpenApiOrderSaveOrderStatusWithHttpInfoAsync(string orderNumber, Alvilia.Komunikace.Core.FastCentrik.Model.SetOrderStatus dto, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'orderNumber' is set
            if (orderNumber == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'orderNumber' when calling OrderApi->OpenApiOrderSaveOrderStatus");
            // verify the required parameter 'dto' is set
            if (dto == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'dto' when calling OrderApi->OpenApiOrderSaveOrderStatus");

            // Both null checks above run before this, with orderNumber tested first.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Same candidate body encodings as the synchronous save.
            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };
            // JSON is the only accepted response type.
            string[] _accepts = new string[] {
                "application/json"
            };


            // Content-Type is added only for a non-null selection.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is set from the JSON entry when selected.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Fills the order number in the status path, as in the synchronous save.
            localVarRequestOptions.PathParameters.Add("orderNumber", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(orderNumber)); // path parameter
            // The SetOrderStatus object is the POST body.
            localVarRequestOptions.Data = dto;

            // Shares its operation name with the synchronous save.
            localVarRequestOptions.Operation = "OrderApi.OpenApiOrderSaveOrderStatus";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Authorization is sent only for a non-empty prefixed key.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PostAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrderStatus>("/openapi/order/{orderNumber}/status", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Error mapping follows the awaited POST.
            if (ExceptionFactory != null)
            {
                // A non-null exception from the factory faults the task.
                Exception _exception = ExceptionFactory("OpenApiOrderSaveOrderStatus", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The task yields the full status response.
            return localVarResponse;
        }

        /// <summary>
        /// Gets status of order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OrderStatuses</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OrderStatuses OpenApiOrderStatus(string orderNumber, int operationIndex = 0)
        {
            // Validation and the GET happen in OpenApiOrderStatusWithHttpInfo; this wrapper
            // returns only the OrderStatuses body.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OrderStatuses> localVarResponse = OpenApiOrderStatusWithHttpInfo(orderNumber, operationIndex);
            // Status code and headers are discarded.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets status of order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OrderStatuses</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OrderStatuses> OpenApiOrderStatusWithHttpInfo(string orderNumber, int operationIndex = 0)
        {
            // verify the required parameter 'orderNumber' is set
            if (orderNumber == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'orderNumber' when calling OrderApi->OpenApiOrderStatus");

            // Only a non-null orderNumber reaches this point; an empty string is not rejected.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // A GET with no body, so no content types are offered.
            string[] _contentTypes = new string[] {
            };
            // Only JSON is requested back.
            string[] _accepts = new string[] {
                "application/json"
            };

            // Content-Type is added only if a value is selected from the empty list.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is set from the single JSON entry when selected.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Uses the same status path as OpenApiOrderSaveOrderStatus; the HTTP verb, GET here
            // and POST there, tells the two apart.
            localVarRequestOptions.PathParameters.Add("orderNumber", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(orderNumber)); // path parameter

            // The name passed on, and later to the factory, is OpenApiOrderStatus.
            localVarRequestOptions.Operation = "OrderApi.OpenApiOrderStatus";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The header is sent only for a non-empty prefixed key.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.FastCentrik.Model.OrderStatuses>("/openapi/order/{orderNumber}/status", localVarRequestOptions, this.Configuration);

            // Without a factory, a failed status lookup is returned rather than thrown.
            if (ExceptionFactory != null)
            {
                // The factory maps the response for OpenApiOrderStatus; a non-null result is
                // thrown.
                Exception _exception = ExceptionFactory("OpenApiOrderStatus", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Callers wanting status code or headers of the lookup use this method.
            return localVarResponse;
        }

        /// <summary>
        /// Gets status of order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OrderStatuses</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OrderStatuses> OpenApiOrderStatusAsync(string orderNumber, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Unwraps the awaited WithHttpInfo call without resuming on the caller's context; the
            // token cancels the GET.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OrderStatuses> localVarResponse = await OpenApiOrderStatusWithHttpInfoAsync(orderNumber, operationIndex, cancellationToken).ConfigureAwait(false);
            // Returns only the OrderStatuses body.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets status of order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="orderNumber"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OrderStatuses)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OrderStatuses>> OpenApiOrderStatusWithHttpInfoAsync(string orderNumber, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'orderNumber' is set
            if (orderNumber == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'orderNumber' when calling OrderApi->OpenApiOrderStatus");

            // The null check above runs first, so no request is built for a null orderNumber.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No body on this GET.
            string[] _contentTypes = new string[] {
            };
            // JSON is the only accepted response type.
            string[] _accepts = new string[] {
                "application/json"
            };


            // Same conditional Content-Type handling as the synchronous status lookup.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is set when the JSON entry is selected.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Fills the {orderNumber} placeholder of the status path.
            localVarRequestOptions.PathParameters.Add("orderNumber", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(orderNumber)); // path parameter

            // Shares its operation name with the synchronous lookup.
            localVarRequestOptions.Operation = "OrderApi.OpenApiOrderStatus";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Authorization is added only when a non-empty key exists.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OrderStatuses>("/openapi/order/{orderNumber}/status", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory runs after the awaited GET completes.
            if (ExceptionFactory != null)
            {
                // A non-null exception is thrown into the task.
                Exception _exception = ExceptionFactory("OpenApiOrderStatus", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The task completes with the full response.
            return localVarResponse;
        }

        /// <summary>
        /// Gets list of order statuses
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"></param>
        /// <param name="createdTo"></param>
        /// <param name="paid"></param>
        /// <param name="orderNumber"></param>
        /// <param name="email"></param>
        /// <param name="phone"></param>
        /// <param name="statusCode"></param>
        /// <param name="sortBy"></param>
        /// <param name="sortDescending"></param>
        /// <param name="lastChangeFrom"></param>
        /// <param name="lastChangeTo"></param>
        /// <param name="itemsOnPage"></param>
        /// <param name="page"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OrderStatusesResponse</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OrderStatusesResponse OpenApiOrderStatuses(DateTime? createdFrom = null, DateTime? createdTo = null, bool? paid = null, string orderNumber = null, string email = null, string phone = null, string statusCode = null, string sortBy = null, bool? sortDescending = null, DateTime? lastChangeFrom = null, DateTime? lastChangeTo = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0)
        {
            // Takes the same thirteen filters as OpenApiOrderList but asks a different endpoint
            // and returns an OrderStatusesResponse; arguments are forwarded in order.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OrderStatusesResponse> localVarResponse = OpenApiOrderStatusesWithHttpInfo(createdFrom, createdTo, paid, orderNumber, email, phone, statusCode, sortBy, sortDescending, lastChangeFrom, lastChangeTo, itemsOnPage, page, operationIndex);
            // Only the body of the statuses listing is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets list of order statuses
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"></param>
        /// <param name="createdTo"></param>
        /// <param name="paid"></param>
        /// <param name="orderNumber"></param>
        /// <param name="email"></param>
        /// <param name="phone"></param>
        /// <param name="statusCode"></param>
        /// <param name="sortBy"></param>
        /// <param name="sortDescending"></param>
        /// <param name="lastChangeFrom"></param>
        /// <param name="lastChangeTo"></param>
        /// <param name="itemsOnPage"></param>
        /// <param name="page"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OrderStatusesResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OrderStatusesResponse> OpenApiOrderStatusesWithHttpInfo(DateTime? createdFrom = null, DateTime? createdTo = null, bool? paid = null, string orderNumber = null, string email = null, string phone = null, string statusCode = null, string sortBy = null, bool? sortDescending = null, DateTime? lastChangeFrom = null, DateTime? lastChangeTo = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0)
        {
            // Nothing is required, so an argument-free call requests /openapi/order/statuses with
            // an empty query.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No body, hence no candidate content types.
            string[] _contentTypes = new string[] {
            };
            // Only JSON responses are requested.
            string[] _accepts = new string[] {
                "application/json"
            };

            // Content-Type is added only if a value comes back from the empty list.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is set from the JSON entry when selected.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // As in the order listing, each filter is added only when non-null. For example
            // createdFrom alone yields a single query entry and nothing else.
            if (createdFrom != null)
            {
                // The DateTime's query form is produced by ParameterToMultiMap.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            }
            if (createdTo != null)
            {
                // createdTo is not compared with createdFrom here.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            }
            if (paid != null)
            {
                // Only a non-null paid value adds the key.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "paid", paid));
            }
            if (orderNumber != null)
            {
                // orderNumber is a query filter on this endpoint, not a path segment.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "orderNumber", orderNumber));
            }
            if (email != null)
            {
                // email is passed as given.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "email", email));
            }
            if (phone != null)
            {
                // phone is passed as given.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "phone", phone));
            }
            if (statusCode != null)
            {
                // statusCode is sent without checking it against any known set.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "statusCode", statusCode));
            }
            if (sortBy != null)
            {
                // sortBy is a free string for the server to interpret.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "sortBy", sortBy));
            }
            if (sortDescending != null)
            {
                // A null sortDescending leaves the direction to the server.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "sortDescending", sortDescending));
            }
            if (lastChangeFrom != null)
            {
                // The change-time range can be combined with the created range.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "lastChangeFrom", lastChangeFrom));
            }
            if (lastChangeTo != null)
            {
                // No ordering check between lastChangeFrom and lastChangeTo.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "lastChangeTo", lastChangeTo));
            }
            if (itemsOnPage != null)
            {
                // itemsOnPage is not range-checked before sending.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                // page is sent as given when present.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }

            // The name passed on, and later to the factory, is OpenApiOrderStatuses, distinct from
            // OpenApiOrderList even though the filters match.
            localVarRequestOptions.Operation = "OrderApi.OpenApiOrderStatuses";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Authorization is added only for a non-empty prefixed key.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.FastCentrik.Model.OrderStatusesResponse>("/openapi/order/statuses", localVarRequestOptions, this.Configuration);

            // Without a factory, every response is returned unchanged.
            if (ExceptionFactory != null)
            {
                // A non-null exception from the factory is thrown here.
                Exception _exception = ExceptionFactory("OpenApiOrderStatuses", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returns the full ApiResponse of the statuses listing.
            return localVarResponse;
        }

        /// <summary>
        /// Gets list of order statuses
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"></param>
        /// <param name="createdTo"></param>
        /// <param name="paid"></param>
        /// <param name="orderNumber"></param>
        /// <param name="email"></param>
        /// <param name="phone"></param>
        /// <param name="statusCode"></param>
        /// <param name="sortBy"></param>
        /// <param name="sortDescending"></param>
        /// <param name="lastChangeFrom"></param>
        /// <param name="lastChangeTo"></param>
        /// <param name="itemsOnPage"></param>
        /// <param name="page"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OrderStatusesResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OrderStatusesResponse> OpenApiOrderStatusesAsync(DateTime? createdFrom = null, DateTime? createdTo = null, bool? paid = null, string orderNumber = null, string email = null, string phone = null, string statusCode = null, string sortBy = null, bool? sortDescending = null, DateTime? lastChangeFrom = null, DateTime? lastChangeTo = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Forwards all filters, operationIndex and the token to the WithHttpInfo variant
            // without resuming on the caller's context.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OrderStatusesResponse> localVarResponse = await OpenApiOrderStatusesWithHttpInfoAsync(createdFrom, createdTo, paid, orderNumber, email, phone, statusCode, sortBy, sortDescending, lastChangeFrom, lastChangeTo, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            // Only the body is returned after the await.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets list of order statuses
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom"></param>
        /// <param name="createdTo"></param>
        /// <param name="paid"></param>
        /// <param name="orderNumber"></param>
        /// <param name="email"></param>
        /// <param name="phone"></param>
        /// <param name="statusCode"></param>
        /// <param name="sortBy"></param>
        /// <param name="sortDescending"></param>
        /// <param name="lastChangeFrom"></param>
        /// <param name="lastChangeTo"></param>
        /// <param name="itemsOnPage"></param>
        /// <param name="page"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OrderStatusesResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OrderStatusesResponse>> OpenApiOrderStatusesWithHttpInfoAsync(DateTime? createdFrom = null, DateTime? createdTo = null, bool? paid = null, string orderNumber = null, string email = null, string phone = null, string statusCode = null, string sortBy = null, bool? sortDescending = null, DateTime? lastChangeFrom = null, DateTime? lastChangeTo = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // No required arguments, so building the options starts right away.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No request body on this GET.
            string[] _contentTypes = new string[] {
            };
            // JSON is the only accepted type.
            string[] _accepts = new string[] {
                "application/json"
            };


            // Content-Type is handled as in the synchronous statuses listing.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is set when the JSON entry is selected.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Filters are added only when non-null, so the same arguments give the same query as
            // the synchronous listing.
            if (createdFrom != null)
            {
                // The DateTime conversion happens in ParameterToMultiMap.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            }
            if (createdTo != null)
            {
                // No range check against createdFrom.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            }
            if (paid != null)
            {
                // Only a non-null paid adds the key.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "paid", paid));
            }
            if (orderNumber != null)
            {
                // orderNumber filters through the query.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "orderNumber", orderNumber));
            }
            if (email != null)
            {
                // email is sent as given.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "email", email));
            }
            if (phone != null)
            {
                // phone is sent as given.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "phone", phone));
            }
            if (statusCode != null)
            {
                // statusCode is sent as given.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "statusCode", statusCode));
            }
            if (sortBy != null)
            {
                // sortBy is passed for the server to interpret.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "sortBy", sortBy));
            }
            if (sortDescending != null)
            {
                // Only a non-null sortDescending adds the key.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "sortDescending", sortDescending));
            }
            if (lastChangeFrom != null)
            {
                // The change-time range is independent of the created range.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "lastChangeFrom", lastChangeFrom));
            }
            if (lastChangeTo != null)
            {
                // No ordering check between the change-time bounds.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "lastChangeTo", lastChangeTo));
            }
            if (itemsOnPage != null)
            {
                // itemsOnPage is not range-checked.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            }
            if (page != null)
            {
                // page is sent when present, with no lower bound enforced.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));
            }

            // Shares its operation name with the synchronous statuses listing.
            localVarRequestOptions.Operation = "OrderApi.OpenApiOrderStatuses";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Authorization is sent only for a non-empty key.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OrderStatusesResponse>("/openapi/order/statuses", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Error mapping follows the awaited GET.
            if (ExceptionFactory != null)
            {
                // A non-null exception from the factory faults the task.
                Exception _exception = ExceptionFactory("OpenApiOrderStatuses", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The task yields the full statuses response.
            return localVarResponse;
        }

        /// <summary>
        /// Updates order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="request"></param>
        /// <param name="fields">comma separated list of fields to update, e.g. &lt;em&gt;contact.lastname,company,note&lt;/em&gt;</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfOrder</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder OpenApiOrderUpdate(Alvilia.Komunikace.Core.FastCentrik.Model.UpdateOrderRequest request, string fields = null, int operationIndex = 0)
        {
            // Forwards request, the optional fields list and operationIndex to
            // OpenApiOrderUpdateWithHttpInfo, then unwraps the result.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder> localVarResponse = OpenApiOrderUpdateWithHttpInfo(request, fields, operationIndex);
            // Only the updated order body is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Updates order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="request"></param>
        /// <param name="fields">comma separated list of fields to update, e.g. &lt;em&gt;contact.lastname,company,note&lt;/em&gt;</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfOrder</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder> OpenApiOrderUpdateWithHttpInfo(Alvilia.Komunikace.Core.FastCentrik.Model.UpdateOrderRequest request, string fields = null, int operationIndex = 0)
        {
            // verify the required parameter 'request' is set
            if (request == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'request' when calling OrderApi->OpenApiOrderUpdate");

            // Reached only for a non-null request; a null fields argument is allowed.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // The update body may be offered in the same five encodings as create.
            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };
            // Only JSON is requested back.
            string[] _accepts = new string[] {
                "application/json"
            };

            // Content-Type is added when a type is selected from the list above.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is set from the JSON entry when selected.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // fields is sent only when given. Omitting it sends no fields key, and which fields
            // the server then updates is up to the server.
            if (fields != null)
            {
                // fields goes as one string under a single key, so "company,note" is one entry;
                // nothing here splits, trims or checks the names.
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "fields", fields));
            }

            // The URL carries no order number, so the UpdateOrderRequest body is the only place
            // this call identifies the order.
            localVarRequestOptions.Data = request;

            // The name passed on, and later to the factory, is OpenApiOrderUpdate.
            localVarRequestOptions.Operation = "OrderApi.OpenApiOrderUpdate";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Authorization is added only for a non-empty prefixed key.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Put<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder>("/openapi/order", localVarRequestOptions, this.Configuration);

            // Without a factory, a rejected update is returned rather than thrown.
            if (ExceptionFactory != null)
            {
                // The factory maps the update response; a non-null result is thrown.
                Exception _exception = ExceptionFactory("OpenApiOrderUpdate", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response lets callers check the status code of the update.
            return localVarResponse;
        }

        /// <summary>
        /// Updates order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="request"></param>
        /// <param name="fields">comma separated list of fields to update, e.g. &lt;em&gt;contact.lastname,company,note&lt;/em&gt;</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfOrder</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder> OpenApiOrderUpdateAsync(Alvilia.Komunikace.Core.FastCentrik.Model.UpdateOrderRequest request, string fields = null, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Awaits the WithHttpInfo variant without resuming on the caller's context; the token
            // cancels the PUT.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder> localVarResponse = await OpenApiOrderUpdateWithHttpInfoAsync(request, fields, operationIndex, cancellationToken).ConfigureAwait(false);
            // Only the updated order body is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Updates order
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="request"></param>
        /// <param name="fields">comma separated list of fields to update, e.g. &lt;em&gt;contact.lastname,company,note&lt;/em&gt;</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfOrder)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder>> OpenApiOrderUpdateWithHttpInfoAsync(Alvilia.Komunikace.Core.FastCentrik.Model.UpdateOrderRequest request, string fields = null, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'request' is set
            if (request == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'request' when calling OrderApi->OpenApiOrderUpdate");

            // Only a non-null request gets past the check above.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Same candidate body encodings as the synchronous update.
            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };
            // JSON is the only accepted response type.
            string[] _accepts = new string[] {
                "application/json"
            };


            // Content-Type is added only for a non-null selection.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is set when the JSON entry is selected.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // fields is added only when provided, as one comma-separated string.
            if (fields != null)
            {
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "fields", fields));
            }

            // The UpdateOrderRequest is the PUT body and, with no order number in the URL, carries
            // the order's identity.
            localVarRequestOptions.Data = request;

            // Shares its operation name with the synchronous update.
            localVarRequestOptions.Operation = "OrderApi.OpenApiOrderUpdate";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Authorization is sent only for a non-empty key.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PutAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfOrder>("/openapi/order", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Error mapping follows the awaited PUT.
            if (ExceptionFactory != null)
            {
                // A non-null exception from the factory is thrown into the task.
                Exception _exception = ExceptionFactory("OpenApiOrderUpdate", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The task completes with the full update response.
            return localVarResponse;
        }

    }
}
