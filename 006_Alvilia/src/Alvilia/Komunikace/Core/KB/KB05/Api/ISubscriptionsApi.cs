/*
 * Declares the notification-subscription calls for one account: creating, deleting and reading a
 * subscription, each in four forms (plain or wrapped in ApiResponse, synchronous or Task-based
 * with an optional CancellationToken). Every call is scoped by accountId and carries
 * xCorrelationId, and deleting and reading also name the subscription by a string subscriptionId.
 */
using System;
using System.Collections.Generic;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.KB.KB05.Model;

namespace Alvilia.Komunikace.Core.KB.KB05.Api
{
    /// <summary>
    /// The calls of SubscriptionsApi, synchronous and asynchronous.
    /// </summary>
    public interface ISubscriptionsApi : IApiAccessor
    {
        /// <summary>
        /// subscriptionRequest is optional and defaults to null, so a call may leave out the body;
        /// the result is a SubscriptionInfo.
        /// </summary>
        Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo CreateSubscription(string xCorrelationId, string accountId, Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionRequest subscriptionRequest = default(Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionRequest), int operationIndex = 0);
        Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo> CreateSubscriptionWithHttpInfo(string xCorrelationId, string accountId, Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionRequest subscriptionRequest = default(Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionRequest), int operationIndex = 0);
        /// <summary>
        /// The CancellationToken comes last and is optional, so callers may leave it out while
        /// still passing operationIndex.
        /// </summary>
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo> CreateSubscriptionAsync(string xCorrelationId, string accountId, Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionRequest subscriptionRequest = default(Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionRequest), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo>> CreateSubscriptionWithHttpInfoAsync(string xCorrelationId, string accountId, Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionRequest subscriptionRequest = default(Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionRequest), int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// The plain delete returns nothing, so in this interface only the WithHttpInfo forms,
        /// which return ApiResponse&lt;Object&gt;, let a caller inspect the delete response.
        /// </summary>
        void DeleteSubscription(string xCorrelationId, string accountId, string subscriptionId, int operationIndex = 0);
        Alvilia.Komunikace.Core.Client.ApiResponse<Object> DeleteSubscriptionWithHttpInfo(string xCorrelationId, string accountId, string subscriptionId, int operationIndex = 0);
        /// <summary>
        /// This is a bare Task, so awaiting it reports only completion or an exception.
        /// </summary>
        System.Threading.Tasks.Task DeleteSubscriptionAsync(string xCorrelationId, string accountId, string subscriptionId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Object>> DeleteSubscriptionWithHttpInfoAsync(string xCorrelationId, string accountId, string subscriptionId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// Reading takes the same accountId and subscriptionId pair as deleting and returns a
        /// SubscriptionInfo, the same type the create call returns.
        /// </summary>
        Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo GetSubscriptionInfo(string xCorrelationId, string accountId, string subscriptionId, int operationIndex = 0);
        Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo> GetSubscriptionInfoWithHttpInfo(string xCorrelationId, string accountId, string subscriptionId, int operationIndex = 0);
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo> GetSubscriptionInfoAsync(string xCorrelationId, string accountId, string subscriptionId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<Alvilia.Komunikace.Core.KB.KB05.Model.SubscriptionInfo>> GetSubscriptionInfoWithHttpInfoAsync(string xCorrelationId, string accountId, string subscriptionId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }
}
