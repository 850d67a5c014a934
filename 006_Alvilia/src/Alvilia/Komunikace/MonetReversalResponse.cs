/*
 * Wraps a received message as a reversal response, adding nothing to the base message.
 */
namespace Alvilia.Komunikace;

public class MonetReversalResponse : MonetMessage
{
    public MonetReversalResponse(MonetMessage message) : base(message)
    {
    }
}
