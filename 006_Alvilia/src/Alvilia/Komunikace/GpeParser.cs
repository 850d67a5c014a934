/*
 * Deserializes a received frame once into a base GpeMessage and then picks the response type from
 * the T field. When T is absent, the choice comes from the header's protocol type, the CRC and the
 * field count.
 */
using System;
namespace Alvilia.Komunikace;

public class GpeParser
{
    public static GpeMessage Parse(string message, DateTime transactionTime)
    {
        // transactionTime sets the header date, but Deserialize then overwrites it with the
        // received header's value.
        GpeMessage m = new GpeMessage(transactionTime);
        m.Deserialize(message);

        // With no T, protocol "B0" or CRC "0000" gives an activity response, and CRC "A5A5" gives
        // a confirmation when there are no fields or a plain message otherwise. Any other CRC
        // gives an error response.
        return m.MessageType switch
        {
            "00" => new GpeSaleResponse(m),
            "10" => new GpeReversalResponse(m),
            "60" => new GpeCloseTotalsResponse(m),
            null => m.Header.ProtocolType == "B0" ? new GpeActivityResponse(m) :
                m.Header.CRC16 == "0000" ? new GpeActivityResponse(m) :
                m.Header.CRC16 == "A5A5" ? m.Fields.Count == 0 ? new GpeConfirmationResponse(m) : new GpeMessage(m) :
                new GpeErrorResponse(m),
            _ => new GpeMessage(m)
        };
    }
}
