/*
 * Refund request of type 04 that writes the amount to field B, plus currency and ECR id, before
 * the base format.
 */
namespace Alvilia.Komunikace;

public class MonetRefundRequest : MonetMessage
{
    public decimal Amount { get; set; }

    public string EcrIdentifier { get; set; }

    public MonetRefundRequest(decimal amount, string ecrIdentifier)
    {
        MessageType = "04";
        // Stored as hundredths: 12.345 becomes 1234.5, which Serialize rounds half to even to
        // 1234.
        Amount = amount * 100;
        EcrIdentifier = ecrIdentifier;
    }

    public override string Serialize()
    {
        Fields["B"] = Math.Round(Amount, 0).ToString();
        AddCurrencyCode();
        AddAlternateId(EcrIdentifier);
        return base.Serialize();
    }
}
