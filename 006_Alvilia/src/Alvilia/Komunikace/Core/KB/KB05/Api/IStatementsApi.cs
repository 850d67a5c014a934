/*
 * Declares two statement calls, each in four forms (plain or wrapped in ApiResponse, synchronous
 * or Task-based): listing an account's statements for a given dateFrom, and fetching one
 * statement's PDF as a Stream.
 */
using System;
using System.Collections.Generic;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.KB.KB05.Model;

namespace Alvilia.Komunikace.Core.KB.KB05.Api
{
    /// <summary>
    /// The calls of StatementsApi, synchronous and asynchronous.
    /// </summary>
    public interface IStatementsApi : IApiAccessor
    {
        /// <summary>
        /// dateFrom is a required DateTime here, unlike the history call, whose date bounds are
        /// optional nullable DateOnly values.
        /// </summary>
        List<Statement> GetAccountStatements(string xCorrelationId, string accountId, DateTime dateFrom, int operationIndex = 0);
        Alvilia.Komunikace.Core.Client.ApiResponse<List<Statement>> GetAccountStatementsWithHttpInfo(string xCorrelationId, string accountId, DateTime dateFrom, int operationIndex = 0);
        System.Threading.Tasks.Task<List<Statement>> GetAccountStatementsAsync(string xCorrelationId, string accountId, DateTime dateFrom, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<List<Statement>>> GetAccountStatementsWithHttpInfoAsync(string xCorrelationId, string accountId, DateTime dateFrom, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// statementId is a long, not a string like accountId; the body comes back as a raw Stream,
        /// and the WithHttpInfo forms wrap that same Stream type in ApiResponse.
        /// </summary>
        System.IO.Stream GetStatementPDF(string xCorrelationId, string accountId, long statementId, int operationIndex = 0);
        Alvilia.Komunikace.Core.Client.ApiResponse<System.IO.Stream> GetStatementPDFWithHttpInfo(string xCorrelationId, string accountId, long statementId, int operationIndex = 0);
        /// <summary>
        /// The Task forms yield the Stream only once awaited, and the CancellationToken is
        /// optional.
        /// </summary>
        System.Threading.Tasks.Task<System.IO.Stream> GetStatementPDFAsync(string xCorrelationId, string accountId, long statementId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<Alvilia.Komunikace.Core.Client.ApiResponse<System.IO.Stream>> GetStatementPDFWithHttpInfoAsync(string xCorrelationId, string accountId, long statementId, int operationIndex = 0, System.Threading.CancellationToken cancellationToken = default);
    }
}
