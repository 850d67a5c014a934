/*
 * Wraps a received message as the close-totals response, adding nothing to the base message.
 */
namespace Alvilia.Komunikace;

public class MonetCloseTotalsResponse : MonetMessage
{
    public MonetCloseTotalsResponse(MonetMessage message) : base(message)
    {
    }
}
