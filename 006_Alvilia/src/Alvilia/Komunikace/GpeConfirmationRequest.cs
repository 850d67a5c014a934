namespace Alvilia.Komunikace;

/// <summary>
/// Class for GPE confirmation request
/// </summary>
public class GpeConfirmationRequest : GpeMessage
{
    public GpeConfirmationRequest()
    {
        
    }
    public GpeConfirmationRequest(GpeMessage message)  : base(message)
    {
        
    }
    
    // Confirmation consists of the header only
    public override string Serialize()
    {
        Header.LengthOfData = "0000";
        Header.CRC16 = "A5A5";
        // Only the header is framed; no fields are sent even if Fields holds some.
        return $"{GpeProtocol.STX}" +
               Header.Serialize() +
               $"{GpeProtocol.ETX}";
    }
}
