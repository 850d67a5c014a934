/*
 * Declares the balance call for one account in four forms, plain or wrapped in ApiResponse,
 * synchronous or Task-based with an optional CancellationToken; each yields a list of
 * AccountBalance.
 */
using System;
using System.Collections.Generic;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.KB.KB05.Model;

namespace Alvilia.Komunikace.Core.KB.KB05.Api
{
    /// <summary>
    /// The calls of BalancesApi, synchronous and asynchronous.
    /// </summary>
    public interface IBalancesApi : IApiAccessor
    {
        /// <summary>
        /// accountId is a string, the same type as Account.AccountId from the accounts call, and is
        /// required in every form.
        /// </summary>
        List<AccountBalance> GetBalances(string xCorrelationId, string accountId, int operationIndex = 0);
        Alvilia.Komunikace.Core.Client.ApiResponse<List<AccountBalance>> GetBalancesWithHttpInfo(string xCorrelationId, string accountId, int operationIndex = 0);
        System.Threading.Tasks.Task<List<AccountBalance>> GetBalancesAsync(string xCorrelationId, string accountId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<List<AccountBalance>>> GetBalancesWithHttpInfoAsync(string xCorrelationId, string accountId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
    }
}
