/*
 * Builds an abort request of message type "12". Serialize writes the ECR identifier into field "X"
 * just before the base serialization runs.
 */
namespace Alvilia.Komunikace;

public class GpeAbortRequest : GpeMessage
{
        public string EcrIdentifier { get; set; }
        
        public GpeAbortRequest(string ecrIdentifier)
        {
            MessageType = "12";
            EcrIdentifier = ecrIdentifier;
        }

        // Override Serialize method to include specific abort fields
        public override string Serialize()
        {
            Fields["X"] = EcrIdentifier;
            return base.Serialize();
        }
}
