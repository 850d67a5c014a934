using System;
using Alvilia.Komunikace.Core.Client;
using System.Text.Json;
using Alvilia.Komunikace.Core.Model;

namespace Alvilia.Komunikace.Core.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class EkonomickeSubjektyRsApi : IEkonomickeSubjektyRsApi
    {
        /// <summary>
        /// The default hook returns null for every response, so no exception is raised until a
        /// constructor replaces it with the configured default factory.
        /// </summary>
        private ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyRsApi"/> class
        /// using Configuration object
        /// </summary>
        /// <returns></returns>
        public EkonomickeSubjektyRsApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyRsApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="basePath">The base path</param>
        /// <returns></returns>
        public EkonomickeSubjektyRsApi(string basePath)
        {
            // The global instance and a new configuration holding only the base path are merged,
            // so global credentials, tokens and other settings still apply to this instance.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath }
            );
            // The synchronous and asynchronous calls get separate client objects built from the
            // same merged base path. Changing one client later does not change the other.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            // Every constructor ends by installing the default factory, so responses are checked
            // for failure unless a caller sets ExceptionFactory to null or to another hook.
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyRsApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public EkonomickeSubjektyRsApi(Alvilia.Komunikace.Core.Client.Configuration configuration)
        {
            // Rejected up front because the merge below would otherwise have no local settings to
            // combine with the global ones.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is merged with the global instance rather than used as
            // is, so values it leaves unset can come from the global configuration.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyRsApi"/> class
        /// </summary>
        /// <param name="client">An instance of ApiClient (optional)</param>
        /// <param name="asyncClient">An instance of ApiClient (optional)</param>
        /// <param name="configuration">An instance of Configuration (optional)</param>
        /// <returns></returns>
        public EkonomickeSubjektyRsApi(Alvilia.Komunikace.Core.Client.ISynchronousClient client, Alvilia.Komunikace.Core.Client.IAsynchronousClient asyncClient, Alvilia.Komunikace.Core.Client.IReadableConfiguration configuration)
        {
            // All three dependencies are required. A null here would otherwise only surface later
            // as a null reference on the first request.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Client = client;
            this.AsynchronousClient = asyncClient;
            // Unlike the other constructors, the supplied configuration is used directly and is
            // not merged with the global instance.
            this.Configuration = configuration;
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
            // Reads the base path from the current Configuration property, which may have been
            // replaced after construction.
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
                // A multicast delegate is rejected because invoking it would keep only the last
                // handler's result, so earlier handlers' exceptions would be silently lost.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // Null is accepted here. Each request checks for null before invoking, so a null
            // factory turns off exception mapping entirely.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Vrať informace o ekonomickém subjektu, které lze využít pro ztotožnění ekonomického subjektu v jiném IS 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ico"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>EkonomickySubjektRs</returns>
        public EkonomickySubjektRs VratEkonomickySubjektRs(string ico, int operationIndex = 0)
        {
            // Returns only the body. A caller who needs the status code or headers must use the
            // WithHttpInfo variant.
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRs> localVarResponse = VratEkonomickySubjektRsWithHttpInfo(ico, operationIndex);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Vrať informace o ekonomickém subjektu, které lze využít pro ztotožnění ekonomického subjektu v jiném IS 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ico"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of EkonomickySubjektRs</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRs> VratEkonomickySubjektRsWithHttpInfo(string ico, int operationIndex = 0)
        {
            // verify the required parameter 'ico' is set
            if (ico == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'ico' when calling EkonomickeSubjektyRsApi->VratEkonomickySubjektRs");

            // A fresh options object is built per call, so headers and parameters never leak
            // between requests.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // The content-type list is empty because this GET sends no body. A header is added
            // only if the selector yields a non-null value.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                    "application/json"
                };

            // to determine the Accept header
            string localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The company ID fills the {ico} placeholder in the route below. Only null is rejected
            // above, so an empty string still reaches the request.
            localVarRequestOptions.PathParameters.Add("ico", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(ico)); // path parameter

            // The operation name and index are passed with the request so the client and
            // configuration can tell which call is being made.
            localVarRequestOptions.Operation = "EkonomickeSubjektyRsApi.VratEkonomickySubjektRs";
            localVarRequestOptions.OperationIndex = operationIndex;


            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + Alvilia.Komunikace.Core.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // make the HTTP request

            var localVarResponse = this.Client.Get<EkonomickySubjektRs>("/ekonomicke-subjekty-rs/{ico}", localVarRequestOptions, this.Configuration);
            // The factory inspects the raw response and may turn it into an exception. A null
            // result means the response is returned unchanged.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("VratEkonomickySubjektRs", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Vrať informace o ekonomickém subjektu, které lze využít pro ztotožnění ekonomického subjektu v jiném IS 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ico"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of EkonomickySubjektRs</returns>
        public async System.Threading.Tasks.Task<EkonomickySubjektRs> VratEkonomickySubjektRsAsync(string ico, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) avoids resuming on the caller's synchronization context, which
            // lets synchronous-over-async callers avoid deadlocks.
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRs> localVarResponse = await VratEkonomickySubjektRsWithHttpInfoAsync(ico, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Vrať informace o ekonomickém subjektu, které lze využít pro ztotožnění ekonomického subjektu v jiném IS 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ico"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (EkonomickySubjektRs)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRs>> VratEkonomickySubjektRsWithHttpInfoAsync(string ico, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'ico' is set
            if (ico == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'ico' when calling EkonomickeSubjektyRsApi->VratEkonomickySubjektRs");

            // Mirrors the synchronous lookup step for step, so the two paths should change
            // together.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                    "application/json"
                };

            // to determine the Accept header
            string localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Same path binding as the synchronous lookup. Null ico has already thrown a 400
            // ApiException before any network call.
            localVarRequestOptions.PathParameters.Add("ico", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(ico)); // path parameter

            // The operation name matches the synchronous variant, so both report under the same
            // operation.
            localVarRequestOptions.Operation = "EkonomickeSubjektyRsApi.VratEkonomickySubjektRs";
            localVarRequestOptions.OperationIndex = operationIndex;


            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + Alvilia.Komunikace.Core.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<EkonomickySubjektRs>("/ekonomicke-subjekty-rs/{ico}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            // The factory runs only after the awaited request completes. A cancelled request never
            // reaches this check.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("VratEkonomickySubjektRs", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Vyhledávací služba pro ekonomické subjekty v RS, tato služba vybere ekonomické subjekty na základě filtru filter.  Tato akce nevyžaduje žádná jména proměnných. Vyhodnocuje pouze query string / JSON body při volání  Pokud nebyl uveden parametr sorter, je výsledný seznam vrácen v pořadí podle vnitřního ID automatizované evidence Ministerstva financí statistiky (MFS). 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ekonomickeSubjektyRegistraceFiltr">  (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>EkonomickeSubjektyRsSeznam</returns>
        public EkonomickeSubjektyRsSeznam VyhledejSeznamEkonomickychSubjektuRs(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = default(EkonomickeSubjektyRegistraceFiltr?), int operationIndex = 0)
        {
            // The filter is optional. Passing none still performs the search POST.
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRsSeznam> localVarResponse = VyhledejSeznamEkonomickychSubjektuRsWithHttpInfo(ekonomickeSubjektyRegistraceFiltr, operationIndex);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Vyhledávací služba pro ekonomické subjekty v RS, tato služba vybere ekonomické subjekty na základě filtru filter.  Tato akce nevyžaduje žádná jména proměnných. Vyhodnocuje pouze query string / JSON body při volání  Pokud nebyl uveden parametr sorter, je výsledný seznam vrácen v pořadí podle vnitřního ID automatizované evidence Ministerstva financí statistiky (MFS). 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ekonomickeSubjektyRegistraceFiltr">  (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of EkonomickeSubjektyRsSeznam</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRsSeznam> VyhledejSeznamEkonomickychSubjektuRsWithHttpInfo(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = default(EkonomickeSubjektyRegistraceFiltr?), int operationIndex = 0)
        {
            // The search sends a JSON body, so unlike the lookup it declares application/json as
            // its content type.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                    "application/json"
                };

            // to determine the Content-Type header
            string localVarHttpContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                    "application/json"
                };

            // to determine the Accept header
            string localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The filter becomes the request body. It may be null, since the parameter is optional
            // and nothing here checks it.
            localVarRequestOptions.Data = ekonomickeSubjektyRegistraceFiltr;

            // The operation name identifies the search and differs from the lookup's name.
            localVarRequestOptions.Operation = "EkonomickeSubjektyRsApi.VyhledejSeznamEkonomickychSubjektuRs";
            localVarRequestOptions.OperationIndex = operationIndex;


            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + Alvilia.Komunikace.Core.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // make the HTTP request

            var localVarResponse = this.Client.Post<EkonomickeSubjektyRsSeznam>("/ekonomicke-subjekty-rs/vyhledat", localVarRequestOptions, this.Configuration);
            // The factory is handed the search's operation name so its exception can name the
            // failing call.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("VyhledejSeznamEkonomickychSubjektuRs", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Vyhledávací služba pro ekonomické subjekty v RS, tato služba vybere ekonomické subjekty na základě filtru filter.  Tato akce nevyžaduje žádná jména proměnných. Vyhodnocuje pouze query string / JSON body při volání  Pokud nebyl uveden parametr sorter, je výsledný seznam vrácen v pořadí podle vnitřního ID automatizované evidence Ministerstva financí statistiky (MFS). 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ekonomickeSubjektyRegistraceFiltr">  (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of EkonomickeSubjektyRsSeznam</returns>
        public async System.Threading.Tasks.Task<EkonomickeSubjektyRsSeznam> VyhledejSeznamEkonomickychSubjektuRsAsync(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = default(EkonomickeSubjektyRegistraceFiltr?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // Body-only wrapper over the async search. Cancellation flows through to the HTTP
            // call.
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRsSeznam> localVarResponse = await VyhledejSeznamEkonomickychSubjektuRsWithHttpInfoAsync(ekonomickeSubjektyRegistraceFiltr, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Vyhledávací služba pro ekonomické subjekty v RS, tato služba vybere ekonomické subjekty na základě filtru filter.  Tato akce nevyžaduje žádná jména proměnných. Vyhodnocuje pouze query string / JSON body při volání  Pokud nebyl uveden parametr sorter, je výsledný seznam vrácen v pořadí podle vnitřního ID automatizované evidence Ministerstva financí statistiky (MFS). 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ekonomickeSubjektyRegistraceFiltr">  (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (EkonomickeSubjektyRsSeznam)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRsSeznam>> VyhledejSeznamEkonomickychSubjektuRsWithHttpInfoAsync(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = default(EkonomickeSubjektyRegistraceFiltr?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // Async twin of the synchronous search. The headers, body and auth order must stay
            // identical between the two.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                    "application/json"
                };

            // to determine the Content-Type header
            string localVarHttpContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                    "application/json"
                };

            // to determine the Accept header
            string localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // A null filter is sent as the body without any check, the same as in the synchronous
            // search.
            localVarRequestOptions.Data = ekonomickeSubjektyRegistraceFiltr;

            localVarRequestOptions.Operation = "EkonomickeSubjektyRsApi.VyhledejSeznamEkonomickychSubjektuRs";
            localVarRequestOptions.OperationIndex = operationIndex;


            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + Alvilia.Komunikace.Core.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PostAsync<EkonomickeSubjektyRsSeznam>("/ekonomicke-subjekty-rs/vyhledat", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            // The exception check happens after the response arrives. A null factory skips it.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("VyhledejSeznamEkonomickychSubjektuRs", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

    }
}
