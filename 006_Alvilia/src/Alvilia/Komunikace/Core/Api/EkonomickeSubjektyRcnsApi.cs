using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.Model;

namespace Alvilia.Komunikace.Core.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class EkonomickeSubjektyRcnsApi
        : IEkonomickeSubjektyRcnsApi,
            IEkonomickeSubjektyRcnsApiSync,
            Alvilia.Komunikace.Core.Client.IApiAccessor,
            IEkonomickeSubjektyRcnsApiAsync
    {
        /// <summary>
        /// Starts as a factory that never yields an exception, so responses pass through unchanged
        /// until a constructor replaces it.
        /// </summary>
        private Alvilia.Komunikace.Core.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyRcnsApi"/> class
        /// using Configuration.Default.BasePath for the API endpoint.
        /// </summary>
        public EkonomickeSubjektyRcnsApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyRcnsApi"/> class
        /// using Configuration.Default.BasePath for the API endpoint.
        /// </summary>
        /// <param name="basePath">The target service's base path in URL format.</param>
        /// <exception cref="System.ArgumentException"></exception>
        public EkonomickeSubjektyRcnsApi(string basePath)
        {
            // Both clients are created from this merged configuration, not from the raw argument.
            // A null base path still goes through the merge with the global instance.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath }
            );
            // The base path is fixed into this client here, and later changes to Configuration do
            // not reach it.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            // The asynchronous client is a separate instance built from the same base path.
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(
                this.Configuration.BasePath
            );
            // This swaps in the default factory so that non-success responses can be turned into
            // exceptions.
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyRcnsApi"/> class
        /// </summary>
        /// <returns></returns>
        public EkonomickeSubjektyRcnsApi(Alvilia.Komunikace.Core.Client.Configuration configuration)
        {
            // A null configuration is rejected before merging, with the parameter name in the
            // exception.
            if (configuration == null)
                throw new System.ArgumentNullException("configuration");

            // The global instance and the supplied configuration are merged, and the property
            // keeps the merged result rather than the caller's object.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                configuration
            );
            // The clients take the base path from the merged result, so a path set only globally
            // still applies.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(
                this.Configuration.BasePath
            );
            ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyRcnsApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public EkonomickeSubjektyRcnsApi(
            Alvilia.Komunikace.Core.Client.ISynchronousClient client,
            Alvilia.Komunikace.Core.Client.IAsynchronousClient asyncClient,
            Alvilia.Komunikace.Core.Client.IReadableConfiguration configuration
        )
        {
            // All arguments are checked before anything is assigned, so failed construction leaves
            // no partly set fields.
            if (client == null)
                throw new System.ArgumentNullException("client");
            if (asyncClient == null)
                throw new System.ArgumentNullException("asyncClient");
            if (configuration == null)
                throw new System.ArgumentNullException("configuration");

            // Injected clients and configuration are used exactly as supplied; there is no merge
            // with the global instance on this path.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            // Injected clients still get the default exception factory, the same as in the other
            // constructors.
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // The base path is read from the current configuration, which can differ from the one
            // the clients were built with.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the asynchronous client
        /// </summary>
        /// <value>The asynchronous client</value>
        public Alvilia.Komunikace.Core.Client.IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// Gets or sets the synchronous client
        /// </summary>
        /// <value>The synchronous client.</value>
        public Alvilia.Komunikace.Core.Client.ISynchronousClient Client { get; set; }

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
                // A combined delegate would surface only its last handler's exception, so
                // delegates with more than one handler are refused.
                if (
                    _exceptionFactory != null
                    && _exceptionFactory.GetInvocationList().Length > 1
                )
                {
                    // Because the check sits in the getter, a multicast value set earlier fails
                    // here on the first request rather than when it is set.
                    throw new InvalidOperationException(
                        "Multicast delegate for ExceptionFactory is unsupported."
                    );
                }
                return _exceptionFactory;
            }
            // Setting null disables exception creation: responses are then returned without being
            // checked.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Metoda pro vyhledání záznamu o ekonomickém subjektu dle identifikačního čísla osoby (IČO). Metoda zajišťuje zpřístupnění dat o ekonomickém subjektu v RCNS dle zadaného identifikačního čísla osoby (IČO). Lze získat jediný záznam dle zadaného parametru. Identifikační číslo osoby (IČO) musí obsahovat přesný počet číslic a musí být dle pravidel vypočítáno a biti platné.  Jednu kritérii -  127.0.0.1/respapi-test/ekonomicke-subjekty-rcns/78054771
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ico"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>EkonomickySubjektRcns</returns>
        public EkonomickySubjektRcns VratEkonomickySubjektRcns(string ico, int operationIndex = 0)
        {
            // Only the body is returned to the caller; status and headers are dropped here.
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRcns> localVarResponse =
                VratEkonomickySubjektRcnsWithHttpInfo(ico);
            // Data is returned without a null check, so an empty body comes through as whatever
            // the client produced.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Metoda pro vyhledání záznamu o ekonomickém subjektu dle identifikačního čísla osoby (IČO). Metoda zajišťuje zpřístupnění dat o ekonomickém subjektu v RCNS dle zadaného identifikačního čísla osoby (IČO). Lze získat jediný záznam dle zadaného parametru. Identifikační číslo osoby (IČO) musí obsahovat přesný počet číslic a musí být dle pravidel vypočítáno a biti platné.  Jednu kritérii -  127.0.0.1/respapi-test/ekonomicke-subjekty-rcns/78054771
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ico"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of EkonomickySubjektRcns</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRcns> VratEkonomickySubjektRcnsWithHttpInfo(
            string ico,
            int operationIndex = 0
        )
        {
            // verify the required parameter 'ico' is set
            if (ico == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(
                    400,
                    "Missing required parameter 'ico' when calling EkonomickeSubjektyRcnsApi->VratEkonomickySubjektRcns"
                );

            // Options are built fresh for every call, so nothing leaks from a previous request.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions =
                new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No content types are offered because this GET sends no body.
            string[] _contentTypes = new string[] {};

            // to determine the Content-Type header
            string localVarHttpContentType = Alvilia
                .Komunikace
                .Core
                .Client
                .ClientUtils
                .SelectHeaderContentType(_contentTypes);
            // The Content-Type header is added only if the selector returns a value for the empty
            // list.
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // The only response format requested here is JSON.
            string[] _accepts = new string[] { "application/json" };

            // to determine the Accept header
            string localVarHttpHeaderAccept = Alvilia
                .Komunikace
                .Core
                .Client
                .ClientUtils
                .SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The value is substituted into the {ico} path segment. An empty string passes the
            // null check and is still sent.
            localVarRequestOptions.PathParameters.Add(
                "ico",
                Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(ico, null)
            ); // path parameter

            // This label names the class and method for the client, alongside the operation index.
            localVarRequestOptions.Operation = "EkonomickeSubjektyRcnsApi.VratEkonomickySubjektRcns";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (basicAuth) required
            if (
                !String.IsNullOrEmpty(this.Configuration.Username)
                || (
                    !String.IsNullOrEmpty(this.Configuration.Password)
                    && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization")
                )
            )
            {
                // Basic authentication is checked first and wins whenever a username is present,
                // even with an empty password: "u" and null encode "u:".
                localVarRequestOptions.HeaderParameters.Add(
                    "Authorization",
                    "Basic "
                        + Alvilia
                            .Komunikace
                            .Core
                            .Client
                            .ClientUtils
                            .Base64Encode(
                                this.Configuration.Username + ":" + this.Configuration.Password
                            )
                );
            }
            // bearer authentication required
            if (
                !String.IsNullOrEmpty(this.Configuration.AccessToken)
                && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization")
            )
            {
                // The Authorization header is set only once, so a token is used only when Basic
                // was not applied.
                localVarRequestOptions.HeaderParameters.Add(
                    "Authorization",
                    "Bearer " + this.Configuration.AccessToken
                );
            }

            // make the HTTP request
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRcns> localVarResponse =
                this.Client.Get<EkonomickySubjektRcns>(
                    "/ekonomicke-subjekty-rcns/{ico}",
                    localVarRequestOptions,
                    this.Configuration
                );
            // Every response, successful or failed, is handed to the factory.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory(
                    "VratEkonomickySubjektRcns",
                    localVarResponse
                );
                // A null result lets the response return normally regardless of its status.
                if (exception != null)
                    throw exception;
            }

            // The full response, including status and headers, goes back to the caller.
            return localVarResponse;
        }

        /// <summary>
        /// Metoda pro vyhledání záznamu o ekonomickém subjektu dle identifikačního čísla osoby (IČO). Metoda zajišťuje zpřístupnění dat o ekonomickém subjektu v RCNS dle zadaného identifikačního čísla osoby (IČO). Lze získat jediný záznam dle zadaného parametru. Identifikační číslo osoby (IČO) musí obsahovat přesný počet číslic a musí být dle pravidel vypočítáno a biti platné.  Jednu kritérii -  127.0.0.1/respapi-test/ekonomicke-subjekty-rcns/78054771
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ico"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of EkonomickySubjektRcns</returns>
        public async System.Threading.Tasks.Task<EkonomickySubjektRcns> VratEkonomickySubjektRcnsAsync(
            string ico,
            int operationIndex = 0,
            CancellationToken cancellationToken = default
        )
        {
            // ConfigureAwait(false) avoids resuming on the caller's context, which avoids
            // deadlocks for callers that block on the task.
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRcns> localVarResponse =
                await VratEkonomickySubjektRcnsWithHttpInfoAsync(ico, operationIndex, cancellationToken)
                    .ConfigureAwait(false);
            // Only the body is returned from the asynchronous lookup.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Metoda pro vyhledání záznamu o ekonomickém subjektu dle identifikačního čísla osoby (IČO). Metoda zajišťuje zpřístupnění dat o ekonomickém subjektu v RCNS dle zadaného identifikačního čísla osoby (IČO). Lze získat jediný záznam dle zadaného parametru. Identifikační číslo osoby (IČO) musí obsahovat přesný počet číslic a musí být dle pravidel vypočítáno a biti platné.  Jednu kritérii -  127.0.0.1/respapi-test/ekonomicke-subjekty-rcns/78054771
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ico"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (EkonomickySubjektRcns)</returns>
        public async System.Threading.Tasks.Task<
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRcns>
        > VratEkonomickySubjektRcnsWithHttpInfoAsync(
            string ico,
            int operationIndex = 0,
            CancellationToken cancellationToken = default
        )
        {
            // verify the required parameter 'ico' is set
            if (ico == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(
                    400,
                    "Missing required parameter 'ico' when calling EkonomickeSubjektyRcnsApi->VratEkonomickySubjektRcns"
                );

            // The rest of this method mirrors the synchronous lookup except for the transport
            // call, so the two have to change together.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions =
                new Alvilia.Komunikace.Core.Client.RequestOptions();

            // As a GET, this request has no body and therefore no content type.
            string[] _contentTypes = new string[] {};

            // to determine the Content-Type header
            string localVarHttpContentType = Alvilia
                .Komunikace
                .Core
                .Client
                .ClientUtils
                .SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] { "application/json" };

            // to determine the Accept header
            string localVarHttpHeaderAccept = Alvilia
                .Komunikace
                .Core
                .Client
                .ClientUtils
                .SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The ico value goes into the path. The cancellation token affects only the network
            // call, not this setup.
            localVarRequestOptions.PathParameters.Add(
                "ico",
                Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(ico, null)
            ); // path parameter

            // Both the synchronous and asynchronous lookups report the same operation label.
            localVarRequestOptions.Operation = "EkonomickeSubjektyRcnsApi.VratEkonomickySubjektRcns";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (basicAuth) required
            if (
                !String.IsNullOrEmpty(this.Configuration.Username)
                || (
                    !String.IsNullOrEmpty(this.Configuration.Password)
                    && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization")
                )
            )
            {
                // The same ordering applies here: Basic credentials take the Authorization header
                // before any token is considered.
                localVarRequestOptions.HeaderParameters.Add(
                    "Authorization",
                    "Basic "
                        + Alvilia
                            .Komunikace
                            .Core
                            .Client
                            .ClientUtils
                            .Base64Encode(
                                this.Configuration.Username + ":" + this.Configuration.Password
                            )
                );
            }
            // bearer authentication required
            if (
                !String.IsNullOrEmpty(this.Configuration.AccessToken)
                && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization")
            )
            {
                // A token is used only when no Basic credentials were set above.
                localVarRequestOptions.HeaderParameters.Add(
                    "Authorization",
                    "Bearer " + this.Configuration.AccessToken
                );
            }

            // make the HTTP request
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRcns> localVarResponse =
                await this.AsynchronousClient.GetAsync<EkonomickySubjektRcns>(
                    "/ekonomicke-subjekty-rcns/{ico}",
                    localVarRequestOptions,
                    this.Configuration,
                    cancellationToken
                )
                    .ConfigureAwait(false);

            // A multicast factory throws when it is read here, which is only after the request has
            // completed.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory(
                    "VratEkonomickySubjektRcns",
                    localVarResponse
                );
                if (exception != null)
                    throw exception;
            }

            // The whole response is returned so that the caller can read the status and headers.
            return localVarResponse;
        }

        /// <summary>
        /// Metoda pro vyhledání záznamů o ekonomických subjektech dle zadaných kritérií. Metoda zajišťuje zpřístupnění dat o ekonomickém subjektu v RCNS dle zadaných kritérií. Lze získat seznam všech záznamů, nebo pouze záznamů dle zadaných kritérií.  Vlastník pohřebišť nebo krematorií ve Středočeském kraji -  127.0.0.1/respapi-test/ekonomicke-subjekty-rcns/vyhledat
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ekonomickeSubjektyRegistraceFiltr"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>EkonomickeSubjektyRcnsSeznam</returns>
        public EkonomickeSubjektyRcnsSeznam VyhledejSeznamEkonomickychSubjektuRcns(
            EkonomickeSubjektyRegistraceFiltr ekonomickeSubjektyRegistraceFiltr = null,
            int operationIndex = 0
        )
        {
            // Only the filter is forwarded. A null filter means the search runs without criteria.
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRcnsSeznam> localVarResponse =
                VyhledejSeznamEkonomickychSubjektuRcnsWithHttpInfo(ekonomickeSubjektyRegistraceFiltr);
            // Only the deserialized list comes back from this call; the status code is not
            // exposed.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Metoda pro vyhledání záznamů o ekonomických subjektech dle zadaných kritérií. Metoda zajišťuje zpřístupnění dat o ekonomickém subjektu v RCNS dle zadaných kritérií. Lze získat seznam všech záznamů, nebo pouze záznamů dle zadaných kritérií.  Vlastník pohřebišť nebo krematorií ve Středočeském kraji -  127.0.0.1/respapi-test/ekonomicke-subjekty-rcns/vyhledat
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ekonomickeSubjektyRegistraceFiltr"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of EkonomickeSubjektyRcnsSeznam</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRcnsSeznam> VyhledejSeznamEkonomickychSubjektuRcnsWithHttpInfo(
            EkonomickeSubjektyRegistraceFiltr ekonomickeSubjektyRegistraceFiltr = null,
            int operationIndex = 0
        )
        {
            // The search builds its own options object, independent of any other call.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions =
                new Alvilia.Komunikace.Core.Client.RequestOptions();

            // The filter travels as a JSON body, so the POST declares a JSON content type.
            string[] _contentTypes = new string[] { "application/json" };

            // to determine the Content-Type header
            string localVarHttpContentType = Alvilia
                .Komunikace
                .Core
                .Client
                .ClientUtils
                .SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // Search results are requested as JSON.
            string[] _accepts = new string[] { "application/json" };

            // to determine the Accept header
            string localVarHttpHeaderAccept = Alvilia
                .Komunikace
                .Core
                .Client
                .ClientUtils
                .SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The filter is sent as the body without any check. A null filter produces a request
            // with no criteria.
            localVarRequestOptions.Data = ekonomickeSubjektyRegistraceFiltr;

            // The operation label is what separates this search from the ico lookup in the shared
            // client.
            localVarRequestOptions.Operation =
                "EkonomickeSubjektyRcnsApi.VyhledejSeznamEkonomickychSubjektuRcns";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (basicAuth) required
            if (
                !String.IsNullOrEmpty(this.Configuration.Username)
                || (
                    !String.IsNullOrEmpty(this.Configuration.Password)
                    && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization")
                )
            )
            {
                // A username alone selects Basic authentication, and this check runs before the
                // token branch below.
                localVarRequestOptions.HeaderParameters.Add(
                    "Authorization",
                    "Basic "
                        + Alvilia
                            .Komunikace
                            .Core
                            .Client
                            .ClientUtils
                            .Base64Encode(
                                this.Configuration.Username + ":" + this.Configuration.Password
                            )
                );
            }
            // bearer authentication required
            if (
                !String.IsNullOrEmpty(this.Configuration.AccessToken)
                && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization")
            )
            {
                // Bearer is applied only if the Basic branch left Authorization unset.
                localVarRequestOptions.HeaderParameters.Add(
                    "Authorization",
                    "Bearer " + this.Configuration.AccessToken
                );
            }

            // make the HTTP request
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRcnsSeznam> localVarResponse =
                this.Client.Post<EkonomickeSubjektyRcnsSeznam>(
                    "/ekonomicke-subjekty-rcns/vyhledat",
                    localVarRequestOptions,
                    this.Configuration
                );
            // The factory runs after the server has handled the POST, so an exception here does
            // not mean the request failed to reach the server.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory(
                    "VyhledejSeznamEkonomickychSubjektuRcns",
                    localVarResponse
                );
                // When the factory returns null, even an error status is handed back as a
                // response.
                if (exception != null)
                    throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Metoda pro vyhledání záznamů o ekonomických subjektech dle zadaných kritérií. Metoda zajišťuje zpřístupnění dat o ekonomickém subjektu v RCNS dle zadaných kritérií. Lze získat seznam všech záznamů, nebo pouze záznamů dle zadaných kritérií.  Vlastník pohřebišť nebo krematorií ve Středočeském kraji -  127.0.0.1/respapi-test/ekonomicke-subjekty-rcns/vyhledat
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ekonomickeSubjektyRegistraceFiltr"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of EkonomickeSubjektyRcnsSeznam</returns>
        public async System.Threading.Tasks.Task<EkonomickeSubjektyRcnsSeznam> VyhledejSeznamEkonomickychSubjektuRcnsAsync(
            EkonomickeSubjektyRegistraceFiltr ekonomickeSubjektyRegistraceFiltr = null,
            int operationIndex = 0,
            CancellationToken cancellationToken = default
        )
        {
            // The continuation runs off the caller's context because of ConfigureAwait(false).
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRcnsSeznam> localVarResponse =
                await VyhledejSeznamEkonomickychSubjektuRcnsWithHttpInfoAsync(
                        ekonomickeSubjektyRegistraceFiltr,
                        operationIndex,
                        cancellationToken
                    )
                    .ConfigureAwait(false);
            // Only the list is returned, without a null check.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Metoda pro vyhledání záznamů o ekonomických subjektech dle zadaných kritérií. Metoda zajišťuje zpřístupnění dat o ekonomickém subjektu v RCNS dle zadaných kritérií. Lze získat seznam všech záznamů, nebo pouze záznamů dle zadaných kritérií.  Vlastník pohřebišť nebo krematorií ve Středočeském kraji -  127.0.0.1/respapi-test/ekonomicke-subjekty-rcns/vyhledat
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ekonomickeSubjektyRegistraceFiltr"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (EkonomickeSubjektyRcnsSeznam)</returns>
        public async System.Threading.Tasks.Task<
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRcnsSeznam>
        > VyhledejSeznamEkonomickychSubjektuRcnsWithHttpInfoAsync(
            EkonomickeSubjektyRegistraceFiltr ekonomickeSubjektyRegistraceFiltr = null,
            int operationIndex = 0,
            CancellationToken cancellationToken = default
        )
        {
            // These steps repeat the synchronous search and must be kept consistent with it.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions =
                new Alvilia.Komunikace.Core.Client.RequestOptions();

            // The body is JSON, so a JSON content type is declared.
            string[] _contentTypes = new string[] { "application/json" };

            // to determine the Content-Type header
            string localVarHttpContentType = Alvilia
                .Komunikace
                .Core
                .Client
                .ClientUtils
                .SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] { "application/json" };

            // to determine the Accept header
            string localVarHttpHeaderAccept = Alvilia
                .Komunikace
                .Core
                .Client
                .ClientUtils
                .SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The filter object becomes the request body. Null is allowed and sends no criteria.
            localVarRequestOptions.Data = ekonomickeSubjektyRegistraceFiltr;

            localVarRequestOptions.Operation =
                "EkonomickeSubjektyRcnsApi.VyhledejSeznamEkonomickychSubjektuRcns";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (basicAuth) required
            if (
                !String.IsNullOrEmpty(this.Configuration.Username)
                || (
                    !String.IsNullOrEmpty(this.Configuration.Password)
                    && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization")
                )
            )
            {
                // Basic authentication wins over a token whenever a username is configured.
                localVarRequestOptions.HeaderParameters.Add(
                    "Authorization",
                    "Basic "
                        + Alvilia
                            .Komunikace
                            .Core
                            .Client
                            .ClientUtils
                            .Base64Encode(
                                this.Configuration.Username + ":" + this.Configuration.Password
                            )
                );
            }
            // bearer authentication required
            if (
                !String.IsNullOrEmpty(this.Configuration.AccessToken)
                && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization")
            )
            {
                // The token is added only when Basic has not set Authorization.
                localVarRequestOptions.HeaderParameters.Add(
                    "Authorization",
                    "Bearer " + this.Configuration.AccessToken
                );
            }

            // make the HTTP request
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRcnsSeznam> localVarResponse =
                await this.AsynchronousClient.PostAsync<EkonomickeSubjektyRcnsSeznam>(
                    "/ekonomicke-subjekty-rcns/vyhledat",
                    localVarRequestOptions,
                    this.Configuration,
                    cancellationToken
                )
                    .ConfigureAwait(false);

            // Every completed response goes through the factory, whatever its status.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory(
                    "VyhledejSeznamEkonomickychSubjektuRcns",
                    localVarResponse
                );
                if (exception != null)
                    throw exception;
            }

            // The full response is returned, with status, headers and the list.
            return localVarResponse;
        }
    }
}
