/*
 * Wraps a received message as a handshake response, adding nothing to the base message.
 */
namespace Alvilia.Komunikace;

public class MonetHandshakeResponse : MonetMessage
{
    public MonetHandshakeResponse(MonetMessage message) : base(message)
    {
    }
}
