using System;
using System.Collections.Generic;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.KB.KB05.Model;

namespace Alvilia.Komunikace.Core.KB.KB05.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class StatementsApi : IStatementsApi
    {
        /// <summary>
        /// Until a constructor assigns the default factory, this placeholder maps every response to
        /// no exception. Every constructor shown replaces it, so it only matters if the setter is
        /// later given this same kind of delegate.
        /// </summary>
        private Alvilia.Komunikace.Core.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="StatementsApi"/> class
        /// using the global configuration
        /// </summary>
        public StatementsApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StatementsApi"/> class
        /// using the given base path
        /// </summary>
        /// <param name="basePath">The base path</param>
        public StatementsApi(String basePath)
        {
            // The given base path is merged over the global configuration, so settings not given
            // here, such as tokens and keys, come from GlobalConfiguration.Instance. A null base
            // path falls back to the global one.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath }
            );
            // The synchronous and asynchronous clients are separate instances built from the same
            // merged base path. Replacing one through its property later does not change the
            // other.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StatementsApi"/> class
        /// </summary>
        /// <param name="configuration">The configuration object.</param>
        public StatementsApi(Alvilia.Komunikace.Core.Client.Configuration configuration)
        {
            // The null check must come before the merge, so that a missing configuration is
            // reported by name rather than failing inside MergeConfigurations.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is layered over the global one, with the global values
            // filling any gaps it leaves.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StatementsApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public StatementsApi(Alvilia.Komunikace.Core.Client.ISynchronousClient client, Alvilia.Komunikace.Core.Client.IAsynchronousClient asyncClient, Alvilia.Komunikace.Core.Client.IReadableConfiguration configuration)
        {
            // All three dependencies are checked up front, so a half-built instance is never
            // returned.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The supplied clients and configuration are used as they are, with no merge with the
            // global configuration. Base path, token and API key must therefore all be set on the
            // object passed in.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// The client for accessing this API asynchronously.
        /// </summary>
        public Alvilia.Komunikace.Core.Client.IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// The client for accessing this API synchronously.
        /// </summary>
        public Alvilia.Komunikace.Core.Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // The value reflects the configuration as it is now, which the Configuration setter
            // can replace after construction.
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
                // A delegate built by combining several handlers would yield only the last
                // handler's result when invoked, so any earlier exceptions would be lost silently.
                // The getter therefore refuses combined delegates outright, and every request
                // method reads this property before using the factory.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // Assigning null turns off response-to-exception mapping in every request method.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Seznam výpisů účtu
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.KB.KB05.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">Correlation id požadavku</param>
        /// <param name="accountId">ID účtu</param>
        /// <param name="dateFrom">Datum od</param>
        /// <param name="operationIndex">Index of the operation (optional)</param>
        /// <returns>List&lt;Statement&gt;</returns>
        public List<Statement> GetAccountStatements(string xCorrelationId, string accountId, DateTime dateFrom, int operationIndex = 0)
        {
            ApiResponse<List<Statement>> localVarResponse = GetAccountStatementsWithHttpInfo(xCorrelationId, accountId, dateFrom);
            // Only the body is returned; status code and headers are available from the
            // WithHttpInfo form.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Seznam výpisů účtu
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.KB.KB05.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">Correlation id požadavku</param>
        /// <param name="accountId">ID účtu</param>
        /// <param name="dateFrom">Datum od</param>
        /// <param name="operationIndex">Index of the operation (optional)</param>
        /// <returns>ApiResponse of List&lt;Statement&gt;</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<List<Statement>> GetAccountStatementsWithHttpInfo(string xCorrelationId, string accountId, DateTime dateFrom, int operationIndex = 0)
        {
            // verify the required parameter 'xCorrelationId' is set
            if (xCorrelationId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'xCorrelationId' when calling StatementsApi->GetAccountStatements");
            // verify the required parameter 'accountId' is set
            if (accountId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'accountId' when calling StatementsApi->GetAccountStatements");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            String[] _contentTypes = new String[] {
            };

            // to determine the Content-Type header
            String localVarHttpContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The list of content types is empty because these are GET requests with no body. The
            // header is added only if the selector still returns a value.
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/json"
            };
            // Only JSON is accepted, because the response is deserialized into a list of
            // Statement.
            String localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The value fills the {accountId} placeholder in the path template passed to the
            // client, so the key must match that placeholder exactly.
            localVarRequestOptions.PathParameters.Add("accountId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(accountId)); // path parameter
            // The empty collection format means dateFrom is sent as a single query value. Its text
            // form comes from ParameterToString's handling of DateTime.
            localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "dateFrom", dateFrom));
            // The correlation ID is required, so it is always sent, even when it is an empty
            // string; only null is rejected above.
            localVarRequestOptions.HeaderParameters.Add("x-correlation-id", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(xCorrelationId)); // header parameter


            // Operation and OperationIndex label the request for the client, for example when it
            // picks a server per operation.
            localVarRequestOptions.Operation = "StatementsApi.GetAccountStatements";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                // The Authorization header is added only when the request does not already carry
                // one, so an earlier header is never overwritten. With an AccessToken of "abc" the
                // header value is "Bearer abc"; a null or empty token sends no Authorization
                // header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (APIKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("apiKey")))
            {
                // GetApiKeyWithPrefix is called twice, once for the test and once for the value.
                // If the configuration can change between the two calls, the value sent may differ
                // from the one that was tested. An empty result means no apiKey header is sent at
                // all.
                localVarRequestOptions.HeaderParameters.Add("apiKey", this.Configuration.GetApiKeyWithPrefix("apiKey"));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Get<List<Statement>>("/accounts/{accountId}/statements", localVarRequestOptions, this.Configuration);
            // The factory sees the raw response and decides whether it counts as a failure. If it
            // returns null, the response is handed back to the caller even when it carries an
            // error status. If the property is set to null, no response is ever turned into an
            // exception here.
            if (ExceptionFactory != null)
            {
                // The operation name passed here lets a shared factory word its error per call. It
                // must stay in step with the method name used in the parameter messages above.
                Exception _exception = ExceptionFactory("GetAccountStatements", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Reaching this line means the factory raised no exception for this response.
            return localVarResponse;
        }

        /// <summary>
        /// Seznam výpisů účtu
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.KB.KB05.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">Correlation id požadavku</param>
        /// <param name="accountId">ID účtu</param>
        /// <param name="dateFrom">Datum od</param>
        /// <param name="operationIndex">Index of the operation (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;Statement&gt;</returns>
        public async System.Threading.Tasks.Task<List<Statement>> GetAccountStatementsAsync(string xCorrelationId, string accountId, DateTime dateFrom, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context, which avoids deadlocks when a caller blocks on the task.
            Alvilia.Komunikace.Core.Client.ApiResponse<List<Statement>> localVarResponse = await GetAccountStatementsWithHttpInfoAsync(xCorrelationId, accountId, dateFrom, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Seznam výpisů účtu
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.KB.KB05.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">Correlation id požadavku</param>
        /// <param name="accountId">ID účtu</param>
        /// <param name="dateFrom">Datum od</param>
        /// <param name="operationIndex">Index of the operation (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;Statement&gt;)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<List<Statement>>> GetAccountStatementsWithHttpInfoAsync(string xCorrelationId, string accountId, DateTime dateFrom, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'xCorrelationId' is set
            if (xCorrelationId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'xCorrelationId' when calling StatementsApi->GetAccountStatements");
            // verify the required parameter 'accountId' is set
            if (accountId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'accountId' when calling StatementsApi->GetAccountStatements");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            String[] _contentTypes = new String[] {
            };

            // to determine the Content-Type header
            String localVarHttpContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/json"
            };
            String localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.PathParameters.Add("accountId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(accountId)); // path parameter
            localVarRequestOptions.QueryParameters.Add(Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToMultiMap("", "dateFrom", dateFrom));
            localVarRequestOptions.HeaderParameters.Add("x-correlation-id", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(xCorrelationId)); // header parameter

            localVarRequestOptions.Operation = "StatementsApi.GetAccountStatements";
            // The caller's operationIndex is forwarded here, so the async form honours a non-zero
            // index.
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (APIKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("apiKey")))
            {
                localVarRequestOptions.HeaderParameters.Add("apiKey", this.Configuration.GetApiKeyWithPrefix("apiKey"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<List<Statement>>("/accounts/{accountId}/statements", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            // The check mirrors the synchronous path, so both forms fail the same way on the same
            // response.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetAccountStatements", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The response comes back with status and headers intact for callers that need more
            // than the list.
            return localVarResponse;
        }

        /// <summary>
        /// Stáhnutí výpisu
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.KB.KB05.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">Correlation ID požadavku</param>
        /// <param name="accountId">ID účtu</param>
        /// <param name="statementId">ID výpisu</param>
        /// <param name="operationIndex">Index of the operation (optional)</param>
        /// <returns>System.IO.Stream</returns>
        public System.IO.Stream GetStatementPDF(string xCorrelationId, string accountId, long statementId, int operationIndex = 0)
        {
            ApiResponse<System.IO.Stream> localVarResponse = GetStatementPDFWithHttpInfo(xCorrelationId, accountId, statementId);
            // The returned stream is the response body, and the caller is responsible for reading
            // and disposing it.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Stáhnutí výpisu
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.KB.KB05.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">Correlation ID požadavku</param>
        /// <param name="accountId">ID účtu</param>
        /// <param name="statementId">ID výpisu</param>
        /// <param name="operationIndex">Index of the operation (optional)</param>
        /// <returns>ApiResponse of System.IO.Stream</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<System.IO.Stream> GetStatementPDFWithHttpInfo(string xCorrelationId, string accountId, long statementId, int operationIndex = 0)
        {
            // verify the required parameter 'xCorrelationId' is set
            if (xCorrelationId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'xCorrelationId' when calling StatementsApi->GetStatementPDF");
            // verify the required parameter 'accountId' is set
            if (accountId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'accountId' when calling StatementsApi->GetStatementPDF");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            String[] _contentTypes = new String[] {
            };

            // to determine the Content-Type header
            String localVarHttpContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/pdf",
                "application/json"
            };
            // Both PDF and JSON are offered, so the service can answer with a PDF on success or a
            // JSON error body; the selector decides which value actually goes into the header.
            String localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.PathParameters.Add("accountId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(accountId)); // path parameter
            // The long statementId is converted to text to fill the {statementId} placeholder in
            // the path template.
            localVarRequestOptions.PathParameters.Add("statementId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(statementId)); // path parameter
            localVarRequestOptions.HeaderParameters.Add("x-correlation-id", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(xCorrelationId)); // header parameter


            localVarRequestOptions.Operation = "StatementsApi.GetStatementPDF";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (APIKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("apiKey")))
            {
                localVarRequestOptions.HeaderParameters.Add("apiKey", this.Configuration.GetApiKeyWithPrefix("apiKey"));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Get<System.IO.Stream>("/accounts/{accountId}/statements/{statementId}", localVarRequestOptions, this.Configuration);
            // The same failure check as for the statement list, under the PDF operation name.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetStatementPDF", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Stáhnutí výpisu
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.KB.KB05.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">Correlation ID požadavku</param>
        /// <param name="accountId">ID účtu</param>
        /// <param name="statementId">ID výpisu</param>
        /// <param name="operationIndex">Index of the operation (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of System.IO.Stream</returns>
        public async System.Threading.Tasks.Task<System.IO.Stream> GetStatementPDFAsync(string xCorrelationId, string accountId, long statementId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // The wrapper unwraps Data the same way as the list call, passing the cancellation
            // token through.
            Alvilia.Komunikace.Core.Client.ApiResponse<System.IO.Stream> localVarResponse = await GetStatementPDFWithHttpInfoAsync(xCorrelationId, accountId, statementId, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Stáhnutí výpisu
        /// </summary>
        /// <exception cref="Klasik.Komunikace.Core.KB.KB05.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">Correlation ID požadavku</param>
        /// <param name="accountId">ID účtu</param>
        /// <param name="statementId">ID výpisu</param>
        /// <param name="operationIndex">Index of the operation (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (System.IO.Stream)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<System.IO.Stream>> GetStatementPDFWithHttpInfoAsync(string xCorrelationId, string accountId, long statementId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'xCorrelationId' is set
            if (xCorrelationId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'xCorrelationId' when calling StatementsApi->GetStatementPDF");
            // verify the required parameter 'accountId' is set
            if (accountId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'accountId' when calling StatementsApi->GetStatementPDF");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            String[] _contentTypes = new String[] {
            };

            // to determine the Content-Type header
            String localVarHttpContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/pdf",
                "application/json"
            };
            String localVarHttpHeaderAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.PathParameters.Add("accountId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(accountId)); // path parameter
            localVarRequestOptions.PathParameters.Add("statementId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(statementId)); // path parameter
            localVarRequestOptions.HeaderParameters.Add("x-correlation-id", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(xCorrelationId)); // header parameter

            localVarRequestOptions.Operation = "StatementsApi.GetStatementPDF";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (APIKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("apiKey")))
            {
                localVarRequestOptions.HeaderParameters.Add("apiKey", this.Configuration.GetApiKeyWithPrefix("apiKey"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<System.IO.Stream>("/accounts/{accountId}/statements/{statementId}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            // The same failure check as the synchronous PDF download.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetStatementPDF", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The whole response is returned, so callers can inspect the status and headers
            // alongside the stream.
            return localVarResponse;
        }

    }
}
