/*
 * Reversal request of type 10 whose Serialize writes the authorization code to field F before the
 * base format.
 */
namespace Alvilia.Komunikace;

public class MonetReversalRequest : MonetMessage
{
    public decimal Amount { get; set; }

    public string EcrIdentifier { get; set; }

    public string AuthorizationCode { get; set; }

    public MonetReversalRequest(decimal amount, string ecrIdentifier, string authorizationCode)
    {
        MessageType = "10";
        // Amount is kept in hundredths, e.g. 12.50 becomes 1250.00.
        Amount = amount * 100;
        EcrIdentifier = ecrIdentifier;
        AuthorizationCode = authorizationCode;
    }

    public override string Serialize()
    {
        Fields["F"] = AuthorizationCode;
        return base.Serialize();
    }
}
