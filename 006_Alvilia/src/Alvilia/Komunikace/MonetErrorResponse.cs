/*
 * Wraps a received message as an error response, adding nothing to the base message.
 */
namespace Alvilia.Komunikace;

public class MonetErrorResponse : MonetMessage
{
    public MonetErrorResponse(MonetMessage message) : base(message)
    {
    }
}
