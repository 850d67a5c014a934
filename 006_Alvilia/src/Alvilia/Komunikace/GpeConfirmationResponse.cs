/*
 * Parsed confirmation message; after it, GpeTerminal keeps waiting for the final reply.
 */
namespace Alvilia.Komunikace;

public class GpeConfirmationResponse : GpeMessage
{
    public GpeConfirmationResponse(GpeMessage message) : base(message)
    {
        
    }
}
