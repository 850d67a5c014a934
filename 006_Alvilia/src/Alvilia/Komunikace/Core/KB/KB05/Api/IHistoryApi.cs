/*
 * Declares the paged transaction-history call in four forms, plain or wrapped in ApiResponse,
 * synchronous or Task-based; each returns one PageSlice, not the whole history.
 */
using System;
using System.Collections.Generic;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.KB.KB05.Model;

namespace Alvilia.Komunikace.Core.KB.KB05.Api
{
    /// <summary>
    /// The calls of HistoryApi, synchronous and asynchronous.
    /// </summary>
    public interface IHistoryApi : IApiAccessor
    {
        /// <summary>
        /// page is required, while fromDate, toDate and size are optional and default to null; to
        /// read every transaction, a caller repeats the call with other page numbers and uses
        /// PageSlice.TotalPages to know how many pages exist.
        /// </summary>
        PageSlice GetTransactions(string xCorrelationId, string accountId, int page, DateOnly? fromDate = default, DateOnly? toDate = default, int? size = default, int operationIndex = 0);
        Alvilia.Komunikace.Core.Client.ApiResponse<PageSlice> GetTransactionsWithHttpInfo(string xCorrelationId, string accountId, int page, DateOnly? fromDate = default, DateOnly? toDate = default, int? size = default, int operationIndex = 0);
        System.Threading.Tasks.Task<PageSlice> GetTransactionsAsync(string xCorrelationId, string accountId, int page, DateOnly? fromDate = default, DateOnly? toDate = default, int? size = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<PageSlice>> GetTransactionsWithHttpInfoAsync(string xCorrelationId, string accountId, int page, DateOnly? fromDate = default, DateOnly? toDate = default, int? size = default, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
    }
}
