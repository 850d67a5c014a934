/*
 * Wraps a parsed sale reply and forces MessageType to "00" whatever the parser set. It then copies
 * the authorization code, card number, transaction id and receipt from single-letter fields.
 */
namespace Alvilia.Komunikace;

public class GpeSaleResponse : GpeMessage
{
    public string AuthorizationCode { get; set; }
    public string CardNumber { get; set; }
    public string TransactionId { get; set; }
    public string Receipt { get; set; }

    public GpeSaleResponse(GpeMessage message) : base(message)
    {
        // Initialize sale-specific fields
        MessageType = "00";
        // Each property stays null when its field is missing from the parsed message.
        if (Fields.TryGetValue("F", out var authCode))
            AuthorizationCode = authCode;
        if (Fields.TryGetValue("P", out var cardNumber))
            CardNumber = cardNumber;
        if (Fields.TryGetValue("n", out var transactionId))
            TransactionId = transactionId;
        if (Fields.TryGetValue("t", out var receipt))
            Receipt = receipt;
    }
}
