/*
 * Wraps a parsed activity message by copying it through the base constructor.
 */
namespace Alvilia.Komunikace;

public class GpeActivityResponse : GpeMessage
{
    public GpeActivityResponse(GpeMessage message) : base(message)
    {
        
    }
}
