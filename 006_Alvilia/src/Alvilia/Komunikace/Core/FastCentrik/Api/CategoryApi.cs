using System;
using System.Net;
using System.Net.Mime;
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api {
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class CategoryApi : ICategoryApi
    {
        /// <summary>
        /// The field starts as a lambda that always returns null, so no response is turned into an
        /// exception until a constructor replaces it. Every constructor shown replaces it with the
        /// default factory, so this lambda only matters if a constructor is added that skips that
        /// assignment.
        /// </summary>
        private Alvilia.Komunikace.Core.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryApi"/> class
        /// using the default base URL.
        /// </summary>
        public CategoryApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryApi"/> class
        /// using the supplied base URL.
        /// </summary>
        public CategoryApi(string basePath)
        {
            // The global configuration is merged with a configuration that sets only BasePath, so
            // every other setting, including the API key, comes from GlobalConfiguration.Instance.
            // A null basePath means the global base path is used.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath }
            );
            // The synchronous and asynchronous clients are two separate instances built from the
            // same merged base path. Both are public and settable, so one can be replaced without
            // affecting the other.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryApi"/> class
        /// using the supplied configuration object.
        /// </summary>
        public CategoryApi(Alvilia.Komunikace.Core.Client.Configuration configuration)
        {
            // The null check has to come before the merge, so a null argument fails here instead
            // of being passed on to MergeConfigurations.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Values in the supplied configuration are merged over GlobalConfiguration.Instance.
            // The result is stored in this.Configuration and is not the object the caller passed,
            // so later changes to the caller's object do not reach this instance.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryApi"/> class
        /// </summary>
        public CategoryApi(Alvilia.Komunikace.Core.Client.ISynchronousClient client, Alvilia.Komunikace.Core.Client.IAsynchronousClient asyncClient, Alvilia.Komunikace.Core.Client.IReadableConfiguration configuration) 
        {
            // This constructor skips the merge with the global configuration, so the given
            // configuration alone supplies the base path, the API key and the other settings. The
            // injected clients are used as they are; nothing here ties them to
            // configuration.BasePath.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            // The exception factory is the only piece not injected; it is always the default
            // factory and can be replaced later through the ExceptionFactory property.
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the async client.
        /// </summary>
        /// <value>The async client</value>
        public Alvilia.Komunikace.Core.Client.IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// Gets the client.
        /// </summary>
        /// <value>The client.</value>
        public Alvilia.Komunikace.Core.Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Gets the base path.
        /// </summary>
        /// <value>The base path.</value>
        public String GetBasePath() { return this.Configuration.BasePath; }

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
            // This getter is read twice at every call site, once for the null check and once for
            // the call. A concurrent set between those two reads could therefore switch to a
            // different factory, or to null, partway through.
            get
            {
                // A multicast delegate is rejected because each call site invokes the factory once
                // and uses a single returned exception. With several targets only the last one's
                // result would be seen, and exceptions built by the others would be silently lost.
                // The check runs on every read, so it also rejects a combined delegate assigned
                // through the setter, but only the next time the property is read.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // The setter accepts null and multicast delegates without checking. Null turns off
            // error mapping, because every call site tests for null before invoking. A multicast
            // value throws InvalidOperationException only on the next read, which happens inside
            // the next API call.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Create, update, read or delete single category. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCategory</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory OpenApiCategoryCreate(Alvilia.Komunikace.Core.FastCentrik.Model.Category model, int operationIndex = 0)
        {
            // Only Data is returned, so the status code and headers are dropped. Callers that need
            // them must use the WithHttpInfo variant.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory> localVarResponse = OpenApiCategoryCreateWithHttpInfo(model, operationIndex);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Create, update, read or delete single category. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCategory</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory> OpenApiCategoryCreateWithHttpInfo(Alvilia.Komunikace.Core.FastCentrik.Model.Category model, int operationIndex = 0)
        {
            // verify the required parameter 'model' is set
            if (model == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'model' when calling CategoryApi->OpenApiCategoryCreate");

            // A new RequestOptions is built on every call, so headers and parameters never carry
            // over from one request to the next.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Several content types are listed. SelectHeaderContentType chooses which of them
            // becomes the Content-Type header, and the same choice decides how Data is serialized.
            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // When the selector returns null, no Content-Type header is sent and the HTTP client's
            // default applies.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The whole Category object is sent as the request body. Create uses POST and Update
            // uses PUT on the same path, so the HTTP verb is the only thing that tells the two
            // operations apart.
            localVarRequestOptions.Data = model;

            // Operation and OperationIndex travel with the request so configuration-level hooks
            // can tell which endpoint and which server index it belongs to. The default index is
            // 0.
            localVarRequestOptions.Operation = "CategoryApi.OpenApiCategoryCreate";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // GetApiKeyWithPrefix is called twice, once for the check and once for the value,
                // so both calls must return the same result. If the key is null or empty, no
                // Authorization header is sent at all and the request goes out unauthenticated
                // instead of failing here.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory> localVarResponse = this.Client.Post<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory>("/openapi/category", localVarRequestOptions, this.Configuration);
            // The HTTP client returns a response object rather than throwing on error status
            // codes, so this is the only place a failed call becomes an exception. If the factory
            // is null, or it returns null for this response, the response is returned as it is and
            // the caller must check it.
            if (ExceptionFactory != null)
            {
                // The operation name passed here is what the factory sees, so it must stay
                // identical to the public method name for any per-operation handling in the
                // factory to keep working.
                Exception _exception = ExceptionFactory("OpenApiCategoryCreate", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Create, update, read or delete single category. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCategory</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory> OpenApiCategoryCreateAsync(Alvilia.Komunikace.Core.FastCentrik.Model.Category model, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) stops the continuation from returning to a captured
            // synchronization context. Without it, a caller that blocks on the task from a UI or
            // legacy ASP.NET context could deadlock.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory> localVarResponse = await OpenApiCategoryCreateWithHttpInfoAsync(model, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Create, update, read or delete single category. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCategory)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory>> OpenApiCategoryCreateWithHttpInfoAsync(Alvilia.Komunikace.Core.FastCentrik.Model.Category model, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'model' is set
            if (model == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'model' when calling CategoryApi->OpenApiCategoryCreate");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            localVarRequestOptions.Data = model;

            localVarRequestOptions.Operation = "CategoryApi.OpenApiCategoryCreate";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory>("/openapi/category", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            // The asynchronous path maps errors the same way as the synchronous one. A cancelled
            // token surfaces from PostAsync before this check is reached, so the factory never
            // sees a cancelled request.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCategoryCreate", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Create, update, read or delete single category. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Unique key for Category</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        public void OpenApiCategoryDelete(string code, int operationIndex = 0)
        {
            // The response is discarded, so a failure reaches the caller only as an exception from
            // the factory. With the factory set to null, a failed delete returns without any sign
            // of failure.
            OpenApiCategoryDeleteWithHttpInfo(code, operationIndex);
        }

        /// <summary>
        /// Create, update, read or delete single category. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Unique key for Category</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Object> OpenApiCategoryDeleteWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CategoryApi->OpenApiCategoryDelete");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // The empty array means the request has no body. The content-type selector is still
            // called, and a null result leaves the Content-Type header out.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The code goes through ParameterToString before it replaces {code} in
            // "/openapi/category/{code}". Only null is rejected above, so an empty string is still
            // accepted and sent. Any escaping of characters such as '/' happens in the client when
            // it builds the URL, not here.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter

            localVarRequestOptions.Operation = "CategoryApi.OpenApiCategoryDelete";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            Alvilia.Komunikace.Core.Client.ApiResponse<Object> localVarResponse = this.Client.Delete<Object>("/openapi/category/{code}", localVarRequestOptions, this.Configuration);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCategoryDelete", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Create, update, read or delete single category. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Unique key for Category</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task OpenApiCategoryDeleteAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            await OpenApiCategoryDeleteWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Create, update, read or delete single category. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Unique key for Category</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Object>> OpenApiCategoryDeleteWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CategoryApi->OpenApiCategoryDelete");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter

            localVarRequestOptions.Operation = "CategoryApi.OpenApiCategoryDelete";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<Object>("/openapi/category/{code}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCategoryDelete", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Create, update, read or delete single category. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Unique key for Category</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCategory</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory OpenApiCategoryGet(string code, int operationIndex = 0)
        {
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory> localVarResponse = OpenApiCategoryGetWithHttpInfo(code, operationIndex);
            // For a read, the category is inside OkResponseOfCategory and is not returned
            // directly. A missing code is reported by the factory only if it maps that status to
            // an exception; otherwise Data may be null.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Create, update, read or delete single category. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Unique key for Category</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCategory</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory> OpenApiCategoryGetWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CategoryApi->OpenApiCategoryGet");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Get and Delete use the same path template and differ only in the HTTP verb, so
            // changes to the path must be made in both places.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter

            localVarRequestOptions.Operation = "CategoryApi.OpenApiCategoryGet";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory> localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory>("/openapi/category/{code}", localVarRequestOptions, this.Configuration);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCategoryGet", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Create, update, read or delete single category. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Unique key for Category</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCategory</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory> OpenApiCategoryGetAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory> localVarResponse = await OpenApiCategoryGetWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Create, update, read or delete single category. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Unique key for Category</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCategory)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory>> OpenApiCategoryGetWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CategoryApi->OpenApiCategoryGet");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter

            localVarRequestOptions.Operation = "CategoryApi.OpenApiCategoryGet";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory>("/openapi/category/{code}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCategoryGet", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Fetches categories that satisfy filtering criteria. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Fetches categories that were created after the provided timestamp. (optional)</param>
        /// <param name="createdTo">Fetches categories that were created before the provided timestamp. (optional)</param>
        /// <param name="disabled">Fetches categories based on provided availability status. (optional)</param>
        /// <param name="itemsOnPage">Pagination control, sets the item count per page. (optional)</param>
        /// <param name="page">Pagination control, sets the current page. (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CategoryListResponse</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.CategoryListResponse OpenApiCategoryList(DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0)
        {
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CategoryListResponse> localVarResponse = OpenApiCategoryListWithHttpInfo(createdFrom, createdTo, disabled, itemsOnPage, page, operationIndex);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Fetches categories that satisfy filtering criteria. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Fetches categories that were created after the provided timestamp. (optional)</param>
        /// <param name="createdTo">Fetches categories that were created before the provided timestamp. (optional)</param>
        /// <param name="disabled">Fetches categories based on provided availability status. (optional)</param>
        /// <param name="itemsOnPage">Pagination control, sets the item count per page. (optional)</param>
        /// <param name="page">Pagination control, sets the current page. (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CategoryListResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CategoryListResponse> OpenApiCategoryListWithHttpInfo(DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0)
        {
            // No parameter is required here, so there is no null check. Calling with every
            // argument left out sends a request with no query string, and the server's defaults
            // decide filtering and paging.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Each filter is added only when it has a value, so null means "no filter" and not
            // "filter by null". For disabled, false is a real filter: it is sent and it is
            // different from leaving the argument out.
            if (createdFrom != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            if (createdTo != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            if (disabled != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            // itemsOnPage and page are sent exactly as given. Zero and negative values are not
            // checked here, and the server decides how to treat them. For example, itemsOnPage=50
            // with page=2 asks the server for its second page of 50 items.
            if (itemsOnPage != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            if (page != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));

            // The list operation's name goes into both Operation and the factory call, keeping
            // hooks and error mapping consistent for this endpoint.
            localVarRequestOptions.Operation = "CategoryApi.OpenApiCategoryList";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CategoryListResponse> localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.FastCentrik.Model.CategoryListResponse>("/openapi/category", localVarRequestOptions, this.Configuration);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCategoryList", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Fetches categories that satisfy filtering criteria. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Fetches categories that were created after the provided timestamp. (optional)</param>
        /// <param name="createdTo">Fetches categories that were created before the provided timestamp. (optional)</param>
        /// <param name="disabled">Fetches categories based on provided availability status. (optional)</param>
        /// <param name="itemsOnPage">Pagination control, sets the item count per page. (optional)</param>
        /// <param name="page">Pagination control, sets the current page. (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CategoryListResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.CategoryListResponse> OpenApiCategoryListAsync(DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CategoryListResponse> localVarResponse = await OpenApiCategoryListWithHttpInfoAsync(createdFrom, createdTo, disabled, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Fetches categories that satisfy filtering criteria. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Fetches categories that were created after the provided timestamp. (optional)</param>
        /// <param name="createdTo">Fetches categories that were created before the provided timestamp. (optional)</param>
        /// <param name="disabled">Fetches categories based on provided availability status. (optional)</param>
        /// <param name="itemsOnPage">Pagination control, sets the item count per page. (optional)</param>
        /// <param name="page">Pagination control, sets the current page. (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CategoryListResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CategoryListResponse>> OpenApiCategoryListWithHttpInfoAsync(DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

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

            localVarRequestOptions.Operation = "CategoryApi.OpenApiCategoryList";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.FastCentrik.Model.CategoryListResponse>("/openapi/category", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCategoryList", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Fetches categories that satisfy filtering criteria. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Fetches categories that were created after the provided timestamp. (optional)</param>
        /// <param name="createdTo">Fetches categories that were created before the provided timestamp. (optional)</param>
        /// <param name="disabled">Fetches categories based on provided availability status. (optional)</param>
        /// <param name="itemsOnPage">Pagination control, sets the item count per page. (optional)</param>
        /// <param name="page">Pagination control, sets the current page. (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CategoryListResponse</returns>
        [Obsolete]
        public Alvilia.Komunikace.Core.FastCentrik.Model.CategoryListResponse OpenApiCategoryListObsolete(DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0)
        {
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CategoryListResponse> localVarResponse = OpenApiCategoryListObsoleteWithHttpInfo(createdFrom, createdTo, disabled, itemsOnPage, page, operationIndex);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Fetches categories that satisfy filtering criteria. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Fetches categories that were created after the provided timestamp. (optional)</param>
        /// <param name="createdTo">Fetches categories that were created before the provided timestamp. (optional)</param>
        /// <param name="disabled">Fetches categories based on provided availability status. (optional)</param>
        /// <param name="itemsOnPage">Pagination control, sets the item count per page. (optional)</param>
        /// <param name="page">Pagination control, sets the current page. (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of CategoryListResponse</returns>
        [Obsolete]
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CategoryListResponse> OpenApiCategoryListObsoleteWithHttpInfo(DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0)
        {
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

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

            // The obsolete list takes the same parameters and returns the same response type as
            // OpenApiCategoryList, but calls "/openapi/category/list" instead. Both paths have to
            // be kept in sync as long as this variant exists.
            localVarRequestOptions.Operation = "CategoryApi.OpenApiCategoryListObsolete";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CategoryListResponse> localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.FastCentrik.Model.CategoryListResponse>("/openapi/category/list", localVarRequestOptions, this.Configuration);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCategoryListObsolete", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Fetches categories that satisfy filtering criteria. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Fetches categories that were created after the provided timestamp. (optional)</param>
        /// <param name="createdTo">Fetches categories that were created before the provided timestamp. (optional)</param>
        /// <param name="disabled">Fetches categories based on provided availability status. (optional)</param>
        /// <param name="itemsOnPage">Pagination control, sets the item count per page. (optional)</param>
        /// <param name="page">Pagination control, sets the current page. (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CategoryListResponse</returns>
        [Obsolete]
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.CategoryListResponse> OpenApiCategoryListObsoleteAsync(DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CategoryListResponse> localVarResponse = await OpenApiCategoryListObsoleteWithHttpInfoAsync(createdFrom, createdTo, disabled, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Fetches categories that satisfy filtering criteria. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">Fetches categories that were created after the provided timestamp. (optional)</param>
        /// <param name="createdTo">Fetches categories that were created before the provided timestamp. (optional)</param>
        /// <param name="disabled">Fetches categories based on provided availability status. (optional)</param>
        /// <param name="itemsOnPage">Pagination control, sets the item count per page. (optional)</param>
        /// <param name="page">Pagination control, sets the current page. (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CategoryListResponse)</returns>
        [Obsolete]
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CategoryListResponse>> OpenApiCategoryListObsoleteWithHttpInfoAsync(DateTime? createdFrom = default, DateTime? createdTo = default, bool? disabled = default, int? itemsOnPage = default, int? page = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // The async obsolete variant builds its query the same way as the sync one. Any change
            // to filter handling must be made in all four list methods.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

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

            localVarRequestOptions.Operation = "CategoryApi.OpenApiCategoryListObsolete";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.FastCentrik.Model.CategoryListResponse>("/openapi/category/list", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCategoryListObsolete", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Create, update, read or delete single category. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCategory</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory OpenApiCategoryUpdate(Alvilia.Komunikace.Core.FastCentrik.Model.Category model, int operationIndex = 0)
        {
            // Update accepts the same Category model as Create. Which category gets changed
            // depends on what the model contains; nothing in the URL selects it.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory> localVarResponse = OpenApiCategoryUpdateWithHttpInfo(model, operationIndex);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Create, update, read or delete single category. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCategory</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory> OpenApiCategoryUpdateWithHttpInfo(Alvilia.Komunikace.Core.FastCentrik.Model.Category model, int operationIndex = 0)
        {
            // verify the required parameter 'model' is set
            if (model == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'model' when calling CategoryApi->OpenApiCategoryUpdate");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The body is the full model sent with PUT. Any field not set on the model is still
            // serialized, using its default or null value.
            localVarRequestOptions.Data = model;

            localVarRequestOptions.Operation = "CategoryApi.OpenApiCategoryUpdate";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory> localVarResponse = this.Client.Put<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory>("/openapi/category", localVarRequestOptions, this.Configuration);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCategoryUpdate", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Create, update, read or delete single category. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCategory</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory> OpenApiCategoryUpdateAsync(Alvilia.Komunikace.Core.FastCentrik.Model.Category model, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // The async wrapper returns only Data, in the same way as its synchronous counterpart.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory> localVarResponse = await OpenApiCategoryUpdateWithHttpInfoAsync(model, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Create, update, read or delete single category. 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="model"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCategory)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory>> OpenApiCategoryUpdateWithHttpInfoAsync(Alvilia.Komunikace.Core.FastCentrik.Model.Category model, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'model' is set
            if (model == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'model' when calling CategoryApi->OpenApiCategoryUpdate");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            localVarRequestOptions.Data = model;

            localVarRequestOptions.Operation = "CategoryApi.OpenApiCategoryUpdate";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PutAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCategory>("/openapi/category", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("OpenApiCategoryUpdate", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

    }
}
