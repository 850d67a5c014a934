/*
 * Request of type 60 carrying the ECR identifier; serializing adds no fields beyond the base
 * message.
 */
namespace Alvilia.Komunikace;

public class MonetCloseTotalsRequest : MonetMessage
{
    public string EcrIdentifier { get; set; }

    public MonetCloseTotalsRequest(string ecrIdentifier)
    {
        MessageType = "60";
        EcrIdentifier = ecrIdentifier;
    }

    public override string Serialize()
    {
        return base.Serialize();
    }
}
