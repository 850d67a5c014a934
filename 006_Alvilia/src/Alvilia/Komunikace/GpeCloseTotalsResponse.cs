/*
 * Wraps a parsed close-totals reply; it adds no fields of its own.
 */
namespace Alvilia.Komunikace;

public class GpeCloseTotalsResponse : GpeMessage
{
    public GpeCloseTotalsResponse(GpeMessage message) : base(message)
    {
    }
}
