/*
 * Reads a sale result from a received message: the amount from field B, and the authorization
 * code, card number, brand and sequence id from F, P, J and i, leaving any absent one null.
 */
using System.Globalization;

namespace Alvilia.Komunikace;

public class MonetSaleResponse : MonetMessage
{
    public decimal? Amount { get; }

    public string AuthorizationCode { get; set; }

    public string CardNumber { get; set; }

    public string CardBrand { get; set; }

    public string SequenceId { get; set; }

    public MonetSaleResponse(MonetMessage message) : base(message)
    {
        // NumberStyles.None accepts only digits, so a sign, space or decimal point leaves Amount
        // null; 1250 becomes 12.50.
        if (Fields.TryGetValue("B", out var amount) &&
            decimal.TryParse(amount, NumberStyles.None, CultureInfo.InvariantCulture, out var minorUnits))
        {
            Amount = minorUnits / 100m;
        }

        if (Fields.TryGetValue("F", out var value))
        {
            AuthorizationCode = value;
        }

        if (Fields.TryGetValue("P", out var value2))
        {
            CardNumber = value2;
        }

        if (Fields.TryGetValue("J", out var value3))
        {
            CardBrand = value3;
        }

        if (Fields.TryGetValue("i", out var value4))
        {
            SequenceId = value4;
        }
    }
}
