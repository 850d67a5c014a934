/*
 * Takes the authorization code from field F and the card number from field P of a received
 * message; absent fields leave them null.
 */
namespace Alvilia.Komunikace;

public class MonetRefundResponse : MonetMessage
{
    public string AuthorizationCode { get; set; }

    public string CardNumber { get; set; }

    public MonetRefundResponse(MonetMessage message) : base(message)
    {
        if (Fields.TryGetValue("F", out var value))
        {
            AuthorizationCode = value;
        }

        if (Fields.TryGetValue("P", out var value2))
        {
            CardNumber = value2;
        }
    }
}
