/*
 * Builds the message-type 81 request for a running transaction from its context, taking the
 * terminal id and timestamp into the header; serializing adds nothing to the base format.
 */
namespace Alvilia.Komunikace;

public sealed class MonetAbortRequest : MonetMessage
{
    public const string MessageTypePassivate = "81";

    public MonetAbortRequest(MonetTransactionContext transactionContext)
    {
        TransactionContext = transactionContext ?? throw new ArgumentNullException(nameof(transactionContext));
        MessageType = MessageTypePassivate;
        // An empty terminal id leaves the header's own value untouched.
        if (!string.IsNullOrEmpty(transactionContext.TerminalId))
        {
            Header.TerminalId = transactionContext.TerminalId;
        }
        Header.SetDateTime(transactionContext.TransactionTimestamp);
    }

    public MonetTransactionContext TransactionContext { get; }

    public override string Serialize()
    {
        return base.Serialize();
    }
}
