/*
 * Describes one terminal transaction: its identity is fixed at creation, while the request id and
 * state can change.
 */
using System;
namespace Alvilia.Komunikace;

public sealed class MonetTransactionContext
{
    public string EcrIdentifier { get; init; }

    public string TerminalId { get; init; }

    public string OriginalMessageType { get; init; }

    public DateTime TransactionTimestamp { get; init; }

    public string RequestIdentifier { get; set; }

    public MonetTransactionState State { get; set; }

    /// <summary>
    /// False once the state is Completed, Cancelled or Failed; true for every other state.
    /// </summary>
    public bool JeZrusitelna => State is not
        (MonetTransactionState.Completed
        or MonetTransactionState.Cancelled
        or MonetTransactionState.Failed);
}
