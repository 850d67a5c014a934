/*
 * Turns a framed terminal string into a typed response. It first deserializes into a plain
 * MonetMessage, then chooses a subclass by the T field, and checks header values when T is absent.
 */
using System;

namespace Alvilia.Komunikace;
public class MonetParser
{
    public static MonetMessage Parse(string message, DateTime transactionTime)
    {
        var parsed = new MonetMessage(transactionTime);
        // Framing, length or CRC errors throw here as ArgumentException before any type is chosen.
        parsed.Deserialize(message);

        switch (parsed.MessageType)
        {
            case "00":
                return new MonetSaleResponse(parsed);
            case "04":
                return new MonetRefundResponse(parsed);
            case "08":
                return new MonetCashbackResponse(parsed);
            case "10":
                return new MonetReversalResponse(parsed);
            case "60":
                return new MonetCloseTotalsResponse(parsed);
            case "95":
                return new MonetHandshakeResponse(parsed);
            case "90":
                return new MonetTmsCallResponse(parsed);
            // Any other T value yields a generic MonetMessage. Without T, protocol type B0 or N0,
            // or a CRC of 0000, means an activity response. A5A5 with no fields means a
            // confirmation, and anything else becomes an error response.
            default:
                if (parsed.MessageType != null)
                {
                    return new MonetMessage(parsed);
                }
                if (parsed.Header.ProtocolType == "B0" || parsed.Header.ProtocolType == "N0")
                {
                    return new MonetActivityResponse(parsed);
                }
                if (parsed.Header.CRC16 == "0000")
                {
                    return new MonetActivityResponse(parsed);
                }
                if (parsed.Header.CRC16 == "A5A5")
                {
                    if (parsed.Fields.Count == 0)
                    {
                        return new MonetConfirmationResponse(parsed);
                    }
                    else
                    {
                        return new MonetMessage(parsed);
                    }
                }
                return new MonetErrorResponse(parsed);
        }
    }
}
