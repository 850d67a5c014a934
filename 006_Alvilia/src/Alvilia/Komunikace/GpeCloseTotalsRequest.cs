/*
 * Builds a close-totals request of message type "60". Serialize puts the ECR identifier into field
 * "X" before the base serialization.
 */
namespace Alvilia.Komunikace;

public class GpeCloseTotalsRequest : GpeMessage
{
        public string EcrIdentifier { get; set; }
        public GpeCloseTotalsRequest(string ecrIdentifier)
        {
            MessageType = "60";
            EcrIdentifier = ecrIdentifier;
        }

        public override string Serialize()
        {
            Fields["X"] = EcrIdentifier;
            return base.Serialize();
        }
}
