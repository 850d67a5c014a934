/*
 * Wraps a received message as a confirmation response, adding nothing to the base message.
 */
namespace Alvilia.Komunikace;

public class MonetConfirmationResponse : MonetMessage
{
    public MonetConfirmationResponse(MonetMessage message) : base(message)
    {
    }
}
