/*
 * Handshake request of type 95 holding the ECR identifier; Serialize adds nothing to the base
 * format.
 */
namespace Alvilia.Komunikace;

public class MonetHandshakeRequest : MonetMessage
{
    public string EcrIdentifier { get; set; }

    public MonetHandshakeRequest(string ecrIdentifier)
    {
        MessageType = "95";
        EcrIdentifier = ecrIdentifier;
    }

    public override string Serialize()
    {
        return base.Serialize();
    }
}
