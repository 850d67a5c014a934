/*
 * Wraps a received message as an activity response, adding nothing to the base message.
 */
namespace Alvilia.Komunikace;

public class MonetActivityResponse : MonetMessage
{
    public MonetActivityResponse(MonetMessage message) : base(message)
    {
    }
}
