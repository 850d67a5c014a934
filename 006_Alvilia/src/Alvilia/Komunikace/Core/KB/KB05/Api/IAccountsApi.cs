/*
 * Declares the account-listing call in four forms: returning the list directly or wrapped in
 * ApiResponse, each either synchronous or as a Task that also takes a CancellationToken.
 */
using System;
using System.Collections.Generic;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.KB.KB05.Model;

namespace Alvilia.Komunikace.Core.KB.KB05.Api
{
    /// <summary>
    /// The calls of AccountsApi, synchronous and asynchronous.
    /// </summary>
    public interface IAccountsApi : IApiAccessor
    {
        /// <summary>
        /// xCorrelationId is required in every form, while operationIndex is optional and defaults
        /// to 0.
        /// </summary>
        List<Account> GetAccounts(string xCorrelationId, int operationIndex = 0);
        Alvilia.Komunikace.Core.Client.ApiResponse<List<Account>> GetAccountsWithHttpInfo(string xCorrelationId, int operationIndex = 0);
        System.Threading.Tasks.Task<List<Account>> GetAccountsAsync(string xCorrelationId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<List<Account>>> GetAccountsWithHttpInfoAsync(string xCorrelationId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
    }
}
