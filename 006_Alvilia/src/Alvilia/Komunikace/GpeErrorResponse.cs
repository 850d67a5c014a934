/*
 * Parsed error message; GpeTerminal turns it into a GpeException.
 */
namespace Alvilia.Komunikace;

public class GpeErrorResponse : GpeMessage
{
    public GpeErrorResponse(GpeMessage message) : base(message)
    {
        
    }
}
