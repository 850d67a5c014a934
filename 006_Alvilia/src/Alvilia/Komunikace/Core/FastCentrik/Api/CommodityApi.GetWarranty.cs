using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class CommodityApi : ICommodityApi
    {
        /// <summary>
        /// Returns enum values for commodity resources.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityResource</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityResource> OpenApiCommodityGetCommodityResourcesWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityResources");

            // Each call builds its own RequestOptions, so headers and parameters from one request
            // never leak into another.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // The list is empty because this GET sends no body. The Content-Type header is added
            // below only if the selector returns a non-null value.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };


            // Check for null before adding the header, so an empty content-type list adds no
            // Content-Type header.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is set from the list above, so the service is asked for JSON.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The converted code fills the {code} placeholder in the route template below. Only
            // null is rejected above, so an empty string still gets this far.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter

            // This name and the index tag the request with this operation. The same pair is used
            // in the asynchronous form, so both forms carry the same tag.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityResources";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The header is added only when the prefixed key is non-empty. With no key
                // configured, the request goes out without an Authorization header rather than
                // failing here.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }
            // make the HTTP request
            var localVarResponse = this.Client.Get<OkResponseOfCommodityResource>("/openapi/commodity/{code}/resources", localVarRequestOptions, this.Configuration);

            // When ExceptionFactory is null, every response is returned as is, including error
            // statuses. The caller then has to inspect the status itself.
            if (ExceptionFactory != null)
            {
                // The factory decides from the method name and the response whether the call
                // failed. Returning null means the response is accepted.
                Exception exception = ExceptionFactory("OpenApiCommodityGetCommodityResources", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned, so callers can still read the status and headers
            // alongside Data.
            return localVarResponse;
        }

        /// <summary>
        /// Returns enum values for commodity resources.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCommodityResource</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityResource> OpenApiCommodityGetCommodityResourcesAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context. This avoids deadlocks when a caller blocks on the task.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityResource> localVarResponse = await OpenApiCommodityGetCommodityResourcesWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
            // Only the body is returned. Failures surface only through the null-code check and
            // ExceptionFactory.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Returns enum values for commodity resources.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodityResource)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityResource>> OpenApiCommodityGetCommodityResourcesWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityResources");

            // Each call builds its own RequestOptions, so concurrent calls on one instance do not
            // share header or parameter collections.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // The list is empty because this GET sends no body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };


            // Content-Type is added only for a non-null selection, so the empty list above adds
            // nothing.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The converted code replaces {code} in the route. A null code was already rejected
            // with a 400 ApiException before any request is sent.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter

            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityResources";
            // The tag matches the blocking form, so both forms are reported as the same operation.
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The Authorization header is sent only when a non-empty prefixed key is
                // configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }
            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<OkResponseOfCommodityResource>("/openapi/commodity/{code}/resources", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // With no ExceptionFactory set, error responses are returned to the caller instead of
            // being thrown.
            if (ExceptionFactory != null)
            {
                // The name passed here identifies the operation to the factory. A null result
                // means the response is accepted.
                Exception exception = ExceptionFactory("OpenApiCommodityGetCommodityResources", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets commodity units Gets the list of units and their IDs or throws an error.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityUnit</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUnit OpenApiCommodityGetCommodityUnits(string code, int operationIndex = 0)
        {
            // Only the code is passed on; operationIndex stays at the callee's default of 0.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityUnit> localVarResponse = OpenApiCommodityGetCommodityUnitsWithHttpInfo(code);
            // Only the body is returned. A response accepted by ExceptionFactory, or seen when no
            // factory is set, yields whatever Data holds.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets commodity units Gets the list of units and their IDs or throws an error.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityUnit</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityUnit> OpenApiCommodityGetCommodityUnitsWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityUnits");

            // Fresh options per call keep header and parameter collections from being shared
            // between requests.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };


            // Content-Type is added only when the selector returns non-null. This GET lists no
            // content types.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The code fills {code} in the units route. Only null is rejected above.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter

            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityUnits";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The key is added only when it is non-empty, so a missing key sends the request
                // unauthenticated.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }
            // make the HTTP request
            var localVarResponse = this.Client.Get<OkResponseOfCommodityUnit>("/openapi/commodity/{code}/units", localVarRequestOptions, this.Configuration);

            // ExceptionFactory is optional. Without it, non-success responses come back as
            // ordinary results.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommodityGetCommodityUnits", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets commodity units Gets the list of units and their IDs or throws an error.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCommodityUnit</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUnit> OpenApiCommodityGetCommodityUnitsAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) detaches the continuation from the caller's context. Here the
            // index and token are forwarded.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityUnit> localVarResponse = await OpenApiCommodityGetCommodityUnitsWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets commodity units Gets the list of units and their IDs or throws an error.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodityUnit)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityUnit>> OpenApiCommodityGetCommodityUnitsWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityUnits");

            // Fresh options per call keep concurrent requests independent.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };


            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The code fills {code} in the units route.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter

            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityUnits";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The Authorization header is sent only for a non-empty prefixed key.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }
            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<OkResponseOfCommodityUnit>("/openapi/commodity/{code}/units", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // A null factory, or a null result from it, lets the response through unchanged.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommodityGetCommodityUnits", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets commodity URL Gets commodity URL or throws an error.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityUrl</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUrl OpenApiCommodityGetCommodityUrl(string code, int operationIndex = 0)
        {
            // Only the code is passed on; operationIndex stays at the callee's default of 0.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityUrl> localVarResponse = OpenApiCommodityGetCommodityUrlWithHttpInfo(code);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets commodity URL Gets commodity URL or throws an error.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityUrl</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityUrl> OpenApiCommodityGetCommodityUrlWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityUrl");

            // Fresh options per call keep header and parameter collections from being shared
            // between requests.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };


            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The code fills {code} in the url route. Only null is rejected above.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter

            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityUrl";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The Authorization header is added only when the prefixed key is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }
            // make the HTTP request
            var localVarResponse = this.Client.Get<OkResponseOfCommodityUrl>("/openapi/commodity/{code}/url", localVarRequestOptions, this.Configuration);

            // Without an ExceptionFactory, error statuses are returned rather than thrown.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommodityGetCommodityUrl", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets commodity URL Gets commodity URL or throws an error.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCommodityUrl</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUrl> OpenApiCommodityGetCommodityUrlAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) keeps the continuation off the caller's context, and the token
            // is passed through to the request.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityUrl> localVarResponse = await OpenApiCommodityGetCommodityUrlWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets commodity URL Gets commodity URL or throws an error.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodityUrl)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityUrl>> OpenApiCommodityGetCommodityUrlWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityUrl");

            // Fresh options per call keep concurrent requests independent.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };


            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The code fills {code} in the url route.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter

            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityUrl";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The Authorization header is sent only for a non-empty prefixed key.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }
            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<OkResponseOfCommodityUrl>("/openapi/commodity/{code}/url", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // A null factory, or a null result from it, lets the response through unchanged.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommodityGetCommodityUrl", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets commodity warranty period Gets commodity warranty period or throws an error.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityWarranty</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityWarranty OpenApiCommodityGetCommodityWarranty(string code, int operationIndex = 0)
        {
            // Only the code is passed on; operationIndex stays at the callee's default of 0.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityWarranty> localVarResponse = OpenApiCommodityGetCommodityWarrantyWithHttpInfo(code);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets commodity warranty period Gets commodity warranty period or throws an error.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityWarranty</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityWarranty> OpenApiCommodityGetCommodityWarrantyWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityWarranty");

            // Fresh options per call keep header and parameter collections from being shared
            // between requests.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };


            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The code fills {code} in the warranty route. Only null is rejected above.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter

            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityWarranty";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The Authorization header is added only when the prefixed key is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }
            // make the HTTP request
            var localVarResponse = this.Client.Get<OkResponseOfCommodityWarranty>("/openapi/commodity/{code}/warranty", localVarRequestOptions, this.Configuration);

            // Without an ExceptionFactory, error statuses are returned rather than thrown.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommodityGetCommodityWarranty", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets commodity warranty period Gets commodity warranty period or throws an error.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCommodityWarranty</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityWarranty> OpenApiCommodityGetCommodityWarrantyAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) keeps the continuation off the caller's context, and the token
            // is passed through to the request.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityWarranty> localVarResponse = await OpenApiCommodityGetCommodityWarrantyWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets commodity warranty period Gets commodity warranty period or throws an error.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodityWarranty)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityWarranty>> OpenApiCommodityGetCommodityWarrantyWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityWarranty");

            // Fresh options per call keep concurrent requests independent.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };


            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The code fills {code} in the warranty route.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter

            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityWarranty";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The Authorization header is sent only for a non-empty prefixed key.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }
            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<OkResponseOfCommodityWarranty>("/openapi/commodity/{code}/warranty", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // A null factory, or a null result from it, lets the response through unchanged.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommodityGetCommodityWarranty", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets commodity gifts Gets gifts or throws an error.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">(optional)</param>
        /// <param name="createdTo">(optional)</param>
        /// <param name="disabled">(optional)</param>
        /// <param name="categoryCode">List&lt;string&gt; (optional)</param>
        /// <param name="commodityCode">List&lt;string&gt; (optional)</param>
        /// <param name="excludeVariants">(optional)</param>
        /// <param name="masterCommodityCode">string (optional)</param>
        /// <param name="itemsOnPage">integer (int32) (optional)</param>
        /// <param name="page">integer (int32) (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityGiftsResponse</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.CommodityGiftsResponse OpenApiCommodityGifts(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // All nine filters are forwarded in order, but operationIndex is not. Keep the
            // argument order in step with the callee's parameter list.
            Alvilia.Komunikace.Core.Client.ApiResponse<CommodityGiftsResponse> localVarResponse = OpenApiCommodityGiftsWithHttpInfo(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets commodity gifts Gets gifts or throws an error.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">(optional)</param>
        /// <param name="createdTo">(optional)</param>
        /// <param name="disabled">(optional)</param>
        /// <param name="categoryCode">List&lt;string&gt; (optional)</param>
        /// <param name="commodityCode">List&lt;string&gt; (optional)</param>
        /// <param name="excludeVariants">(optional)</param>
        /// <param name="masterCommodityCode">string (optional)</param>
        /// <param name="itemsOnPage">integer (int32) (optional)</param>
        /// <param name="page">integer (int32) (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityGiftsResponse</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<CommodityGiftsResponse> OpenApiCommodityGiftsWithHttpInfo(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // Unlike the code-based calls, nothing here is required, so there is no null check
            // before building the request.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };


            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Each filter is added only when it is non-null, so leaving every argument at its
            // default asks for the unfiltered list.
            if (createdFrom != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            if (createdTo != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            if (disabled != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            // The "multi" format repeats the key once per list element. For example, categoryCode
            // ["a","b"] becomes categoryCode=a&categoryCode=b.
            if (categoryCode != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode));
            if (commodityCode != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode));
            if (excludeVariants != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants));
            if (masterCommodityCode != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode));
            // Paging is sent only when it is set. With both values null, the page size and
            // starting page are left to the service.
            if (itemsOnPage != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            if (page != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));

            // The name and index tag this request with this operation.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGifts";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The Authorization header is added only when the prefixed key is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }
            // make the HTTP request
            var localVarResponse = this.Client.Get<CommodityGiftsResponse>("/openapi/commodity/gifts", localVarRequestOptions, this.Configuration);

            // Without an ExceptionFactory, error statuses are returned rather than thrown.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommodityGifts", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets commodity gifts Gets gifts or throws an error.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">(optional)</param>
        /// <param name="createdTo">(optional)</param>
        /// <param name="disabled">(optional)</param>
        /// <param name="categoryCode">List&lt;string&gt; (optional)</param>
        /// <param name="commodityCode">List&lt;string&gt; (optional)</param>
        /// <param name="excludeVariants">(optional)</param>
        /// <param name="masterCommodityCode">string (optional)</param>
        /// <param name="itemsOnPage">integer (int32) (optional)</param>
        /// <param name="page">integer (int32) (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of CommodityGiftsResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityGiftsResponse> OpenApiCommodityGiftsAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Unlike the blocking wrapper, this one forwards operationIndex and the cancellation
            // token as well as the filters.
            Alvilia.Komunikace.Core.Client.ApiResponse<CommodityGiftsResponse> localVarResponse = await OpenApiCommodityGiftsWithHttpInfoAsync(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets commodity gifts Gets gifts or throws an error.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">(optional)</param>
        /// <param name="createdTo">(optional)</param>
        /// <param name="disabled">(optional)</param>
        /// <param name="categoryCode">List&lt;string&gt; (optional)</param>
        /// <param name="commodityCode">List&lt;string&gt; (optional)</param>
        /// <param name="excludeVariants">(optional)</param>
        /// <param name="masterCommodityCode">string (optional)</param>
        /// <param name="itemsOnPage">integer (int32) (optional)</param>
        /// <param name="page">integer (int32) (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (CommodityGiftsResponse)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<CommodityGiftsResponse>> OpenApiCommodityGiftsWithHttpInfoAsync(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // No parameter is required here, so the request is built without any null check.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };


            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // A null filter is left out of the query entirely rather than sent empty.
            if (createdFrom != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            if (createdTo != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            if (disabled != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "disabled", disabled));
            // The list filters use the "multi" format, which repeats the key for each element.
            if (categoryCode != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "categoryCode", categoryCode));
            if (commodityCode != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("multi", "commodityCode", commodityCode));
            if (excludeVariants != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "excludeVariants", excludeVariants));
            if (masterCommodityCode != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "masterCommodityCode", masterCommodityCode));
            if (itemsOnPage != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "itemsOnPage", itemsOnPage));
            if (page != null)
                localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "page", page));

            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGifts";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The Authorization header is sent only for a non-empty prefixed key.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }
            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<CommodityGiftsResponse>("/openapi/commodity/gifts", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // A null factory, or a null result from it, lets the response through unchanged.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommodityGifts", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets commodity links Gets links or throws an error.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createdFrom">(optional)</param>
        /// <param name="createdTo">(optional)</param>
        /// <param name="disabled">(optional)</param>
        /// <param name="categoryCode">List&lt;string&gt; (optional)</param>
        /// <param name="commodityCode">List&lt;string&gt; (optional)</param>
        /// <param name="excludeVariants">(optional)</param>
        /// <param name="masterCommodityCode">string (optional)</param>
        /// <param name="itemsOnPage">integer (int32) (optional)</param>
        /// <param name="page">integer (int32) (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>CommodityLinksResponse</returns>
        public Alvilia.Komunikace.Core.FastCentrik.Model.CommodityLinksResponse OpenApiCommodityLinks(DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), bool? disabled = default(bool?), List<string> categoryCode = default(List<string>), List<string> commodityCode = default(List<string>), bool? excludeVariants = default(bool?), string masterCommodityCode = default(string), int? itemsOnPage = default(int?), int? page = default(int?), int operationIndex = 0)
        {
            // The filters are forwarded positionally, so their order must match the callee's
            // parameter list. operationIndex is not passed on.
            Alvilia.Komunikace.Core.Client.ApiResponse<CommodityLinksResponse> localVarResponse = OpenApiCommodityLinksWithHttpInfo(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page);
            return localVarResponse.Data;
        }
    }
}
