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
    public class EkonomickeSubjektyNrpzsApi
        : IEkonomickeSubjektyNrpzsApi,
            IEkonomickeSubjektyNrpzsApiSync,
            Alvilia.Komunikace.Core.Client.IApiAccessor,
            IEkonomickeSubjektyNrpzsApiAsync
    {
        /// <summary>
        /// Starts as a factory that never yields an exception, so a response is passed through
        /// as-is until a constructor installs the default factory.
        /// </summary>
        private Alvilia.Komunikace.Core.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyNrpzsApi"/> class
        /// using Configuration.Default.BasePath for the API endpoint.
        /// </summary>
        public EkonomickeSubjektyNrpzsApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyNrpzsApi"/> class
        /// using Configuration.Default.BasePath for the API endpoint.
        /// </summary>
        /// <param name="basePath">The target service's base path in URL format.</param>
        /// <exception cref="System.ArgumentException"></exception>
        public EkonomickeSubjektyNrpzsApi(string basePath)
        {
            // The merged result, not the argument alone, is what both clients are built from. A
            // null base path from the parameterless constructor still goes through this merge with
            // the global instance.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath }
            );
            // Both clients receive the base path only once, here. Replacing Configuration later
            // does not rebuild them.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            // This is a separate client instance from the synchronous one, even though it is built
            // from the same base path.
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(
                this.Configuration.BasePath
            );
            // This replaces the pass-through factory from the field initializer, so non-success
            // responses can become exceptions.
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyNrpzsApi"/> class
        /// </summary>
        /// <returns></returns>
        public EkonomickeSubjektyNrpzsApi(Alvilia.Komunikace.Core.Client.Configuration configuration)
        {
            // The check comes before the merge, so a null configuration fails here with the
            // parameter name rather than inside the merge.
            if (configuration == null)
                throw new System.ArgumentNullException("configuration");

            // Values from the supplied configuration are combined with the global instance. This
            // instance then holds the merged object, not the caller's.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                configuration
            );
            // The clients take the merged base path, so a base path set only globally still
            // reaches them.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(
                this.Configuration.BasePath
            );
            ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyNrpzsApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public EkonomickeSubjektyNrpzsApi(
            Alvilia.Komunikace.Core.Client.ISynchronousClient client,
            Alvilia.Komunikace.Core.Client.IAsynchronousClient asyncClient,
            Alvilia.Komunikace.Core.Client.IReadableConfiguration configuration
        )
        {
            // All three dependencies are checked before any of them is assigned, so a failed
            // construction leaves nothing half set.
            if (client == null)
                throw new System.ArgumentNullException("client");
            if (asyncClient == null)
                throw new System.ArgumentNullException("asyncClient");
            if (configuration == null)
                throw new System.ArgumentNullException("configuration");

            // In this constructor the supplied clients and configuration are used as given, with
            // no merge against the global instance.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            // The default exception factory is installed here too, as in the other constructors,
            // so injected clients still get the same error handling.
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // The base path is read from the current Configuration, which may differ from what the
            // clients were built with if Configuration was replaced.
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
                // A delegate combined from several handlers would return only the last handler's
                // exception, and earlier results would be lost. Such a delegate is therefore
                // rejected.
                if (
                    _exceptionFactory != null
                    && _exceptionFactory.GetInvocationList().Length > 1
                )
                {
                    // The setter accepts a multicast delegate without complaint. The error only
                    // appears on the next read, which every API call performs.
                    throw new InvalidOperationException(
                        "Multicast delegate for ExceptionFactory is unsupported."
                    );
                }
                return _exceptionFactory;
            }
            // Null is accepted and turns off exception creation entirely: the calls then check for
            // null and return the response unchecked.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Metoda pro vyhledání záznamu o ekonomickém subjektu dle identifikačního čísla organizace (IČO). Metoda zajišťuje zpřístupnění dat o ekonomickém subjektu v NRPZS dle zadaného identifikačního čísla organizace (IČO). Lze získat jediný záznam dle zadaného parametru. Identifikační číslo organizace (IČO) musí obsahovat přesný počet znaků a musí být dle pravidel vypočítáno a biti platné.  Jednu kritérii -  127.0.0.1/respapi-test/ekonomicke-subjekty-nrpzs/78054771
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ico"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>EkonomickySubjektNrpzs</returns>
        public EkonomickySubjektNrpzs VratEkonomickySubjektNrpzs(string ico, int operationIndex = 0)
        {
            // Only the deserialized body is returned. Status code and headers stay in the full
            // response, which is available through the WithHttpInfo variant.
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektNrpzs> localVarResponse =
                VratEkonomickySubjektNrpzsWithHttpInfo(ico);
            // Data comes straight from the response. No null check is made here, so an empty body
            // surfaces as whatever the client deserialized.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Metoda pro vyhledání záznamu o ekonomickém subjektu dle identifikačního čísla organizace (IČO). Metoda zajišťuje zpřístupnění dat o ekonomickém subjektu v NRPZS dle zadaného identifikačního čísla organizace (IČO). Lze získat jediný záznam dle zadaného parametru. Identifikační číslo organizace (IČO) musí obsahovat přesný počet znaků a musí být dle pravidel vypočítáno a biti platné.  Jednu kritérii -  127.0.0.1/respapi-test/ekonomicke-subjekty-nrpzs/78054771
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ico"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of EkonomickySubjektNrpzs</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektNrpzs> VratEkonomickySubjektNrpzsWithHttpInfo(
            string ico,
            int operationIndex = 0
        )
        {
            // verify the required parameter 'ico' is set
            if (ico == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(
                    400,
                    "Missing required parameter 'ico' when calling EkonomickeSubjektyNrpzsApi->VratEkonomickySubjektNrpzs"
                );

            // A fresh options object is built per call, so headers and parameters never carry over
            // between requests.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions =
                new Alvilia.Komunikace.Core.Client.RequestOptions();

            // The GET request sends no body, so no content type is offered.
            string[] _contentTypes = new string[] {};

            // to determine the Content-Type header
            string localVarHttpContentType = Alvilia
                .Komunikace
                .Core
                .Client
                .ClientUtils
                .SelectHeaderContentType(_contentTypes);
            // The Content-Type header is added only when a type was selected. With the empty list
            // above, that depends on what the selector returns for no candidates.
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // JSON is the only response format this operation asks for.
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

            // The value fills the {ico} placeholder in the request path. Only null is rejected
            // earlier, so an empty or malformed ico still reaches the server.
            localVarRequestOptions.PathParameters.Add(
                "ico",
                Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(ico, null)
            ); // path parameter

            // The operation is labelled by class and method name; the client receives it with the
            // request together with the index below.
            localVarRequestOptions.Operation = "EkonomickeSubjektyNrpzsApi.VratEkonomickySubjektNrpzs";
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
                // This branch runs first, so when both a username and an access token are
                // configured, Basic wins and the Bearer branch below is skipped. Basic is sent
                // even when the password is empty: username "u" and a null password encode "u:".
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
                // The ContainsKey check keeps the request to one Authorization header. A token is
                // therefore sent only when no Basic credentials were added.
                localVarRequestOptions.HeaderParameters.Add(
                    "Authorization",
                    "Bearer " + this.Configuration.AccessToken
                );
            }

            // make the HTTP request
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektNrpzs> localVarResponse =
                this.Client.Get<EkonomickySubjektNrpzs>(
                    "/ekonomicke-subjekty-nrpzs/{ico}",
                    localVarRequestOptions,
                    this.Configuration
                );
            // The factory sees every response, including successful ones. It is up to the factory
            // to return null for responses that should pass.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory(
                    "VratEkonomickySubjektNrpzs",
                    localVarResponse
                );
                // A null result means the response is returned to the caller unchanged, whatever
                // its status.
                if (exception != null)
                    throw exception;
            }

            // The full response is returned, so the caller can inspect the status and headers as
            // well as the body.
            return localVarResponse;
        }

        /// <summary>
        /// Metoda pro vyhledání záznamu o ekonomickém subjektu dle identifikačního čísla organizace (IČO). Metoda zajišťuje zpřístupnění dat o ekonomickém subjektu v NRPZS dle zadaného identifikačního čísla organizace (IČO). Lze získat jediný záznam dle zadaného parametru. Identifikační číslo organizace (IČO) musí obsahovat přesný počet znaků a musí být dle pravidel vypočítáno a biti platné.  Jednu kritérii -  127.0.0.1/respapi-test/ekonomicke-subjekty-nrpzs/78054771
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ico"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of EkonomickySubjektNrpzs</returns>
        public async System.Threading.Tasks.Task<EkonomickySubjektNrpzs> VratEkonomickySubjektNrpzsAsync(
            string ico,
            int operationIndex = 0,
            CancellationToken cancellationToken = default
        )
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context, which avoids deadlocks when a caller blocks on this task.
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektNrpzs> localVarResponse =
                await VratEkonomickySubjektNrpzsWithHttpInfoAsync(ico, operationIndex, cancellationToken)
                    .ConfigureAwait(false);
            // As in the synchronous variant, only the body is returned and the status and headers
            // are discarded.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Metoda pro vyhledání záznamu o ekonomickém subjektu dle identifikačního čísla organizace (IČO). Metoda zajišťuje zpřístupnění dat o ekonomickém subjektu v NRPZS dle zadaného identifikačního čísla organizace (IČO). Lze získat jediný záznam dle zadaného parametru. Identifikační číslo organizace (IČO) musí obsahovat přesný počet znaků a musí být dle pravidel vypočítáno a biti platné.  Jednu kritérii -  127.0.0.1/respapi-test/ekonomicke-subjekty-nrpzs/78054771
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ico"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (EkonomickySubjektNrpzs)</returns>
        public async System.Threading.Tasks.Task<
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektNrpzs>
        > VratEkonomickySubjektNrpzsWithHttpInfoAsync(
            string ico,
            int operationIndex = 0,
            CancellationToken cancellationToken = default
        )
        {
            // verify the required parameter 'ico' is set
            if (ico == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(
                    400,
                    "Missing required parameter 'ico' when calling EkonomickeSubjektyNrpzsApi->VratEkonomickySubjektNrpzs"
                );

            // The steps from here on mirror the synchronous method. Only the transport call
            // differs, so changes to headers or authentication must be made in both.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions =
                new Alvilia.Komunikace.Core.Client.RequestOptions();

            // As a GET, this request carries no body and needs no content type.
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

            // The ico value goes into the URL path. Cancellation covers only the request itself,
            // not this validation.
            localVarRequestOptions.PathParameters.Add(
                "ico",
                Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(ico, null)
            ); // path parameter

            // The asynchronous path uses the same operation label as the synchronous one, so both
            // are reported alike.
            localVarRequestOptions.Operation = "EkonomickeSubjektyNrpzsApi.VratEkonomickySubjektNrpzs";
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
                // The same precedence as the synchronous call applies: Basic credentials are
                // checked first and take the Authorization header.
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
                // A Bearer token is added only when nothing above already set Authorization.
                localVarRequestOptions.HeaderParameters.Add(
                    "Authorization",
                    "Bearer " + this.Configuration.AccessToken
                );
            }

            // make the HTTP request
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektNrpzs> localVarResponse =
                await this.AsynchronousClient.GetAsync<EkonomickySubjektNrpzs>(
                    "/ekonomicke-subjekty-nrpzs/{ico}",
                    localVarRequestOptions,
                    this.Configuration,
                    cancellationToken
                )
                    .ConfigureAwait(false);

            // The factory is read through the property, so a multicast delegate throws here only
            // after the request has already been sent.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory(
                    "VratEkonomickySubjektNrpzs",
                    localVarResponse
                );
                if (exception != null)
                    throw exception;
            }

            // The caller receives the full response, including status and headers.
            return localVarResponse;
        }

        /// <summary>
        /// Metoda pro vyhledání záznamů o ekonomických subjektech dle zadaných kritérií. Metoda zajišťuje zpřístupnění dat o ekonomickém subjektu v NRPZS dle zadaných kritérií. Lze získat seznam všech záznamů, nebo pouze záznamů dle zadaných kritérií.  Vlastník lůžková péče ve Středočeském kraji -  127.0.0.1/respapi-test/ekonomicke-subjekty-nrpzs/vyhledat
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ekonomickeSubjektyRegistraceFiltr"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>EkonomickeSubjektyNrpzsSeznam</returns>
        public EkonomickeSubjektyNrpzsSeznam VyhledejSeznamEkonomickychSubjektuNrpzs(
            EkonomickeSubjektyRegistraceFiltr ekonomickeSubjektyRegistraceFiltr = null,
            int operationIndex = 0
        )
        {
            // Only the filter is forwarded. A null filter means the search runs without criteria.
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyNrpzsSeznam> localVarResponse =
                VyhledejSeznamEkonomickychSubjektuNrpzsWithHttpInfo(ekonomickeSubjektyRegistraceFiltr);
            // Only the list body is returned. A caller that needs the status code should use the
            // WithHttpInfo variant.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Metoda pro vyhledání záznamů o ekonomických subjektech dle zadaných kritérií. Metoda zajišťuje zpřístupnění dat o ekonomickém subjektu v NRPZS dle zadaných kritérií. Lze získat seznam všech záznamů, nebo pouze záznamů dle zadaných kritérií.  Vlastník lůžková péče ve Středočeském kraji -  127.0.0.1/respapi-test/ekonomicke-subjekty-nrpzs/vyhledat
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ekonomickeSubjektyRegistraceFiltr"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of EkonomickeSubjektyNrpzsSeznam</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyNrpzsSeznam> VyhledejSeznamEkonomickychSubjektuNrpzsWithHttpInfo(
            EkonomickeSubjektyRegistraceFiltr ekonomickeSubjektyRegistraceFiltr = null,
            int operationIndex = 0
        )
        {
            // A new options object per call keeps the body and headers of one search away from the
            // next.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions =
                new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Unlike the lookup by ico, this is a POST with a JSON body, so a JSON content type is
            // declared.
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

            // The response to the search is expected as JSON as well.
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

            // The filter becomes the request body as given. A null filter is not rejected, so the
            // body is then null and the search sends no criteria.
            localVarRequestOptions.Data = ekonomickeSubjektyRegistraceFiltr;

            // Only the operation label separates this search from the lookup by ico when the
            // client handles the request.
            localVarRequestOptions.Operation =
                "EkonomickeSubjektyNrpzsApi.VyhledejSeznamEkonomickychSubjektuNrpzs";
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
                // Username presence alone is enough to choose Basic. This happens before the
                // Bearer check, so a configured token is then ignored.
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
                // The Bearer header is applied only when Basic was not chosen above, so the
                // request never carries both schemes.
                localVarRequestOptions.HeaderParameters.Add(
                    "Authorization",
                    "Bearer " + this.Configuration.AccessToken
                );
            }

            // make the HTTP request
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyNrpzsSeznam> localVarResponse =
                this.Client.Post<EkonomickeSubjektyNrpzsSeznam>(
                    "/ekonomicke-subjekty-nrpzs/vyhledat",
                    localVarRequestOptions,
                    this.Configuration
                );
            // The exception factory is consulted after the POST completes, so a thrown exception
            // means the server has already processed the search.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory(
                    "VyhledejSeznamEkonomickychSubjektuNrpzs",
                    localVarResponse
                );
                // When the factory returns null, even a failed search is returned as a response
                // and not thrown.
                if (exception != null)
                    throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Metoda pro vyhledání záznamů o ekonomických subjektech dle zadaných kritérií. Metoda zajišťuje zpřístupnění dat o ekonomickém subjektu v NRPZS dle zadaných kritérií. Lze získat seznam všech záznamů, nebo pouze záznamů dle zadaných kritérií.  Vlastník lůžková péče ve Středočeském kraji -  127.0.0.1/respapi-test/ekonomicke-subjekty-nrpzs/vyhledat
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ekonomickeSubjektyRegistraceFiltr"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of EkonomickeSubjektyNrpzsSeznam</returns>
        public async System.Threading.Tasks.Task<EkonomickeSubjektyNrpzsSeznam> VyhledejSeznamEkonomickychSubjektuNrpzsAsync(
            EkonomickeSubjektyRegistraceFiltr ekonomickeSubjektyRegistraceFiltr = null,
            int operationIndex = 0,
            CancellationToken cancellationToken = default
        )
        {
            // ConfigureAwait(false) means the result is not marshalled back to the caller's
            // context.
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyNrpzsSeznam> localVarResponse =
                await VyhledejSeznamEkonomickychSubjektuNrpzsWithHttpInfoAsync(
                        ekonomickeSubjektyRegistraceFiltr,
                        operationIndex,
                        cancellationToken
                    )
                    .ConfigureAwait(false);
            // Only the deserialized list is returned; no null check is made on it.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Metoda pro vyhledání záznamů o ekonomických subjektech dle zadaných kritérií. Metoda zajišťuje zpřístupnění dat o ekonomickém subjektu v NRPZS dle zadaných kritérií. Lze získat seznam všech záznamů, nebo pouze záznamů dle zadaných kritérií.  Vlastník lůžková péče ve Středočeském kraji -  127.0.0.1/respapi-test/ekonomicke-subjekty-nrpzs/vyhledat
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ekonomickeSubjektyRegistraceFiltr"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (EkonomickeSubjektyNrpzsSeznam)</returns>
        public async System.Threading.Tasks.Task<
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyNrpzsSeznam>
        > VyhledejSeznamEkonomickychSubjektuNrpzsWithHttpInfoAsync(
            EkonomickeSubjektyRegistraceFiltr ekonomickeSubjektyRegistraceFiltr = null,
            int operationIndex = 0,
            CancellationToken cancellationToken = default
        )
        {
            // From here the steps match the synchronous search step for step, so the two must be
            // kept in line.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions =
                new Alvilia.Komunikace.Core.Client.RequestOptions();

            // The filter is sent as a JSON body, which requires a JSON content type.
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

            // The filter is passed as the body without copying here. A null filter is sent as-is.
            localVarRequestOptions.Data = ekonomickeSubjektyRegistraceFiltr;

            localVarRequestOptions.Operation =
                "EkonomickeSubjektyNrpzsApi.VyhledejSeznamEkonomickychSubjektuNrpzs";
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
                // Basic authentication takes precedence over a token whenever a username is set.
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
                // A token is only used when no Basic header was added above.
                localVarRequestOptions.HeaderParameters.Add(
                    "Authorization",
                    "Bearer " + this.Configuration.AccessToken
                );
            }

            // make the HTTP request
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyNrpzsSeznam> localVarResponse =
                await this.AsynchronousClient.PostAsync<EkonomickeSubjektyNrpzsSeznam>(
                    "/ekonomicke-subjekty-nrpzs/vyhledat",
                    localVarRequestOptions,
                    this.Configuration,
                    cancellationToken
                )
                    .ConfigureAwait(false);

            // The factory inspects every response, successful or not, after the request has
            // finished.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory(
                    "VyhledejSeznamEkonomickychSubjektuNrpzs",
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
