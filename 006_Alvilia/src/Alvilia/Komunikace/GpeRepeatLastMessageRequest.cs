/*
 * Builds a repeat-last-message request of type "17". The ECR identifier goes into field "X" at
 * serialization time.
 */
namespace Alvilia.Komunikace;

public class GpeRepeatLastMessageRequest : GpeMessage
{
    public string EcrIdentifier { get; set; }

    public GpeRepeatLastMessageRequest(string ecrIdentifier)
    {
        MessageType = "17";
        EcrIdentifier = ecrIdentifier;
    }

    public override string Serialize()
    {
        Fields["X"] = EcrIdentifier;
        return base.Serialize();
    }
}
