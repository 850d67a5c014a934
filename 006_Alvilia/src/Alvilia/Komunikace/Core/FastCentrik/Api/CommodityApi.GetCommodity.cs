using System;
#pragma warning disable CA1822 // Mark members as static
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class CommodityApi : ICommodityApi
    {
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of OkResponseOfStockAvailabilityInfo</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfStockAvailabilityInfo> OpenApiCommodityGetAvailabilityWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetAvailability");

            // Fresh options are built on every call, so headers and path values from one request
            // never carry over into the next.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No content types are listed because this GET sends no body; if the selector returns
            // null for an empty list, no Content-Type header is added.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string _contentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The header is added only for a non-null selection, so an empty candidate list never
            // produces an empty Content-Type value.
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };
            // With "application/json" as the only candidate, the Accept header asks for JSON,
            // which the typed response model is deserialised from.
            string _accept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // A null selection leaves Accept out entirely rather than sending an empty value.
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);


            // path parameters
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // This name is shared with the async variant, so anything keyed on it treats both
            // paths as one operation.
            requestOptions.Operation = "CommodityApi.OpenApiCommodityGetAvailability";
            // This records the index given by the caller; the wrapper methods that drop it leave
            // it at its default of zero.
            requestOptions.OperationIndex = operationIndex;

            // authentication (MyRequestApiKeyAuth) required
            // authentication (JwtBearer) required
            // apply authentication token to request header
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The key is looked up a second time here rather than reused from the check; both
                // calls must return the same value for the header to match what was tested.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var kResponseOfStockAvailabilityInfo = this.Client.Get<OkResponseOfStockAvailabilityInfo>("/openapi/commodity/{code}/stock-availability", requestOptions, this.Configuration);
            // The hook only runs once the response is back, so it decides what counts as an error;
            // when no hook is set, no status check of any kind happens here and the response is
            // returned as received.
            if (ExceptionFactory != null)
            {
                // The first argument is the operation name without the class prefix, unlike
                // requestOptions.Operation; a hook that branches on it must match this shorter
                // form.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetAvailability", kResponseOfStockAvailabilityInfo);
                // A hook that returns null lets the response through unchanged, so a non-success
                // status only becomes an exception if the hook builds one.
                if (_exception != null) throw _exception;
            }

            // The full response, with status and headers, is returned; the plain wrappers keep
            // only its Data.
            return kResponseOfStockAvailabilityInfo;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Any</returns>
        public async System.Threading.Tasks.Task<OkResponseOfStockAvailabilityInfo> OpenApiCommodityGetAvailabilityAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) stops the continuation from resuming on the caller's captured
            // context, which keeps callers that block on this task from deadlocking on that
            // context.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfStockAvailabilityInfo> localVarResponse = await OpenApiCommodityGetAvailabilityWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
            // Only the deserialised body is returned; status code and headers are dropped, and
            // Data may be null if the body was empty.
            return localVarResponse.Data;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfStockAvailabilityInfo)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfStockAvailabilityInfo>> OpenApiCommodityGetAvailabilityWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetAvailability");

            // Built fresh per call, so concurrent async requests never share header or path state.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Empty because this GET carries no body; a null selection means no Content-Type
            // header is sent.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string _contentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Skipped when nothing was selected, so no empty Content-Type goes out.
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };
            // JSON is the only accepted type because the result is read into a typed JSON model.
            string _accept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // A null selection leaves Accept out rather than sending it blank.
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);


            // path parameters
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The same name as the synchronous variant, so both paths are identified alike.
            requestOptions.Operation = "CommodityApi.OpenApiCommodityGetAvailability";
            // This carries through whatever index the caller passed, zero by default.
            requestOptions.OperationIndex = operationIndex;

            // authentication (MyRequestApiKeyAuth) required
            // authentication (JwtBearer) required
            // apply authentication token to request header
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Sent only when the key is non-empty; without a key the request goes out
                // unauthenticated instead of failing here, and the server's answer decides the
                // outcome.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var kResponseOfStockAvailabilityInfo = await this.AsynchronousClient.GetAsync<OkResponseOfStockAvailabilityInfo>("/openapi/commodity/{code}/stock-availability", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The hook sees the response only after the await completes; without a hook the
            // response comes back unchecked.
            if (ExceptionFactory != null)
            {
                // The short operation name, without the class prefix, is what the hook receives.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetAvailability", kResponseOfStockAvailabilityInfo);
                // A null result from the hook means the response is accepted as it is.
                if (_exception != null) throw _exception;
            }

            // Returns the whole response so callers can read the status and headers as well as
            // Data.
            return kResponseOfStockAvailabilityInfo;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>Any</returns>
        public OkResponseOfCommodity OpenApiCommodityGetCommodity(string code, int operationIndex = 0)
        {
            // Only code is passed on, so the inner call always runs with operationIndex at its
            // default of zero.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodity> localVarResponse = OpenApiCommodityGetCommodityWithHttpInfo(code);
            // Drops status and headers; Data may be null when the body is empty.
            return localVarResponse.Data;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of Any</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodity> OpenApiCommodityGetCommodityWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodity");

            // A new options object per call keeps each request's headers separate.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No body is sent with this GET, so there are no content types to offer.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string _contentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Added only when a type was selected, which with an empty list it may not be.
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };
            // JSON is requested because the body is deserialised into a JSON model.
            string _accept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Left out when the selection is null.
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);


            // path parameters
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // Matches the async variant's name, so both count as one operation.
            requestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodity";
            // The index reaching this point is zero when the call came through the plain wrapper.
            requestOptions.OperationIndex = operationIndex;

            // authentication (MyRequestApiKeyAuth) required
            // authentication (JwtBearer) required
            // apply authentication token to request header
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The key is read again here and must equal the value just checked; an empty key
                // means no Authorization header at all.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var kResponseOfCommodity = this.Client.Get<OkResponseOfCommodity>("/openapi/commodity/{code}", requestOptions, this.Configuration);
            // Error handling is left entirely to the hook; with no hook, any status is returned.
            if (ExceptionFactory != null)
            {
                // The hook gets the name without the "CommodityApi." prefix.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodity", kResponseOfCommodity);
                // Thrown only when the hook returns an exception; null lets the response through.
                if (_exception != null) throw _exception;
            }

            // Full response, including status and headers.
            return kResponseOfCommodity;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Any</returns>
        public async System.Threading.Tasks.Task<OkResponseOfCommodity> OpenApiCommodityGetCommodityAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) avoids resuming on the caller's context; unlike the sync
            // wrapper, index and token are both passed on.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodity> localVarResponse = await OpenApiCommodityGetCommodityWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
            // Data only; it may be null for an empty body.
            return localVarResponse.Data;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodity)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodity>> OpenApiCommodityGetCommodityWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodity");

            // Per-call options, never shared between concurrent requests.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Empty because this GET has no request body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string _contentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // No Content-Type header is sent when the selection is null.
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };
            // Only JSON is offered, matching the typed model the response is read into.
            string _accept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Omitted rather than sent blank when nothing was selected.
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);


            // path parameters
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // Same name as the synchronous call, so both paths share one identity.
            requestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodity";
            // This holds the caller's index, zero by default.
            requestOptions.OperationIndex = operationIndex;

            // authentication (MyRequestApiKeyAuth) required
            // authentication (JwtBearer) required
            // apply authentication token to request header
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Present only for a non-empty key; an empty one sends the request without
                // credentials.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var kResponseOfCommodity = await this.AsynchronousClient.GetAsync<OkResponseOfCommodity>("/openapi/commodity/{code}", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs after the await; with no hook, every status is passed back to the caller.
            if (ExceptionFactory != null)
            {
                // Receives the short operation name, not the prefixed one.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodity", kResponseOfCommodity);
                // A null from the hook means no exception.
                if (_exception != null) throw _exception;
            }

            // Returns status, headers and Data together.
            return kResponseOfCommodity;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>Any</returns>
        public OkResponseOfCommodityAttribute OpenApiCommodityGetCommodityAttributes(string code, int operationIndex = 0)
        {
            // The index is not forwarded, so the inner call always records zero.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityAttribute> localVarResponse = OpenApiCommodityGetCommodityAttributesWithHttpInfo(code);
            // Status and headers are dropped; Data can be null.
            return localVarResponse.Data;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of Any</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityAttribute> OpenApiCommodityGetCommodityAttributesWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityAttributes");

            // Fresh options per call.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No body on this GET, hence no content types.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string _contentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Skipped on a null selection.
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };
            // JSON only, to match the attribute model being deserialised.
            string _accept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Omitted when nothing is selected.
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);


            // path parameters
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // Shared with the async variant.
            requestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityAttributes";
            // Zero when reached through the plain wrapper.
            requestOptions.OperationIndex = operationIndex;

            // authentication (MyRequestApiKeyAuth) required
            // authentication (JwtBearer) required
            // apply authentication token to request header
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The key is re-read here; with an empty key the header is left out entirely.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var kResponseOfCommodityAttribute = this.Client.Get<OkResponseOfCommodityAttribute>("/openapi/commodity/{code}/attributes", requestOptions, this.Configuration);
            // Without a hook, error statuses come back as ordinary responses.
            if (ExceptionFactory != null)
            {
                // Short name, without the class prefix.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityAttributes", kResponseOfCommodityAttribute);
                // A null from the hook accepts the response.
                if (_exception != null) throw _exception;
            }

            // Full response with its status and headers.
            return kResponseOfCommodityAttribute;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Any</returns>
        public async System.Threading.Tasks.Task<OkResponseOfCommodityAttribute> OpenApiCommodityGetCommodityAttributesAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's context; the index and
            // token are forwarded.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityAttribute> localVarResponse = await OpenApiCommodityGetCommodityAttributesWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
            // Data only, possibly null.
            return localVarResponse.Data;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodityAttribute)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityAttribute>> OpenApiCommodityGetCommodityAttributesWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityAttributes");

            // Per-call options, so concurrent calls stay separate.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // This GET has no body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string _contentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // No header on a null selection.
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };
            // JSON only.
            string _accept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Left out when the selection is null.
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);


            // path parameters
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // Same name as the sync path.
            requestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityAttributes";
            // Caller's index, zero by default.
            requestOptions.OperationIndex = operationIndex;

            // authentication (MyRequestApiKeyAuth) required
            // authentication (JwtBearer) required
            // apply authentication token to request header
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Sent only with a non-empty key.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var kResponseOfCommodityAttribute = await this.AsynchronousClient.GetAsync<OkResponseOfCommodityAttribute>("/openapi/commodity/{code}/attributes", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked after the await; without a hook the response passes unchecked.
            if (ExceptionFactory != null)
            {
                // Short operation name.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityAttributes", kResponseOfCommodityAttribute);
                // A null from the hook means no throw.
                if (_exception != null) throw _exception;
            }

            // Full response.
            return kResponseOfCommodityAttribute;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>Any</returns>
        public OkResponseOfCommodityCategory OpenApiCommodityGetCommodityCategories(string code, int operationIndex = 0)
        {
            // The index is not forwarded, so zero is recorded.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityCategory> localVarResponse = OpenApiCommodityGetCommodityCategoriesWithHttpInfo(code);
            // Data only, possibly null.
            return localVarResponse.Data;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of Any</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityCategory> OpenApiCommodityGetCommodityCategoriesWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityCategories");

            // Fresh options per call.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No body on this GET.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string _contentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Skipped when null.
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };
            // JSON only, for the category model.
            string _accept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Omitted when null.
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);


            // path parameters
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // Shared with the async variant.
            requestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityCategories";
            // Zero when reached through the wrapper.
            requestOptions.OperationIndex = operationIndex;

            // authentication (MyRequestApiKeyAuth) required
            // authentication (JwtBearer) required
            // apply authentication token to request header
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Only with a non-empty key.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var kResponseOfCommodityCategory = this.Client.Get<OkResponseOfCommodityCategory>("/openapi/commodity/{code}/categories", requestOptions, this.Configuration);
            // With no hook, statuses pass through unchecked.
            if (ExceptionFactory != null)
            {
                // Short name without the prefix.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityCategories", kResponseOfCommodityCategory);
                // Null means accept the response.
                if (_exception != null) throw _exception;
            }

            // Full response.
            return kResponseOfCommodityCategory;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Any</returns>
        public async System.Threading.Tasks.Task<OkResponseOfCommodityCategory> OpenApiCommodityGetCommodityCategoriesAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // Forwards index and token; ConfigureAwait(false) avoids resuming on the caller's
            // context.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityCategory> localVarResponse = await OpenApiCommodityGetCommodityCategoriesWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
            // Data only.
            return localVarResponse.Data;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodityCategory)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityCategory>> OpenApiCommodityGetCommodityCategoriesWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityCategories");

            // Per-call options.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No request body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string _contentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // No header on null.
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };
            // JSON only.
            string _accept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Omitted when null.
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);


            // path parameters
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // Same name as the sync path.
            requestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityCategories";
            // Caller's index.
            requestOptions.OperationIndex = operationIndex;

            // authentication (MyRequestApiKeyAuth) required
            // authentication (JwtBearer) required
            // apply authentication token to request header
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Only with a non-empty key.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var kResponseOfCommodityCategory = await this.AsynchronousClient.GetAsync<OkResponseOfCommodityCategory>("/openapi/commodity/{code}/categories", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // After the await; no hook means no check.
            if (ExceptionFactory != null)
            {
                // Short name.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityCategories", kResponseOfCommodityCategory);
                // A null result means no throw.
                if (_exception != null) throw _exception;
            }

            // Full response.
            return kResponseOfCommodityCategory;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>Any</returns>
        public OkResponseOfCommodityCharge OpenApiCommodityGetCommodityCharges(string code, int operationIndex = 0)
        {
            // The index is not forwarded, so zero is recorded.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityCharge> localVarResponse = OpenApiCommodityGetCommodityChargesWithHttpInfo(code);
            // Data only.
            return localVarResponse.Data;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of Any</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityCharge> OpenApiCommodityGetCommodityChargesWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityCharges");

            // Fresh options.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No body on this GET.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string _contentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Skipped when null.
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };
            // JSON only, for the charge model.
            string _accept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Omitted when null.
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);


            // path parameters
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // Shared with the async variant.
            requestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityCharges";
            // Zero through the wrapper.
            requestOptions.OperationIndex = operationIndex;

            // authentication (MyRequestApiKeyAuth) required
            // authentication (JwtBearer) required
            // apply authentication token to request header
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Only with a non-empty key.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var kResponseOfCommodityCharge = this.Client.Get<OkResponseOfCommodityCharge>("/openapi/commodity/{code}/charges", requestOptions, this.Configuration);
            // No hook means no status check.
            if (ExceptionFactory != null)
            {
                // Short name.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityCharges", kResponseOfCommodityCharge);
                // Null accepts the response.
                if (_exception != null) throw _exception;
            }

            // Full response.
            return kResponseOfCommodityCharge;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Any</returns>
        public async System.Threading.Tasks.Task<OkResponseOfCommodityCharge> OpenApiCommodityGetCommodityChargesAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // Index and token forwarded; the continuation does not resume on the caller's context.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityCharge> localVarResponse = await OpenApiCommodityGetCommodityChargesWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
            // Data only.
            return localVarResponse.Data;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodityCharge)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityCharge>> OpenApiCommodityGetCommodityChargesWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityCharges");

            // Per-call options.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string _contentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // No header on null.
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };
            // JSON only.
            string _accept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Omitted when null.
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);


            // path parameters
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // Same name as the sync path.
            requestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityCharges";
            // Caller's index.
            requestOptions.OperationIndex = operationIndex;

            // authentication (MyRequestApiKeyAuth) required
            // authentication (JwtBearer) required
            // apply authentication token to request header
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Only with a non-empty key.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var kResponseOfCommodityCharge = await this.AsynchronousClient.GetAsync<OkResponseOfCommodityCharge>("/openapi/commodity/{code}/charges", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // After the await; no hook means no check.
            if (ExceptionFactory != null)
            {
                // Short name.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityCharges", kResponseOfCommodityCharge);
                // Null means no throw.
                if (_exception != null) throw _exception;
            }

            // Full response.
            return kResponseOfCommodityCharge;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>Any</returns>
        public OkResponseOfCommodityGift OpenApiCommodityGetCommodityGifts(string code, int operationIndex = 0)
        {
            // The index is not forwarded, so zero is recorded.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityGift> localVarResponse = OpenApiCommodityGetCommodityGiftsWithHttpInfo(code);
            // Data only.
            return localVarResponse.Data;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of Any</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityGift> OpenApiCommodityGetCommodityGiftsWithHttpInfo(string code, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityGifts");

            // Fresh options.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No body on this GET.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string _contentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Skipped when null.
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };
            // JSON only, for the gift model.
            string _accept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Omitted when null.
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);


            // path parameters
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // Shared with the async variant.
            requestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityGifts";
            // Zero through the wrapper.
            requestOptions.OperationIndex = operationIndex;

            // authentication (MyRequestApiKeyAuth) required
            // authentication (JwtBearer) required
            // apply authentication token to request header
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Only with a non-empty key.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var kResponseOfCommodityGift = this.Client.Get<OkResponseOfCommodityGift>("/openapi/commodity/{code}/gifts", requestOptions, this.Configuration);
            // No hook means no status check.
            if (ExceptionFactory != null)
            {
                // Short name.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityGifts", kResponseOfCommodityGift);
                // Null accepts the response.
                if (_exception != null) throw _exception;
            }

            // Full response.
            return kResponseOfCommodityGift;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Any</returns>
        public async System.Threading.Tasks.Task<OkResponseOfCommodityGift> OpenApiCommodityGetCommodityGiftsAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // Index and token forwarded; ConfigureAwait(false) applies here too.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityGift> localVarResponse = await OpenApiCommodityGetCommodityGiftsWithHttpInfoAsync(code, operationIndex, cancellationToken).ConfigureAwait(false);
            // Data only.
            return localVarResponse.Data;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodityGift)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityGift>> OpenApiCommodityGetCommodityGiftsWithHttpInfoAsync(string code, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommodityGetCommodityGifts");

            // Per-call options.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string _contentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // No header on null.
            if (_contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };
            // JSON only.
            string _accept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Omitted when null.
            if (_accept != null)
                requestOptions.HeaderParameters.Add("Accept", _accept);


            // path parameters
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // Same name as the sync path.
            requestOptions.Operation = "CommodityApi.OpenApiCommodityGetCommodityGifts";
            // Caller's index.
            requestOptions.OperationIndex = operationIndex;

            // authentication (MyRequestApiKeyAuth) required
            // authentication (JwtBearer) required
            // apply authentication token to request header
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Only with a non-empty key.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request
            var kResponseOfCommodityGift = await this.AsynchronousClient.GetAsync<OkResponseOfCommodityGift>("/openapi/commodity/{code}/gifts", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // After the await; no hook means no check.
            if (ExceptionFactory != null)
            {
                // Short name.
                Exception _exception = ExceptionFactory("OpenApiCommodityGetCommodityGifts", kResponseOfCommodityGift);
                // Null means no throw.
                if (_exception != null) throw _exception;
            }

            // Full response.
            return kResponseOfCommodityGift;
        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>Any</returns>
        public OkResponseOfCommodityLink OpenApiCommodityGetCommodityLinks(string code, int operationIndex = 0)
        {
            // Only code is passed, so the link request always records operationIndex zero.
            Alvilia.Komunikace.Core.Client.ApiResponse<OkResponseOfCommodityLink> localVarResponse = OpenApiCommodityGetCommodityLinksWithHttpInfo(code);
            // Status and headers are dropped; Data may be null for an empty body.
            return localVarResponse.Data;
        }
    }
}
