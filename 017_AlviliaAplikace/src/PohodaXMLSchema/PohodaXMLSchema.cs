/*
 * Two enums with implicit values: each member's number is its position from zero, so inserting one
 * renumbers all later members.
 */
namespace Alvilia.Aplikace.PohodaXMLSchema
{
    public enum TypeRateVat
    {
        none,
        high,
        low,
        historyLow,
        historyHigh
    }

    public enum TypeRoundingDocument
    {
        none,
        math2one,
        math2half,
        math2tenth,
        math5cent,
        up2one,
        up2half,
        up2tenth,
        down2one,
        down2half,
        down2tenth
    }
}
