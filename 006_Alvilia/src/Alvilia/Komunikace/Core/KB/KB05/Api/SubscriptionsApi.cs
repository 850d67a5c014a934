using System;

using System.Net;
using System.Net.Mime;

using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.KB.KB05.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class SubscriptionsApi : ISubscriptionsApi
    {
        /// <summary>
        /// A factory that returns null lets every response through. Every constructor below
        /// replaces this one with Configuration.DefaultExceptionFactory, so this value is only the
        /// field's starting point.
        /// </summary>
        private Alvilia.Komunikace.Core.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionsApi"/> class
        /// using Configuration.Default.BasePath for the base path.
        /// </summary>
        public SubscriptionsApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionsApi"/> class
        /// using the configured BasePath for the base path.
        /// </summary>
        public SubscriptionsApi(string basePath)
        {
            // Combines GlobalConfiguration.Instance with a Configuration that carries only
            // basePath. The merged result, not basePath itself, decides the base path that both
            // clients receive below.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath }
            );
            // Both clients take the merged BasePath once, here. Assigning a new Configuration
            // later does not rebuild them.
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            // The async methods use a separate instance, so replacing Client leaves
            // AsynchronousClient untouched, and the other way round.
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            // This factory decides which responses become exceptions. Set ExceptionFactory to null
            // to get responses back without that check.
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionsApi"/> class
        /// using a Configuration object.
        /// </summary>
        /// <param name="configuration">An instance of Configuration.</param>
        public SubscriptionsApi(Alvilia.Komunikace.Core.Client.Configuration configuration)
        {
            // Rejected before the merge, so a null argument never reaches MergeConfigurations.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // This uses the same merge as the basePath constructor: the caller's object is
            // combined with GlobalConfiguration.Instance rather than stored directly.
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                Alvilia.Komunikace.Core.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new Alvilia.Komunikace.Core.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionsApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public SubscriptionsApi(Alvilia.Komunikace.Core.Client.ISynchronousClient client, Alvilia.Komunikace.Core.Client.IAsynchronousClient asyncClient, Alvilia.Komunikace.Core.Client.IReadableConfiguration configuration)
        {
            // All three arguments are required; none is replaced by a default when null.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Injected clients and configuration are stored exactly as given, with no merge with
            // GlobalConfiguration.Instance. Global tokens and API keys therefore do not reach this
            // instance unless the passed configuration already holds them.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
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
            // Reads the current Configuration. The ApiClient instances built in the constructors
            // got BasePath once, so after Configuration is replaced this value can differ from the
            // one they were built with.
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
                // A delegate combining several factories is accepted by the setter but rejected on
                // every read. Each operation reads this property only after its HTTP request has
                // returned, so with such a delegate every call reaches the server and then throws
                // InvalidOperationException.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // Null is allowed and turns off the response check in every operation, so each
            // WithHttpInfo method returns the client's response as it came back.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// založení event subscription
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">(optional client generated trace id)</param>
        /// <param name="accountId">Account id.</param>
        /// <param name="subscriptionRequest"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>SubscriptionInfo</returns>
        public Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo CreateSubscription(string xCorrelationId, string accountId, Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionRequest subscriptionRequest = default(Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionRequest), int operationIndex = 0)
        {
            // Returns Data without looking at the status. Turning a failed call into an exception
            // is left to ExceptionFactory inside the called method.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo> localVarResponse = CreateSubscriptionWithHttpInfo(xCorrelationId, accountId, subscriptionRequest);
            return localVarResponse.Data;
        }

        /// <summary>
        /// založení event subscription
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">(optional client generated trace id)</param>
        /// <param name="accountId">Account id.</param>
        /// <param name="subscriptionRequest"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of SubscriptionInfo</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo> CreateSubscriptionWithHttpInfo(string xCorrelationId, string accountId, Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionRequest subscriptionRequest = default(Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionRequest), int operationIndex = 0)
        {
            // verify the required parameter 'xCorrelationId' is set
            if (xCorrelationId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'xCorrelationId' when calling SubscriptionsApi->CreateSubscription");
            // verify the required parameter 'accountId' is set
            if (accountId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'accountId' when calling SubscriptionsApi->CreateSubscription");

            // Only null is rejected above, and that rejection raises ApiException with 400 without
            // sending anything. An empty accountId or correlation id passes the checks and is not
            // rejected here. A fresh options object is built per call, so nothing carries over
            // between requests.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Media types the request body may use; the helper picks the Content-Type value from
            // this list.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The header is added only when the helper selected a value.
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key must match the {accountId} placeholder in the path template. For example,
            // account "123" gives /accounts/123/transactions/event-subscriptions.
            localVarRequestOptions.PathParameters.Add("accountId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(accountId)); // path parameter
            localVarRequestOptions.HeaderParameters.Add("x-correlation-id", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(xCorrelationId)); // header parameter
            // May be null, since subscriptionRequest is optional; the client decides how a null
            // body is sent.
            localVarRequestOptions.Data = subscriptionRequest;

            // Operation carries the class prefix, unlike the bare name passed to ExceptionFactory
            // below. It travels with OperationIndex to the client.
            localVarRequestOptions.Operation = "SubscriptionsApi.CreateSubscription";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (BearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                // Authorization is added only when the token is non-empty and no header of that
                // name is present yet. The value is "Bearer " followed by the token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("apiKey")))
            {
                // This is checked independently of the bearer token. With both configured, the
                // request carries Authorization and apiKey together; with neither, this method
                // adds no credentials at all.
                localVarRequestOptions.HeaderParameters.Add("apiKey", this.Configuration.GetApiKeyWithPrefix("apiKey"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo>("/accounts/{accountId}/transactions/event-subscriptions", localVarRequestOptions, this.Configuration);
            // ExceptionFactory is read twice here, and each read repeats the multicast check.
            if (ExceptionFactory != null)
            {
                // The factory gets the bare operation name and the full response, and returns null
                // for a response it accepts.
                Exception exception = ExceptionFactory("CreateSubscription", localVarResponse);
                if (exception != null) throw exception;
            }

            // The whole response is returned, not only Data, so callers of this variant can look
            // past the model.
            return localVarResponse;
        }

        /// <summary>
        /// založení event subscription
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">(optional client generated trace id)</param>
        /// <param name="accountId">Account id.</param>
        /// <param name="subscriptionRequest"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SubscriptionInfo</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo> CreateSubscriptionAsync(string xCorrelationId, string accountId, Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionRequest subscriptionRequest = default(Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionRequest), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context, so a caller that blocks on this task does not deadlock on it. This wrapper
            // forwards operationIndex and cancellationToken.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo> localVarResponse = await CreateSubscriptionWithHttpInfoAsync(xCorrelationId, accountId, subscriptionRequest, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// založení event subscription
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">(optional client generated trace id)</param>
        /// <param name="accountId">Account id.</param>
        /// <param name="subscriptionRequest"> (optional)</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (SubscriptionInfo)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo>> CreateSubscriptionWithHttpInfoAsync(string xCorrelationId, string accountId, Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionRequest subscriptionRequest = default(Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionRequest), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'xCorrelationId' is set
            if (xCorrelationId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'xCorrelationId' when calling SubscriptionsApi->CreateSubscription");
            // verify the required parameter 'accountId' is set
            if (accountId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'accountId' when calling SubscriptionsApi->CreateSubscription");

            // The same null checks and request shape as the synchronous variant. Keep the two in
            // step when headers, media types or the path change.
            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json"
            };

            string[] _accepts = new string[] {
                "application/json"
            };


            // The header is added only when the helper selected a value from _contentTypes.
            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            localVarRequestOptions.PathParameters.Add("accountId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(accountId)); // path parameter
            localVarRequestOptions.HeaderParameters.Add("x-correlation-id", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(xCorrelationId)); // header parameter
            // May be null, since subscriptionRequest is optional.
            localVarRequestOptions.Data = subscriptionRequest;

            localVarRequestOptions.Operation = "SubscriptionsApi.CreateSubscription";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (BearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("apiKey")))
            {
                localVarRequestOptions.HeaderParameters.Add("apiKey", this.Configuration.GetApiKeyWithPrefix("apiKey"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo>("/accounts/{accountId}/transactions/event-subscriptions", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Cancellation only affects the awaited client call above. Once it returns, this check
            // runs regardless of the token.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("CreateSubscription", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// zrušení event subscription
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">(optional client generated trace id)</param>
        /// <param name="accountId">Account id.</param>
        /// <param name="subscriptionId">Subscription id.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        public void DeleteSubscription(string xCorrelationId, string accountId, string subscriptionId, int operationIndex = 0)
        {
            // The response is discarded, so a failed delete shows up here only as an exception
            // from ExceptionFactory.
            DeleteSubscriptionWithHttpInfo(xCorrelationId, accountId, subscriptionId);
        }

        /// <summary>
        /// zrušení event subscription
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">(optional client generated trace id)</param>
        /// <param name="accountId">Account id.</param>
        /// <param name="subscriptionId">Subscription id.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Object> DeleteSubscriptionWithHttpInfo(string xCorrelationId, string accountId, string subscriptionId, int operationIndex = 0)
        {
            // verify the required parameter 'xCorrelationId' is set
            if (xCorrelationId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'xCorrelationId' when calling SubscriptionsApi->DeleteSubscription");
            // verify the required parameter 'accountId' is set
            if (accountId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'accountId' when calling SubscriptionsApi->DeleteSubscription");
            // verify the required parameter 'subscriptionId' is set
            if (subscriptionId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'subscriptionId' when calling SubscriptionsApi->DeleteSubscription");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Empty, because this request sets no Data and so has no body.
            string[] _contentTypes = new string[] {
            };

            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            localVarRequestOptions.PathParameters.Add("accountId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(accountId)); // path parameter
            // Both keys must match the placeholders {accountId} and {subscriptionId}. For example,
            // account "123" and subscription "abc" give
            // /accounts/123/transactions/event-subscriptions/abc.
            localVarRequestOptions.PathParameters.Add("subscriptionId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(subscriptionId)); // path parameter
            localVarRequestOptions.HeaderParameters.Add("x-correlation-id", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(xCorrelationId)); // header parameter

            // Operation keeps the class prefix; ExceptionFactory below receives only
            // "DeleteSubscription".
            localVarRequestOptions.Operation = "SubscriptionsApi.DeleteSubscription";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (BearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("apiKey")))
            {
                localVarRequestOptions.HeaderParameters.Add("apiKey", this.Configuration.GetApiKeyWithPrefix("apiKey"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<Object>("/accounts/{accountId}/transactions/event-subscriptions/{subscriptionId}", localVarRequestOptions, this.Configuration);
            // The body is read as Object, so nothing is mapped to a model for this operation.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("DeleteSubscription", localVarResponse);
                if (exception != null) throw exception;
            }

            // Callers of DeleteSubscription never see Data; only this variant returns the
            // response.
            return localVarResponse;
        }

        /// <summary>
        /// zrušení event subscription
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">(optional client generated trace id)</param>
        /// <param name="accountId">Account id.</param>
        /// <param name="subscriptionId">Subscription id.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task DeleteSubscriptionAsync(string xCorrelationId, string accountId, string subscriptionId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaited with ConfigureAwait(false), like the other async wrappers, and the response
            // is dropped.
            await DeleteSubscriptionWithHttpInfoAsync(xCorrelationId, accountId, subscriptionId, operationIndex, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// zrušení event subscription
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">(optional client generated trace id)</param>
        /// <param name="accountId">Account id.</param>
        /// <param name="subscriptionId">Subscription id.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Object>> DeleteSubscriptionWithHttpInfoAsync(string xCorrelationId, string accountId, string subscriptionId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'xCorrelationId' is set
            if (xCorrelationId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'xCorrelationId' when calling SubscriptionsApi->DeleteSubscription");
            // verify the required parameter 'accountId' is set
            if (accountId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'accountId' when calling SubscriptionsApi->DeleteSubscription");
            // verify the required parameter 'subscriptionId' is set
            if (subscriptionId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'subscriptionId' when calling SubscriptionsApi->DeleteSubscription");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Empty, as this request carries no body.
            string[] _contentTypes = new string[] {
            };

            string[] _accepts = new string[] {
                "application/json"
            };


            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The same two placeholders as the synchronous delete, in the same template.
            localVarRequestOptions.PathParameters.Add("accountId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(accountId)); // path parameter
            localVarRequestOptions.PathParameters.Add("subscriptionId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(subscriptionId)); // path parameter
            localVarRequestOptions.HeaderParameters.Add("x-correlation-id", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(xCorrelationId)); // header parameter

            localVarRequestOptions.Operation = "SubscriptionsApi.DeleteSubscription";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (BearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("apiKey")))
            {
                localVarRequestOptions.HeaderParameters.Add("apiKey", this.Configuration.GetApiKeyWithPrefix("apiKey"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<Object>("/accounts/{accountId}/transactions/event-subscriptions/{subscriptionId}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // This runs after the awaited call; a cancelled call never gets here.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("DeleteSubscription", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// informace o event subscription
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">(optional client generated trace id)</param>
        /// <param name="accountId">Account id.</param>
        /// <param name="subscriptionId">Subscription id.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>SubscriptionInfo</returns>
        public Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo GetSubscriptionInfo(string xCorrelationId, string accountId, string subscriptionId, int operationIndex = 0)
        {
            // Returns Data without looking at the status; errors come only from ExceptionFactory
            // in the called method.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo> localVarResponse = GetSubscriptionInfoWithHttpInfo(xCorrelationId, accountId, subscriptionId);
            return localVarResponse.Data;
        }

        /// <summary>
        /// informace o event subscription
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">(optional client generated trace id)</param>
        /// <param name="accountId">Account id.</param>
        /// <param name="subscriptionId">Subscription id.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <returns>ApiResponse of SubscriptionInfo</returns>
        public Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo> GetSubscriptionInfoWithHttpInfo(string xCorrelationId, string accountId, string subscriptionId, int operationIndex = 0)
        {
            // verify the required parameter 'xCorrelationId' is set
            if (xCorrelationId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'xCorrelationId' when calling SubscriptionsApi->GetSubscriptionInfo");
            // verify the required parameter 'accountId' is set
            if (accountId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'accountId' when calling SubscriptionsApi->GetSubscriptionInfo");
            // verify the required parameter 'subscriptionId' is set
            if (subscriptionId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'subscriptionId' when calling SubscriptionsApi->GetSubscriptionInfo");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Empty, as a GET here carries no body.
            string[] _contentTypes = new string[] {
            };

            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // This uses the same template and keys as DeleteSubscription; only the HTTP method
            // differs, so both must change together.
            localVarRequestOptions.PathParameters.Add("accountId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(accountId)); // path parameter
            localVarRequestOptions.PathParameters.Add("subscriptionId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(subscriptionId)); // path parameter
            localVarRequestOptions.HeaderParameters.Add("x-correlation-id", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(xCorrelationId)); // header parameter

            // Operation keeps the class prefix; ExceptionFactory below receives only
            // "GetSubscriptionInfo".
            localVarRequestOptions.Operation = "SubscriptionsApi.GetSubscriptionInfo";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (BearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("apiKey")))
            {
                localVarRequestOptions.HeaderParameters.Add("apiKey", this.Configuration.GetApiKeyWithPrefix("apiKey"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo>("/accounts/{accountId}/transactions/event-subscriptions/{subscriptionId}", localVarRequestOptions, this.Configuration);
            // Without ExceptionFactory, the response is returned as the client produced it, and
            // Data may then hold no model.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetSubscriptionInfo", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// informace o event subscription
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">(optional client generated trace id)</param>
        /// <param name="accountId">Account id.</param>
        /// <param name="subscriptionId">Subscription id.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SubscriptionInfo</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo> GetSubscriptionInfoAsync(string xCorrelationId, string accountId, string subscriptionId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // ConfigureAwait(false) again; operationIndex and cancellationToken are forwarded to
            // the inner call.
            Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo> localVarResponse = await GetSubscriptionInfoWithHttpInfoAsync(xCorrelationId, accountId, subscriptionId, operationIndex, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// informace o event subscription
        /// </summary>
        /// <exception cref="Alvilia.Komunikace.Core.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xCorrelationId">(optional client generated trace id)</param>
        /// <param name="accountId">Account id.</param>
        /// <param name="subscriptionId">Subscription id.</param>
        /// <param name="operationIndex">Index associated with the operation.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (SubscriptionInfo)</returns>
        public async System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo>> GetSubscriptionInfoWithHttpInfoAsync(string xCorrelationId, string accountId, string subscriptionId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'xCorrelationId' is set
            if (xCorrelationId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'xCorrelationId' when calling SubscriptionsApi->GetSubscriptionInfo");
            // verify the required parameter 'accountId' is set
            if (accountId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'accountId' when calling SubscriptionsApi->GetSubscriptionInfo");
            // verify the required parameter 'subscriptionId' is set
            if (subscriptionId == null)
                throw new Alvilia.Komunikace.Core.Client.ApiException(400, "Missing required parameter 'subscriptionId' when calling SubscriptionsApi->GetSubscriptionInfo");

            Alvilia.Komunikace.Core.Client.RequestOptions localVarRequestOptions = new Alvilia.Komunikace.Core.Client.RequestOptions();

            // Empty, as no Data is set for this GET.
            string[] _contentTypes = new string[] {
            };

            string[] _accepts = new string[] {
                "application/json"
            };


            var localVarContentType = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = Alvilia.Komunikace.Core.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            localVarRequestOptions.PathParameters.Add("accountId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(accountId)); // path parameter
            localVarRequestOptions.PathParameters.Add("subscriptionId", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(subscriptionId)); // path parameter
            localVarRequestOptions.HeaderParameters.Add("x-correlation-id", Alvilia.Komunikace.Core.Client.ClientUtils.ParameterToString(xCorrelationId)); // header parameter

            localVarRequestOptions.Operation = "SubscriptionsApi.GetSubscriptionInfo";
            localVarRequestOptions.OperationIndex = operationIndex;

            // authentication (BearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("apiKey")))
            {
                localVarRequestOptions.HeaderParameters.Add("apiKey", this.Configuration.GetApiKeyWithPrefix("apiKey"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo>("/accounts/{accountId}/transactions/event-subscriptions/{subscriptionId}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // This runs only after the awaited call completes; cancellation is left to the client
            // call above.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetSubscriptionInfo", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

    }
}
