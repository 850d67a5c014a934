using System;
using Alvilia.Komunikace.Core.Client;
using System.Text.Json;
using Alvilia.Komunikace.Core.Model;

namespace Alvilia.Komunikace.Core.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class EkonomickeSubjektyRzpApi : IEkonomickeSubjektyRzpApi
    {
        /// <summary>
        /// Until a constructor runs, this hook maps every response to null, so nothing throws. Each
        /// constructor then installs the default factory.
        /// </summary>
        private ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyRzpApi"/> class
        /// using Configuration object
        /// </summary>
        /// <returns></returns>
        public EkonomickeSubjektyRzpApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyRzpApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="basePath">The base path</param>
        /// <returns></returns>
        public EkonomickeSubjektyRzpApi(string basePath)
        {
            // The global instance is merged with a configuration carrying only the base path, so
            // shared credentials still apply to this register's calls.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath }
            );
            // Separate client instances serve the sync and async paths, both built from the merged
            // base path.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            // Installs the default factory so failed responses can become exceptions.
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyRzpApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public EkonomickeSubjektyRzpApi(Alvilia.Komunikace.Core.Client.Configuration configuration)
        {
            // A null configuration is refused before the merge that depends on it.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The supplied settings are combined with the global instance rather than replacing it
            // outright.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EkonomickeSubjektyRzpApi"/> class
        /// </summary>
        /// <param name="client">An instance of ApiClient (optional)</param>
        /// <param name="asyncClient">An instance of ApiClient (optional)</param>
        /// <param name="configuration">An instance of Configuration (optional)</param>
        /// <returns></returns>
        public EkonomickeSubjektyRzpApi(Alvilia.Komunikace.Core.Client.ISynchronousClient client, Alvilia.Komunikace.Core.Client.IAsynchronousClient asyncClient, Alvilia.Komunikace.Core.Client.IReadableConfiguration configuration)
        {
            // Each injected dependency must be non-null. These checks fail fast instead of
            // deferring the error to the first call.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Client = client;
            this.AsynchronousClient = asyncClient;
            // The configuration is stored as given, without merging in the global instance.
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
            // Reflects whatever Configuration currently holds, including a configuration replaced
            // after construction.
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
                // A multicast factory is refused because only one returned exception could be
                // thrown and the rest would be dropped.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // Setting null disables exception mapping, since every call checks for null before
            // invoking the factory.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Vrať informace o ekonomickém subjektu, které lze využít pro ztotožnění ekonomického subjektu v jiném IS 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ico"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>EkonomickySubjektRzp</returns>
        public EkonomickySubjektRzp VratEkonomickySubjektRzp(string ico, int operationIndex = 0)
        {
            // Returns the deserialized body only. Status and headers are available through the
            // WithHttpInfo variant.
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRzp> localVarResponse = VratEkonomickySubjektRzpWithHttpInfo(ico, operationIndex);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Vrať informace o ekonomickém subjektu, které lze využít pro ztotožnění ekonomického subjektu v jiném IS 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ico"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of EkonomickySubjektRzp</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRzp> VratEkonomickySubjektRzpWithHttpInfo(string ico, int operationIndex = 0)
        {
            // verify the required parameter 'ico' is set
            if (ico == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'ico' when calling EkonomickeSubjektyRzpApi->VratEkonomickySubjektRzp");

            // Options are created per call, so no header or parameter carries over from an earlier
            // request.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // No content types are listed because the lookup is a GET without a body.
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

            // Fills {ico} in the RZP route. An empty string is not rejected here and is passed
            // through.
            localVarRequestOptions.PathParameters.Add("ico", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(ico)); // path parameter

            // The operation name identifies the RZP lookup, which is separate from the RS
            // register's lookup.
            localVarRequestOptions.Operation = "EkonomickeSubjektyRzpApi.VratEkonomickySubjektRzp";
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

            var localVarResponse = this.Client.Get<EkonomickySubjektRzp>("/ekonomicke-subjekty-rzp/{ico}", localVarRequestOptions, this.Configuration);
            // A non-null exception from the factory is thrown. Otherwise the response is returned
            // as is.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("VratEkonomickySubjektRzp", localVarResponse);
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
        /// <returns>Task of EkonomickySubjektRzp</returns>
        public async System.Threading.Tasks.Task<EkonomickySubjektRzp> VratEkonomickySubjektRzpAsync(string ico, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's context.
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRzp> localVarResponse = await VratEkonomickySubjektRzpWithHttpInfoAsync(ico, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Vrať informace o ekonomickém subjektu, které lze využít pro ztotožnění ekonomického subjektu v jiném IS 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ico"></param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (EkonomickySubjektRzp)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickySubjektRzp>> VratEkonomickySubjektRzpWithHttpInfoAsync(string ico, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'ico' is set
            if (ico == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'ico' when calling EkonomickeSubjektyRzpApi->VratEkonomickySubjektRzp");

            // Async mirror of the RZP lookup. Keep both paths in step when editing.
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

            // Null ico was rejected above with a 400 ApiException before this point.
            localVarRequestOptions.PathParameters.Add("ico", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(ico)); // path parameter

            localVarRequestOptions.Operation = "EkonomickeSubjektyRzpApi.VratEkonomickySubjektRzp";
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

            var localVarResponse = await this.AsynchronousClient.GetAsync<EkonomickySubjektRzp>("/ekonomicke-subjekty-rzp/{ico}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            // The factory sees the completed response and decides whether it is a failure.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("VratEkonomickySubjektRzp", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Vyhledávací služba pro ekonomické subjekty v RZP, tato služba vybere ekonomické subjekty na základě filtru filter.  Tato akce nevyžaduje žádná jména proměnných. Vyhodnocuje pouze query string / JSON body při volání  Pokud nebyl uveden parametr sorter, je výsledný seznam vrácen v pořadí podle vnitřního ID automatizované evidence Ministerstva financí statistiky (MFS). 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ekonomickeSubjektyRegistraceFiltr">  (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>EkonomickeSubjektyRzpSeznam</returns>
        public EkonomickeSubjektyRzpSeznam VyhledejSeznamEkonomickychSubjektuRzp(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = default(EkonomickeSubjektyRegistraceFiltr?), int operationIndex = 0)
        {
            // Wraps the RZP search and discards everything but the body.
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRzpSeznam> localVarResponse = VyhledejSeznamEkonomickychSubjektuRzpWithHttpInfo(ekonomickeSubjektyRegistraceFiltr, operationIndex);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Vyhledávací služba pro ekonomické subjekty v RZP, tato služba vybere ekonomické subjekty na základě filtru filter.  Tato akce nevyžaduje žádná jména proměnných. Vyhodnocuje pouze query string / JSON body při volání  Pokud nebyl uveden parametr sorter, je výsledný seznam vrácen v pořadí podle vnitřního ID automatizované evidence Ministerstva financí statistiky (MFS). 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ekonomickeSubjektyRegistraceFiltr">  (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of EkonomickeSubjektyRzpSeznam</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRzpSeznam> VyhledejSeznamEkonomickychSubjektuRzpWithHttpInfo(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = default(EkonomickeSubjektyRegistraceFiltr?), int operationIndex = 0)
        {
            // The search posts JSON, so application/json is declared for both Content-Type and
            // Accept.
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

            // The optional filter is the whole body. A null filter is sent without a check.
            localVarRequestOptions.Data = ekonomickeSubjektyRegistraceFiltr;

            // This name distinguishes the RZP search from the RS search.
            localVarRequestOptions.Operation = "EkonomickeSubjektyRzpApi.VyhledejSeznamEkonomickychSubjektuRzp";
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

            var localVarResponse = this.Client.Post<EkonomickeSubjektyRzpSeznam>("/ekonomicke-subjekty-rzp/vyhledat", localVarRequestOptions, this.Configuration);
            // The exception is thrown under the RZP search's operation name.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("VyhledejSeznamEkonomickychSubjektuRzp", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Vyhledávací služba pro ekonomické subjekty v RZP, tato služba vybere ekonomické subjekty na základě filtru filter.  Tato akce nevyžaduje žádná jména proměnných. Vyhodnocuje pouze query string / JSON body při volání  Pokud nebyl uveden parametr sorter, je výsledný seznam vrácen v pořadí podle vnitřního ID automatizované evidence Ministerstva financí statistiky (MFS). 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ekonomickeSubjektyRegistraceFiltr">  (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of EkonomickeSubjektyRzpSeznam</returns>
        public async System.Threading.Tasks.Task<EkonomickeSubjektyRzpSeznam> VyhledejSeznamEkonomickychSubjektuRzpAsync(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = default(EkonomickeSubjektyRegistraceFiltr?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // Body-only async wrapper. The cancellation token is forwarded unchanged.
            Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRzpSeznam> localVarResponse = await VyhledejSeznamEkonomickychSubjektuRzpWithHttpInfoAsync(ekonomickeSubjektyRegistraceFiltr, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Vyhledávací služba pro ekonomické subjekty v RZP, tato služba vybere ekonomické subjekty na základě filtru filter.  Tato akce nevyžaduje žádná jména proměnných. Vyhodnocuje pouze query string / JSON body při volání  Pokud nebyl uveden parametr sorter, je výsledný seznam vrácen v pořadí podle vnitřního ID automatizované evidence Ministerstva financí statistiky (MFS). 
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="ekonomickeSubjektyRegistraceFiltr">  (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (EkonomickeSubjektyRzpSeznam)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<EkonomickeSubjektyRzpSeznam>> VyhledejSeznamEkonomickychSubjektuRzpWithHttpInfoAsync(EkonomickeSubjektyRegistraceFiltr? ekonomickeSubjektyRegistraceFiltr = default(EkonomickeSubjektyRegistraceFiltr?), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // Async mirror of the RZP search. Headers, body and auth order must match the
            // synchronous version.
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

            // The filter is sent as the body as given, including when it is null.
            localVarRequestOptions.Data = ekonomickeSubjektyRegistraceFiltr;

            localVarRequestOptions.Operation = "EkonomickeSubjektyRzpApi.VyhledejSeznamEkonomickychSubjektuRzp";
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

            var localVarResponse = await this.AsynchronousClient.PostAsync<EkonomickeSubjektyRzpSeznam>("/ekonomicke-subjekty-rzp/vyhledat", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            // The factory is checked only once the response is available.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("VyhledejSeznamEkonomickychSubjektuRzp", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

    }
}
