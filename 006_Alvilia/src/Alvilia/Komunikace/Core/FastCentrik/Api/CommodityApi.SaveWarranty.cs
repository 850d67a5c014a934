/*
 * Sends commodity data to a remote HTTP API through POST endpoints, and begins a filtered read of
 * commodity units. Each endpoint takes the commodity code in the URL path and one body: related
 * objects, resources, units, URLs or a warranty. Each WithHttpInfo method does the work: it
 * rejects null arguments, builds a new RequestOptions with headers, the path parameter, the body,
 * operation metadata and an optional Authorization header. It then sends it through Client or
 * AsynchronousClient and gives ExceptionFactory a chance to turn the response into an exception.
 * The Data-only methods call the matching WithHttpInfo method and return just the deserialized
 * payload. All of them share only the instance's Configuration, the two clients and
 * ExceptionFactory.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Alvilia.Komunikace.Core.FastCentrik.Api {
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class CommodityApi : ICommodityApi, ICommodityApiSync, Alvilia.Komunikace.Core.Client.IApiAccessor, ICommodityApiAsync
    {
        /// <summary>
        /// Asynchronously posts a related-objects payload for one commodity and returns the whole
        /// ApiResponse, not just its Data. The steps run in a fixed order: argument checks, header
        /// selection, path and body binding, optional authorization, the request, then the
        /// ExceptionFactory hook. Every later WithHttpInfo method repeats this order with its own
        /// path, body type and result type.
        /// </summary>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfRelatedObjects>> OpenApiCommoditySaveCommodityRelatedWithHttpInfoAsync(string code, Alvilia.Komunikace.Core.FastCentrik.Model.RelatedObjects related, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityRelated");
            // verify the required parameter 'related' is set
            if (related == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'related' when calling CommodityApi->OpenApiCommoditySaveCommodityRelated");

            // Getting here means both null checks passed. They throw ApiException with status 400
            // locally, before any request is built, so a missing argument never causes HTTP
            // traffic. Only null is rejected: an empty code string passes and is bound into the
            // path unchanged.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // These are the candidate body media types given to SelectHeaderContentType. Its
            // result, which may be null, becomes the single Content-Type value for the request.
            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // If the selector returns null, no Content-Type header is added. The body is still
            // attached through Data below, so the request is sent either way.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // With a single candidate the response is requested as JSON, matching the typed result
            // the client deserializes into. As with Content-Type, a null selection leaves the
            // Accept header out.
            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key "code" pairs with the {code} placeholder in the path template passed to
            // PostAsync below, so both must keep the same name. ParameterToString turns the
            // argument into the string placed in the path.
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The related-objects model, already checked for null, is the entire request body for
            // this operation.
            requestOptions.Data = related;
            // Operation uses the Class.Method form and goes to the client layer with
            // OperationIndex. It differs from the shorter name that is later passed to
            // ExceptionFactory.
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityRelated";
            requestOptions.OperationIndex = operationIndex;

            // GetApiKeyWithPrefix is called twice, once for the test and once for the value. The
            // header is added only when the result is neither null nor empty. A configuration
            // without a key therefore sends the request without Authorization instead of failing
            // here.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));

            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.PostAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfRelatedObjects>("/openapi/commodity/{code}/related", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Nothing here inspects the HTTP status. Without an ExceptionFactory the response is
            // returned as it is, even for an error status, and the caller must check StatusCode.
            if (ExceptionFactory != null)
            {
                // The factory gets the short operation name and the response. Returning null
                // accepts the response; returning an exception makes this method throw it. Either
                // way, the request has already completed on the server side.
                Exception exception = ExceptionFactory("OpenApiCommoditySaveCommodityRelated", localVarResponse);
                if (exception != null) throw exception;
            }

            // Callers that need the status code or headers use this method; the Data-only wrappers
            // keep only the payload.
            return localVarResponse;
        }

        /// <summary>
        /// Synchronous Data-only form of the resources save. It delegates to
        /// OpenApiCommoditySaveCommodityResourcesWithHttpInfo, so it has the same null checks and
        /// ExceptionFactory handling, and it returns only the deserialized
        /// OkResponseOfCommodityResource.
        /// </summary>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityResource OpenApiCommoditySaveCommodityResources(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityResource> resources, int operationIndex = 0)
        {
            // Nothing catches exceptions here, so an ApiException from validation or an exception
            // from the factory reaches the caller unchanged.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityResource> localVarResponse = OpenApiCommoditySaveCommodityResourcesWithHttpInfo(code, resources);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Blocking version of the resources save. It uses the same request layout but sends
        /// through Client.Post, so it takes no cancellation token and the calling thread waits for
        /// the response.
        /// </summary>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityResource> OpenApiCommoditySaveCommodityResourcesWithHttpInfo(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityResource> resources, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityResources");
            // verify the required parameter 'resources' is set
            if (resources == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'resources' when calling CommodityApi->OpenApiCommoditySaveCommodityResources");

            // Each call gets its own RequestOptions, so two saves on the same instance never share
            // headers or path values through it.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // The content-type and accept candidate lists match the related-objects method
            // exactly; only the path, body and result type differ between these operations.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The code fills the {code} segment of /openapi/commodity/{code}/resources, the path
            // template given to Post below.
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The list is sent as given. An empty list passes the null check and is posted, and
            // nothing here removes duplicate entries.
            requestOptions.Data = resources;
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityResources";
            requestOptions.OperationIndex = operationIndex;

            // The same rule applies as elsewhere: no Authorization header is sent unless the
            // configured key string is non-empty.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));

            // make the HTTP request

            var localVarResponse = this.Client.Post<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityResource>("/openapi/commodity/{code}/resources", requestOptions, this.Configuration);

            // The factory name "OpenApiCommoditySaveCommodityResources" is shared with the async
            // variant. A factory that maps by name therefore treats both variants alike.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommoditySaveCommodityResources", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Async Data-only wrapper. It forwards operationIndex and cancellationToken to the
        /// WithHttpInfo method and unwraps Data. ConfigureAwait(false) lets the continuation run
        /// without the captured synchronization context.
        /// </summary>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityResource> OpenApiCommoditySaveCommodityResourcesAsync(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityResource> resources, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityResource> localVarResponse = await OpenApiCommoditySaveCommodityResourcesWithHttpInfoAsync(code, resources, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// The cancellation token is used only by PostAsync. Argument checks and request assembly
        /// happen first, so a null argument still produces ApiException even when the token is
        /// already cancelled.
        /// </summary>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityResource>> OpenApiCommoditySaveCommodityResourcesWithHttpInfoAsync(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityResource> resources, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityResources");
            // verify the required parameter 'resources' is set
            if (resources == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'resources' when calling CommodityApi->OpenApiCommoditySaveCommodityResources");

            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // Because the method is async, an ApiException thrown by the checks above is stored in
            // the returned task rather than thrown at the call site; it appears when the task is
            // awaited.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Binds the commodity code for /openapi/commodity/{code}/resources, the same template
            // as the synchronous variant.
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            requestOptions.Data = resources;
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityResources";
            requestOptions.OperationIndex = operationIndex;

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));

            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.PostAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityResource>("/openapi/commodity/{code}/resources", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // This is the same post-response hook as the synchronous version, so switching between
            // the sync and async forms does not change error handling.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommoditySaveCommodityResources", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Synchronous Data-only form of the units save. It calls
        /// OpenApiCommoditySaveCommodityUnitsWithHttpInfo and returns only the deserialized
        /// OkResponseOfCommodityUnit.
        /// </summary>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUnit OpenApiCommoditySaveCommodityUnits(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityUnit> units, int operationIndex = 0)
        {
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUnit> localVarResponse = OpenApiCommoditySaveCommodityUnitsWithHttpInfo(code, units);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Posts a commodity's unit list to /openapi/commodity/{code}/units. The step order and
        /// rules match the resources save; only the body type and result type differ.
        /// </summary>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUnit> OpenApiCommoditySaveCommodityUnitsWithHttpInfo(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityUnit> units, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityUnits");
            // verify the required parameter 'units' is set
            if (units == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'units' when calling CommodityApi->OpenApiCommoditySaveCommodityUnits");

            // From here the request is built exactly as in the other saves. Keeping the header,
            // path, body and metadata steps together makes any change easy to apply to all
            // operations.
            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The path key "code" must stay in step with the {code} placeholder in the units path
            // below.
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The unit list is the whole body; an empty list is accepted and sent.
            requestOptions.Data = units;
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityUnits";
            requestOptions.OperationIndex = operationIndex;

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));

            // make the HTTP request

            var localVarResponse = this.Client.Post<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUnit>("/openapi/commodity/{code}/units", requestOptions, this.Configuration);

            // Whether an error status becomes an exception depends entirely on ExceptionFactory.
            // If it is null, the unit response is returned to the caller whatever its status.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommoditySaveCommodityUnits", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Async Data-only wrapper for the units save. It passes the cancellation token through and
        /// returns only Data.
        /// </summary>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUnit> OpenApiCommoditySaveCommodityUnitsAsync(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityUnit> units, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUnit> localVarResponse = await OpenApiCommoditySaveCommodityUnitsWithHttpInfoAsync(code, units, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Async units save. The structure matches the synchronous version, but it uses
        /// AsynchronousClient.PostAsync with the caller's cancellation token.
        /// </summary>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUnit>> OpenApiCommoditySaveCommodityUnitsWithHttpInfoAsync(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityUnit> units, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityUnits");
            // verify the required parameter 'units' is set
            if (units == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'units' when calling CommodityApi->OpenApiCommoditySaveCommodityUnits");

            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The unit list is attached as the body after the path binding. The order of these
            // property assignments does not matter, since nothing is sent until PostAsync.
            requestOptions.Data = units;
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityUnits";
            requestOptions.OperationIndex = operationIndex;

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));

            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.PostAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUnit>("/openapi/commodity/{code}/units", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory runs only after the awaited request finishes. A cancelled or failed
            // PostAsync propagates before this check is reached.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommoditySaveCommodityUnits", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Synchronous Data-only form of the URL save. It returns only the OkResponseOfCommodityUrl
        /// payload from OpenApiCommoditySaveCommodityUrlWithHttpInfo.
        /// </summary>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUrl OpenApiCommoditySaveCommodityUrl(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityUrl> models, int operationIndex = 0)
        {
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUrl> localVarResponse = OpenApiCommoditySaveCommodityUrlWithHttpInfo(code, models);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Posts a list of CommodityUrl models to /openapi/commodity/{code}/url. This parameter is
        /// called models rather than urls, and the error messages use that name.
        /// </summary>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUrl> OpenApiCommoditySaveCommodityUrlWithHttpInfo(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityUrl> models, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityUrl");
            // verify the required parameter 'models' is set
            if (models == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'models' when calling CommodityApi->OpenApiCommoditySaveCommodityUrl");

            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The code is bound for the {code} segment of the URL-save path given to Post below.
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The models list is the body; as with the other list saves, only null is rejected.
            requestOptions.Data = models;
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityUrl";
            requestOptions.OperationIndex = operationIndex;

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));

            // make the HTTP request

            var localVarResponse = this.Client.Post<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUrl>("/openapi/commodity/{code}/url", requestOptions, this.Configuration);

            // The short name "OpenApiCommoditySaveCommodityUrl" passed to the factory lets it tell
            // this operation apart from the other saves.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommoditySaveCommodityUrl", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Async Data-only wrapper for the URL save. It forwards operationIndex and the
        /// cancellation token.
        /// </summary>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUrl> OpenApiCommoditySaveCommodityUrlAsync(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityUrl> models, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUrl> localVarResponse = await OpenApiCommoditySaveCommodityUrlWithHttpInfoAsync(code, models, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Async URL save. It validates code and models, builds the request and awaits
        /// AsynchronousClient.PostAsync on the same path as the synchronous variant.
        /// </summary>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUrl>> OpenApiCommoditySaveCommodityUrlWithHttpInfoAsync(string code, List<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityUrl> models, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityUrl");
            // verify the required parameter 'models' is set
            if (models == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'models' when calling CommodityApi->OpenApiCommoditySaveCommodityUrl");

            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The models list becomes the request body for the async URL save.
            requestOptions.Data = models;
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityUrl";
            requestOptions.OperationIndex = operationIndex;

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));

            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.PostAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityUrl>("/openapi/commodity/{code}/url", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // As in every method here, a null factory or a null result means the response is
            // returned unchanged.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommoditySaveCommodityUrl", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Synchronous Data-only form of the warranty save. It returns only the deserialized
        /// OkResponseOfCommodityWarranty.
        /// </summary>
        public Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityWarranty OpenApiCommoditySaveCommodityWarranty(string code, Alvilia.Komunikace.Core.FastCentrik.Model.CommodityWarranty warranty, int operationIndex = 0)
        {
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityWarranty> localVarResponse = OpenApiCommoditySaveCommodityWarrantyWithHttpInfo(code, warranty);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Posts one warranty to /openapi/commodity/{code}/warranty. Unlike the list-based saves,
        /// the body is a single CommodityWarranty object.
        /// </summary>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityWarranty> OpenApiCommoditySaveCommodityWarrantyWithHttpInfo(string code, Alvilia.Komunikace.Core.FastCentrik.Model.CommodityWarranty warranty, int operationIndex = 0)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityWarranty");
            // verify the required parameter 'warranty' is set
            if (warranty == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'warranty' when calling CommodityApi->OpenApiCommoditySaveCommodityWarranty");

            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Binds the code into the {code} segment of the warranty path.
            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The single warranty object, already checked for null, is the whole body.
            requestOptions.Data = warranty;
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityWarranty";
            requestOptions.OperationIndex = operationIndex;

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));

            // make the HTTP request

            var localVarResponse = this.Client.Post<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityWarranty>("/openapi/commodity/{code}/warranty", requestOptions, this.Configuration);

            // The factory is called with "OpenApiCommoditySaveCommodityWarranty". It throws only
            // if the factory returns an exception for this response.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommoditySaveCommodityWarranty", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Async Data-only wrapper for the warranty save. It awaits the WithHttpInfo method with
        /// ConfigureAwait(false) and unwraps Data.
        /// </summary>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityWarranty> OpenApiCommoditySaveCommodityWarrantyAsync(string code, Alvilia.Komunikace.Core.FastCentrik.Model.CommodityWarranty warranty, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityWarranty> localVarResponse = await OpenApiCommoditySaveCommodityWarrantyWithHttpInfoAsync(code, warranty, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Async warranty save. It uses the same steps as the synchronous version, with the
        /// cancellation token passed to PostAsync only.
        /// </summary>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityWarranty>> OpenApiCommoditySaveCommodityWarrantyWithHttpInfoAsync(string code, Alvilia.Komunikace.Core.FastCentrik.Model.CommodityWarranty warranty, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'code' is set
            if (code == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'code' when calling CommodityApi->OpenApiCommoditySaveCommodityWarranty");
            // verify the required parameter 'warranty' is set
            if (warranty == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'warranty' when calling CommodityApi->OpenApiCommoditySaveCommodityWarranty");

            Alvilia.Komunikace.Core.Client.RequestOptions requestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json",
                "text/json",
                "application/xml",
                "text/xml",
                "application/x-www-form-urlencoded"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            requestOptions.PathParameters.Add("code", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(code)); // path parameter
            // The warranty object is attached as the body of the async request.
            requestOptions.Data = warranty;
            requestOptions.Operation = "CommodityApi.OpenApiCommoditySaveCommodityWarranty";
            requestOptions.OperationIndex = operationIndex;

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("Authorization")))
                requestOptions.HeaderParameters.Add("Authorization", this.Configuration.GetApiKeyWithPrefix("Authorization"));

            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.PostAsync<Alvilia.Komunikace.Core.FastCentrik.Model.OkResponseOfCommodityWarranty>("/openapi/commodity/{code}/warranty", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // This hook is the last point where an error response can become an exception before
            // the caller receives the ApiResponse.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("OpenApiCommoditySaveCommodityWarranty", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response, including status and headers, goes back to
            // OpenApiCommodityWarrantyAsync or to a direct caller.
            return localVarResponse;
        }

        /// <summary>
        /// Starts the read side: a paged, filtered query for commodity units. Every filter is
        /// optional and defaults to null: creation date range, disabled flag, category and
        /// commodity codes, variant exclusion, master commodity code, page size and page number.
        /// </summary>
        public Alvilia.Komunikace.Core.FastCentrik.Model.CommodityUnitsResponse OpenApiCommodityUnits(DateTime? createdFrom = null, DateTime? createdTo = null, bool? disabled = null, List<string> categoryCode = null, List<string> commodityCode = null, bool? excludeVariants = null, string masterCommodityCode = null, int? itemsOnPage = null, int? page = null, int operationIndex = 0)
        {
            // The nine filters are passed by position in declaration order. Reordering parameters
            // here therefore has to match OpenApiCommodityUnitsWithHttpInfo, or values would land
            // in the wrong filters. Null filters are passed on unchanged.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.FastCentrik.Model.CommodityUnitsResponse> localVarResponse = OpenApiCommodityUnitsWithHttpInfo(createdFrom, createdTo, disabled, categoryCode, commodityCode, excludeVariants, masterCommodityCode, itemsOnPage, page);
            // Only the deserialized CommodityUnitsResponse is returned; status and headers are
            // dropped.
            return localVarResponse.Data;
        }
    }
}
