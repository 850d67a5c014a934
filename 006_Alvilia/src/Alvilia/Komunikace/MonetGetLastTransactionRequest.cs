/*
 * Request of type 82 asking the terminal for its last transaction; it carries the ECR identifier
 * and serializes in the base format with no extra fields.
 */
namespace Alvilia.Komunikace;

public sealed class MonetGetLastTransactionRequest : MonetMessage
{
    public const string MessageTypeGetLastTransaction = "82";

    public string EcrIdentifier { get; set; }

    public MonetGetLastTransactionRequest(string ecrIdentifier)
    {
        MessageType = MessageTypeGetLastTransaction;
        EcrIdentifier = ecrIdentifier;
    }

    public override string Serialize()
    {
        return base.Serialize();
    }
}
