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
    public partial class CommodityApi : ICommodityApi, ICommodityApiSync, Client.IApiAccessor, ICommodityApiAsync
    {
        /// <summary>
        /// Returns commodity links for a commodity. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityLink</returns>
        public Client.ApiResponse<OkResponseOfCommodityLink> OpenApiCommodityGetCommodityLinksWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityLinks");

            // A fresh options object is built for every call, so headers and path parameters never
            // carry over between requests.
            Client.RequestOptions localVarRequestOptions = new Client.RequestOptions();

            // This is a GET request with no body, so no content types are listed.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The Content-Type header is added only when the selection yields a value. With the
            // empty list above, whether it is sent depends on SelectHeaderContentType.
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // JSON is the only response format this call declares it accepts.
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key "code" must match the {code} placeholder in the request path. Only null is
            // rejected above, so an empty code still reaches this line and is sent.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // This operation name identifies the call on the request options. It must stay
            // consistent with the name passed to ExceptionFactory below.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityLinks";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (appKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The key is looked up a second time here rather than reused from the check above.
                // When the configured key is null or empty, no Authorization header is added at
                // all and the request is sent without credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<OkResponseOfCommodityLink>("/openapi/commodity/{code}/links", localVarRequestOptions, this.Configuration);
            // ExceptionFactory is the only place this method turns a response into an exception.
            // When the property is null, any response the client returns is passed back unchanged,
            // including error statuses such as 404.
            if (ExceptionFactory != null)
            {
                // The factory receives the operation name and the raw response. If it returns
                // null, the response is treated as acceptable and returned, so the factory alone
                // decides which statuses count as failures.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityLinks", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned, with its status, headers and Data, whenever the
            // factory raised nothing.
            return localVarResponse;
        }

        /// <summary>
        /// Returns commodity links for a commodity. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCommodityLink</returns>
        public async System.Threading.Tasks.Task<OkResponseOfCommodityLink> OpenApiCommodityGetCommodityLinksAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context. Any exception from the ExceptionFactory propagates through this await.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityLink> localVarResponse = await OpenApiCommodityGetCommodityLinksWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Returns commodity links for a commodity. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodityLink)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityLink>> OpenApiCommodityGetCommodityLinksWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityLinks");

            // A fresh options object is built for every call, so headers and path parameters never
            // carry over between requests.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // This is a GET request with no body, so no content types are listed.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The Content-Type header is added only when the selection yields a value. With the
            // empty list above, whether it is sent depends on SelectHeaderContentType.
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // JSON is the only response format this call declares it accepts.
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key "code" must match the {code} placeholder in the request path. Only null is
            // rejected above, so an empty code still reaches this line and is sent.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // This operation name identifies the call on the request options. It must stay
            // consistent with the name passed to ExceptionFactory below.
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityLinks";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (appKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The key is looked up a second time here rather than reused from the check above.
                // When the configured key is null or empty, no Authorization header is added at
                // all and the request is sent without credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<OkResponseOfCommodityLink>("/openapi/commodity/{code}/links", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // ExceptionFactory is the only place this method turns a response into an exception.
            // When the property is null, any response the client returns is passed back unchanged,
            // including error statuses such as 404.
            if (ExceptionFactory != null)
            {
                // The factory receives the operation name and the raw response. If it returns
                // null, the response is treated as acceptable and returned, so the factory alone
                // decides which statuses count as failures.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityLinks", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned, with its status, headers and Data, whenever the
            // factory raised nothing.
            return localVarResponse;
        }

        /// <summary>
        /// Returns commodity parameters for a commodity. Returns HTTP status 404 if commodity not found. Notes are no longer returned. Use update and GetCommodityNotesPaged.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityParameter</returns>
        public OkResponseOfCommodityParameter OpenApiCommodityGetCommodityParameters(string code, int operationIndex = 0)
        {
            // Only the Data payload is returned here. The status code and headers from the full
            // response are dropped, so callers that need them should use the WithHttpInfo variant.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityParameter> localVarResponse = OpenApiCommodityGetCommodityParametersWithHttpInfo(code);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns commodity parameters for a commodity. Returns HTTP status 404 if commodity not found. Notes are no longer returned. Use update and GetCommodityNotesPaged.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityParameter</returns>
        public Client.ApiResponse<OkResponseOfCommodityParameter> OpenApiCommodityGetCommodityParametersWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityParameters");

            Client.RequestOptions localVarRequestOptions = new Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key "code" must match the {code} placeholder in the parameters path. An empty
            // string passes the null check and is still sent.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityParameters";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (appKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // When the configured key is null or empty, this line is skipped and the request
                // goes out with no Authorization header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<OkResponseOfCommodityParameter>("/openapi/commodity/{code}/parameters", localVarRequestOptions, this.Configuration);
            // ExceptionFactory is the only place this method turns a response into an exception.
            // When the property is null, any response is returned unchanged, including error
            // statuses.
            if (ExceptionFactory != null)
            {
                // If the factory returns null, the response is returned as it is. The operation
                // name passed here must match the one the factory expects for this call.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityParameters", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns commodity parameters for a commodity. Returns HTTP status 404 if commodity not found. Notes are no longer returned. Use update and GetCommodityNotesPaged.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCommodityParameter</returns>
        public async System.Threading.Tasks.Task<OkResponseOfCommodityParameter> OpenApiCommodityGetCommodityParametersAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context. The cancellation token flows through to the HTTP call.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityParameter> localVarResponse = await OpenApiCommodityGetCommodityParametersWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Returns commodity parameters for a commodity. Returns HTTP status 404 if commodity not found. Notes are no longer returned. Use update and GetCommodityNotesPaged.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodityParameter)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityParameter>> OpenApiCommodityGetCommodityParametersWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityParameters");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key "code" must match the {code} placeholder in the parameters path. An empty
            // string passes the null check and is still sent.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityParameters";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (appKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // When the configured key is null or empty, this line is skipped and the request
                // goes out with no Authorization header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<OkResponseOfCommodityParameter>("/openapi/commodity/{code}/parameters", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // ExceptionFactory is the only place this method turns a response into an exception.
            // When the property is null, any response is returned unchanged, including error
            // statuses.
            if (ExceptionFactory != null)
            {
                // If the factory returns null, the response is returned as it is. The operation
                // name passed here must match the one the factory expects for this call.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityParameters", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns commodity related persons overrides. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityPerson</returns>
        public OkResponseOfCommodityPerson OpenApiCommodityGetCommodityPersons(string code, int operationIndex = 0)
        {
            // Only the Data payload is returned here. The status code and headers from the full
            // response are dropped, so callers that need them should use the WithHttpInfo variant.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityPerson> localVarResponse = OpenApiCommodityGetCommodityPersonsWithHttpInfo(code);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns commodity related persons overrides. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfCommodityPerson</returns>
        public Client.ApiResponse<OkResponseOfCommodityPerson> OpenApiCommodityGetCommodityPersonsWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityPersons");

            Client.RequestOptions localVarRequestOptions = new Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key "code" must match the {code} placeholder in the persons path. An empty
            // string passes the null check and is still sent.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityPersons";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (appKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // When the configured key is null or empty, this line is skipped and the request
                // goes out with no Authorization header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<OkResponseOfCommodityPerson>("/openapi/commodity/{code}/persons", localVarRequestOptions, this.Configuration);
            // ExceptionFactory is the only place this method turns a response into an exception.
            // When the property is null, any response is returned unchanged, including error
            // statuses.
            if (ExceptionFactory != null)
            {
                // If the factory returns null, the response is returned as it is. The operation
                // name passed here must match the one the factory expects for this call.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityPersons", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns commodity related persons overrides. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCommodityPerson</returns>
        public async System.Threading.Tasks.Task<OkResponseOfCommodityPerson> OpenApiCommodityGetCommodityPersonsAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context. The cancellation token flows through to the HTTP call.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityPerson> localVarResponse = await OpenApiCommodityGetCommodityPersonsWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Returns commodity related persons overrides. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodityPerson)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityPerson>> OpenApiCommodityGetCommodityPersonsWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityPersons");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key "code" must match the {code} placeholder in the persons path. An empty
            // string passes the null check and is still sent.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityPersons";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (appKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // When the configured key is null or empty, this line is skipped and the request
                // goes out with no Authorization header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<OkResponseOfCommodityPerson>("/openapi/commodity/{code}/persons", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // ExceptionFactory is the only place this method turns a response into an exception.
            // When the property is null, any response is returned unchanged, including error
            // statuses.
            if (ExceptionFactory != null)
            {
                // If the factory returns null, the response is returned as it is. The operation
                // name passed here must match the one the factory expects for this call.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityPersons", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns commodity prices. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfPrices</returns>
        public OkResponseOfPrices OpenApiCommodityGetCommodityPrices(string code, int operationIndex = 0)
        {
            // Only the Data payload is returned here. The status code and headers from the full
            // response are dropped, so callers that need them should use the WithHttpInfo variant.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfPrices> localVarResponse = OpenApiCommodityGetCommodityPricesWithHttpInfo(code);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns commodity prices. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfPrices</returns>
        public Client.ApiResponse<OkResponseOfPrices> OpenApiCommodityGetCommodityPricesWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityPrices");

            Client.RequestOptions localVarRequestOptions = new Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key "code" must match the {code} placeholder in the prices path. An empty string
            // passes the null check and is still sent.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityPrices";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (appKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // When the configured key is null or empty, this line is skipped and the request
                // goes out with no Authorization header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<OkResponseOfPrices>("/openapi/commodity/{code}/prices", localVarRequestOptions, this.Configuration);
            // ExceptionFactory is the only place this method turns a response into an exception.
            // When the property is null, any response is returned unchanged, including error
            // statuses.
            if (ExceptionFactory != null)
            {
                // If the factory returns null, the response is returned as it is. The operation
                // name passed here must match the one the factory expects for this call.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityPrices", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns commodity prices. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfPrices</returns>
        public async System.Threading.Tasks.Task<OkResponseOfPrices> OpenApiCommodityGetCommodityPricesAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context. The cancellation token flows through to the HTTP call.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfPrices> localVarResponse = await OpenApiCommodityGetCommodityPricesWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Returns commodity prices. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfPrices)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfPrices>> OpenApiCommodityGetCommodityPricesWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityPrices");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key "code" must match the {code} placeholder in the prices path. An empty string
            // passes the null check and is still sent.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityPrices";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (appKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // When the configured key is null or empty, this line is skipped and the request
                // goes out with no Authorization header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<OkResponseOfPrices>("/openapi/commodity/{code}/prices", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // ExceptionFactory is the only place this method turns a response into an exception.
            // When the property is null, any response is returned unchanged, including error
            // statuses.
            if (ExceptionFactory != null)
            {
                // If the factory returns null, the response is returned as it is. The operation
                // name passed here must match the one the factory expects for this call.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityPrices", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns a commodity pricing. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfPricing</returns>
        public OkResponseOfPricing OpenApiCommodityGetCommodityPricing(string code, int operationIndex = 0)
        {
            // Only the Data payload is returned here. The status code and headers from the full
            // response are dropped, so callers that need them should use the WithHttpInfo variant.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfPricing> localVarResponse = OpenApiCommodityGetCommodityPricingWithHttpInfo(code);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns a commodity pricing. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfPricing</returns>
        public Client.ApiResponse<OkResponseOfPricing> OpenApiCommodityGetCommodityPricingWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityPricing");

            Client.RequestOptions localVarRequestOptions = new Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key "code" must match the {code} placeholder in the pricing path. An empty
            // string passes the null check and is still sent.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityPricing";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (appKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // When the configured key is null or empty, this line is skipped and the request
                // goes out with no Authorization header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<OkResponseOfPricing>("/openapi/commodity/{code}/pricing", localVarRequestOptions, this.Configuration);
            // ExceptionFactory is the only place this method turns a response into an exception.
            // When the property is null, any response is returned unchanged, including error
            // statuses.
            if (ExceptionFactory != null)
            {
                // If the factory returns null, the response is returned as it is. The operation
                // name passed here must match the one the factory expects for this call.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityPricing", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns a commodity pricing. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfPricing</returns>
        public async System.Threading.Tasks.Task<OkResponseOfPricing> OpenApiCommodityGetCommodityPricingAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context. The cancellation token flows through to the HTTP call.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfPricing> localVarResponse = await OpenApiCommodityGetCommodityPricingWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Returns a commodity pricing. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfPricing)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfPricing>> OpenApiCommodityGetCommodityPricingWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityPricing");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key "code" must match the {code} placeholder in the pricing path. An empty
            // string passes the null check and is still sent.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityPricing";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (appKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // When the configured key is null or empty, this line is skipped and the request
                // goes out with no Authorization header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<OkResponseOfPricing>("/openapi/commodity/{code}/pricing", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // ExceptionFactory is the only place this method turns a response into an exception.
            // When the property is null, any response is returned unchanged, including error
            // statuses.
            if (ExceptionFactory != null)
            {
                // If the factory returns null, the response is returned as it is. The operation
                // name passed here must match the one the factory expects for this call.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityPricing", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns commodity related objects. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfRelatedObjects</returns>
        public OkResponseOfRelatedObjects OpenApiCommodityGetCommodityRelated(string code, int operationIndex = 0)
        {
            // Only the Data payload is returned here. The status code and headers from the full
            // response are dropped, so callers that need them should use the WithHttpInfo variant.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfRelatedObjects> localVarResponse = OpenApiCommodityGetCommodityRelatedWithHttpInfo(code);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns commodity related objects. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfRelatedObjects</returns>
        public Client.ApiResponse<OkResponseOfRelatedObjects> OpenApiCommodityGetCommodityRelatedWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityRelated");

            Client.RequestOptions localVarRequestOptions = new Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key "code" must match the {code} placeholder in the related path. An empty
            // string passes the null check and is still sent.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityRelated";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (appKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // When the configured key is null or empty, this line is skipped and the request
                // goes out with no Authorization header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<OkResponseOfRelatedObjects>("/openapi/commodity/{code}/related", localVarRequestOptions, this.Configuration);
            // ExceptionFactory is the only place this method turns a response into an exception.
            // When the property is null, any response is returned unchanged, including error
            // statuses.
            if (ExceptionFactory != null)
            {
                // If the factory returns null, the response is returned as it is. The operation
                // name passed here must match the one the factory expects for this call.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityRelated", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns commodity related objects. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfRelatedObjects</returns>
        public async System.Threading.Tasks.Task<OkResponseOfRelatedObjects> OpenApiCommodityGetCommodityRelatedAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context. The cancellation token flows through to the HTTP call.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfRelatedObjects> localVarResponse = await OpenApiCommodityGetCommodityRelatedWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Returns commodity related objects. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfRelatedObjects)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfRelatedObjects>> OpenApiCommodityGetCommodityRelatedWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityRelated");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key "code" must match the {code} placeholder in the related path. An empty
            // string passes the null check and is still sent.
            localVarRequestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            localVarRequestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityRelated";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (appKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // When the configured key is null or empty, this line is skipped and the request
                // goes out with no Authorization header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<OkResponseOfRelatedObjects>("/openapi/commodity/{code}/related", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // ExceptionFactory is the only place this method turns a response into an exception.
            // When the property is null, any response is returned unchanged, including error
            // statuses.
            if (ExceptionFactory != null)
            {
                // If the factory returns null, the response is returned as it is. The operation
                // name passed here must match the one the factory expects for this call.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityRelated", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns commodity resources paging infromation and headers. Returns HTTP status 404 if commodity not found.
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="code">Commodity code</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>OkResponseOfCommodityResource</returns>
        public OkResponseOfCommodityResource OpenApiCommodityGetCommodityResources(string code, int operationIndex = 0)
        {
            // Only the Data payload is returned here. The status code and headers from the full
            // response are dropped, so callers that need them should use the WithHttpInfo variant.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityResource> localVarResponse = OpenApiCommodityGetCommodityResourcesWithHttpInfo(code);
            return localVarResponse.Data;
        }
    }
}
