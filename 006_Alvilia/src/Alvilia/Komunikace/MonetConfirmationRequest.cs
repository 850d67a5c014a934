/*
 * Serializes a confirmation as a header-only frame between STX and ETX, with zero data length and
 * a fixed CRC.
 */
namespace Alvilia.Komunikace;

public class MonetConfirmationRequest : MonetMessage
{
    public MonetConfirmationRequest()
    {
    }

    public MonetConfirmationRequest(MonetMessage message) : base(message)
    {
    }

    public override string Serialize()
    {
        // Keeps the N or B family but forces variant 0: N1 gives N0, anything else gives B0.
        Header.ProtocolType = Header.ProtocolType.StartsWith("N") ? "N0" : "B0";
        Header.LengthOfData = "0000";
        Header.CRC16 = "A5A5";
        return $"{MonetProtocol.STX}" + $"{Header.Serialize()}" + $"{MonetProtocol.ETX}";
    }
}
