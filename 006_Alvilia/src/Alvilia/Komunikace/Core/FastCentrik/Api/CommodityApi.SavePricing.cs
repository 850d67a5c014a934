/*
 * Sends a commodity's charges, gifts, parameters, persons, pricing or related objects to the
 * server as HTTP POST requests, each addressed by the commodity code in the route. Builders come
 * in a synchronous form, which posts through Client.Post, and an asynchronous form, which posts
 * through AsynchronousClient.PostAsync with a cancellation token. Wrappers call a builder and
 * return just the Data of its ApiResponse. Each builder checks its two arguments for null and
 * fills a fresh RequestOptions with the negotiated Content-Type and Accept headers, the code path
 * parameter, the body, an operation name and index, and an Authorization header when Configuration
 * yields one. After the request, the shared ExceptionFactory delegate, if set, may turn the
 * response into a thrown exception; otherwise the whole ApiResponse goes back to the caller.
 */
#nullable enable
using System;
using System.Collections.Generic;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class CommodityApi : ICommodityApi
    {
        /// <summary>
        /// Builds and awaits the POST that stores a commodity's charges and returns the full
        /// ApiResponse, with status and headers, rather than only the deserialized body. Both
        /// arguments are checked for null before anything is built, so a missing value fails at
        /// once with an ApiException carrying 400 and no network call is made. An empty code string
        /// or an empty charges list passes these checks and is sent as given.
        /// </summary>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityCharge>> OpenApiCommoditySaveCommodityChargesWithHttpInfoAsync(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityCharge> charges, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityCharges");

            // verify the required parameter 'charges' is set
            if (charges == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'charges' when calling CommodityApi->OpenApiCommoditySaveCommodityCharges");

            // A new RequestOptions is made on every call, so the headers, path parameter and body
            // set below belong to this request alone and nothing carries over from earlier calls.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Candidate body media types, handed in this order to SelectHeaderContentType, whose
            // result becomes the Content-Type header.
            string[] _contentTypes = new string[] {
                    "application/json",
                    "text/json",
                    "application/xml",
                    "text/xml",
                    "application/x-www-form-urlencoded"
                };
            // The only acceptable response type listed here is JSON; this single candidate goes to
            // SelectHeaderAccept.
            string[] _accepts = new string[] {
                    "application/json"
                };

            // The chosen value is kept in a local so it can be tested before it is added to the
            // headers.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // On a null result no Content-Type header is added at all, so the request goes out
            // without one rather than with an empty value.
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Same negotiation as above, but for the Accept header, using the one-entry list.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // As with Content-Type, a null result leaves the Accept header out entirely.
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key "code" has the same name as the {code} placeholder in the route passed to
            // PostAsync below, so renaming one without the other leaves them unmatched. For
            // example, code "A100" is stored under "code" next to the template
            // "/openapi/commodity/{code}/charges".
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The whole charges list becomes the request body as one value; an empty list is still
            // sent.
            requestOptions.Data = charges;

            // The operation name here carries the "CommodityApi." prefix, unlike the shorter name
            // passed to ExceptionFactory further down; the two strings are kept separately and
            // must be edited together.
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityCharges";
            // operationIndex defaults to 0 and is stored unchanged; this method does not read it
            // again.
            requestOptions.OperationIndex = operationIndex;

            // authentication (Bearer) required
            // http bearer authentication required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // GetApiKeyWithPrefix is read a second time to get the header value. The check
                // above skips the header when the result is null or empty, so a Configuration with
                // no "Authorization" key sends the request with no Authorization header rather
                // than failing here.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PostAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityCharge>("/openapi/commodity/{code}/charges", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // ExceptionFactory is a delegate property; when it is null the response is returned as
            // received, and this method makes no status check of its own.
            if (ExceptionFactory != null)
            {
                // The factory gets the bare operation name and the whole response, and it alone
                // decides whether the response deserves an exception.
                Exception? exception = ExceptionFactory("OpenApiCommoditySaveCommodityCharges", localVarResponse);
                // A non-null result is thrown as it is, so callers see whatever exception type the
                // factory built; a null result lets the response through.
                if (exception != null) throw exception;
            }

            // Returning the ApiResponse wrapper lets callers read status and headers; the plain
            // wrappers in this class unwrap Data instead.
            return localVarResponse;
        }

        /// <summary>
        /// Synchronous gift save that hands the work to
        /// OpenApiCommoditySaveCommodityGiftsWithHttpInfo and keeps only the body, so status and
        /// headers are dropped.
        /// </summary>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityGift OpenApiCommoditySaveCommodityGifts(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityGift> gifts, int operationIndex = 0)
        {
            // Any ApiException from the builder, including the 400 raised for a null argument, or
            // an exception thrown by ExceptionFactory, propagates from here unchanged.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityGift> localVarResponse = OpenApiCommoditySaveCommodityGiftsWithHttpInfo(code, gifts);
            // Data is whatever the client put into the response; this method adds no check of its
            // own.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Synchronous builder for the gifts route. It follows the same steps as the asynchronous
        /// builder but calls Client.Post, so the calling thread waits for the response and no
        /// cancellation token can stop it.
        /// </summary>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityGift> OpenApiCommoditySaveCommodityGiftsWithHttpInfo(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityGift> gifts, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityGifts");

            // verify the required parameter 'gifts' is set
            if (gifts == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'gifts' when calling CommodityApi->OpenApiCommoditySaveCommodityGifts");

            // Fresh options per call, as in every builder here, so no header or body from another
            // request can leak in.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Same five candidate body types, in the same order, as the other builders.
            string[] _contentTypes = new string[] {
                    "application/json",
                    "text/json",
                    "application/xml",
                    "text/xml",
                    "application/x-www-form-urlencoded"
                };
            // JSON is the single accepted response type.
            string[] _accepts = new string[] {
                    "application/json"
                };

            // Content-Type is set only when negotiation returns a value.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is set the same way; a null result leaves the header out.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Stored under "code" to match the {code} placeholder in
            // "/openapi/commodity/{code}/gifts" below.
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The gifts list is the body; an empty list passes the null check above and is posted.
            requestOptions.Data = gifts;

            // Prefixed operation name; ExceptionFactory below is given the same name without
            // "CommodityApi.".
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityGifts";
            // The index is stored as given, 0 when the caller leaves it out.
            requestOptions.OperationIndex = operationIndex;

            // authentication (Bearer) required
            // http bearer authentication required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The header value is fetched again here; when it is null or empty the request is
                // sent with no Authorization header.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Post<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityGift>("/openapi/commodity/{code}/gifts", requestOptions, this.Configuration);
            // With no factory set, every response, whatever it holds, is returned to the caller.
            if (ExceptionFactory != null)
            {
                // The factory receives the bare operation name and the response and returns an
                // exception or null.
                Exception? exception = ExceptionFactory("OpenApiCommoditySaveCommodityGifts", localVarResponse);
                // Throwing here means a caller never receives the ApiResponse for a response the
                // factory rejects.
                if (exception != null) throw exception;
            }

            // The full wrapper goes back to OpenApiCommoditySaveCommodityGifts, which unwraps it.
            return localVarResponse;
        }

        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCommodityGift</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityGift> OpenApiCommoditySaveCommodityGiftsAsync(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityGift> gifts, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the asynchronous builder with all four arguments, including operationIndex
            // and the cancellation token. ConfigureAwait(false) lets the remainder of this method
            // run without returning to the caller's synchronization context.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityGift> localVarResponse = await OpenApiCommoditySaveCommodityGiftsWithHttpInfoAsync(code, gifts, operationIndex, cancellationToken).ConfigureAwait(false);
            // Only the body is returned; exceptions from the builder pass through the await to the
            // caller.
            return localVarResponse.Data;

        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodityGift)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityGift>> OpenApiCommoditySaveCommodityGiftsWithHttpInfoAsync(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityGift> gifts, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityGifts");

            // verify the required parameter 'gifts' is set
            if (gifts == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'gifts' when calling CommodityApi->OpenApiCommoditySaveCommodityGifts");

            // The asynchronous builder starts from its own RequestOptions, exactly as the
            // synchronous one does.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Candidate body types, offered in order to SelectHeaderContentType.
            string[] _contentTypes = new string[] {
                    "application/json",
                    "text/json",
                    "application/xml",
                    "text/xml",
                    "application/x-www-form-urlencoded"
                };
            // Only JSON is offered for the Accept header.
            string[] _accepts = new string[] {
                    "application/json"
                };

            // Content-Type negotiation; the header is added only for a non-null result.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept negotiation with the same null rule.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The "code" key pairs with the {code} placeholder of the gifts route passed to
            // PostAsync.
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The list is sent as the body without any check on its length or contents.
            requestOptions.Data = gifts;

            // Same prefixed operation name as the synchronous gifts builder, so both report the
            // operation the same way.
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityGifts";
            // Stored as given; the async wrapper forwards the caller's value here.
            requestOptions.OperationIndex = operationIndex;

            // authentication (Bearer) required
            // http bearer authentication required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // No Authorization header is sent when Configuration returns null or an empty
                // string for "Authorization".
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PostAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityGift>("/openapi/commodity/{code}/gifts", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The PostAsync call above is awaited before this check, so the factory always sees a
            // completed response.
            if (ExceptionFactory != null)
            {
                // Bare name without the class prefix, matching what the synchronous gifts builder
                // passes.
                Exception? exception = ExceptionFactory("OpenApiCommoditySaveCommodityGifts", localVarResponse);
                // A non-null exception from the factory is thrown out of the awaited task, so the
                // caller's await rethrows it.
                if (exception != null) throw exception;
            }

            // The wrapper with status, headers and body goes back to
            // OpenApiCommoditySaveCommodityGiftsAsync or any direct caller.
            return localVarResponse;
        }

        /// <summary>
        /// Synchronous parameters save that returns only the body from
        /// OpenApiCommoditySaveCommodityParametersWithHttpInfo.
        /// </summary>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityParameter OpenApiCommoditySaveCommodityParameters(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityParameter> parameters, int operationIndex = 0)
        {
            // Null arguments are rejected inside the builder with a 400 ApiException, which
            // propagates through this call.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityParameter> localVarResponse = OpenApiCommoditySaveCommodityParametersWithHttpInfo(code, parameters);
            // Status and headers are dropped here; callers that need them call the WithHttpInfo
            // form directly.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Synchronous builder for "/openapi/commodity/{code}/parameters"; apart from the route,
        /// the body type and the operation name it matches the gifts builder.
        /// </summary>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityParameter> OpenApiCommoditySaveCommodityParametersWithHttpInfo(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityParameter> parameters, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityParameters");

            // verify the required parameter 'parameters' is set
            if (parameters == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'parameters' when calling CommodityApi->OpenApiCommoditySaveCommodityParameters");

            // Per-call options, so parameters from one request never mix with another.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // The same candidate body types are tried as for gifts.
            string[] _contentTypes = new string[] {
                    "application/json",
                    "text/json",
                    "application/xml",
                    "text/xml",
                    "application/x-www-form-urlencoded"
                };
            // JSON only for responses.
            string[] _accepts = new string[] {
                    "application/json"
                };

            // A header is added only when a Content-Type is chosen.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A header is added only when an Accept value is chosen.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The code fills the {code} placeholder of the parameters route.
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The parameters list is the body; empty lists are posted as well.
            requestOptions.Data = parameters;

            // The prefixed name differs from the bare name given to ExceptionFactory below.
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityParameters";
            // The index is kept as passed, 0 by default.
            requestOptions.OperationIndex = operationIndex;

            // authentication (Bearer) required
            // http bearer authentication required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Bearer header only when Configuration yields a non-empty value.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Post<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityParameter>("/openapi/commodity/{code}/parameters", requestOptions, this.Configuration);
            // No factory means no exception is raised here for any response.
            if (ExceptionFactory != null)
            {
                // The factory gets the bare operation name and the response.
                Exception? exception = ExceptionFactory("OpenApiCommoditySaveCommodityParameters", localVarResponse);
                // A rejected response never reaches the caller as a return value.
                if (exception != null) throw exception;
            }

            // The full response is returned to OpenApiCommoditySaveCommodityParameters or a direct
            // caller.
            return localVarResponse;
        }

        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCommodityParameter</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityParameter> OpenApiCommoditySaveCommodityParametersAsync(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityParameter> parameters, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the asynchronous parameters builder, forwarding every argument including the
            // cancellation token.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityParameter> localVarResponse = await OpenApiCommoditySaveCommodityParametersWithHttpInfoAsync(code, parameters, operationIndex, cancellationToken).ConfigureAwait(false);
            // Only the deserialized body is handed back.
            return localVarResponse.Data;

        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodityParameter)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityParameter>> OpenApiCommoditySaveCommodityParametersWithHttpInfoAsync(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityParameter> parameters, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityParameters");

            // verify the required parameter 'parameters' is set
            if (parameters == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'parameters' when calling CommodityApi->OpenApiCommoditySaveCommodityParameters");

            // Options for one asynchronous parameters request.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Candidate body types for Content-Type negotiation.
            string[] _contentTypes = new string[] {
                    "application/json",
                    "text/json",
                    "application/xml",
                    "text/xml",
                    "application/x-www-form-urlencoded"
                };
            // JSON as the sole Accept candidate.
            string[] _accepts = new string[] {
                    "application/json"
                };

            // Content-Type is added only for a non-null result.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is added only for a non-null result.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Matches the {code} placeholder in the route given to PostAsync.
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The list is the body; its items are not inspected here.
            requestOptions.Data = parameters;

            // The same prefixed operation name as the synchronous parameters builder.
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityParameters";
            // The value forwarded by the async wrapper is stored without change.
            requestOptions.OperationIndex = operationIndex;

            // authentication (Bearer) required
            // http bearer authentication required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Bearer header added only when Configuration supplies a non-empty value.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PostAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityParameter>("/openapi/commodity/{code}/parameters", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs after the awaited post has finished.
            if (ExceptionFactory != null)
            {
                // Bare operation name and completed response go to the factory.
                Exception? exception = ExceptionFactory("OpenApiCommoditySaveCommodityParameters", localVarResponse);
                // A thrown exception here faults the returned task.
                if (exception != null) throw exception;
            }

            // The whole ApiResponse is the task result.
            return localVarResponse;
        }

        /// <summary>
        /// Synchronous persons save; it returns the body of
        /// OpenApiCommoditySaveCommodityPersonsWithHttpInfo.
        /// </summary>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityPerson OpenApiCommoditySaveCommodityPersons(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityPerson> persons, int operationIndex = 0)
        {
            // Argument checks and request failures surface from the builder through this call.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityPerson> localVarResponse = OpenApiCommoditySaveCommodityPersonsWithHttpInfo(code, persons);
            // Status and headers of the response are not returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Synchronous builder for "/openapi/commodity/{code}/persons", with the persons list as
        /// the body.
        /// </summary>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityPerson> OpenApiCommoditySaveCommodityPersonsWithHttpInfo(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityPerson> persons, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityPersons");

            // verify the required parameter 'persons' is set
            if (persons == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'persons' when calling CommodityApi->OpenApiCommoditySaveCommodityPersons");

            // Fresh options for this request only.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Content-Type candidates, in the same order as every other builder here.
            string[] _contentTypes = new string[] {
                    "application/json",
                    "text/json",
                    "application/xml",
                    "text/xml",
                    "application/x-www-form-urlencoded"
                };
            // JSON only.
            string[] _accepts = new string[] {
                    "application/json"
                };

            // The Content-Type header is skipped when negotiation yields null.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // The Accept header is skipped when negotiation yields null.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Fills {code} in the persons route.
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The persons list is posted as one body, even when it is empty.
            requestOptions.Data = persons;

            // The prefixed operation name is stored on the options.
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityPersons";
            // Index kept as given.
            requestOptions.OperationIndex = operationIndex;

            // authentication (Bearer) required
            // http bearer authentication required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Sent only when Configuration returns a non-empty value.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Post<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityPerson>("/openapi/commodity/{code}/persons", requestOptions, this.Configuration);
            // Without a factory the response passes through unchecked.
            if (ExceptionFactory != null)
            {
                // Bare operation name for the factory.
                Exception? exception = ExceptionFactory("OpenApiCommoditySaveCommodityPersons", localVarResponse);
                // A non-null result replaces the normal return with a throw.
                if (exception != null) throw exception;
            }

            // Full wrapper back to the caller.
            return localVarResponse;
        }

        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfCommodityPerson</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityPerson> OpenApiCommoditySaveCommodityPersonsAsync(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityPerson> persons, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the asynchronous persons builder with all arguments, cancellation token
            // included.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityPerson> localVarResponse = await OpenApiCommoditySaveCommodityPersonsWithHttpInfoAsync(code, persons, operationIndex, cancellationToken).ConfigureAwait(false);
            // Body only.
            return localVarResponse.Data;

        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfCommodityPerson)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityPerson>> OpenApiCommoditySaveCommodityPersonsWithHttpInfoAsync(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityPerson> persons, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityPersons");

            // verify the required parameter 'persons' is set
            if (persons == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'persons' when calling CommodityApi->OpenApiCommoditySaveCommodityPersons");

            // New options for the asynchronous persons request.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Content-Type candidates.
            string[] _contentTypes = new string[] {
                    "application/json",
                    "text/json",
                    "application/xml",
                    "text/xml",
                    "application/x-www-form-urlencoded"
                };
            // Accept candidate.
            string[] _accepts = new string[] {
                    "application/json"
                };

            // Header added only for a non-null choice.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Header added only for a non-null choice.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Pairs with {code} in the persons route.
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The persons list is the body.
            requestOptions.Data = persons;

            // Prefixed operation name, the same as in the synchronous persons builder.
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityPersons";
            // Stored unchanged.
            requestOptions.OperationIndex = operationIndex;

            // authentication (Bearer) required
            // http bearer authentication required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Bearer header only for a non-empty value.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PostAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityPerson>("/openapi/commodity/{code}/persons", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked once the awaited post has completed.
            if (ExceptionFactory != null)
            {
                // Bare name and response go to the factory.
                Exception? exception = ExceptionFactory("OpenApiCommoditySaveCommodityPersons", localVarResponse);
                // A thrown exception faults the task.
                if (exception != null) throw exception;
            }

            // The ApiResponse is the task result.
            return localVarResponse;
        }

        /// <summary>
        /// Synchronous pricing save. Unlike the list-based operations, its body is a single Pricing
        /// object; only the response body is returned.
        /// </summary>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfPricing OpenApiCommoditySaveCommodityPricing(string code, Alvilia.Komunikace.Core.FastCentrik.Model.Pricing dto, int operationIndex = 0)
        {
            // Null checks and request failures come from the builder.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfPricing> localVarResponse = OpenApiCommoditySaveCommodityPricingWithHttpInfo(code, dto);
            // The unwrapped OkResponseOfPricing is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Synchronous builder for "/openapi/commodity/{code}/pricing"; dto is one object rather
        /// than a list, so its null check is the only guard on the body.
        /// </summary>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfPricing> OpenApiCommoditySaveCommodityPricingWithHttpInfo(string code, Alvilia.Komunikace.Core.FastCentrik.Model.Pricing dto, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityPricing");

            // verify the required parameter 'dto' is set
            if (dto == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'dto' when calling CommodityApi->OpenApiCommoditySaveCommodityPricing");

            // Options belong to this request alone.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Content-Type candidates as elsewhere.
            string[] _contentTypes = new string[] {
                    "application/json",
                    "text/json",
                    "application/xml",
                    "text/xml",
                    "application/x-www-form-urlencoded"
                };
            // JSON only for the response.
            string[] _accepts = new string[] {
                    "application/json"
                };

            // Content-Type is added only when a value is chosen.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is added only when a value is chosen.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Fills {code} in the pricing route.
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The single Pricing object becomes the whole body.
            requestOptions.Data = dto;

            // The prefixed operation name is kept apart from the bare name given to the factory.
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityPricing";
            // Index as passed.
            requestOptions.OperationIndex = operationIndex;

            // authentication (Bearer) required
            // http bearer authentication required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // The bearer header is added only for a non-empty value from Configuration.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Post<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfPricing>("/openapi/commodity/{code}/pricing", requestOptions, this.Configuration);
            // No factory, no check: the response is returned as received.
            if (ExceptionFactory != null)
            {
                // Bare operation name and response.
                Exception? exception = ExceptionFactory("OpenApiCommoditySaveCommodityPricing", localVarResponse);
                // A non-null exception is thrown instead of returning.
                if (exception != null) throw exception;
            }

            // The full wrapper goes back to OpenApiCommoditySaveCommodityPricing or a direct
            // caller.
            return localVarResponse;
        }

        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfPricing</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfPricing> OpenApiCommoditySaveCommodityPricingAsync(string code, Alvilia.Komunikace.Core.FastCentrik.Model.Pricing dto, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the asynchronous pricing builder with every argument, including the token.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfPricing> localVarResponse = await OpenApiCommoditySaveCommodityPricingWithHttpInfoAsync(code, dto, operationIndex, cancellationToken).ConfigureAwait(false);
            // Only the body is returned.
            return localVarResponse.Data;

        }

        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (OkResponseOfPricing)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfPricing>> OpenApiCommoditySaveCommodityPricingWithHttpInfoAsync(string code, Alvilia.Komunikace.Core.FastCentrik.Model.Pricing dto, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityPricing");

            // verify the required parameter 'dto' is set
            if (dto == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'dto' when calling CommodityApi->OpenApiCommoditySaveCommodityPricing");

            // Fresh options for the asynchronous pricing request.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Content-Type candidates.
            string[] _contentTypes = new string[] {
                    "application/json",
                    "text/json",
                    "application/xml",
                    "text/xml",
                    "application/x-www-form-urlencoded"
                };
            // Accept candidate.
            string[] _accepts = new string[] {
                    "application/json"
                };

            // Header added only for a non-null result.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Header added only for a non-null result.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Pairs with {code} in the pricing route.
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The Pricing object is the body.
            requestOptions.Data = dto;

            // Same prefixed name as the synchronous pricing builder.
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityPricing";
            // Stored unchanged.
            requestOptions.OperationIndex = operationIndex;

            // authentication (Bearer) required
            // http bearer authentication required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Bearer header only for a non-empty value.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PostAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfPricing>("/openapi/commodity/{code}/pricing", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Evaluated after the awaited post completes.
            if (ExceptionFactory != null)
            {
                // The factory receives the bare name and the response.
                Exception? exception = ExceptionFactory("OpenApiCommoditySaveCommodityPricing", localVarResponse);
                // A thrown exception faults the returned task.
                if (exception != null) throw exception;
            }

            // The ApiResponse is the task result.
            return localVarResponse;
        }

        /// <summary>
        /// Synchronous save of related objects. The body is one RelatedObjects value, and only the
        /// response body is returned.
        /// </summary>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfRelatedObjects OpenApiCommoditySaveCommodityRelated(string code, Alvilia.Komunikace.Core.FastCentrik.Model.RelatedObjects related, int operationIndex = 0)
        {
            // Null checks and factory exceptions from the builder propagate through here.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfRelatedObjects> localVarResponse = OpenApiCommoditySaveCommodityRelatedWithHttpInfo(code, related);
            // The unwrapped OkResponseOfRelatedObjects is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Synchronous builder for "/openapi/commodity/{code}/related", following the same steps as
        /// the pricing builder with a RelatedObjects body.
        /// </summary>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfRelatedObjects> OpenApiCommoditySaveCommodityRelatedWithHttpInfo(string code, Alvilia.Komunikace.Core.FastCentrik.Model.RelatedObjects related, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityRelated");

            // verify the required parameter 'related' is set
            if (related == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'related' when calling CommodityApi->OpenApiCommoditySaveCommodityRelated");

            // Per-request options.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Content-Type candidates in the usual order.
            string[] _contentTypes = new string[] {
                    "application/json",
                    "text/json",
                    "application/xml",
                    "text/xml",
                    "application/x-www-form-urlencoded"
                };
            // JSON only.
            string[] _accepts = new string[] {
                    "application/json"
                };

            // Header added only for a non-null result.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Header added only for a non-null result.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Fills {code} in the related route.
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The RelatedObjects value is the whole body.
            requestOptions.Data = related;

            // Prefixed operation name.
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityRelated";
            // Index as passed.
            requestOptions.OperationIndex = operationIndex;

            // authentication (Bearer) required
            // http bearer authentication required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                // Bearer header only when Configuration gives a non-empty value.
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Post<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfRelatedObjects>("/openapi/commodity/{code}/related", requestOptions, this.Configuration);
            // With no factory the response is returned unchecked.
            if (ExceptionFactory != null)
            {
                // Bare operation name and response go to the factory.
                Exception? exception = ExceptionFactory("OpenApiCommoditySaveCommodityRelated", localVarResponse);
                // A non-null result is thrown.
                if (exception != null) throw exception;
            }

            // The full wrapper is returned.
            return localVarResponse;
        }

        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of OkResponseOfRelatedObjects</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfRelatedObjects> OpenApiCommoditySaveCommodityRelatedAsync(string code, Alvilia.Komunikace.Core.FastCentrik.Model.RelatedObjects related, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits OpenApiCommoditySaveCommodityRelatedWithHttpInfoAsync with every argument,
            // including operationIndex and the cancellation token.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfRelatedObjects> localVarResponse = await OpenApiCommoditySaveCommodityRelatedWithHttpInfoAsync(code, related, operationIndex, cancellationToken).ConfigureAwait(false);
            // Only the body of the awaited response is returned; its status and headers are
            // dropped.
            return localVarResponse.Data;

        }
    }
}
#nullable disable
