/*
 * Wraps a received message as the TMS call response, adding nothing to the base message.
 */
namespace Alvilia.Komunikace;

public class MonetTmsCallResponse : MonetMessage
{
    public MonetTmsCallResponse(MonetMessage message) : base(message)
    {
    }
}
